/*
 * Looks up a beam reinforcement configuration in the repository by its GUID.
 */
using System.Linq;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class BeamReinforcementConfigurationProvider
    {
        private readonly BeamReinforcementRepository _configRepository;

        public BeamReinforcementConfigurationProvider(BeamReinforcementRepository configRepository)
        {
            _configRepository = configRepository;
        }
        public BeamReinforcementConfig GetLinkConfig(string configGUID)
        {
            // The string match is exact and case-sensitive; the first match wins, and null is
            // returned when no entry has that GUID.
            return _configRepository.Configurations.FirstOrDefault(x => x.Item.GUID == configGUID)?.Item;
        }
    }
}
