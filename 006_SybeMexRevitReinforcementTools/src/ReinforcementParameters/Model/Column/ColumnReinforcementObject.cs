/*
 * Tracks column reinforcement the same way as the beam model. ColumnReinforcementObject keeps a
 * list of ColumnReinforcementInfo entries and finds them again by their config's GUID. Each entry
 * pairs a ColumnReinforcementConfig with a list of rebar keys. The config holds covers, main,
 * stirrup and corbel bar settings and a section shape, and saves itself as XML in the column
 * repository folder.
 */
using System.Collections.Generic;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column
{
    public class ColumnReinforcementObject
    {
        public List<ColumnReinforcementInfo> ColumnReinforcementData { get; set; } =
            new List<ColumnReinforcementInfo>();

        /// <summary>
        /// Add a ColumnReinforcementInfo entry
        /// </summary>
        /// <param name="newReinforcementInfo"></param>
        public void AddReinforcementData(ColumnReinforcementInfo newReinforcementInfo)
        {
            // There is no GUID check, so two entries with one GUID can coexist, and
            // RemoveReinforcementData then removes only the first.
            ColumnReinforcementData.Add(newReinforcementInfo);
        }

        /// <summary>
        /// Remove the entry whose configuration has the same GUID
        /// </summary>
        public void RemoveReinforcementData(ColumnReinforcementInfo newReinforcementInfo)
        {
            // When no GUID matches, Find yields null and Remove returns false, leaving the list as
            // it was.
            ColumnReinforcementData.Remove(
                ColumnReinforcementData.Find(x => x.ColumnRebarConfiguration.GUID == newReinforcementInfo.ColumnRebarConfiguration.GUID));
        }
    }

    /// <summary>
    /// A helper class pairing a column reinforcement configuration with the collection element "RebarTypeAndIds".
    /// </summary>
    public class ColumnReinforcementInfo
    {
        public ColumnReinforcementConfig ColumnRebarConfiguration { get; set; } = new ColumnReinforcementConfig();
        public List<RebarKeyAndValue<int, OwnerProperty>> RebarTypeAndIds { get; set; } =
            new List<RebarKeyAndValue<int, OwnerProperty>>();

        public ColumnReinforcementInfo()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reinfConfig">Configuration for each batch.One batch per mainBar, Stirrup, Corbel</param>
        /// <param name="rebarTypeAndIds"> A helper list of ints, to track how many and what type of rebar is created</param>

        public ColumnReinforcementInfo(ColumnReinforcementConfig reinfConfig, List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds)
        {
            // Keeps the caller's config and list references rather than copies.
            ColumnRebarConfiguration = reinfConfig; //Update
            RebarTypeAndIds = rebarTypeAndIds; //Update
        }

        public void AddRebarTypeAndIds(List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds)
        {
            // Appends as given; duplicate keys are not filtered.
            RebarTypeAndIds.AddRange(rebarTypeAndIds);
        }

        public void RemoveRebarTypeAndIds(List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds)
        {
            // An empty argument has nothing to match, so the method returns before scanning.
            if (rebarTypeAndIds.Count == 0)
                return;
            // Scans backwards so removing index i leaves the lower, unvisited indices in place.
            // Any stored entry whose Key appears in the argument is removed, and Values are
            // ignored. Example: stored [(7,a),(2,b),(7,c)] with argument [(7,x)] leaves [(2,b)].
            for (int i = RebarTypeAndIds.Count - 1; i >= 0; i--)
                for (int j = 0; j < rebarTypeAndIds.Count; j++)
                    if (RebarTypeAndIds[i].Key == rebarTypeAndIds[j].Key)
                    {
                        RebarTypeAndIds.RemoveAt(i);
                        // Breaks out once entry i is gone, since that index no longer holds it.
                        break;
                    }
        }
    }

    public class ColumnReinforcementConfig : Repository.Configuration.ConfigurationNameAndGuid, Repository.Configuration.IXmlConfiguration, Repository.Configuration.Interfaces.IConfiguration, Repository.Configuration.IXmlConfigurationWithPersistance<ColumnReinforcementConfig>
    {
        public bool IsPedefinedConfig { get; set; }

        /// <summary>
        /// Works like the beam config but under the column repository path. It creates the folder
        /// if missing, then writes name.xml, or ConfigurationName.xml when name is null, empty or
        /// whitespace, and returns true.
        /// </summary>
        public bool Persist(string name = "")
        {
            MessageGenerator.AcceptAllWarnings = true;
            string path = ConfigUtilities.ColumnReinforcementRepository.GetPathToConfigs();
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
        /// Covers use ColumnCover, which carries the beam cover defaults.
        /// </summary>
        public ColumnCover Covers = new ColumnCover();
        public ColumnMainBarConfig MainBarConfig = new ColumnMainBarConfig();
        public ColumnStirrupBarConfig StirrupBarConfig = new ColumnStirrupBarConfig();
        public ColumnCorbelBarConfig CorbelBarConfig = new ColumnCorbelBarConfig();
        public SectionShape BType = SectionShape.Rect;
    }
   
}
