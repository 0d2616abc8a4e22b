/*
 * Model classes for a beam reinforcement setup and the entries that pair it with rebar keys.
 * BeamReinforcementConfig bundles covers, main, stirrup and support bar settings and a section
 * shape, and can write itself to an XML file. BeamReinforcementInfo pairs one config with a key
 * list. BeamReinforcementObject keeps a list of such pairs and finds them again by the config's
 * GUID.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Services;
using System.Collections.Generic;
using SybeMex.Utilities;
using Ac.Mui;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam
{
    public class BeamReinforcementInfo
    {
        public BeamReinforcementConfig BeamRebarConfiguration { get; set; } = new BeamReinforcementConfig();
        public List<RebarKeyAndValue<int, OwnerProperty>> RebarTypeAndIds { get; set; } =
            new List<RebarKeyAndValue<int, OwnerProperty>>();

        public BeamReinforcementInfo()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reinfConfig">Configuration for each batch.One batch per mainBar, Stirrup, Support</param>
        /// <param name="rebarTypeAndIds"> A helper list of ints, to track how many and what type of rebar is created</param>

        public BeamReinforcementInfo(BeamReinforcementConfig reinfConfig, List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds)
        {
            // Both assignments keep the caller's references, not copies, so later changes to
            // reinfConfig or the list show through this object.
            BeamRebarConfiguration = reinfConfig; //Update
            RebarTypeAndIds = rebarTypeAndIds; //Update
        }

        public void AddRebarTypeAndIds(List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds)
        {
            // Appends as given, without checking for duplicate keys.
            RebarTypeAndIds.AddRange(rebarTypeAndIds);
        }

        public void RemoveRebarTypeAndIds(List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds)
        {
            // An empty argument has nothing to match, so the method returns before scanning.
            if (rebarTypeAndIds.Count == 0)
                return;
            // Walks the stored list backwards so RemoveAt(i) does not shift entries not yet
            // visited. Every stored entry whose Key equals any argument Key is removed, and Values
            // are not compared. Example: stored keys [3,5,3] with argument [3] removes index 2,
            // keeps 5, then removes index 0, leaving [5].
            for (int i = RebarTypeAndIds.Count - 1; i >= 0; i--)
                for (int j = 0; j < rebarTypeAndIds.Count; j++)
                    if (RebarTypeAndIds[i].Key == rebarTypeAndIds[j].Key)
                    {
                        RebarTypeAndIds.RemoveAt(i);
                        // Stops comparing once entry i is gone, since index i no longer holds it.
                        break;
                    }
        }
    }

    public class BeamReinforcementObject
    {

        public List<BeamReinforcementInfo> BeamReinforcementData { get; set; } =
            new List<BeamReinforcementInfo>();

        /// <summary>
        /// Add a BeamReinforcementInfo entry
        /// </summary>
        /// <param name="newReinforcementInfo"></param>
        public void AddReinforcementData(BeamReinforcementInfo newReinforcementInfo)
        {
            BeamReinforcementData.Add(newReinforcementInfo);
        }

        /// <summary>
        /// Remove the entry whose configuration has the same GUID
        /// </summary>
        public void RemoveReinforcementData(BeamReinforcementInfo newReinforcementInfo)
        {
            // If no entry shares the GUID, Find yields null and Remove returns false, leaving the
            // list unchanged. Only the first matching entry is removed.
            BeamReinforcementData.Remove(
                BeamReinforcementData.Find(x => x.BeamRebarConfiguration.GUID == newReinforcementInfo.BeamRebarConfiguration.GUID));
        }
    }

    /// <summary>
    /// Main bar settings: common settings plus a list of MainItemInConfig items, which starts empty
    /// rather than null.
    /// </summary>
    public class BeamMainBarConfig
    {
        public bool IsBeamReinforcement = true;
        public Common.CommonSettings CommonSettings = new Common.CommonSettings();
        public List<MainItemInConfig> Items = new List<MainItemInConfig>();
    }

    public class BeamReinforcementConfig : Repository.Configuration.ConfigurationNameAndGuid, Repository.Configuration.IXmlConfiguration, Repository.Configuration.Interfaces.IConfiguration, Repository.Configuration.IXmlConfigurationWithPersistance<BeamReinforcementConfig>
    {

        public bool IsPedefinedConfig { get; set; }

        /// <summary>
        /// Writes this config as XML into the beam repository folder, creating the folder first if
        /// it is missing. A null, empty or whitespace name falls back to ConfigurationName, so
        /// ConfigurationName "Default" gives Default.xml. There is no try block, so exceptions
        /// reach the caller; otherwise the result is true.
        /// </summary>
        public bool Persist(string name = "")
        {
            // Set before saving and left set after the method returns.
            MessageGenerator.AcceptAllWarnings = true;
            string path = ConfigUtilities.BeamReinforcementRepository.GetPathToConfigs();
            if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);
            if (string.IsNullOrWhiteSpace(name))
            {
                Utilities.AppDomainUtils.ApplicationData.SerializeXmlWithPath(this, System.IO.Path.Combine(path, ConfigurationName + ".xml"));
                return true;
            }
            else
            {
                Utilities.AppDomainUtils.ApplicationData.SerializeXmlWithPath(this, System.IO.Path.Combine(path, name + ".xml"));
                return true;
            }
        }
        /// <summary>
        /// Each sub-config starts with its own defaults, so a new config is complete without
        /// further setup.
        /// </summary>
        public BeamCover BeamCovers = new BeamCover();
        public BeamMainBarConfig MainBarConfig = new BeamMainBarConfig();
        public BeamStirrupBarConfig StirrupBarConfig = new BeamStirrupBarConfig();
        public BeamSupportBarConfig SupportBarConfig = new BeamSupportBarConfig();
        public SectionShape BType = SectionShape.Rect;
    }
    public class BeamStirrupBarConfig
    {
        public Common.CommonSettings CommonSettings = new Common.CommonSettings();
        public List<StirrupItemInConfig> Items = new List<StirrupItemInConfig>();
    }
}
