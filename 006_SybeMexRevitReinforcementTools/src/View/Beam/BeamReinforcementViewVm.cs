/*
 * Builds the view model for the beam reinforcement window. It wraps a beam configuration in
 * BeamReinforcementConfigVM and fills the inherited TreeNodes with four nodes: cover, main bars,
 * stirrups and supports, each holding tabs bound to parts of that view model. When the
 * configuration name differs from the one MessageGenerator last recorded, the constructor also
 * walks the view model's object graph by reflection, one level at a time, to find rebar bar type
 * entries. It collects the distinct owners whose rebar is flagged as reset and passes them to
 * MessageGenerator for a single warning. GetObjectRebarTypes drives the walk, and GetChild
 * produces each next level of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ac.Mui;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.ReinforcementTools.View.Beam
{
    public class BeamReinforcementViewVm : TreeWindowVM
    {
        /// <summary>
        /// Built once in the constructor, before InitTabs runs, because every tab's Data points
        /// into this instance.
        /// </summary>
        private BeamReinforcementConfigVM _reinfConfigVM;
        /// <summary>
        /// Static, so it is shared by all instances, but it is overwritten by each constructor
        /// call.
        /// </summary>
        private static bool _isLoadedNewConfiguration;

        public BeamReinforcementViewVm(BeamReinforcementConfig reinfConfig)
        {
            // True only when the incoming name differs from the stored preview name. For example,
            // opening configuration "A" and then "A" again gives true and then false, so the
            // second window skips the rebar reset scan.
            _isLoadedNewConfiguration = reinfConfig?.ConfigurationName != MessageGenerator.PreviewConigurationName;
            // Records this name so the next construction can compare against it.
            MessageGenerator.PreviewConigurationName = reinfConfig.ConfigurationName;
            _reinfConfigVM = new BeamReinforcementConfigVM(reinfConfig);

            if (_isLoadedNewConfiguration)
            {
                // The flag stays true for the whole scan, and GetObjectRebarTypes sets it back to
                // false before the warning is shown.
                MessageGenerator.AcceptAllWarnings = true;
                GetObjectRebarTypes(_reinfConfigVM);
            }

            // Runs for both new and repeated configurations.
            InitTabs();
        }

        /// <summary>
        /// Nodes are added to TreeNodes in a fixed order: cover, main bars, stirrups, support. Each
        /// tab gets a localized caption with an English fallback, a string key, and a Data object
        /// to bind to.
        /// </summary>
        private void InitTabs()
        {
            var coverTab = new TreeWindowTabs(Localization.GetString("labelCover", "Cover"),
                "BeamReinforcementCoverTab")
            { Data = _reinfConfigVM.BeamCovers };

            var coverTabProvider = new TreeViewNodeProvider(Localization.GetString("labelCoverSettings", "Cover settings"),
                new ObservableCollectionEx<ITreeViewTabProvider> { coverTab }, "Cover");


            var mainLayoutTab = new TreeWindowTabs(Localization.GetString("labelLayout", "Layout"),
                "BeamReinforcementMainLayoutTab")
            { Data = _reinfConfigVM.MainBarConfig };

            var mainEndTab = new TreeWindowTabs(Localization.GetString("labelBarEnds", "Bar ends"),
                "BeamReinforcementMainEndTab")
            { Data = _reinfConfigVM.MainBarConfig };

            // The stirrup and support settings tabs also use the key
            // "BeamReinforcementSettingsTab". They differ only in which CommonSettings object they
            // receive as Data.
            var mainSettingsTab = new TreeWindowTabs(Localization.GetString("labelSettings", "Settings"),
               "BeamReinforcementSettingsTab")
            { Data = _reinfConfigVM.MainBarConfig.CommonSettings };

            var mainBarProvider = new TreeViewNodeProvider(Localization.GetString("labelMainRebar", "Main rebar"),
                new ObservableCollectionEx<ITreeViewTabProvider> { mainLayoutTab, mainEndTab, mainSettingsTab },
                "Main");

            // These four settings fields are hidden for main bars. The same four are hidden for
            // stirrups and supports below.
            _reinfConfigVM.MainBarConfig.CommonSettings.MinBarLengthVisibility = System.Windows.Visibility.Collapsed;
            _reinfConfigVM.MainBarConfig.CommonSettings.MinDistVisibility = System.Windows.Visibility.Collapsed;
            _reinfConfigVM.MainBarConfig.CommonSettings.BarLayoutVisibility = System.Windows.Visibility.Collapsed;
            _reinfConfigVM.MainBarConfig.CommonSettings.RemoveInsertsVisibility = System.Windows.Visibility.Collapsed;

            var stirrupLayoutTab = new TreeWindowTabs(Localization.GetString("labelLayout", "Layout"),
                "BeamReinforcementStirrupLayoutTab")
            { Data = _reinfConfigVM.StirrupBarConfig };

            var stirrupSettingsTab = new TreeWindowTabs(Localization.GetString("labelSettings", "Settings"),
                "BeamReinforcementSettingsTab")
            { Data = _reinfConfigVM.StirrupBarConfig.CommonSettings };

            var stirrupBarProvider = new TreeViewNodeProvider(Localization.GetString("labelStirrups", "Stirrups"),
                new ObservableCollectionEx<ITreeViewTabProvider> { stirrupLayoutTab, stirrupSettingsTab },
                "Stirrup")
            {
                ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_stirrups64.png"
            };

            _reinfConfigVM.StirrupBarConfig.CommonSettings.MinBarLengthVisibility = System.Windows.Visibility.Collapsed;
            _reinfConfigVM.StirrupBarConfig.CommonSettings.MinDistVisibility = System.Windows.Visibility.Collapsed;
            _reinfConfigVM.StirrupBarConfig.CommonSettings.BarLayoutVisibility = System.Windows.Visibility.Collapsed;
            _reinfConfigVM.StirrupBarConfig.CommonSettings.RemoveInsertsVisibility = System.Windows.Visibility.Collapsed;

            var supportLayoutTab = new TreeWindowTabs(Localization.GetString("labelLayout", "Layout"),
                 "BeamReinforcementSupportLayoutTab")
            { Data = _reinfConfigVM.SupportBarConfig };

            var supportSettingsTab = new TreeWindowTabs(Localization.GetString("labelSettings", "Settings"),
                "BeamReinforcementSettingsTab")
            { Data = _reinfConfigVM.SupportBarConfig.CommonSettings };

            // Unlike the other two providers, this node also gets the support bar config as its
            // own Data.
            var supportBarProvider = new TreeViewNodeProvider(Localization.GetString("labelSupport", "Support"),
                new ObservableCollectionEx<ITreeViewTabProvider> { supportLayoutTab, supportSettingsTab },
                "Support")
            {
                ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_support64.png",
                Data = _reinfConfigVM.SupportBarConfig,
            };

            _reinfConfigVM.SupportBarConfig.CommonSettings.MinBarLengthVisibility = System.Windows.Visibility.Collapsed;
            _reinfConfigVM.SupportBarConfig.CommonSettings.MinDistVisibility = System.Windows.Visibility.Collapsed;
            _reinfConfigVM.SupportBarConfig.CommonSettings.BarLayoutVisibility = System.Windows.Visibility.Collapsed;
            _reinfConfigVM.SupportBarConfig.CommonSettings.RemoveInsertsVisibility = System.Windows.Visibility.Collapsed;

            // Only the cover and main bar icons depend on the section shape. Any shape other than
            // Rect, LRight or TInvertSym falls back to the rectangular images.
            if (_reinfConfigVM.BType == SectionShape.Rect)
            {
                coverTabProvider.ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_Rect cover settings_64x64.png";
                mainBarProvider.ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_Rect main bars_64x64.png";
            }
            else if (_reinfConfigVM.BType == SectionShape.LRight)
            {
                coverTabProvider.ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_L cover settings_64x64.png";
                mainBarProvider.ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_L main bars_64x64.png";
            }
            else if (_reinfConfigVM.BType == SectionShape.TInvertSym)
            {
                coverTabProvider.ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_IT cover settings_64x64.png";
                mainBarProvider.ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_IT main bars_64x64.png";
            }
            else
            {
                coverTabProvider.ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_Rect cover settings_64x64.png";
                mainBarProvider.ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\BR_Rect main bars_64x64.png";
            }

            TreeNodes.Add(coverTabProvider);
            TreeNodes.Add(mainBarProvider);
            TreeNodes.Add(stirrupBarProvider);
            TreeNodes.Add(supportBarProvider);
        }

        /// <summary>
        /// The argument is the config view model. Its public properties become level 0, and
        /// GetChild is then called for level 1, 2 and so on, each call expanding the previous
        /// level. The search stops at the first level that yields no entries.
        /// </summary>
        private static void GetObjectRebarTypes(object propValue)
        {
            List<ObjectProperty> result = new List<ObjectProperty>();
            var level = 0;

            // A null argument returns before MessageGenerator.AcceptAllWarnings is reset, so the
            // flag set by the constructor stays true.
            if (propValue == null)
            {
                return;
            }

            foreach (PropertyInfo propertyInfo in propValue.GetType().GetProperties())
            {
                object propInfoValue = propertyInfo.GetValue(propValue, null);
                // Each entry keeps the property value itself, so deeper levels can reflect over
                // the live objects.
                result.Add(new ObjectProperty() { Level = level, Name = propertyInfo.Name, Value = propInfoValue });
            }

            var isDone = true;
            while (isDone)
            {
                level++;
                // GetChild always returns a list, so the fallback to an empty list never takes
                // effect.
                var propList = GetChild(result, level) ?? new List<ObjectProperty>();

                if (propList.Any())
                {
                    result.AddRange(propList);
                }
                else
                {
                    isDone = false;
                }
            }

            // Matches both properties named RebarBar and collection items, because GetChild names
            // collection items after their runtime type (for example MainItemInConfigVM).
            var rebarBarTypes = result.Where(x => x.Name == "RebarBar" || x.Name == "MainItemInConfigVM" || x.Name == "StirrupItemInConfigVM" || x.Name == "SupportItemInConfigVM");
            List<OwnerProperty> needResetProperties = new List<OwnerProperty>();

            // Called before any IsRebarReset flag below is read.
            OptionProvider.GetRebarBarTypes();

            foreach (var item in rebarBarTypes)
            {
                var prop = item.Value as IRebarBarType;
                // Each owner is added at most once, compared with Equals, so several reset bars
                // with the same owner give one entry in the warning list.
                if (!needResetProperties.Any(x => x.Equals(prop.Owner)) && prop.IsRebarReset)
                {
                    needResetProperties.Add(prop.Owner);
                }
            }

            MessageGenerator.AcceptAllWarnings = false;
            // The warning receives the deduplicated owner list, which is empty when no bar was
            // flagged.
            MessageGenerator.ShowRebarsWillBeResetListWarning(needResetProperties);
        }

        /// <summary>
        /// Returns the entries for the given level, built from every entry at level - 1. Entries
        /// with a null value stay in the result but are not expanded further. For example, level 2
        /// reads each object found at level 1 and lists its public properties.
        /// </summary>
        private static List<ObjectProperty> GetChild(List<ObjectProperty> result, int level)
        {
            var parentLevel = level - 1;
            List<ObjectProperty> child = new List<ObjectProperty>();
            List<ObjectProperty> parentList = new List<ObjectProperty>();
            parentList.AddRange(result.Where(x => x.Level == parentLevel));

            foreach (var obj in parentList)
            {
                if (obj.Value != null)
                {
                    PropertyInfo[] propertyInfos = obj.Value.GetType().GetProperties();
                    Type propType = obj.Value.GetType();

                    foreach (var prop in propertyInfos)
                    {
                        // The check is on the runtime type of the parent value, not on the
                        // property. So strings, and types whose name contains "List", contribute
                        // no children at all.
                        if (propType.Name != "String" && !propType.Name.Contains("List"))
                        {
                            // A closed generic's Name is the open form plus an arity suffix, so
                            // the first test matches any ObservableCollectionEx<T>. The second
                            // test, which requires a property whose type name contains
                            // MainItemInConfigVM, picks out the main item collection.
                            if (propType.Name.Contains(typeof(ObservableCollectionEx<MainItemInConfigVM>).Name) && propertyInfos.Any(x => x.PropertyType.Name.Contains("MainItemInConfigVM")))
                            {
                                var items = obj.Value as ObservableCollectionEx<MainItemInConfigVM>;

                                // A failed cast or an empty collection skips only this property
                                // pass. The same test then runs again for the parent's next
                                // property.
                                if (!(items?.Count > 0))
                                {
                                    continue;
                                }

                                foreach (var item in items)
                                {
                                    // Collection items are named by their type name instead of a
                                    // property name. This is what the name filter in
                                    // GetObjectRebarTypes relies on.
                                    child.Add(new ObjectProperty() { Level = level, Name = item.GetType().Name, Value = item });
                                }

                                // Skips the plain property expansion for this collection pass.
                                continue;
                            }

                            if (propType.Name.Contains(typeof(ObservableCollectionEx<StirrupItemInConfigVM>).Name) && propertyInfos.Any(x => x.PropertyType.Name.Contains("StirrupItemInConfigVM")))
                            {
                                var items = obj.Value as ObservableCollectionEx<StirrupItemInConfigVM>;

                                if (!(items?.Count > 0))
                                {
                                    continue;
                                }

                                foreach (var item in items)
                                {
                                    child.Add(new ObjectProperty() { Level = level, Name = item.GetType().Name, Value = item });
                                }

                                continue;
                            }

                            if (propType.Name.Contains(typeof(ObservableCollectionEx<SupportItemInConfigVM>).Name) && propertyInfos.Any(x => x.PropertyType.Name.Contains("SupportItemInConfigVM")))
                            {
                                var items = obj.Value as ObservableCollectionEx<SupportItemInConfigVM>;

                                if (!(items?.Count > 0))
                                {
                                    continue;
                                }

                                foreach (var item in items)
                                {
                                    child.Add(new ObjectProperty() { Level = level, Name = item.GetType().Name, Value = item });
                                }

                                continue;
                            }

                            var value = prop.GetValue(obj.Value);
                            // Properties whose name contains "Title" are left out of the graph, so
                            // they are neither matched nor expanded.
                            if (!prop.Name.Contains("Title"))
                            {
                                child.Add(new ObjectProperty() { Level = level, Name = prop.Name, Value = value });
                            }
                        }
                    }
                }
            }

            // An empty list tells the caller's loop to stop.
            return child;
        }
    }
}
