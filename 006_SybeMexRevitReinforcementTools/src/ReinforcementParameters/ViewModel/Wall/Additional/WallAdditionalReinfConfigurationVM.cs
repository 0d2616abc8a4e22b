/*
 * Wraps the wall additional reinforcement configuration and exposes its additional bar settings
 * through an AdditionalReinfSettingsVM, built once from the model when this view model is created.
 */
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional
{
    public class WallAdditionalReinfConfigurationVM : ModelWrapperSimple<WallAdditionalReinfConfiguration>
    {
        public AdditionalReinfSettingsVM AdditionalBarSettings { get; set; }
        public WallAdditionalReinfConfigurationVM(WallAdditionalReinfConfiguration model) : base(model)
        {
            AdditionalBarSettings = new AdditionalReinfSettingsVM(model.AdditionalBarSettings);
        }
    }
}
