/*
 * Wraps one given wall reinforcement configuration in a repository that reads no folder:
 * GetRepository sets it as the only entry, paired with an empty file path, and gives the
 * repository a default-name provider.
 */
using SybeMex.Repository.Common;
using SybeMex.Repository.Configuration;
using SybeMex.Repository.Repositories.Implementations;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class WallReinforcementRepositoryModifyInstance : GenericRepository<WallReinforcementConfiguration>
    {
        public WallReinforcementRepositoryModifyInstance() : base(false)
        {
        }

        public static WallReinforcementRepositoryModifyInstance GetRepository(WallReinforcementConfiguration instanceConfiguration)
        {
            var repository = new WallReinforcementRepositoryModifyInstance();

            repository.SetConfigurations = new[]
            {
                new DeserializedObjectFromFile<WallReinforcementConfiguration>(instanceConfiguration, "")
            };

            repository.DefaultConfigInfo = new DefaultConfigurationNameProvider();

            return repository;
        }

        /// <summary>
        /// Empty, matching the empty file path given to the single entry in GetRepository.
        /// </summary>
        public override string GetPath()
        {
            return "";
        }
    }
}
