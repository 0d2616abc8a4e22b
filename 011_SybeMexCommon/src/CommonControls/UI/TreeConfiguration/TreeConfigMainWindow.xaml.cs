using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ac.Gui.Controls;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.ElementExtentions;
using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.CommonControls.UI.TreeConfiguration
{
    /// <summary>
    /// The configuration window: a list of configurations, the tree's nodes on the left and the
    /// chosen node's tabs on the right. Each tab shows its Data through the template whose key is
    /// the tab's TAG, looked up in the window's resources.
    /// </summary>
    public partial class TreeConfigMainWindow : Window
    {
        public TreeConfigMainWindow()
        {
            InitializeComponent();
            var help = new CommandBinding(ApplicationCommands.Help);
            help.Executed += (sender, e) =>
            {
                if (!string.IsNullOrWhiteSpace(HelpUrl))
                {
                    HttpLinkLauncher.OpenLink(HelpUrl);
                }
            };
            CommandBindings.Add(help);

            // The tabs' list commands allow or refuse by the rows chosen, so they are asked again
            // whenever a choice changes.
            AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler((sender, e) => RelayCommandWithRS.RaiseRequerySuggested()));
        }

        public DocumentContainer DocHolder { get; set; }

        public string HelpUrl { get; set; }

        /// <summary>
        /// False when OK only closes the window and the caller keeps the edited configuration.
        /// </summary>
        public bool OkToSave { get; set; } = true;

        /// <summary>
        /// The tree of the configuration shown.
        /// </summary>
        public TreeWindowVM Nodes { get; private set; }

        /// <summary>
        /// Shows the tree of a configuration, keeping the node and tab chosen before when the new
        /// tree has them.
        /// </summary>
        public void BindCurrentConfig(TreeWindowVM nodes)
        {
            int node = listBox.SelectedIndex;
            int tab = tc.SelectedIndex;
            Nodes = nodes;
            listBox.ItemsSource = nodes.TreeNodes;
            listBox.SelectedIndex = node >= 0 && node < nodes.TreeNodes.Count ? node : 0;
            if (tab > 0 && tab < tc.Items.Count)
            {
                tc.SelectedIndex = tab;
            }
        }

        private TreeViewNodeProvider _shownNode;

        private void OnNodeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_shownNode != null)
            {
                _shownNode.TabsProvider.CollectionChanged -= OnTabsChanged;
            }

            _shownNode = listBox.SelectedItem as TreeViewNodeProvider;
            if (_shownNode != null)
            {
                _shownNode.TabsProvider.CollectionChanged += OnTabsChanged;
            }

            ShowTabs(0);
        }

        /// <summary>
        /// A tab added or removed by the node's own tabs shows at once; the same place stays chosen.
        /// </summary>
        private void OnTabsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ShowTabs(tc.SelectedIndex);
        }

        private void ShowTabs(int selected)
        {
            tc.Items.Clear();
            if (_shownNode != null)
            {
                foreach (var tab in _shownNode.TabsProvider.Where(x => !(x is TreeViewTabProviderBase t) || t.IsVisible))
                {
                    // The tab itself is the item's data context, for a template that offers the tab's
                    // own commands.
                    var item = new TabItem { Header = tab.DisplayName, Content = tab.Data, DataContext = tab };
                    item.SetResourceReference(ContentControl.ContentTemplateProperty, tab.TAG);
                    tc.Items.Add(item);
                }

                tc.SelectedIndex = Math.Max(0, Math.Min(selected, tc.Items.Count - 1));
            }
        }
    }
}
