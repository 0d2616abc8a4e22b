/*
 * Keeps beam reinforcement configurations in a folder on disk and makes sure each of the shapes
 * Rect, LRight and TInvertSym has at least one, persisting a predefined default for any shape that
 * has none. GetRepository stores the Revit document in a static field, then reads the folder
 * through Init and adds any missing defaults; ReLoad repeats those same two steps. Lists handed
 * out pass through OnConfigReturn, which keeps only the shape set by SetFilter. GetDefaultConfig
 * picks one configuration through a fixed order of fallbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SybeMex.CommonControls.Services;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Repository.Common;
using SybeMex.Repository.Configuration;
using SybeMex.Repository.Repositories.Implementations;
using Ac.Mui;
using Autodesk.Revit.DB;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Utilities.AppDomainUtils;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class BeamReinforcementRepository : GenericRepository<BeamReinforcementConfig>
    {
        /// <summary>
        /// This field is static, so every instance shares it; the latest GetRepository call decides
        /// which document ConstructDefault reads from.
        /// </summary>
        private static Document _doc;

        public SectionShape BType { get; set; }

        /// <summary>
        /// The constructor is protected, so outside code gets instances through GetRepository,
        /// which sets _doc before building one.
        /// </summary>
        protected BeamReinforcementRepository() : base(false) { }

        protected void CheckIfAnyAvailable()
        {
            // When nothing was read at all, all three defaults are written together and the folder
            // is re-read once.
            if (!Configurations.Any())
            {
                var defRect = ConstructDefault (SectionShape.Rect);
                var defL = ConstructDefault(SectionShape.LRight);
                var defInvT = ConstructDefault(SectionShape.TInvertSym);

                defRect.Persist();
                defL.Persist();
                defInvT.Persist();

                ReLoad();
                return;

            }

            // Otherwise each missing shape gets its own default. ReLoad runs Init and then this
            // method again, so the checks repeat on the re-read list.
            if (!Configurations.Any(x => x.Item.BType == SectionShape.Rect))
            {
                var def = ConstructDefault(SectionShape.Rect);
                def.Persist();
                ReLoad();
            }

            if (!Configurations.Any(x => x.Item.BType == SectionShape.LRight))
            {
                var def = ConstructDefault(SectionShape.LRight);
                def.Persist();
                ReLoad();
            }

            if (!Configurations.Any(x => x.Item.BType == SectionShape.TInvertSym))
            {
                var def = ConstructDefault(SectionShape.TInvertSym);
                def.Persist();
                ReLoad();
            }
        }

        /// <summary>
        /// The name embeds the enum member; for example, SectionShape.LRight gives "Default LRight
        /// Configuration". Every call gets a fresh GUID and IsPedefinedConfig set to true.
        /// </summary>
        BeamReinforcementConfig ConstructDefault(SectionShape bType )
        {
            var bars = RebarBarCollector.GetRebarBarTypes(_doc);
            var standardHooks = RebarBarCollector.GetRebarStandardHookTypes(_doc);
            var stirrupHooks = RebarBarCollector.GetRebarStirrupTieHookTypes(_doc);
            var couplers = RebarBarCollector.GetRebarCouplers(_doc);

            var conf = new BeamReinforcementConfig
            {
                ConfigurationName = $"Default {bType} Configuration",
                GUID = Guid.NewGuid().ToString(),
                IsPedefinedConfig = true,
                BType = bType,
            };

            return conf;
        }

        /// <summary>
        /// Reads the folder again and makes the defaults anew when a section shape has none left.
        /// </summary>
        public override void ReLoad()
        {
            Init();
            CheckIfAnyAvailable();
        }

        public static BeamReinforcementRepository GetRepository(Document doc)
        {
            _doc = doc;
            var service = new BeamReinforcementRepository();
            service.Init();
            service.CheckIfAnyAvailable();
            return service;
        }

        protected override IEnumerable<DeserializedObjectFromFile<BeamReinforcementConfig>> OnAllConfigurationsWasReadFromRepository(
            IEnumerable<DeserializedObjectFromFile<BeamReinforcementConfig>> configs)  // Executed when configurations where read 
        {
            return configs;
        }

        public void SetFilter(SectionShape bType)
        {
            BType = bType;
        }

        // Filter according to the set BType
        public override List<BeamReinforcementConfig> OnConfigReturn(List<BeamReinforcementConfig> configs)
        {
            // Until SetFilter is called, BType holds default(SectionShape), so only configurations
            // with that shape are returned.
            return configs.Where(x => x.BType == BType).ToList();
            
        }


        public override string GetPath()
        {
            return GetPathToConfigs();
        }

        /// <summary>
        /// Uses a "Beam Reinforcement Configurations" subfolder of the configurations folder and
        /// creates it when absent. If checking or creating it throws, the same subfolder under the
        /// application data tool folder is used instead; an exception there is not caught.
        /// </summary>
        public static string GetPathToConfigs()
        {
            var path = Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(), "Beam Reinforcement Configurations");

            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch
            {
                path = Path.Combine(ApplicationData.GetApplicationDataAndToolFolder(), "Beam Reinforcement Configurations");

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                return path;
            }

            return path;
        }

        /// <summary>
        /// Tries three choices in order: the configuration named by DefaultConfigInfo (any
        /// exception in that lookup is ignored), then the first Rect configuration, then the first
        /// whose name is not "-1". Returns null when none of them match.
        /// </summary>
        public DeserializedObjectFromFile<BeamReinforcementConfig> GetDefaultConfig()
        {
            try
            {
                var conf = Configurations.FirstOrDefault(x => x.Item.ConfigurationName == DefaultConfigInfo.ConfigurationName);
                if (conf?.Item != null)
                    return conf;
            }
            catch
            {
            }

            var result = Configurations.FirstOrDefault(x => x.Item.BType == SectionShape.Rect);
            if (result is null)
            {
                result = Configurations.FirstOrDefault(x => x.Item.ConfigurationName != "-1");
            }
            return result;
        }
    }
}
