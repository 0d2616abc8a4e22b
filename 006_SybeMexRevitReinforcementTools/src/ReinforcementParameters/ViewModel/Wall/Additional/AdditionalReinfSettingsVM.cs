/*
 * Wraps single-side settings for additional wall bars and, when constructed, builds one
 * OneSideAdditionalReinfSettingsVM over the model's SideSettings, passing
 * OwnerProperty.AdditionalBar as its owner.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional
{
    public class AdditionalReinfSettingsVM : ModelWrapperSimple<SingleSideSettings<AdditionalBarItemInConfig>>
    {
        public OneSideAdditionalReinfSettingsVM SideSettings { get; set; }
        public AdditionalReinfSettingsVM(SingleSideSettings<AdditionalBarItemInConfig> model) : base(model)
        {
            SideSettings = new OneSideAdditionalReinfSettingsVM(model.SideSettings, OwnerProperty.AdditionalBar);
        }
    }
}
