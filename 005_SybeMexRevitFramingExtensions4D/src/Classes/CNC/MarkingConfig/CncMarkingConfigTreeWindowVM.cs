using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig
{
    /// <summary>
    /// The CNC marking window's tree: a node for each kind of element that the UI settings let
    /// the user mark, and the frame naming node when they ask for it.
    /// </summary>
    public class CncMarkingConfigTreeWindowVM : TreeWindowVM
    {
        public CncMarkingConfigTreeWindowVM(MarkingConfigVM config, MarkingConfigUISettings ui)
        {
            string studs = Ac.Mui.Localization.GetString("globalCaptionStudsMarking", "Studs");
            string plates = Ac.Mui.Localization.GetString("globalCaptionPlatesMarking", "Plates");
            string cltPanels = Ac.Mui.Localization.GetString("globalCaptionCltPanelsMarking", "CLT Panels");
            string module = Ac.Mui.Localization.GetString("globalCaptionModuleMarking", "Module");
            string details = Ac.Mui.Localization.GetString("globalCaptionDetailsMarking", "Details");
            string frame = Ac.Mui.Localization.GetString("globalCaptionFrameNaming", "Frame Naming");
            if (ui.AddStudsMarkingNode)
            {
                AddNode(config, studs, "StudsMarking", new StudsMarkingConfigTabProvider("StudsMarkingConfigTab", studs));
            }

            if (ui.AddPlatesMarkingNode)
            {
                AddNode(config, plates, "PlatesMarking", new PlatesMarkingConfigTabProvider("PlatesMarkingConfigTab", plates));
            }

            if (ui.AddCltPanelsMarkingNode)
            {
                AddNode(config, cltPanels, "CltPanelsMarking", new CltPanelsMarkingConfigTabProvider("CltPanelsMarkingConfigTab", cltPanels));
            }

            if (ui.AddModuleMarkingNode)
            {
                AddNode(config, module, "ModuleMarking", new ModuleMarkingConfigTabProvider("ModuleMarkingConfigTab", module));
            }

            if (ui.AddDetailsNode)
            {
                AddNode(config, details, "DetailsMarking", new DetailsMarkingConfigTabProvider("DetailsMarkingConfigTab", details));
            }

            if (ui.AddFrameNamingNode)
            {
                AddNode(config, frame, "FrameNaming", new FrameMarkingConfigTabProvider("FrameMarkingConfigTab", frame),
                    ui.AddMemberTypeIdNameTab ? new ElementIdNameConfigTab() : null);
            }
        }

        private void AddNode(MarkingConfigVM config, string caption, string tag, params MouseMoveChangeImageTabBase[] tabs)
        {
            var nodeTabs = new ObservableCollectionEx<ITreeViewTabProvider>();
            foreach (var tab in tabs)
            {
                if (tab != null)
                {
                    tab.Data = config;
                    nodeTabs.Add(tab);
                }
            }

            TreeNodes.Add(new TreeViewNodeProvider(caption, nodeTabs, tag) { Data = config });
        }
    }
}
