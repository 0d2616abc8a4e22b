/*
 * Holds the column reinforcement configurations read from a folder, keeps at least one
 * configuration for each section shape (Rect and Round), and filters returned lists by the current
 * shape. GetRepository is the way in from outside: it stores the Revit document, reads the folder
 * through Init, and then persists any missing defaults. ReLoad repeats that read-and-check
 * sequence. The folder comes from GetPathToConfigs, which falls back to the application data
 * folder when the configured one cannot be created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Repository.Common;
using SybeMex.Repository.Configuration;
using SybeMex.Utilities.AppDomainUtils;
using SybeMex.CommonControls.Services;
using SybeMex.Repository.Repositories.Implementations;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class ColumnReinforcementRepository : GenericRepository<ColumnReinforcementConfig>
    {
        /// <summary>
        /// Because this field is static, every instance shares it and each GetRepository call
        /// overwrites it; ConstructDefault reads it.
        /// </summary>
        private static Document _doc;

        /// <summary>
        /// OnConfigReturn filters by this shape; it is set through SetFilter.
        /// </summary>
        public SectionShape BType { get; set; }

        protected ColumnReinforcementRepository() : base(false)
        {
        }

        protected void CheckIfAnyAvailable()
        {
            // When nothing was read, both defaults are persisted before a single reload, instead
            // of reloading after each one.
            if (!Configurations.Any())
            {
                var defaultConfigRect = ConstructDefault(SectionShape.Rect);
                var defaultConfigRound = ConstructDefault(SectionShape.Round);
                defaultConfigRect.Persist("");
                defaultConfigRound.Persist("");
                // ReLoad rereads the folder and runs this check again on what it read.
                ReLoad();
                return;
            }

            // Each shape is checked on its own, so a folder holding only Round configurations gets
            // just a Rect default.
            if (!Configurations.Any(x => x.Item.BType == SectionShape.Rect))
            {
                ConstructDefault(SectionShape.Rect).Persist("");
                ReLoad();
            }
            if (!Configurations.Any(x => x.Item.BType == SectionShape.Round))
            {
                ConstructDefault(SectionShape.Round).Persist("");
                ReLoad();
            }
        }

        private ColumnReinforcementConfig ConstructDefault(SectionShape bType)
        {
            RebarBarCollector.GetRebarBarTypes(_doc);
            RebarBarCollector.GetRebarStandardHookTypes(_doc);
            RebarBarCollector.GetRebarStirrupTieHookTypes(_doc);
            RebarBarCollector.GetRebarCouplers(_doc);
            // For Round the name becomes "Default Round Configuration"; each default gets a new
            // GUID and is marked predefined.
            return new ColumnReinforcementConfig
            {
                ConfigurationName = $"Default {bType} Configuration",
                GUID = Guid.NewGuid().ToString(),
                IsPedefinedConfig = true,
                BType = bType,
            };
        }
 
        /// <summary>
        /// Reads the folder again and makes the defaults anew when a section shape has none left.
        /// </summary>
        public override void ReLoad()
        {
            Init();
            CheckIfAnyAvailable();
        }

        public static ColumnReinforcementRepository GetRepository(Document doc)
        {
            _doc = doc;
            var repository = new ColumnReinforcementRepository();
            repository.Init();
            repository.CheckIfAnyAvailable();
            return repository;
        }

        protected override IEnumerable<DeserializedObjectFromFile<ColumnReinforcementConfig>> 
            OnAllConfigurationsWasReadFromRepository(IEnumerable<DeserializedObjectFromFile<ColumnReinforcementConfig>> configs)
        {
            return configs;
        }

        public void SetFilter(SectionShape bType)
        {
            BType = bType;
        }

        public override List<ColumnReinforcementConfig> OnConfigReturn(List<ColumnReinforcementConfig> configs)
        {
            // Keeps only configurations of the current BType; for example, with BType Round every
            // Rect configuration is dropped.
            return configs.Where(x => x.BType == BType).ToList();
        }

        public override string GetPath() => GetPathToConfigs();
            
        public static string GetPathToConfigs()
        {
            var path = 
                System.IO.Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(""), 
                "Column Reinforcement Configurations");
            
            // Configurations sit in a subfolder named by GLOBAL_PARAMETERS.CONF_PREFIX under the
            // column folder.
            path = System.IO.Path.Combine(path, GLOBAL_PARAMETERS.CONF_PREFIX);
            
            try
            {
                if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);
            }
            catch
            {
                // This fallback runs when the existence check or the creation throws. It has no
                // prefix subfolder, and an error here is not caught.
                path = System.IO.Path.Combine(ApplicationData.GetApplicationDataAndToolFolder(), "Column Reinforcement Configurations");
                if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);
                return path;
            }
            
            return path;
        }

        public DeserializedObjectFromFile<ColumnReinforcementConfig> GetDefaultConfig()
        {
            try
            {
                // Any exception from this name lookup is swallowed, so the fallbacks below still
                // run.
                var conf = Configurations.FirstOrDefault(x => x.Item.ConfigurationName == DefaultConfigInfo.ConfigurationName);
                if (conf?.Item != null) return conf;
            }
            catch
            {
                // ignored
            }

            // Falls back first to the first Rect configuration, then to the first whose name is
            // not "-1"; the result is null when none is left.
            var result = Configurations.FirstOrDefault(x => x.Item.BType == SectionShape.Rect);
            if (result == null)
            {
                result = Configurations.FirstOrDefault(x => x.Item.ConfigurationName != "-1");
            }
            return result;
        }
    }
}
