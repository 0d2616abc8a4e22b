/*
 * Builds a repository whose only entry is one given column configuration, paired with a
 * default-name provider.
 */
using SybeMex.Repository.Common;
using SybeMex.Repository.Configuration;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Repository.Repositories.Implementations;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class ColumnReinforcementRepositoryModifyInstance : GenericRepository<ColumnReinforcementConfig>
    {
        public ColumnReinforcementRepositoryModifyInstance() : base(false)
        {
        }
        
        public static ColumnReinforcementRepositoryModifyInstance GetRepository(
            ColumnReinforcementConfig instanceConfiguration)
        {
            var repository = new ColumnReinforcementRepositoryModifyInstance();
            // The configuration is wrapped as a single entry, and Init is not called here, so this
            // one entry is what the repository starts with.
            repository.SetConfigurations = new[]{new DeserializedObjectFromFile<ColumnReinforcementConfig>(instanceConfiguration, "")};
            repository.DefaultConfigInfo = new DefaultConfigurationNameProvider();
            return repository;
        }

        public override string GetPath() => "";
    }
}
