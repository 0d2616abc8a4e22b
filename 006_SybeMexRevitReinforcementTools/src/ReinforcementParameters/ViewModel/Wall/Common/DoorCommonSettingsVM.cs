/*
 * Exposes the two door opening flags of DoorCommonSettings to bindings, writing each one straight
 * into the wrapped model's field through SetProperty so the UI receives change notifications.
 */
using Autodesk.Revit.DB;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;

public class DoorCommonSettingsVM : ModelWrapperSimple<DoorCommonSettings>
{

    public DoorCommonSettingsVM(DoorCommonSettings model) : base(model)
    {
    }

    public bool CreatePerimeterDoorRebar
    {
        get => Model.CreatePerimeterDoorRebar;
        set => SetProperty(ref Model.CreatePerimeterDoorRebar, value);
    }

    public bool CreateOpeningDoorRebar
    {
        get => Model.CreateOpeningDoorRebar;
        set => SetProperty(ref Model.CreateOpeningDoorRebar, value);
    }

}
