/*
 * Finds a column reinforcement configuration in the repository by its GUID.
 */
using System.Linq;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class ColumnReinforcementConfigurationProvider
    {
        private readonly ColumnReinforcementRepository _configRepository;

        public ColumnReinforcementConfigurationProvider(ColumnReinforcementRepository configRepository)
        {
            _configRepository = configRepository;
        }
        public ColumnReinforcementConfig GetLinkConfig(string configGUID)
        {
            // Returns the first entry whose GUID equals the argument exactly (case-sensitive), or
            // null when none does.
            return _configRepository.Configurations.FirstOrDefault(x => x.Item.GUID == configGUID)?.Item;
        }
    }
}
