/*
 * Builds the smart assemblies settings tree from two nodes. The rebar dimensioning node has seven
 * tabs, each bound to the whole rebar settings or to one of its groups; the tags node is bound to
 * the tag settings. The tag settings are built from the document when they have no categories, and
 * their template lists are always refilled from it. Any change to a dimensioning group makes all
 * seven tabs redraw their pictures from the full settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Revit.DB;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.FramingExtensions4D.Classes.WorkShop;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
    /// <summary>
    /// The smart assemblies settings window's tree: the bars' dimensioning tabs, whose pictures
    /// follow their check boxes, and the tag settings with the document's choices.
    /// </summary>
    public class SmartAssembliesSettingsTreeWindowVM : TreeWindowVM
    {
        /// <summary>
        /// The root settings, handed to every tab's refresh. Because it is kept as the root, a
        /// TagSettings replaced in the constructor is still reached through it.
        /// </summary>
        private readonly SmartAssembliesSettingsVM _settings;
        /// <summary>
        /// Holds one RefreshTabImages per rebar tab, bound to that tab instance. It is filled
        /// before the first refresh, so no tab is missed.
        /// </summary>
        private readonly List<Action<SmartAssembliesSettingsVM>> _refreshImages = new List<Action<SmartAssembliesSettingsVM>>();

        public SmartAssembliesSettingsTreeWindowVM(SmartAssembliesSettingsVM settings, Document doc)
        {
            _settings = settings;
            var rebar = settings.RebarSettings;
            // Each tab's Data is either the whole rebar settings or the one group it edits. The
            // refresh, however, always receives the root settings.
            var categories = new RebarDimensionCategoriesTabProvider { Data = rebar };
            var rules = new RebarDimRulesTabProvider { Data = rebar.CommonDimensioningInView };
            var both = new RebarParallelAndPerpendicularTabProvider { Data = rebar };
            var parallel = new RebarParallelTabProvider { Data = rebar.ParallelToViewPlane };
            var perpendicular = new RebarPerpendicularTabProvider { Data = rebar.PerpendicularToViewPlane };
            var sets = new RebarParallelBarSetsInViewTabProvider { Data = rebar.ParallelBarSetsInView };
            var single = new RebarSingleBarInViewTabProvider { Data = rebar.SingleBarInView };
            _refreshImages.AddRange(new Action<SmartAssembliesSettingsVM>[]
            {
                categories.RefreshTabImages, rules.RefreshTabImages, both.RefreshTabImages, parallel.RefreshTabImages,
                perpendicular.RefreshTabImages, sets.RefreshTabImages, single.RefreshTabImages
            });
            // The node's Data is the rebar settings as a whole, and "RebarDimensioning" is its
            // tag.
            TreeNodes.Add(new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionRebarDimensioning", "Rebar Dimensioning"),
                new ObservableCollectionEx<ITreeViewTabProvider> { categories, rules, both, parallel, perpendicular, sets, single }, "RebarDimensioning") { Data = rebar });

            // With no tag categories, a fresh TagSettingsVM is built from the document and
            // replaces the empty one on the shared settings object.
            if (settings.TagSettings.TagCategoryItems.Count == 0)
            {
                settings.TagSettings = new TagSettingsVM(doc);
            }

            // Runs for saved and newly built items alike, so the choices list the current
            // document's tag templates. The category and its config item are each filled from
            // their own lookup.
            foreach (var pair in settings.TagSettings.TagCategoryItems)
            {
                pair.Cat.SetAllTemplates(TagSettingsVM.GetAllTagtemplatesInDocument(doc), doc);
                pair.ConfigItem.SetAllTemplates(TagTemplateConfigItem.GetAllTagTemplatesInDocument(doc), doc);
            }

            TreeNodes.Add(new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionTagSettings", "Tags"),
                new ObservableCollectionEx<ITreeViewTabProvider> { new TagSettingsTabProvider { Data = settings.TagSettings } }, "TagSettings") { Data = settings.TagSettings });

            // These are the five BindableBase dimensioning groups. A change to any of their
            // properties redraws every tab, not only the tab that edits it.
            foreach (INotifyPropertyChanged group in new INotifyPropertyChanged[]
                     { rebar.CommonDimensioningInView, rebar.ParallelToViewPlane, rebar.PerpendicularToViewPlane, rebar.ParallelBarSetsInView, rebar.SingleBarInView })
            {
                group.PropertyChanged += (sender, e) => RefreshTabImages();
            }

            // Gives the tabs their pictures before any property has changed.
            RefreshTabImages();
        }

        /// <summary>
        /// Gives every tab the pictures of the settings as they are now.
        /// </summary>
        public void RefreshTabImages()
        {
            // Calls run in the order the tabs were listed, each given the root settings. For
            // example, unchecking UseMaxDistance raises PropertyChanged on
            // CommonDimensioningInView, and all seven refreshes run.
            _refreshImages.ForEach(x => x(_settings));
        }
    }
}
