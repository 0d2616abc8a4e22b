/*
 * Wraps single-side U-stirrup settings and builds the side view model from the model's
 * SideSettings. It passes through the owner and the shared configuration view model, which the
 * side uses to copy items from another opening, door or window setting.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    public class ExtendUStirrupSettingsVM : ModelWrapperSimple<SingleSideSettings<UStirrupItemInConfig>>
    {
        public SideUStirrupSettingsVM SideSettings { get; set; }

        public ExtendUStirrupSettingsVM(SingleSideSettings<UStirrupItemInConfig> model, OwnerProperty owner, WallUStirrupReinforcementConfigurationVM config)
            : base(model)
        {
            SideSettings = new SideUStirrupSettingsVM(model.SideSettings, owner, config);
        }
    }
}
