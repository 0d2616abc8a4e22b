/*
 * Looks up a wall reinforcement configuration by GUID in a given repository and passes it through
 * ConfigurationUtilities.CovertFromOldConfig before returning it.
 */
using System.Collections.Generic;
using System.Linq;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;
using SybeMex.Revit.FramingExtensions4D.Frame.Layers;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class WallReinforcementConfigurationProvider
    {
        private readonly WallReinforcementRepository _configRepository;
        private Dictionary<FrameLayerType, FrameConfigurationInfo> _cache = new Dictionary<FrameLayerType, FrameConfigurationInfo>();

        public WallReinforcementConfigurationProvider(WallReinforcementRepository configRepository)
        {
            _configRepository = configRepository;
        }

        public WallReinforcementConfiguration GetLinkConfig(string configGUID)
        {
            // FirstOrDefault gives the first GUID match, or null when none matches. That result
            // goes to CovertFromOldConfig with false either way.
            var config = _configRepository.Configurations.FirstOrDefault(x => x.Item.GUID == configGUID)?.Item;
            ConfigurationUtilities.CovertFromOldConfig(config, false);
            return config;
        }
    }
}
