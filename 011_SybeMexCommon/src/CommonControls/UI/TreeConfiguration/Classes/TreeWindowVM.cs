using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// What a tree window shows of one configuration: its nodes, in order, each with its tabs.
    /// </summary>
    public class TreeWindowVM
    {
        public ObservableCollectionEx<TreeViewNodeProvider> TreeNodes { get; } = new ObservableCollectionEx<TreeViewNodeProvider>();
    }
}
