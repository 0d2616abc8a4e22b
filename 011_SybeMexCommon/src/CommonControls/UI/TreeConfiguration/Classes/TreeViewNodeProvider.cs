using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// A node of the window's tree: its caption and picture, and the tabs shown when it is chosen.
    /// </summary>
    public class TreeViewNodeProvider
    {
        public TreeViewNodeProvider(string name, ObservableCollectionEx<ITreeViewTabProvider> tabsProvider, string tag)
        {
            Name = name;
            TabsProvider = tabsProvider;
            TAG = tag;
        }

        public string Name { get; }

        /// <summary>
        /// A key that does not change with the language, to find the node by.
        /// </summary>
        public string TAG { get; }

        public ObservableCollectionEx<ITreeViewTabProvider> TabsProvider { get; }

        /// <summary>
        /// The pack URI of the node's picture.
        /// </summary>
        public string ImageResourceName { get; set; }

        public object Data { get; set; }

        /// <summary>
        /// A hidden node is left out of the window's tree.
        /// </summary>
        public bool IsVisible { get; set; } = true;
    }
}
