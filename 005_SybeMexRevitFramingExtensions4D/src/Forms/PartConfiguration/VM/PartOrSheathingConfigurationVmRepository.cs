using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.Repository.Common;
using SybeMex.Repository.Configuration;
using SybeMex.Repository.Repositories.Implementations;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.Configurations.LayeredTypes;
using SybeMex.Revit.FramingExtensions4D.Classes.Parts.Split.Strategies;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    /// <summary>
    /// The part or the sheathing configurations in their folder, each given the division profiles
    /// of the document of the running command (GLOBAL_SETTINGS.DocumentStatic) when read.
    /// </summary>
    public class PartOrSheathingConfigurationVmRepository<T> : GenericRepository<T> where T : class, IXmlConfiguration, new()
    {
        public PartOrSheathingConfigurationVmRepository() : base(true)
        {
        }

        public override string GetPath()
        {
            return typeof(T) == typeof(SheathingConfigurationVM)
                ? GLOBAL_PARAMETERS.GetSplitSheathingPartsConfigPath()
                : GLOBAL_PARAMETERS.GetSplitPartsConfigPath();
        }

        public override T GetNewDefaultConfig()
        {
            var config = new T();
            FilllConfigurationsDataAfterReadFromDisk(new List<DeserializedObjectFromFile<T>> { new DeserializedObjectFromFile<T>(config) });
            return config;
        }

        protected override IEnumerable<DeserializedObjectFromFile<T>> OnAllConfigurationsWasReadFromRepository(IEnumerable<DeserializedObjectFromFile<T>> configs)
        {
            var read = configs.ToList();
            FilllConfigurationsDataAfterReadFromDisk(read);
            return read;
        }

        /// <summary>
        /// Offers every layout of the configurations the document's division profiles, and none.
        /// </summary>
        public static void FilllConfigurationsDataAfterReadFromDisk(List<DeserializedObjectFromFile<T>> configs)
        {
            List<FamilySymbol> divisionProfiles = PartSplitCalculationUtils.GetAvailableDivisionProfiles(GLOBAL_SETTINGS.DocumentStatic);
            var types = divisionProfiles.Select(x => new SerializedType(x)).ToList();
            types.Add(new SerializedType { TypeName = "-- None --", TypeUID = "-1" });
            foreach (var config in configs)
            {
                if (config.Item is PartConfigurationVM part)
                {
                    part.SheatingLayoutSettings.SetAvailableDivisionProfiles(types);
                }

                if (config.Item is SheathingConfigurationVM sheathing)
                {
                    FillNeededData(types, divisionProfiles, sheathing);
                }
            }
        }

        /// <summary>
        /// Offers the inner and the outer layout of the sheathing configuration the division
        /// profiles given as types, of which the document's are the profiles.
        /// </summary>
        public static void FillNeededData(List<SerializedType> types, List<FamilySymbol> divisionProfiles, SheathingConfigurationVM config)
        {
            config.SheatingLayoutSettings.InnerSheathing.SetAvailableDivisionProfiles(types);
            config.SheatingLayoutSettings.OuterSheathing.SetAvailableDivisionProfiles(types);
        }
    }
}
