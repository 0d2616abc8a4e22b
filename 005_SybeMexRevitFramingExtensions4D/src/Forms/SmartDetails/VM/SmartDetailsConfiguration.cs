using System.Collections.Generic;
using System.IO;
using SybeMex.CommonControls.Services;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Repository.Configuration;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM
{
    /// <summary>
    /// Which details are placed where elements meet at their end faces and at their side faces,
    /// in four priorities each.
    /// </summary>
    public class SmartDetailsConfiguration : FolderXmlConfiguration<SmartDetailsConfiguration>
    {
        public override string Folder => Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(GLOBAL_PARAMETERS.CONF_PREFIX), "Smart Details Configurations");

        public List<SDRule> EndFacesRules { get; set; } = new List<SDRule>();

        public List<SDRule> SideFacesRules { get; set; } = new List<SDRule>();
    }

    /// <summary>
    /// The smart details window's tree: end faces and side faces, a tab for each priority.
    /// </summary>
    public class SmartDetailsTreeWindowVM : TreeWindowVM
    {
        public SmartDetailsTreeWindowVM(SmartDetailsConfiguration config)
        {
            AddNode(Ac.Mui.Localization.GetString("globalCaptionPointEndFaces", "End Faces"), "PointEndFaces", config.EndFacesRules,
                new PointEndFacesTab(), new PointEndFacesTab2(), new PointEndFacesTab3(), new PointEndFacesTab4());
            AddNode(Ac.Mui.Localization.GetString("globalCaptionPointSideFaces", "Side Faces"), "PointSideFaces", config.SideFacesRules,
                new PointSideFacesTab(), new PointSideFacesTab2(), new PointSideFacesTab3(), new PointSideFacesTab4());
        }

        /// <summary>
        /// Each priority's tab edits its rule; a configuration with fewer rules gets empty ones.
        /// </summary>
        private void AddNode(string caption, string tag, List<SDRule> rules, params MouseMoveChangeImageTabBase[] tabs)
        {
            var nodeTabs = new ObservableCollectionEx<ITreeViewTabProvider>();
            for (int i = 0; i < tabs.Length; i++)
            {
                if (rules.Count <= i)
                {
                    rules.Add(new SDRule { ConnTypeSettings = new ConnTypeSettings() });
                }

                tabs[i].Data = rules[i];
                nodeTabs.Add(tabs[i]);
            }

            TreeNodes.Add(new TreeViewNodeProvider(caption, nodeTabs, tag) { Data = rules });
        }
    }
}
