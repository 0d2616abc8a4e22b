/*
 * Builds the view model behind a wall reinforcement configuration tree window. The constructor
 * wraps the given configuration in a WallReinforcementConfigurationVM, then fills the inherited
 * TreeNodes with ten category nodes, each holding tabs that pair a template name with a
 * sub-view-model. If the configuration name differs from the one recorded in
 * MessageGenerator.PreviewConigurationName, the constructor first walks the view model's property
 * graph by reflection, level by level. It finds rebar items whose bar type will be reset and
 * passes their distinct owners to a warning. Because the name is stored globally, reopening the
 * same configuration skips that warning. A nested helper copies add and remove notifications from
 * a collection into a configuration's Items list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Ac.Mui;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.ReinforcementTools.View.Wall
{
    /// <summary>
    /// Everything this view model shows is built once in the constructor; after that the tree only
    /// holds references into _reinfConfigVM.
    /// </summary>
    public class WallReinforcementTreeWindowVm: TreeWindowVM
    {
        /// <summary>
        /// Every tab's Data points into sub-objects of this instance, so replacing it after
        /// InitTabs would leave the tabs bound to the old objects.
        /// </summary>
        private WallReinforcementConfigurationVM _reinfConfigVM;

        /// <summary>
        /// Static, so it is shared by every instance. It is written at the start of each
        /// constructor, before it is read, and only that constructor reads it.
        /// </summary>
        private static bool _isLoadedNewConfiguration;

        public WallReinforcementTreeWindowVm(WallReinforcementConfiguration reinfConfig)
        {
            // True whenever the incoming name differs from the last previewed one. For example, if
            // the last window showed "A", opening "B" gives true and "A" again gives false.
            _isLoadedNewConfiguration = reinfConfig.ConfigurationName !=
                                        MessageGenerator.PreviewConigurationName;
            // Storing the name here means the next window opened for the same configuration
            // compares equal and skips the reset warning.
            MessageGenerator.PreviewConigurationName = reinfConfig.ConfigurationName;
            // Runs before the view model is created, so whatever it changes on reinfConfig is
            // already in place when the view model wraps it.
            ConfigurationUtilities.CovertFromOldConfig(reinfConfig, true);
            // The reflection walk and all tabs work on this view model, not on the raw
            // configuration, so property names such as RebarBar are view model names.
            _reinfConfigVM = new WallReinforcementConfigurationVM(reinfConfig);

            if (_isLoadedNewConfiguration)
            {
                // Only for a newly loaded configuration. The walk ends by showing the list of
                // owners whose bars will be reset.
                GetObjectRebarTypes(_reinfConfigVM);
            }
            // Must follow the assignment of _reinfConfigVM, because every tab reads its Data from
            // it.
            InitTabs();
        }

        private void InitTabs()
        {
            // Each TreeWindowTabs takes a localized header (a key with an English fallback) and a
            // template name; Data is the object the tab binds to. All three common tabs share the
            // same CommonSettings object.
            var t1 = new TreeWindowTabs(Localization.GetString("labelModifyConfigurationSettings", "Modify Configuration Settings"),
                "WallReinforcementCommonSettingsTab")
            {
                Data = _reinfConfigVM.CommonSettings
            };

            var t2 = new TreeWindowTabs(Localization.GetString("labelWallRebarCovers", "Wall Rebar Covers"),
                "WallReinforcementCoversTab")
            {
                Data = _reinfConfigVM.CommonSettings
            };

            var t3 = new TreeWindowTabs(Localization.GetString("labelGrouping", "Grouping"),
                "WallReinforcementGroupingTab")
            {
                Data = _reinfConfigVM.CommonSettings
            };

            var tabs = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t1,
                t2,
                t3
            };

            // Groups the tabs under one tree node. ImageResourceName is a WPF pack URI into this
            // assembly's Resources folder.
            var os = new TreeViewNodeProvider(Localization.GetString("labelCommonSettings", "Common settings"), tabs, "Common");
            os.ImageResourceName =
                "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_common_settings.png";
            // Set on the shared CommonSettings object, so each of the three common tabs bound to
            // it sees the minimum cover setting as visible.
            _reinfConfigVM.CommonSettings.MinCoverVisibility = System.Windows.Visibility.Visible;

            #region External

            // External layer: the vertical and horizontal tabs bind to separate bar settings,
            // while the covers tab binds to the whole layer settings object.
            var t4 = new TreeWindowTabs(Localization.GetString("labelVerticalRebar", "Vertical Rebar"),
                "WallReinforcementExternalVerticalConfigurationTab")
            {
                Data = _reinfConfigVM.WallMainBars.ExternalLayerMainBarSettings.VerticalBarSettings
            };

            var t5 = new TreeWindowTabs(Localization.GetString("labelHorizontalRebar", "Horizontal Rebar"),
                "WallReinforcementExternalHorizontalConfigurationTab")
            {
                Data = _reinfConfigVM.WallMainBars.ExternalLayerMainBarSettings.HorizontalBarSettings
            };

            var t6 = new TreeWindowTabs(Localization.GetString("labelCovers", "Covers"),
                "WallReinforcementExternalCoversConfigurationTab")
            {
                Data = _reinfConfigVM.WallMainBars.ExternalLayerMainBarSettings
            };

            var tabs1 = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t4,
                t5,
                t6
            };

            var os1 = new TreeViewNodeProvider(Localization.GetString("labelExternalReinforcement", "External reinforcement"), tabs1, "External");
            os1.ImageResourceName =
                "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_main_bars.png";

            #endregion External

            #region Internal

            // Same three-tab layout as the external layer, bound to the internal layer's settings.
            var t7 = new TreeWindowTabs(Localization.GetString("labelVerticalRebar", "Vertical Rebar"),
                "WallReinforcementInternalVerticalConfigurationTab")
            {
                Data = _reinfConfigVM.WallMainBars.InternalLayerMainBarSettings.VerticalBarSettings
            };

            var t8 = new TreeWindowTabs(Localization.GetString("labelHorizontalRebar", "Horizontal Rebar"),
                "WallReinforcementInternalHorizontalConfigurationTab")
            {
                Data = _reinfConfigVM.WallMainBars.InternalLayerMainBarSettings.HorizontalBarSettings
            };

            var t9 = new TreeWindowTabs(Localization.GetString("labelCovers", "Covers"),
                "WallReinforcementInternalCoversConfigurationTab")
            {
                Data = _reinfConfigVM.WallMainBars.InternalLayerMainBarSettings
            };

            var tabs2 = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t7,
                t8,
                t9
            };

            var os2 = new TreeViewNodeProvider(Localization.GetString("labelInternalReinforcement", "Internal reinforcement"), tabs2, "Internal");
            os2.ImageResourceName =
                "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_main_bars_internal.png";

            #endregion Internal

            #region Opening

            // The edge and diagonal tabs reuse the same perimeter template and differ only in
            // Data, here the opening side settings. The U/O-stirrup tab uses the item template.
            var t10 = new TreeWindowTabs(Localization.GetString("labelEdgeRebar", "Edge Rebar"),
                "WallReinforcementPerimeterConfigurationTab")
            { Data = _reinfConfigVM.WallEdgeBars.OpeningsSettings.SideSettings };

            var t11 = new TreeWindowTabs(
                Localization.GetString("labelDiagonalRebar", "Diagonal Rebar"),
                "WallReinforcementPerimeterConfigurationTab")
            { Data = _reinfConfigVM.WallDiagBars.OpeningSettings.SideSettings };

            var t16 = new TreeWindowTabs(
                Localization.GetString("labelUOStirrups", "U/O-Stirrups"),
                "WallReinforcementUStirrupItemConfigurationTab")
            { Data = _reinfConfigVM.WallUStirrups.OpeningSettings.SideSettings };

            var tabs3 = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t10,
                t11,
                t16
            };

            var os3 = new TreeViewNodeProvider(Localization.GetString("labelOpeningReinforcement", "Opening reinforcement"), tabs3, "Opening");
            os3.ImageResourceName =
                "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_opening_bars.png";

            #endregion Opening

            #region Door

            // Door node: the same three tabs as for openings, bound to the door side settings of
            // the edge, diagonal and U-stirrup view models.
            var t12 = new TreeWindowTabs(Localization.GetString("labelEdgeRebar", "Edge Rebar"),
                "WallReinforcementPerimeterConfigurationTab") { Data = _reinfConfigVM.WallEdgeBars.DoorSettings.SideSettings };
            var t13 = new TreeWindowTabs(
                Localization.GetString("labelDiagonalRebar", "Diagonal Rebar"),
                "WallReinforcementPerimeterConfigurationTab")
            { Data = _reinfConfigVM.WallDiagBars.DoorSettings.SideSettings };

            var t17 = new TreeWindowTabs(
                Localization.GetString("labelUOStirrups", "U/O-Stirrups"),
                "WallReinforcementUStirrupItemConfigurationTab")
            { Data = _reinfConfigVM.WallUStirrups.DoorSettings.SideSettings };
            var tabs4 = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t12,
                t13,
                t17
            };

            var os4 = new TreeViewNodeProvider(Localization.GetString("labelDoorReinforcement", "Door reinforcement"), tabs4, "Door");
            os4.ImageResourceName =
                "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_door_reinforcement.png";

            #endregion Door

            #region Window

            // Window node: the same pattern again, bound to the window side settings.
            var t14 = new TreeWindowTabs(
                Localization.GetString("labelEdgeRebar", "Edge Rebar"),
                "WallReinforcementPerimeterConfigurationTab")
            { Data = _reinfConfigVM.WallEdgeBars.WindowSettings.SideSettings };
            var t15 = new TreeWindowTabs(
                Localization.GetString("labelDiagonalRebar", "Diagonal Rebar"),
                "WallReinforcementPerimeterConfigurationTab")
            { Data = _reinfConfigVM.WallDiagBars.WindowSettings.SideSettings };

            var t18 = new TreeWindowTabs(
                Localization.GetString("labelUOStirrups", "U/O-Stirrups"),
                "WallReinforcementUStirrupItemConfigurationTab")
            { Data = _reinfConfigVM.WallUStirrups.WindowSettings.SideSettings};
            var tabs5 = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t14,
                t15,
                t18
            };

            var os5 = new TreeViewNodeProvider(Localization.GetString("labelWindowReinforcement", "Window reinforcement"), tabs5, "Window");
            os5.ImageResourceName =
                "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_window_reinforcement.png";

            #endregion Window

            #region Perimeter

            var t19 = new TreeWindowTabs(Localization.GetString("labelEdgeRebar", "Edge Rebar"),
                "WallReinforcementPerimeterConfigurationTab") { Data = _reinfConfigVM.WallEdgeBars.PerimeterSettings.SideSettings };
            var t20 = new TreeWindowTabs(
                    Localization.GetString("labelDiagonalRebar", "Diagonal Rebar"),
                    "WallReinforcementPerimeterConfigurationTab")
            { Data = _reinfConfigVM.WallDiagBars.PerimeterSettings.SideSettings};

            // Unlike the other U/O-stirrup tabs, this one uses a perimeter-specific template and
            // binds to the whole WallUStirrups view model. Its Data is set only after the hook
            // styles below are copied.
            var t21 = new TreeWindowTabs(
                    Localization.GetString("labelUOStirrups", "U/O-Stirrups"),
                    "WallReinforcementPerimeterUStirrupConfigurationTab");

            // Copies each bar's RebarStyle onto its O-stirrup hook, for both horizontal and
            // vertical perimeter stirrups, so each hook starts with its bar's style. This is a
            // single assignment at construction, not a binding.
            _reinfConfigVM.WallUStirrups.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.OStirrupHook.RebarStyle = 
                _reinfConfigVM.WallUStirrups.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.RebarBar.RebarStyle;
               
            _reinfConfigVM.WallUStirrups.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.OStirrupHook.RebarStyle= 
                _reinfConfigVM.WallUStirrups.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.RebarBar.RebarStyle;
            
            t21.Data = _reinfConfigVM.WallUStirrups;


            // The additional edge rebar tab sits in the perimeter node and reuses the perimeter
            // template.
            var t22 = new TreeWindowTabs(Localization.GetString("labelAdditionalEdgeRebar", "Additional Edge Rebar"),
                    "WallReinforcementPerimeterConfigurationTab")
            { Data = _reinfConfigVM.WallEdgeBars.AdditionalSettings.SideSettings };

            var tabs6 = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t19,
                t20,
                t21,
                t22
            };

            var os6 = new TreeViewNodeProvider(Localization.GetString("labelPerimeterReinforcement", "Perimeter reinforcement"), tabs6, "Perimeter");
            os6.ImageResourceName =
                "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_edge_reinforcement.png";

            #endregion Perimeter

            #region L Connection

            // Four corner cases (outer and inner, L and B), each bound to its own settings object
            // through one shared template.
            var t23 = new TreeWindowTabs(
                Localization.GetString("labelLOuter", "L - Outer Corner"),
                "WallLConnectionTab") { Data = _reinfConfigVM.WallConnections.LConnectionSettings.LOuter };

            var t24 = new TreeWindowTabs(
                Localization.GetString("labelBOuter", "B - Outer Corner"),
                "WallLConnectionTab") { Data = _reinfConfigVM.WallConnections.LConnectionSettings.BOuter };

            var t25 = new TreeWindowTabs(
                    Localization.GetString("labelLInner", "L - Inner Corner"),
                    "WallLConnectionTab")
            { Data = _reinfConfigVM.WallConnections.LConnectionSettings.LInner };

            var t26 = new TreeWindowTabs(
                    Localization.GetString("labelBInner", "B - Inner Corner"),
                    "WallLConnectionTab")
            { Data = _reinfConfigVM.WallConnections.LConnectionSettings.BInner };

            var tabs7 = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t23,
                t24,
                t25,
                t26
            };

            var os7 = new TreeViewNodeProvider(Localization.GetString("labelLConnection", "L connection"), tabs7, "L connection") 
            {ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_LConnection.png" };

            #endregion L Connection

            #region Additional

            // A single-tab node bound to the additional bar side settings.
            var t27 = new TreeWindowTabs(
                Localization.GetString("labelAdditionalBar", "Additional bar"),
                "WallAdditionalReinforcementTab")
            { Data = _reinfConfigVM.WallAdditionalBars.AdditionalBarSettings.SideSettings };

            var tabs8 = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t27
            };

            var os8 = new TreeViewNodeProvider(Localization.GetString("labelAdditionalReinf", "Additional reinforcement"), tabs8, "Additional") 
            {ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_additional_edge_reinforcement.png" };

            #endregion Additional

            #region Fabric sheet

            // A single-tab node bound to the area fabric sheet side settings.
            var t28 = new TreeWindowTabs(
                Localization.GetString("labelFabricSheetArea", "Fabric Sheet Area"),
                "WallAreaFabricSheetReinforcementTab")
            { Data = _reinfConfigVM.WallFabricSheets.AreaFabricSheetSettings.SideSettings };


            var tabs9 = new ObservableCollectionEx<ITreeViewTabProvider>
            {
                t28
            };

            var os9 = new TreeViewNodeProvider(Localization.GetString("labelFabricSheetReinf", "Fabric sheet reinforcement"), tabs9, "Fabric sheet")
            {ImageResourceName = "pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\\Resources\\Icon_fabric_area.png" };

            #endregion Fabric sheet

            // TreeNodes receives the nodes in the order of these calls, from common settings down
            // to fabric sheet.
            TreeNodes.Add(os);
            TreeNodes.Add(os1);
            TreeNodes.Add(os2);
            TreeNodes.Add(os3);
            TreeNodes.Add(os4);
            TreeNodes.Add(os5);
            TreeNodes.Add(os6);
            TreeNodes.Add(os7);
            TreeNodes.Add(os8);
            TreeNodes.Add(os9);
        }

        /// <summary>
        /// Flattens propValue's property graph into ObjectProperty entries tagged with their depth.
        /// It then keeps the entries that name rebar items and collects the distinct owners of
        /// those flagged IsRebarReset. Static; it uses no instance state.
        /// </summary>
        private static void GetObjectRebarTypes(object propValue)
        {
            var result = new List<ObjectProperty>();
            var baseLevel = 0;
            // A null root returns before any warning is shown.
            if (propValue == null)
            {
                return;
            }

            // Get root properties
            foreach (var pInfo in propValue.GetType().GetProperties())
            {
                var value = pInfo.GetValue(propValue, null);
                // Level 0 holds the root's direct properties, including ones whose value is null;
                // GetChild skips null values when it expands the next level.
                result.Add(new ObjectProperty { Level = baseLevel, Name = pInfo.Name, Value = value });
            }

            var next = true;
            // Get child properties recursively
            while (next)
            {
                // Each pass asks GetChild for the entries one level below the deepest one so far.
                // The loop stops at the first level that yields nothing. For example, level 0
                // holds WallMainBars, level 1 its layer settings, and level 2 their bar settings.
                baseLevel++;
                var child = GetChild(result, baseLevel) ?? new List<ObjectProperty>();
                if (child.Any())
                {
                    result.AddRange(child);
                }
                else
                {
                    next = false;
                }
            }

            // Get visible Scheme search properties
            var tabProps = result.Where(x => x.Name == "RebarBar" ||
                                             x.Name == "EdgeItemInConfigVM" ||
                                             x.Name == "AddEdgeItemInConfigVM" ||
                                             x.Name == "ExtendEdgeItemInConfigVM" ||
                                             x.Name == "DiagItemInConfigVM" ||
                                             x.Name == "UStirrupItemInConfigVM" ||
                                             x.Name == "FabricSheetItemInConfigVM");
            // The filter matches RebarBar by property name, while the ...ItemInConfigVM names
            // match collection elements, which GetChild names after their runtime type.
            var ownerProperties = new List<OwnerProperty>();

            //Get current list of rebars in project
            OptionProvider.GetRebarBarTypes();

            // Each matched value is read through IRebarBarType to reach its Owner and its
            // IsRebarReset flag.
            foreach (var t in tabProps)
            {
                var rebarBarType = t.Value as IRebarBarType;

                //Если объект в списке объектов с разбосом оаметра не существует то создаем его
                //и если признак полного сброса диаметра true
                if (!ownerProperties.Any(x => x.Equals(rebarBarType.Owner)) &&
                    rebarBarType.IsRebarReset)
                {
                    // Duplicates are checked with OwnerProperty.Equals, so items sharing an owner
                    // give one entry. For example, three reset bars under two owners produce a
                    // list of two.
                    ownerProperties.Add(rebarBarType.Owner);
                }
            }

            // Called even when no owner was collected.
            MessageGenerator.ShowRebarsWillBeResetListWarning(ownerProperties);
        }

        /// <summary>
        /// Builds the entries for one depth from the entries one level up. For each non-null parent
        /// value, it either lists the elements of a known collection or reads each public property.
        /// </summary>
        private static List<ObjectProperty> GetChild(List<ObjectProperty> result,
            int level)
        {
            var parentLevel = level - 1;
            var child = new List<ObjectProperty>();
            var parentProps = new List<ObjectProperty>();
            // Only entries at exactly level - 1 are expanded, so each entry is visited once, when
            // the next level is built.
            parentProps.AddRange(result.Where(x => x.Level == parentLevel));

            foreach (var p in parentProps)
            {
                if (p.Value == null)
                {
                    continue;
                }

                var pInfos = p.Value.GetType().GetProperties();
                var type = p.Value.GetType();
                foreach (var pInfo in pInfos)
                {
                    // This tests the parent value's type, not the property. A string, or any type
                    // whose name contains "List", contributes no children at all.
                    if (type.Name == "String" || type.Name.Contains("List"))
                    {
                        //Пропускаем свойства простых типов
                        continue;
                    }

                    #region ObservableCollection<CustomJoinItemWithType>

                    // typeof(ObservableCollectionEx<X>).Name is the generic name with its arity
                    // suffix, which is the same for every element type. This test therefore
                    // matches any ObservableCollectionEx, and the inner check on property type
                    // names is what selects the element type.
                    if (type.Name.Contains(
                            typeof(ObservableCollectionEx<CustomJoinItemWithType>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("CustomJoinItemWithType")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<CustomJoinItemWithType>;

                            // The test is true both when the as-cast yields null and when the
                            // collection is empty; either way this property produces no child.
                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                // For join items, the child is the wrapped JoinItemDefinition cast
                                // to ItemInConfigPreviewVM and named after its runtime type, not
                                // the wrapper item.
                                var jointItemViewModel = item.JoinItemDefinition as ItemInConfigPreviewVM;
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = jointItemViewModel.GetType().Name,
                                    Value = jointItemViewModel
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    #region ObservableCollection<CustomItemInConfig>

                    if (type.Name.Contains(typeof(ObservableCollectionEx<CustomItemInConfig>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("CustomItemInConfig")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<CustomItemInConfig>;

                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                // Same as the previous block, but JoinItemDefinition is used
                                // without a cast.
                                var jointItemViewModel = item.JoinItemDefinition;
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = jointItemViewModel.GetType().Name,
                                    Value = jointItemViewModel
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    #region FabricSheetItemInConfigVM

                    if (type.Name.Contains(typeof(ObservableCollectionEx<FabricSheetItemInConfigVM>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("FabricSheetItemInConfigVM")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<FabricSheetItemInConfigVM>;

                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                // Collection elements become children directly, named by their
                                // runtime type so the name filter in GetObjectRebarTypes can find
                                // them.
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = item.GetType().Name,
                                    Value = item
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    #region AdditionalBarItemInConfigVM

                    if (type.Name.Contains(typeof(ObservableCollectionEx<AdditionalBarItemInConfigVM>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("AdditionalBarItemInConfigVM")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<AdditionalBarItemInConfigVM>;

                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = item.GetType().Name,
                                    Value = item
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    #region LConnectionItemInConfigVM

                    if (type.Name.Contains(typeof(ObservableCollectionEx<LConnectionItemInConfigVM>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("LConnectionItemInConfigVM")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<LConnectionItemInConfigVM>;

                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = item.GetType().Name,
                                    Value = item
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    #region DiagItemInConfigVM

                    if (type.Name.Contains(typeof(ObservableCollectionEx<DiagItemInConfigVM>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("DiagItemInConfigVM")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<DiagItemInConfigVM>;

                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = item.GetType().Name,
                                    Value = item
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    #region AddEdgeItemInConfigVM

                    if (type.Name.Contains(typeof(ObservableCollectionEx<AddEdgeItemInConfigVM>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("AddEdgeItemInConfigVM")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<AddEdgeItemInConfigVM>;

                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = item.GetType().Name,
                                    Value = item
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    #region ExtendEdgeItemInConfigVM

                    if (type.Name.Contains(typeof(ObservableCollectionEx<ExtendEdgeItemInConfigVM>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("ExtendEdgeItemInConfigVM")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<ExtendEdgeItemInConfigVM>;

                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = item.GetType().Name,
                                    Value = item
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    #region EdgeItemInConfigVM

                    // The blocks are tried in order and the first match ends with continue.
                    // EdgeItemInConfigVM is a substring of AddEdgeItemInConfigVM and
                    // ExtendEdgeItemInConfigVM, so those two blocks must stay above this one.
                    // Otherwise this block would take their collections, its cast would return
                    // null, and they would be skipped.
                    if (type.Name.Contains(typeof(ObservableCollectionEx<EdgeItemInConfigVM>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("EdgeItemInConfigVM")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<EdgeItemInConfigVM>;

                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = item.GetType().Name,
                                    Value = item
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    #region UStirrupItemInConfigVM

                    if (type.Name.Contains(typeof(ObservableCollectionEx<UStirrupItemInConfigVM>).Name))
                    {
                        if (pInfos.Any(x => x.PropertyType.Name.Contains("UStirrupItemInConfigVM")))
                        {
                            var joinItems =
                                p.Value as ObservableCollectionEx<UStirrupItemInConfigVM>;

                            if (!(joinItems?.Count > 0))
                            {
                                continue;
                            }

                            foreach (var item in joinItems)
                            {
                                child.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = item.GetType().Name,
                                    Value = item
                                });
                            }

                            continue;
                        }
                    }

                    #endregion

                    // Fallback for ordinary objects: each property is read, and any whose getter
                    // throws is skipped. That includes indexers, which fail when read without
                    // arguments.
                    object itemPropValue;
                    try
                    {
                        itemPropValue = pInfo.GetValue(p.Value);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    // Properties whose names contain "Title" are left out, together with
                    // everything below them.
                    if (!pInfo.Name.Contains("Title"))
                    {
                        child.Add(new ObjectProperty { Level = level, Name = pInfo.Name, Value = itemPropValue });
                    }
                }
            }

            return child;
        }

        #region Nested type: Temp

        /// <summary>
        /// Keeps _from.Items in step with a source collection of CustomJoinItemWithType when
        /// CollectionChanged is attached as its handler.
        /// </summary>
        public class Temp
        {
            private readonly CustomConfigBaseBase _from;

            public Temp(CustomConfigBaseBase from)
            {
                _from = from;
            }

            public void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // On Add, each new element is wrapped in CustomItemInConfig and appended to the
                // end of Items, whatever NewStartingIndex says.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (var t in e.NewItems)
                    {
                        _from.Items.Add(new CustomItemInConfig(t as CustomJoinItemWithType));
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // On Remove, RemoveAt is called at OldStartingIndex once per removed item. In
                    // a contiguous block each removal shifts the next item into that index, so
                    // removing 2 items from index 3 removes Items[3] twice. Replace, Move and
                    // Reset are not handled.
                    foreach (var t in e.OldItems)
                    {
                        _from.Items.RemoveAt(e.OldStartingIndex);
                    }
                }
            }
        }

        #endregion
    }
}
