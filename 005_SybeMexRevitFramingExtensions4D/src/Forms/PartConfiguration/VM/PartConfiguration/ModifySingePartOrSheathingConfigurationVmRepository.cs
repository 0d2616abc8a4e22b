/*
 * Serves one part or sheathing configuration, taken from a PartOrSheathingConfiguration, as a
 * one-entry repository, so the configuration editor can work on it without reading configuration
 * files. The constructor picks the item and the configuration folder by the type argument, seeds
 * the list with that item and then fills in its view-model data through
 * OnDeserializedFillNeededData. SaveConfigurationWithInstanceLogic uses an "Instance" suffix on
 * GUIDs: a first save marks the edited config, and a later save with that marked GUID writes it
 * back over the entry that carries the plain GUID.
 */
using System.Collections.Generic;
using System.Linq;
using SybeMex.Repository.Common;
using SybeMex.Repository.Configuration;
using SybeMex.Repository.Configuration.Interfaces;
using SybeMex.Repository.Repositories.Implementations;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.Configurations.LayeredTypes;
using SybeMex.Revit.FramingExtensions4D.Classes.Parts.Split.Strategies;
using SybeMex.Utilities;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.PartConfiguration
{
    public class ModifySingePartOrSheathingConfigurationVmRepository<T>: GenericRepository<T> 
        where T : class, IXmlConfiguration, IXmlConfigurationWithPersistance<T>,new() 

    {
        /// <summary>
        /// Set once in the constructor by the branch matching T and handed out by GetPath.
        /// </summary>
        private readonly string _pathToConfigs;


        public ModifySingePartOrSheathingConfigurationVmRepository(PartOrSheathingConfiguration psc) : base(false)
        {
            var item = default(T);

            // Only the branch whose view-model type equals T runs, so at most one of the two sets
            // the item and the path.
            if (typeof(T) == typeof(SheathingConfigurationVM))
            {
                item = psc.SheathingConfiguration ;

                _pathToConfigs = GLOBAL_PARAMETERS.GetSplitSheathingPartsConfigPath();
            }

            if (typeof(T) == typeof(PartConfigurationVM))
            {
                item = psc.PanelingConfiguration;

                _pathToConfigs = GLOBAL_PARAMETERS.GetSplitPartsConfigPath();
            }


            // The default-name provider gets the folder chosen above and starts with the wrapped
            // item's name; SaveConfigurationWithInstanceLogic later overwrites that name.
            base.DefaultConfigInfo = new DefaultConfigurationNameProvider(_pathToConfigs) {ConfigurationName =item.ConfigurationName};


            // The repository holds just this one entry, with an empty string as its source.
            _configurations = new List<DeserializedObjectFromFile<T>>
            { new DeserializedObjectFromFile<T>(item, string.Empty) };

            OnDeserializedFillNeededData(item);
        }


        public override bool InsertToConfigurationsPartOrSheathing(T newConfig)
        {
            // Copies the current list, adds to the copy and then swaps it in, so the list that
            // _configurations held before is left as it was; the result is always true.
            var newSetConfigs = new List < DeserializedObjectFromFile<T>>(_configurations);
            newSetConfigs.Add(new DeserializedObjectFromFile<T>(newConfig, string.Empty));

            _configurations = newSetConfigs;
            return true;
        }

        public override bool SaveConfigurationWithInstanceLogic(T config, bool plsOnlyInstances = false)
        {
            // Example: saving a config with GUID "A1" goes to the else branch, becomes
            // "A1Instance" and returns true; saving "A1Instance" later strips it back to "A1",
            // finds that entry and replaces it. Replace drops every occurrence of "Instance", not
            // only the trailing one.
            if (config.GUID.EndsWith("Instance"))
            {
                //we remove the instance part
                string guidOriginal = config.GUID.Replace("Instance", "");

                //We will search for the config instance here and replace the info accourdingly
                var correspondingConfigFile = Configurations.FirstOrDefault(x => x.Item.GUID == guidOriginal);

                //If we find it we will replace it
                if (correspondingConfigFile != null)
                {
                    // The stored entry gets a copy with the old name and the plain GUID, so the
                    // incoming object keeps its own name and its suffixed GUID.
                    var newConfig = config.Copy();
                    newConfig.ConfigurationName = correspondingConfigFile.Item.ConfigurationName; //Set it the old name
                    newConfig.GUID = correspondingConfigFile.Item.GUID; //Indeed we replace the old config with the new one

                    correspondingConfigFile.Item = newConfig;
                    correspondingConfigFile.Item.Persist(string.Empty);

                    return true;
                }
            }
            else
            {
                if (!plsOnlyInstances)
                {
                    // This changes the caller's object, so passing it in again later takes the
                    // instance branch above.
                    config.GUID = config.GUID + "Instance";

                    DefaultConfigInfo.ConfigurationName = config.ConfigurationName;

                    return true;
                }
            }

            // Reached when an instance GUID has no matching entry, or when plsOnlyInstances stops
            // a plain config from being marked.
            return false;
        }

        /// <summary>
        /// Static, so it can complete an item apart from any repository instance: a part VM goes
        /// through the shared after-read fill as a one-item list, and a sheathing VM gets the list
        /// of division-profile types.
        /// </summary>
        public static void  OnDeserializedFillNeededData(T item)
        {
            try
            {
                var asPart = item as PartConfigurationVM;
                if (asPart != null)
                {
                    //Create the Deserialized configVm with setting with the default source
                    List<DeserializedObjectFromFile<T>> instances = new List<DeserializedObjectFromFile<T>>
                    {
                        new DeserializedObjectFromFile<T>((dynamic)asPart, string.Empty)
                    };


                    PartOrSheathingConfigurationVmRepository<T>.FilllConfigurationsDataAfterReadFromDisk(instances);
                }

                var asSheatting = item as SheathingConfigurationVM;
                if (asSheatting != null)
                {
                    List<FamilySymbol> divisionProfiles = PartSplitCalculationUtils
                        .GetAvailableDivisionProfiles(GLOBAL_SETTINGS.DocumentStatic);

                    var deserializedTypesSource = divisionProfiles.Select(x => new SerializedType(x))
                        .ToList();


                    // The "-- None --" choice with TypeUID "-1" is added after all division
                    // profiles, so it is always the last entry passed on.
                    deserializedTypesSource.Add(new SerializedType { TypeName = "-- None --", TypeUID = "-1"});

                    PartOrSheathingConfigurationVmRepository<T>.FillNeededData(deserializedTypesSource, divisionProfiles, asSheatting);
                }
            }
            catch
            {

            }
        }

        public override string GetPath()
        {
            return _pathToConfigs;
        }
    }
}
