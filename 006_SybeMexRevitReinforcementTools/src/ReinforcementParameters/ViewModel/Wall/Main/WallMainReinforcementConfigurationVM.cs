/*
 * Root view model for wall main reinforcement. It builds one layer view model for the external
 * layer and one for the internal layer from the model's two layer settings. Each is tagged with
 * its MainBarLayer so the nested bar view models receive the matching owner values.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main
{
    public class WallMainReinforcementConfigurationVM : ModelWrapperSimple<WallMainReinforcementConfiguration>
    {
        public LayerMainBarSettingsVM ExternalLayerMainBarSettings { get; set; }
        public LayerMainBarSettingsVM InternalLayerMainBarSettings { get; set; }

        public WallMainReinforcementConfigurationVM(WallMainReinforcementConfiguration model) : base(model)
        {
            // The layer tag drives the owner mapping in LayerMainBarSettingsVM. Swapping the tags
            // would give each layer the other layer's owner values.
            ExternalLayerMainBarSettings = new LayerMainBarSettingsVM(model.ExternalLayerMainBarSettings, MainBarLayer.External);
            InternalLayerMainBarSettings = new LayerMainBarSettingsVM(model.InternalLayerMainBarSettings, MainBarLayer.Internal);
        }
    }
}
