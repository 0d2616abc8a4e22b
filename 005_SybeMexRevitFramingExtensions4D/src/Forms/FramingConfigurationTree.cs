using Autodesk.Revit.DB.Structure;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;
using SybeMex.Revit.FramingExtensions4D.Forms.TAB.LIST;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.FramingExtensions4D.Forms
{
    /// <summary>
    /// The nodes of the framing configuration tree, captioned, iconed and shown as the node
    /// descriptors of the configuration kind, host and material say.
    /// </summary>
    public static class FramingConfigurationTree
    {
        /// <summary>
        /// The descriptors of a configuration kind on a host: log, siding, vertical siding and
        /// batten sets of their own, studs and plates (and any other kind) by host and material.
        /// </summary>
        public static TreeNodesInfoVM GetNodesInfo(ConfigurationType ct, FrameHostType ft, StructuralMaterialType mt)
        {
            switch (ct)
            {
                case ConfigurationType.WoodLog:
                    return TreeNodesInfoVM.GetLogInfo(ft);
                case ConfigurationType.Siding:
                    return TreeNodesInfoVM.GetSidingInfo(ft);
                case ConfigurationType.VerticalSiding:
                    return TreeNodesInfoVM.GetVerticalSidingInfo(ft);
                case ConfigurationType.Batting:
                    return TreeNodesInfoVM.GetBattenInfo(ft);
                default:
                    return new TreeNodesInfoVM(ft, mt);
            }
        }

        /// <summary>
        /// The tree's nodes in order, one per node tag; steel frames bridge where wood frames nog.
        /// </summary>
        public static TreeWindowVM Build(ConfigurationType ct, FrameHostType ft, StructuralMaterialType mt)
        {
            bool steel = mt == StructuralMaterialType.Steel;
            string[] tags =
            {
                "CommonSettings", "WallFraming", "WindowFraming", "DoorFraming", "OpeningFraming", "LConnection",
                "TConnection", "FConnection", "VConnection", "Ridge", steel ? "Bridging" : "Nogging",
                steel ? "Bridging2" : "Nogging2", "VerticalNogging", "CutOpenings", "Brace", "HorAdditionalElements",
                "VerAdditionalElements", "VerHoleElements", "DetailsOnHorElements", "DetailsOnStud"
            };
            var nodes = new ObservableCollectionEx<NameIRuleParameterProviderExtended>();
            foreach (string tag in tags)
            {
                nodes.Add(new NameIRuleParameterProviderExtended(tag));
            }

            GetNodesInfo(ct, ft, mt).SetTo(nodes);
            var tree = new TreeWindowVM();
            foreach (var node in nodes)
            {
                tree.TreeNodes.Add(new TreeViewNodeProvider(node.Name, new ObservableCollectionEx<ITreeViewTabProvider>(), node.TAG)
                {
                    ImageResourceName = node.ImageResourceName,
                    IsVisible = node.IsVisible
                });
            }

            return tree;
        }
    }
}
