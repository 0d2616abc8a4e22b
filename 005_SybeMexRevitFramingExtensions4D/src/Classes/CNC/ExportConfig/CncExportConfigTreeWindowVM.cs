/*
 * Builds three tree nodes over one AdvancedConfigVM, each tab taking that config as Data, except
 * siding nailing tabs, whose Data is one entry of SidingNailing. The entry list and the nailing
 * tabs are kept in step: adding from a tab inserts a new entry after its entry and a new tab after
 * it, and removing drops both. Tabs reach the add and remove handlers through WeakAction wrappers.
 */
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc;
using SybeMex.Revit.WPFStyles.EventsHandlers.WeakAction;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig
{
    /// <summary>
    /// The CNC export window's tree: nailing, trimming, and marking and naming. Each siding
    /// nailing has a tab, which adds another after it or removes itself; the last one stays.
    /// </summary>
    public class CncExportConfigTreeWindowVM : TreeWindowVM
    {
        /// <summary>
        /// The shared configuration whose SidingNailing list mirrors the siding tabs.
        /// </summary>
        private readonly AdvancedConfigVM _config;
        /// <summary>
        /// Kept as a field so add and remove can change the nailing node's tab list after the node
        /// is built.
        /// </summary>
        private readonly ObservableCollectionEx<ITreeViewTabProvider> _nailingTabs;

        public CncExportConfigTreeWindowVM(AdvancedConfigVM config)
        {
            _config = config;
            // Changes the given config itself, so that at least one siding tab is shown.
            if (config.SidingNailing.Count == 0)
            {
                config.SidingNailing.Add(new UiGroupCaption());
            }

            _nailingTabs = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                new MembraneNailingConfigTab { Data = config },
                new PadsNailingConfigTab { Data = config },
                new RotatedPlatesNailingConfigTab { Data = config },
                new InteriorSheatingNailingTab("globalCaptionInteriorSheathingNailing", "Interior Sheathing", "globalCaptionNailing", "Nailing") { Data = config },
                new ExteriorSheatingNailingTab("globalCaptionExteriorSheathingNailing", "Exterior Sheathing", "globalCaptionNailing", "Nailing") { Data = config }
            };
            // Tabs follow the list order, so at first entry i has the tab at index 5 + i, after
            // the five fixed tabs.
            foreach (var sidingNailing in config.SidingNailing)
            {
                _nailingTabs.Add(SidingNailingTab(sidingNailing));
            }

            AddNode("globalCaptionCncNailing", "Nailing", "CncNailing", _nailingTabs);
            AddNode("globalCaptionCncTrimming", "Trimming", "CncTrimming", new ObservableCollectionEx<ITreeViewTabProvider>
            {
                new SheetingTrimmingConfigTab { Data = config },
                new SidingTrimmingConfigTab { Data = config }
            });
            AddNode("globalCaptionCncMarking", "Marking", "CncMarking", new ObservableCollectionEx<ITreeViewTabProvider>
            {
                new NailersMarkingConfigTabProvider { Data = config },
                new ElementNamingConfigTab { Data = config }
            });
        }

        private void AddNode(string key, string caption, string tag, ObservableCollectionEx<ITreeViewTabProvider> tabs)
        {
            // The caption is looked up by key, with the given text as default.
            TreeNodes.Add(new TreeViewNodeProvider(Ac.Mui.Localization.GetString(key, caption), tabs, tag) { Data = _config });
        }

        private SidingNailingConfigTab SidingNailingTab(UiGroupCaption sidingNailing)
        {
            return new SidingNailingConfigTab(new WeakAction<TreeViewTabProviderWithAddRemove>(AddSidingNailingAfter),
                new WeakAction<TreeViewTabProviderWithAddRemove>(RemoveSidingNailing)) { Data = sidingNailing };
        }

        private void AddSidingNailingAfter(TreeViewTabProviderWithAddRemove tab)
        {
            var sidingNailing = new UiGroupCaption();
            // Entries [A, B]: adding from A's tab inserts at 1, giving [A, new, B]; the new tab
            // goes right after A's tab, so both lists keep the same order.
            _config.SidingNailing.Insert(_config.SidingNailing.IndexOf((UiGroupCaption)tab.Data) + 1, sidingNailing);
            _nailingTabs.Insert(_nailingTabs.IndexOf(tab) + 1, SidingNailingTab(sidingNailing));
        }

        private void RemoveSidingNailing(TreeViewTabProviderWithAddRemove tab)
        {
            // The last entry and its tab stay, so the list never drops below one entry.
            if (_config.SidingNailing.Count > 1)
            {
                _config.SidingNailing.Remove((UiGroupCaption)tab.Data);
                _nailingTabs.Remove(tab);
            }
        }
    }
}
