/*
 * Keeps wall reinforcement configurations stored as files in a folder and makes sure at least one
 * exists. GetRepository stores the Revit document in a static field, builds the repository and
 * reads the folder with Init. CheckIfAnyAvailable then writes a new default configuration when
 * nothing was read. Because the document field is static, every instance builds defaults against
 * the document passed to the latest GetRepository call. GetPathToConfigs picks the storage folder
 * and creates it when needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SybeMex.CommonControls.Services;
using SybeMex.Repository.Common;
using SybeMex.Repository.Configuration;
using SybeMex.Repository.Repositories.Implementations;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Utilities.AppDomainUtils;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class WallReinforcementRepository : GenericRepository<WallReinforcementConfiguration>
    {
        /// <summary>
        /// Set only by GetRepository, and ConstructDefault passes it to the collectors, so it must
        /// be set before any default is built.
        /// </summary>
        private static Document _doc;

        /// <summary>
        /// Protected, so outside code gets instances through GetRepository, which also sets the
        /// document and loads the folder.
        /// </summary>
        protected WallReinforcementRepository() : base(false)
        {
        }

        protected void CheckIfAnyAvailable()
        {
            // An empty read persists the default and reloads, and ReLoad calls this method again,
            // so the cycle repeats until a read finds a configuration.
            if (!Configurations.Any())
            {
                ConstructDefault().Persist("");
                ReLoad();
            }
        }

        private WallReinforcementConfiguration ConstructDefault()
        {
            RebarBarCollector.GetRebarBarTypes(_doc);
            RebarBarCollector.GetRebarStandardHookTypes(_doc);
            RebarBarCollector.GetRebarStirrupTieHookTypes(_doc);
            RebarBarCollector.GetFabricSheetTypes(_doc);
            RebarBarCollector.GetFabricAreaTypes(_doc);
            RebarBarCollector.GetRebarCovers(_doc);
            RebarBarCollector.GetRebarEndTreatments(_doc);

            // Each call gives the new default a fresh GUID and flags it as predefined.
            var newConfig = new WallReinforcementConfiguration
            {
                ConfigurationName = "Default Configuration",
                GUID = Guid.NewGuid().ToString(),
                IsPedefinedConfig = true
            };

            return newConfig;
        }

        /// <summary>
        /// Reads the folder again and makes the defaults anew when none is left.
        /// </summary>
        public override void ReLoad()
        {
            Init();
            CheckIfAnyAvailable();
        }

        public static WallReinforcementRepository GetRepository(Document doc)
        {
            _doc = doc;

            var repository = new WallReinforcementRepository();

            repository.Init();
            repository.CheckIfAnyAvailable();

            return repository;
        }

        protected override IEnumerable<DeserializedObjectFromFile<WallReinforcementConfiguration>>
            OnAllConfigurationsWasReadFromRepository(
                IEnumerable<DeserializedObjectFromFile<WallReinforcementConfiguration>> configs)
        {
            return configs;
        }

        public override string GetPath()
        {
            return GetPathToConfigs();
        }

        public override WallReinforcementConfiguration GetNewDefaultConfig()
        {
            return ConstructDefault();
        }

        public static string GetPathToConfigs()
        {
            const string storageFolderName = "Wall Reinforcement Configurations";

            // If checking or creating the usual folder throws, the path falls back to the
            // application data tool folder; errors in that fallback are not caught.
            var path = Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(""), storageFolderName);
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch
            {
                path = Path.Combine(ApplicationData.GetApplicationDataAndToolFolder(), storageFolderName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }

            return path;
        }
    }
}
