/*
 * Builds the view model for a wall connections configuration. It wraps the model and, in the
 * constructor, creates the L-connection settings view model from the model's LConnectionSettings.
 */
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections {
    public class WallConnectionsConfigurationVM : ModelWrapperSimple<WallConnectionsConfiguration> {
        public LConnectionSettingsVM LConnectionSettings { get; set; }

        public WallConnectionsConfigurationVM(WallConnectionsConfiguration model) : base(model) {
            LConnectionSettings = new LConnectionSettingsVM(model.LConnectionSettings);
        }
    }
}
