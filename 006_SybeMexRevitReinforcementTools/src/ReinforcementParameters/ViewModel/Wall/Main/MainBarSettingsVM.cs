/*
 * Wraps the settings for one bar direction of a wall layer and exposes the CreateRebar flag. It
 * composes bar, length and cover child view models over the model's sub-objects. The owner goes to
 * the bar and cover children but not to the length child.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main
{
    public class MainBarSettingsVM : ModelWrapperSimple<MainBarSettings>
    {
        public RebarBarSettingsVM RebarBar { get; set; }
        public WallMainBarLengthSettingsVM MainBarLength { get; set; }
        public WallMainBarCoverSettingsVM MainBarCover { get; set; }

        public MainBarSettingsVM(MainBarSettings model, OwnerProperty owner) : base(model)
        {
            RebarBar = new RebarBarSettingsVM(model.RebarBar, owner);
            MainBarLength = new WallMainBarLengthSettingsVM(model.MainBarLength);
            MainBarCover = new WallMainBarCoverSettingsVM(model.MainBarCover, owner);
        }
        public bool CreateRebar
        {
            get => Model.CreateRebar;
            // Writes straight into the model field through SetProperty.
            set => SetProperty(ref Model.CreateRebar, value);
        }
    }
}
