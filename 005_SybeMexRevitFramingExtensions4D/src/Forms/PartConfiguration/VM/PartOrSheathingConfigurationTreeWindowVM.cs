/*
 * Builds the settings tree for a framing configuration window and keeps its tab images in step
 * with that configuration. The constructor uses the given configuration object, or a new one. It
 * subscribes to that object's PropertyChanged when it has one, then calls InitTabs. InitTabs
 * checks the object's runtime type and appends nodes to TreeNodes through the part builder or the
 * sheathing builder. Every node and tab gets Data pointing at sub-objects of that one
 * configuration instance, so all tabs edit shared state. After building, and on every later
 * property change, SettingsChangeed uses reflection to call each tab's RefreshTabImages with the
 * configuration.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using SybeMex.Repository.Configuration;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Shared;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Layout;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.L;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.F;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    /// <summary>
    /// This is the <see cref="TreeWindowVM"/> that provide the view information from a Configuration data class that
    /// implements the <see cref="IXmlConfiguration"/> and <see cref="IXmlConfigurationWithPersistance{T}"/> interfaces.
    /// </summary>
    /// <typeparam name="T">The type of configuration class we are using to communicate with.</typeparam>
    public class PartOrSheathingConfigurationTreeWindowVM<T> : TreeWindowVM where T : class, IXmlConfiguration, IXmlConfigurationWithPersistance<T>, new()
	{
		#region Fields
		private WPF_DOC_HACk _RDOC;
		/// <summary>
		/// A plain get/set pair with no change notification; assigning it neither raises events nor
		/// rebuilds TreeNodes.
		/// </summary>
		public WPF_DOC_HACk RDOC
		{
			get { return _RDOC; }
			set { _RDOC = value; }
		}

		/// <summary>
        /// The class that contains the data of persisted Revit settings.
        /// </summary>
        public T SAS
        {
            // When the constructor received no argument, this keeps the new T() from the field
            // initializer.
            get { return _sas; }
            // Setting a new instance here does not move the PropertyChanged subscription or
            // rebuild the tree. The tabs keep the sub-objects of the instance used at
            // construction, while SettingsChangeed passes whatever this property holds at refresh
            // time.
            set { _sas = value; }
        }
        /// <summary>
        /// The constructor replaces this initial instance with its sas argument, unless that
        /// argument is null.
        /// </summary>
        private T _sas = new T();
        #endregion

        #region Constructor
        /// <summary>
        /// The default class constructor.
        /// </summary>
        /// <param name="sas">The configuration class we use the XML settings from.</param>
        public PartOrSheathingConfigurationTreeWindowVM(T sas = null)
        {
            //setup the configuration class
            _sas = sas ?? _sas;

			//register the settings changed event
			INotifyPropertyChanged notify = _sas as INotifyPropertyChanged;

			// The as-cast yields null for a configuration type without INotifyPropertyChanged.
			// Then the tab images are refreshed only once, at the end of InitTabs, and never again
			// automatically.
			if (notify != null)
			{
				// The handler is not removed anywhere in this class, so the configuration object
				// keeps this view model reachable for as long as the configuration itself lives.
				notify.PropertyChanged += new PropertyChangedEventHandler(SettingsChangeed);
			}

            //setup all the tabbed information
            InitTabs();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Picks one of four pack URI folders for part node icons from two checks. Any host type
        /// other than WallFrame selects a floor folder, and IsSteelTool picks metal over wood. For
        /// example, WallFrame with the steel tool gives the ImagesM folder. The value is
        /// re-evaluated on every read, so icons follow the global state at the moment a node is
        /// built.
        /// </summary>
        private string TreeImagesBasePathPartConf
        {
            get
            {
                if (GLOBAL_STATE.FRAME_HOST_TYPE != FrameHostType.WallFrame)
                {
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        return "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\ImagesFloorMetal\\Tree\\";
                    }
                    else
                    {
                        return "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\ImagesFloorWood\\Tree\\";
                    }
                }
                else
                {
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        return "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\ImagesM\\Tree\\";
                    }
                    else
                    {
                        return "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tree\\";
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same two-way decision as the part path, but with folders directly under
        /// Resources instead of under NonSheathingParts. For example, a non-WallFrame host without
        /// the steel tool gives ImagesFloorWood.
        /// </summary>
        private string TreeImagesBasePathSheathingConf
        {
            get
            {
                if (GLOBAL_STATE.FRAME_HOST_TYPE != FrameHostType.WallFrame)
                {
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        return "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\ImagesFloorMetal\\Tree\\";
                    }
                    else
                    {
                        return "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\ImagesFloorWood\\Tree\\";
                    }
                }
                else
                {
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        return "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\ImagesM\\Tree\\";
                    }
                    else
                    {
                        return "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tree\\";
                    }
                }
            }
        }

        /// <summary>
        /// Called when the class is loading.
        /// </summary>
        private void InitTabs()
        {
            // The flag starts true and becomes false only when the host is not WallFrame and
            // OPEN_ALL_TREE is off. In that case, for example on a floor host with OPEN_ALL_TREE
            // off, the builders hide the L, V and T connection nodes and the start/end tabs.
            bool isVisibleTreeOrTab = true;
            // Any exception raised while building is logged and swallowed. The object is still
            // constructed, TreeNodes keeps whatever nodes were added before the failure, and the
            // initial image refresh is skipped.
            try
            {
                if (GLOBAL_STATE.FRAME_HOST_TYPE != FrameHostType.WallFrame && !GLOBAL_SETTINGS.OPEN_ALL_TREE)
                {
                    isVisibleTreeOrTab = false;
                }

                //check to see if we are using the Part Config class and setup the tabs
                //specific to it
                if (_sas is PartConfigurationVM partConfig)
                {
                    // These are two independent type checks, not if/else. A configuration of any
                    // other type gets no nodes from this class, and SettingsChangeed then has
                    // nothing to refresh.
                    InitTabsPartConfiguration(partConfig, isVisibleTreeOrTab);
                }

                //check to see if we are using the Sheathing Config class and setup the tabs
                //specific to it
                if (_sas is SheathingConfigurationVM sheaathingConfig)
                {
                    // After whichever builder ran, the direct SettingsChangeed call with null
                    // arguments pushes the configuration to every tab once. Later refreshes depend
                    // on the PropertyChanged subscription.
                    InitTabsSheathingConfiguration(sheaathingConfig, isVisibleTreeOrTab);
                }

                //call the settings changed
                SettingsChangeed(null, null);
            }
            catch (Exception ex)
            {
                // This only records the exception; the window can still open with a partial or
                // empty tree.
                SybeMex.Utilities.ErrorLogUtils.ErrorLogger.LogError(ex);
            }
        }

        /// <summary>
        /// Appends ten nodes in this order: dimensions, layout, division profile, mark, opening, L,
        /// V, free end, T and CNC nailing. Most tabs are GenericMouseMoveChangeImageTabProviderBase
        /// instances built from a template key, a caption, an image folder and an image key. Their
        /// image folders always point under NonSheathingParts\Images. Only the node icons vary with
        /// the steel and host checks of TreeImagesBasePathPartConf.
        /// </summary>
        private void InitTabsPartConfiguration(PartConfigurationVM sas, bool isVisibleTreeOrTab)
        {
            // Runs once on the whole configuration before any tab receives Data. The sheathing
            // builder instead calls InitDisplayAttributes on each sub-settings object.
            sas.InitDisplayAttributes();

            // These locals are reused. Each reassignment creates a new tab object, and the earlier
            // one stays in the collection it was already added to, so the variable names do not
            // match the tab they hold further down.
            GenericMouseMoveChangeImageTabProviderBase tab1 = null;
            GenericMouseMoveChangeImageTabProviderBase tab2 = null;
            GenericMouseMoveChangeImageTabProviderBase tab3 = null;
            GenericMouseMoveChangeImageTabProviderBase tab4 = null;
            GenericMouseMoveChangeImageTabProviderBase nodeTabOuterCorner = null;
            GenericMouseMoveChangeImageTabProviderBase nodeTabInnerCorner = null;

            tab1 = new GenericMouseMoveChangeImageTabProviderBase("SheathingDimensionsTree_Tab1",
                Ac.Mui.Localization.GetString("globalCaptionPartDimensions"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\SheatingDimensions\\",
                "SheathingDimensionsTree_Tab1");
            // The tab and the node both receive the same SheatingDimensionSettings instance, so an
            // edit made in the tab is visible through the node's Data.
            tab1.Data = sas.SheatingDimensionSettings;

            // Each node gets its own tab collection, and the order of Add calls is the order of
            // the tabs in that collection.
            ObservableCollectionEx<ITreeViewTabProvider> tabsDimensions = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsDimensions.Add(tab1);

            TreeViewNodeProvider nodeDimensions = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionPartDimensions")
                , tabsDimensions, "SheatingDimensions");
            // The base path ends in a backslash, so appending the file name gives a complete pack
            // URI.
            nodeDimensions.ImageResourceName = TreeImagesBasePathPartConf + "SheathingDimensionsTree.png";
            nodeDimensions.Data = sas.SheatingDimensionSettings;
            TreeNodes.Add(nodeDimensions);

            nodeTabInnerCorner = new GenericMouseMoveChangeImageTabProviderBase("SheathingLayoutTabSingleLayer",
                FramingLocalizationUtils.GetString("globalCaptionPartLayout", ""),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\SheathingLayout\\",
                "Sheathing_LayoutTree_Tab1");
            // Despite its name, nodeTabInnerCorner holds the layout tab here; it is reassigned
            // later for the V connection.
            nodeTabInnerCorner.Data = sas.SheatingLayoutSettings;

            //the splitter on the wall layout
            SplitSettingsTabProvider tab2a = new SplitSettingsTabProvider();
            // Creates default split settings inside the configuration when they are missing, so
            // the splitter tab never receives a null SplitS. This changes the configuration object
            // itself, not a copy.
            if (sas.SplitSettings.SplitS == null)
                sas.SplitSettings.SplitS = new SplitExtentions.SplitSettings();

            tab2a.Data = sas.SplitSettings;

            ObservableCollectionEx<ITreeViewTabProvider> tabs = new ObservableCollectionEx<ITreeViewTabProvider>();
            // The layout node holds two tabs: the layout tab first, then the splitter tab.
            tabs.Add(nodeTabInnerCorner);
            tabs.Add(tab2a);

            TreeViewNodeProvider node = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionPartLayout")
                , tabs, "SheathingLayout");
            node.ImageResourceName = TreeImagesBasePathPartConf + "SheathingLayoutTree.png";
            node.Data = sas.SheatingLayoutSettings;
            TreeNodes.Add(node);

            //div --------------------------
            nodeTabOuterCorner = new GenericMouseMoveChangeImageTabProviderBase("DivisionProfileSingleLayerTab",
                FramingLocalizationUtils.GetString("globalCaptionPartLayout", ""),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\SheathingLayout\\",
                "Sheathing_LayoutTree_Tab1");
            // The division profile tab uses the same image folder, image key and
            // SheatingLayoutSettings as the layout tab; only its template key differs. Edits made
            // on either tab affect the same layout settings.
            nodeTabOuterCorner.Data = sas.SheatingLayoutSettings;


            ObservableCollectionEx<ITreeViewTabProvider> tabs3 = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabs3.Add(nodeTabOuterCorner);


            TreeViewNodeProvider node3 = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionDivisionProfile")
                , tabs3, "DivisionProfile");
            // The division profile node reuses the layout icon and the layout settings as its
            // Data.
            node3.ImageResourceName = TreeImagesBasePathPartConf + "SheathingLayoutTree.png";
            node3.Data = sas.SheatingLayoutSettings;
            TreeNodes.Add(node3);


            nodeTabOuterCorner = new GenericMouseMoveChangeImageTabProviderBase("SheatingMarkTabSingleLayer",
                FramingLocalizationUtils.GetString("globalCaptionSheathingMark", ""),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\Mark\\",
                "Sheathing_MarkTree_Tab1");
            // The mark tab and the mark node below share SheatingMarkSettings.
            nodeTabOuterCorner.Data = sas.SheatingMarkSettings;


            ObservableCollectionEx<ITreeViewTabProvider> tabsSheatingMark = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsSheatingMark.Add(nodeTabOuterCorner);


            TreeViewNodeProvider nodeSheatingMark = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionSheathingMark")
                , tabsSheatingMark, "SheathingMark");
            // The mark node also uses the layout icon, not a mark-specific image.
            nodeSheatingMark.ImageResourceName = TreeImagesBasePathPartConf + "SheathingLayoutTree.png"; 
            nodeSheatingMark.Data = sas.SheatingMarkSettings;
            TreeNodes.Add(nodeSheatingMark);

            //opening
            nodeTabOuterCorner = new GenericMouseMoveChangeImageTabProviderBase("AdditionalOpeningOffsetTabTabSingleLayer",
                FramingLocalizationUtils.GetString("globalCaptionOpening", ""),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\Opening\\",
                "Sheathing_OpeningTree_Tab1");
            // The opening tab and its node both bind to AdditionalOpeningOffsets.
            nodeTabOuterCorner.Data = sas.AdditionalOpeningOffsets;


            ObservableCollectionEx<ITreeViewTabProvider> tabsAdditionalOpeningOffset = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsAdditionalOpeningOffset.Add(nodeTabOuterCorner);


            TreeViewNodeProvider nodeAdditionalOpeningOffset = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionOpening")
                , tabsAdditionalOpeningOffset, "Opening");
            nodeAdditionalOpeningOffset.ImageResourceName = TreeImagesBasePathPartConf + "OpeningTree.png";
            nodeAdditionalOpeningOffset.Data = sas.AdditionalOpeningOffsets;
            TreeNodes.Add(nodeAdditionalOpeningOffset);


            tab1 = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTabSingleLayer",
                Ac.Mui.Localization.GetString("globalCaptionOuterCorner"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\L\\Outer-Corner-Inner-Sheating\\",
                "LConnectionTree_Tab1");
            // Both L tabs share one template key and differ in caption, image folder, image key
            // and the OuterCorner or InnerCorner settings they receive.
            tab1.Data = sas.LConnectionSettings.OuterCorner;

            tab2 = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTabSingleLayer",
                Ac.Mui.Localization.GetString("globalCaptionInnerInnerCorner"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\L\\Inner-Corner-Inner-Sheating\\",
                "LConnectionTree_Tab2");
            tab2.Data = sas.LConnectionSettings.InnerCorner;

            //Multi settings tab
            ObservableCollectionEx<ITreeViewTabProvider> tabs1 = new ObservableCollectionEx<ITreeViewTabProvider>();
            // The inner-corner tab is added before the outer-corner tab, so it comes first even
            // though it was created second.
            tabs1.Add(tab2);
            tabs1.Add(tab1);

            TreeViewNodeProvider nodeCombo = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionLConnection")
                , tabs1, "LOutterCornerInner");
            nodeCombo.ImageResourceName = TreeImagesBasePathPartConf + "LConnectionTree.png";
            nodeCombo.Data = sas.LConnectionSettings;
            // A hidden node is still added to TreeNodes, so SettingsChangeed still refreshes its
            // tabs.
            nodeCombo.IsVisible = isVisibleTreeOrTab;
            TreeNodes.Add(nodeCombo);

            #region VConnectionSettings
            

            nodeTabOuterCorner = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTabSingleLayer",
                Ac.Mui.Localization.GetString("globalCaptionOuterCorner"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\V\\Outer-Corner-Inner-Sheating\\",
                "LConnectionTree_Tab1");
            // The V tabs reuse the L image keys LConnectionTree_Tab1 and Tab2 but read from the V
            // image folders and the VConnectionSettings corners.
            nodeTabOuterCorner.Data = sas.VConnectionSettings.OuterCorner;

            nodeTabInnerCorner = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTabSingleLayer",
                Ac.Mui.Localization.GetString("globalCaptionInnerInnerCorner"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\V\\Inner-Corner-Inner-Sheating\\",
                "LConnectionTree_Tab2");
            nodeTabInnerCorner.Data = sas.VConnectionSettings.InnerCorner;

            //Multi settings tab
            ObservableCollectionEx<ITreeViewTabProvider> tabsVConnectionSettings = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Same order as the L node: inner corner first, then outer corner.
            tabsVConnectionSettings.Add(nodeTabInnerCorner);
            tabsVConnectionSettings.Add(nodeTabOuterCorner);


            // The V node is given the same key string, LOutterCornerInner, as the L node.
            TreeViewNodeProvider nodeVConnectionSettings = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionVConnectionTree")
                , tabsVConnectionSettings, "LOutterCornerInner");
            nodeVConnectionSettings.ImageResourceName = TreeImagesBasePathPartConf + "VConnectionTree.png";
            nodeVConnectionSettings.Data = sas.VConnectionSettings;
            nodeVConnectionSettings.IsVisible = isVisibleTreeOrTab;
            TreeNodes.Add(nodeVConnectionSettings);

            #endregion VConnectionSettings

            #region FreeEndConnection
            

            tab3 = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTabSingleLayer",
                Ac.Mui.Localization.GetString("globalCaptionStartEndConnection"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\EndConnection\\Start-End-Connection-Inner\\",
                "EndConnectionTree_Tab1");
            tab3.Data = sas.FreeEndConnectionSettings.StartEndConnectionSheatingSettings;
            // Here visibility is applied to the start/end tab rather than to the node. The
            // free-end node stays visible with its two free-end tabs whatever the flag is.
            tab3.IsVisible = isVisibleTreeOrTab;

            tab4 = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSingleSettingsTabSingleLayer",
                FramingLocalizationUtils.GetString("globalCaptionFreeEndStart", ""),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\EndConnection\\Free-End-Outer-Inner\\",
                "EndConnectionTree_Tab3");
            tab4.Data = sas.FreeEndConnectionSettings.FreeEndConnectionSheatingSettings;

            GenericMouseMoveChangeImageTabProviderBase tab5 = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSingleSettingsTabSingleLayer",
                Ac.Mui.Localization.GetString("globalCaptionFreeEndEnd"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\EndConnection\\Free-End-End-Outer-Inner\\",
                "EndConnectionTree_Tab4");
            // This is the third free-end tab; tab5 is declared here because the earlier locals
            // were all used up.
            tab5.Data = sas.FreeEndConnectionSettings.FreeEndEndConnectionSheatingSettings;

            //Multi settings tab
            ObservableCollectionEx<ITreeViewTabProvider> tabs2 = new ObservableCollectionEx<ITreeViewTabProvider>();
            // The tab order is start/end, free end at start, then free end at end.
            tabs2.Add(tab3);
            tabs2.Add(tab4);
            tabs2.Add(tab5);

            TreeViewNodeProvider nodeFreeEnd = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionFreeEndConnection")
                , tabs2, "FConnection");
            nodeFreeEnd.ImageResourceName = TreeImagesBasePathPartConf + "EndConnectionTree.png";
            nodeFreeEnd.Data = sas.FreeEndConnectionSettings;
            TreeNodes.Add(nodeFreeEnd);
            #endregion FreeEndConnection
            #region TConnectionSettings
            GenericMouseMoveChangeImageTabProviderBase nodeTabSingle = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTabSingleLayer",
                Ac.Mui.Localization.GetString("globalCaptionTConnection"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\NonSheathingParts\\Images\\Tabs\\T\\",
                "TConnectionTree_Tab1");
            // The single T tab receives the whole TConnectionSettings object, whereas the
            // sheathing builder passes TConnectionSettings.Settings.
            nodeTabSingle.Data = sas.TConnectionSettings;


            ObservableCollectionEx<ITreeViewTabProvider> tabsTConnectionSettings = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsTConnectionSettings.Add(nodeTabSingle);


            TreeViewNodeProvider nodeTConnectionSettings = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionTConnection")
                , tabsTConnectionSettings, "TConnection");
            nodeTConnectionSettings.ImageResourceName = TreeImagesBasePathPartConf + "TConnectionTree.png";
            nodeTConnectionSettings.Data = sas.TConnectionSettings;
            nodeTConnectionSettings.IsVisible = isVisibleTreeOrTab;
            TreeNodes.Add(nodeTConnectionSettings);


            #endregion TConnectionSettings

            #region Sheating CncNailing
            
            SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc.CncNailingTab tabNailing = new SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc.CncNailingTab();
            // The CNC nailing tab is a dedicated type rather than the generic image tab, and its
            // caption is set through DisplayName.
            tabNailing.DisplayName = Ac.Mui.Localization.GetString("globalCaptionPartCncNailing");
            tabNailing.Data = sas.CncNailingSettings;


            ObservableCollectionEx<ITreeViewTabProvider> tabsSheatingCncNailing = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsSheatingCncNailing.Add(tabNailing);
  
            TreeViewNodeProvider nodeSheatingCncNailing = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionPartCncNailing")
                , tabsSheatingCncNailing, "SheathingCncNailing");
            nodeSheatingCncNailing.ImageResourceName = TreeImagesBasePathPartConf + "SheathingLayoutTree.png";
            // The node's Data is the layout settings, while its only tab edits CncNailingSettings.
            nodeSheatingCncNailing.Data = sas.SheatingLayoutSettings;
            // This visibility follows OPEN_ALL_TREE alone, not isVisibleTreeOrTab. On a WallFrame
            // host with OPEN_ALL_TREE off, the L, V and T nodes show but this node is hidden.
            nodeSheatingCncNailing.IsVisible = GLOBAL_SETTINGS.OPEN_ALL_TREE;
            TreeNodes.Add(nodeSheatingCncNailing);


            #endregion 
        }


        /// <summary>
        /// Builds the same ten nodes in the same order as the part builder. Most settings here are
        /// split into inner and outer sheathing objects, and each gets its own dedicated tab
        /// provider type. Only the V connection uses generic image tabs, whose folders sit under
        /// Resources\Images\Tabs. Node icons come from TreeImagesBasePathSheathingConf.
        /// </summary>
        private void InitTabsSheathingConfiguration(SheathingConfigurationVM sas, bool isVisibleTreeOrTab)
        {
            //call to initialize the display settings
            sas.SheatingDimensionSettings.InitDisplayAttributes(false);
            // The boolean argument differs by group: false for dimensions and L connection, true
            // for V connection. The remaining groups use the parameterless overload.
            sas.LConnectionSettings.InitDisplayAttributes(false);
            sas.VConnectionSettings.InitDisplayAttributes(true);
            sas.TConnectionSettings.InitDisplayAttributes();
            sas.FreeEndConnectionSettings.InitDisplayAttributes();
            sas.SheatingLayoutSettings.InitDisplayAttributes();
            sas.SheatingMarkSettings.InitDisplayAttributes();
            sas.AdditionalOpeningOffsets.InitDisplayAttributes();

            //setup the tab view providers
            #region SheathingDimensions
            SheatingDimensionsTabProvider tabSheatingDimensions = new SheatingDimensionsTabProvider();
            tabSheatingDimensions.Data = sas.SheatingDimensionSettings;

            ObservableCollectionEx<ITreeViewTabProvider> tabsMemberWidth = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsMemberWidth.Add(tabSheatingDimensions);


            TreeViewNodeProvider nodeMemberWidth = new TreeViewNodeProvider( Ac.Mui.Localization.GetString("globalCaptionSheatingDimensions")
               , tabsMemberWidth, "SheatingDimensions");
            nodeMemberWidth.ImageResourceName = TreeImagesBasePathSheathingConf + "SheathingDimensionsTree.png";
            nodeMemberWidth.Data = sas.SheatingDimensionSettings;
            TreeNodes.Add(nodeMemberWidth);

            #endregion SheathingDimensions

            #region Sheathing Layout
            SheatingLayoutInnerTabProvider tabSheatingLayoutInner = new SheatingLayoutInnerTabProvider();
            // The layout inner tab and the division profile inner tab (below) receive the same
            // InnerSheathing object, so edits in either tab show up in the other. The outer pair
            // shares OuterSheathing in the same way.
            tabSheatingLayoutInner.Data = sas.SheatingLayoutSettings.InnerSheathing;

            SheatingLayoutOuterTabProvider tabSheatingLayoutOuter = new SheatingLayoutOuterTabProvider();
            tabSheatingLayoutOuter.Data = sas.SheatingLayoutSettings.OuterSheathing;

            DivisionProfileInnerTabProvider tabSheatingDivisionProfileInner = new DivisionProfileInnerTabProvider();
            tabSheatingDivisionProfileInner.Data = sas.SheatingLayoutSettings.InnerSheathing;

            DivisionProfileOuterTabProvider tabSheatingDivisionProfileOuter = new DivisionProfileOuterTabProvider();
            tabSheatingDivisionProfileOuter.Data = sas.SheatingLayoutSettings.OuterSheathing;

            ObservableCollectionEx<ITreeViewTabProvider> tabsSheatingLayout = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Only the two layout tabs go into the layout node; the two division profile tabs get
            // their own node further down.
            tabsSheatingLayout.Add(tabSheatingLayoutInner);
            tabsSheatingLayout.Add(tabSheatingLayoutOuter);


            TreeViewNodeProvider nodeSheatingLayout = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionSheathingLayout")
                , tabsSheatingLayout, "SheathingLayout");
            nodeSheatingLayout.ImageResourceName = TreeImagesBasePathSheathingConf + "SheathingLayoutTree.png";
            nodeSheatingLayout.Data = sas.SheatingLayoutSettings;
            TreeNodes.Add(nodeSheatingLayout);

            //Division profile
            ObservableCollectionEx<ITreeViewTabProvider> tabsDivisionProfileLayout = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsDivisionProfileLayout.Add(tabSheatingDivisionProfileInner);
            tabsDivisionProfileLayout.Add(tabSheatingDivisionProfileOuter);


            TreeViewNodeProvider nodeDivisionProfileLayout = new TreeViewNodeProvider( Ac.Mui.Localization.GetString("globalCaptionDivisionProfile")
                , tabsDivisionProfileLayout, "DivisionProfile");
            nodeDivisionProfileLayout.ImageResourceName = TreeImagesBasePathSheathingConf + "SheathingLayoutTree.png";
            nodeDivisionProfileLayout.Data = sas.SheatingLayoutSettings;
            TreeNodes.Add(nodeDivisionProfileLayout);

            #endregion Sheathing Layout

            #region Sheathing Mark
            SheatingMarkInnerTabProvider tabSheatingMarkInner = new SheatingMarkInnerTabProvider();
            // The mark tabs bind to the inner and outer parts of SheatingMarkSettings, while the
            // node below binds to the whole object.
            tabSheatingMarkInner.Data = sas.SheatingMarkSettings.InnerSheathing;

            SheatingMarkOuterTabProvider tabSheatingMarkOuter = new SheatingMarkOuterTabProvider();
            tabSheatingMarkOuter.Data = sas.SheatingMarkSettings.OuterSheathing;

            ObservableCollectionEx<ITreeViewTabProvider> tabsSheatingMark = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsSheatingMark.Add(tabSheatingMarkInner);
            tabsSheatingMark.Add(tabSheatingMarkOuter);


            TreeViewNodeProvider nodeSheatingMark = new TreeViewNodeProvider( Ac.Mui.Localization.GetString("globalCaptionSheathingMark")
                , tabsSheatingMark, "SheathingMark");
            nodeSheatingMark.ImageResourceName = TreeImagesBasePathSheathingConf + "SheathingLayoutTree.png";
            nodeSheatingMark.Data = sas.SheatingMarkSettings;
            TreeNodes.Add(nodeSheatingMark);

            #endregion Sheathing Mark

            #region Additional Opening Offset
            AdditionalOpeningOffsetInnerTabProvider tabAdditionalOpeningOffsetInner = new AdditionalOpeningOffsetInnerTabProvider();
            // The opening tabs follow the same inner/outer split, this time over
            // AdditionalOpeningOffsets.
            tabAdditionalOpeningOffsetInner.Data = sas.AdditionalOpeningOffsets.InnerSheathing;

            AdditionalOpeningOffsetOutterTabProvider tabAdditionalOpeningOffsetOuter = new AdditionalOpeningOffsetOutterTabProvider();
            tabAdditionalOpeningOffsetOuter.Data = sas.AdditionalOpeningOffsets.OuterSheathing;

            ObservableCollectionEx<ITreeViewTabProvider> tabsAdditionalOpeningOffset = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsAdditionalOpeningOffset.Add(tabAdditionalOpeningOffsetInner);
            tabsAdditionalOpeningOffset.Add(tabAdditionalOpeningOffsetOuter);


            TreeViewNodeProvider nodeAdditionalOpeningOffset = new TreeViewNodeProvider( Ac.Mui.Localization.GetString("globalCaptionOpening")
                , tabsAdditionalOpeningOffset, "Opening");
            nodeAdditionalOpeningOffset.ImageResourceName = TreeImagesBasePathSheathingConf + "OpeningTree.png";
            nodeAdditionalOpeningOffset.Data = sas.AdditionalOpeningOffsets;
            TreeNodes.Add(nodeAdditionalOpeningOffset);

            #endregion Additional Opening Offset

            #region LConnectionSettings
            LOutterCornerInnerTabProvider tabLConnTree1 = new LOutterCornerInnerTabProvider();
            // Four L tabs cover the combinations of corner (outer or inner) and sheathing side
            // (inner or outer), each bound to its own sub-settings.
            tabLConnTree1.Data = sas.LConnectionSettings.OuterCornerInnerSheatingSettings;

            LOuterCornerOuterTabProvider tabLConnTree3 = new LOuterCornerOuterTabProvider();
            tabLConnTree3.Data = sas.LConnectionSettings.OuterCornerOuterSheatingSettings;

            LInnerCornerOuterTabProvider tabLConnTreeOuterInner = new LInnerCornerOuterTabProvider();
            tabLConnTreeOuterInner.Data = sas.LConnectionSettings.InnerCornerOuterSheatingSettings;

            LInnerCornerInnerTabProvider tabLConnTreeInnerInner = new LInnerCornerInnerTabProvider();
            tabLConnTreeInnerInner.Data = sas.LConnectionSettings.InnerCornerInnerSheatingSettings;

            ConnectionTabProvider tabLConnTree4 = new ConnectionTabProvider();
            // This tab is created in the L region but is not added to the L collection. It becomes
            // the only tab of the T node further down.
            tabLConnTree4.Data = sas.TConnectionSettings.Settings;

            ObservableCollectionEx<ITreeViewTabProvider> tabsLConnectionSettings = new ObservableCollectionEx<ITreeViewTabProvider>();
            // The L tabs are ordered inner-sheathing first: outer corner inner, inner corner
            // inner, then outer corner outer and inner corner outer.
            tabsLConnectionSettings.Add(tabLConnTree1);
            tabsLConnectionSettings.Add(tabLConnTreeInnerInner);
            tabsLConnectionSettings.Add(tabLConnTree3);
            tabsLConnectionSettings.Add(tabLConnTreeOuterInner);

            TreeViewNodeProvider nodeLConnectionSettings = new TreeViewNodeProvider( Ac.Mui.Localization.GetString("globalCaptionLConnection")
                , tabsLConnectionSettings, "LOutterCornerInner");
            nodeLConnectionSettings.ImageResourceName = TreeImagesBasePathSheathingConf + "LConnectionTree.png";
            nodeLConnectionSettings.Data = sas.LConnectionSettings;
            nodeLConnectionSettings.IsVisible = isVisibleTreeOrTab;
            TreeNodes.Add(nodeLConnectionSettings);
            #endregion LConnectionSettings

            #region VConnectionSettings
            GenericMouseMoveChangeImageTabProviderBase tab1 = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTab",
                Ac.Mui.Localization.GetString("globalCaptionOuterInnerSheating"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\V\\Outer-Corner-Inner-Sheating\\",
                "LConnectionTree_Tab1");
            // The V tabs reuse the L image keys out of step with their variable names: tab2 uses
            // Tab3, tab3 uses Tab4 and tab4 uses Tab2.
            tab1.Data = sas.VConnectionSettings.OuterCornerInnerSheatingSettings;

            GenericMouseMoveChangeImageTabProviderBase tab2 = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTab",
                Ac.Mui.Localization.GetString("globalCaptionOuterOutterSheating"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\V\\Outer-Corner-Outer-Sheating\\",
                "LConnectionTree_Tab3");
            tab2.Data = sas.VConnectionSettings.OuterCornerOuterSheatingSettings;

            GenericMouseMoveChangeImageTabProviderBase tab3 = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTab",
                Ac.Mui.Localization.GetString("globalCaptionInnerOuterSheating"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\V\\Inner-Corner-Outer-Sheating\\",
                "LConnectionTree_Tab4");
            tab3.Data = sas.VConnectionSettings.InnerCornerOuterSheatingSettings;

            GenericMouseMoveChangeImageTabProviderBase tab4 = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTab",
                Ac.Mui.Localization.GetString("globalCaptionInnerInnerSheating"),
                "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\V\\Inner-Corner-Inner-Sheating\\",
                "LConnectionTree_Tab2");
            tab4.Data = sas.VConnectionSettings.InnerCornerInnerSheatingSettings;

            //Multi settings tab
            ObservableCollectionEx<ITreeViewTabProvider> tabs1 = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Adding in the order tab1, tab4, tab2, tab3 gives outer-inner, inner-inner,
            // outer-outer, inner-outer, the same sequence as the L node.
            tabs1.Add(tab1);
            tabs1.Add(tab4);
            tabs1.Add(tab2);
            tabs1.Add(tab3);

            TreeViewNodeProvider nodeCombo1 = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionVConnectionTree")
                , tabs1, "LOutterCornerInner");
            nodeCombo1.ImageResourceName = TreeImagesBasePathSheathingConf + "VConnectionTree.png";
            nodeCombo1.Data = sas.VConnectionSettings;
            nodeCombo1.IsVisible = isVisibleTreeOrTab;
            TreeNodes.Add(nodeCombo1);
            #endregion VConnectionSettings

            #region FreeEndConnection
            

            FreeStartEndInner tab5 = new FreeStartEndInner();
            tab5.Data = sas.FreeEndConnectionSettings.StartEndConnectionInnerSheatingSettings;
            // Only the two start/end tabs are hidden by the flag; the free-end node itself and its
            // free-end start and end tabs stay visible.
            tab5.IsVisible = isVisibleTreeOrTab;

            FreeStartEndOuter tab6 = new FreeStartEndOuter();
            tab6.Data = sas.FreeEndConnectionSettings.StartEndConnectionOuterSheatingSettings;
            tab6.IsVisible = isVisibleTreeOrTab;

            FreeEndStartTabProvider tab7 = new FreeEndStartTabProvider();
            tab7.Data = sas.FreeEndConnectionSettings.FreeEndConnectionSheatingSettings;

            FreeEndEndTabProvider tab8 = new FreeEndEndTabProvider();
            tab8.Data = sas.FreeEndConnectionSettings.FreeEndEndConnectionSheatingSettings;

            //Multi settings tab
            ObservableCollectionEx<ITreeViewTabProvider> tabs2 = new ObservableCollectionEx<ITreeViewTabProvider>();
            // The order is start/end inner, start/end outer, free end at start, free end at end.
            tabs2.Add(tab5);
            tabs2.Add(tab6);
            tabs2.Add(tab7);
            tabs2.Add(tab8);

            TreeViewNodeProvider nodeFreeEnd = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionFreeEndConnection")
                , tabs2, "FConnection");
            nodeFreeEnd.ImageResourceName = TreeImagesBasePathSheathingConf + "EndConnectionTree.png";
            nodeFreeEnd.Data = sas.FreeEndConnectionSettings;
            TreeNodes.Add(nodeFreeEnd);
            #endregion FreeEndConnection

            #region TConnectionSettings
            
            ObservableCollectionEx<ITreeViewTabProvider> tabsTConnectionSettings = new ObservableCollectionEx<ITreeViewTabProvider>();
            // The T node's single tab is the ConnectionTabProvider created in the L region, bound
            // to TConnectionSettings.Settings.
            tabsTConnectionSettings.Add(tabLConnTree4);

            TreeViewNodeProvider nodeTConnectionSettings = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionTConnection")
                , tabsTConnectionSettings, "TConnection");
            nodeTConnectionSettings.ImageResourceName = TreeImagesBasePathSheathingConf + "TConnectionTree.png";
            nodeTConnectionSettings.Data = sas.TConnectionSettings;
            nodeTConnectionSettings.IsVisible = isVisibleTreeOrTab;
            TreeNodes.Add(nodeTConnectionSettings);


            #endregion TConnectionSettings

            #region Sheating CncNailing

            SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc.CncNailingTab tabNailing = new SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc.CncNailingTab();
            // No DisplayName is set here, unlike in the part builder, so the tab keeps whatever
            // caption CncNailingTab supplies itself.
            tabNailing.Data = sas.CncNailingSettings;


            ObservableCollectionEx<ITreeViewTabProvider> tabsSheatingCncNailing = new ObservableCollectionEx<ITreeViewTabProvider>();
            tabsSheatingCncNailing.Add(tabNailing);

            TreeViewNodeProvider nodeSheatingCncNailing = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("globalCaptionSheathingCncNailing")
                , tabsSheatingCncNailing, "SheathingCncNailing");
            nodeSheatingCncNailing.ImageResourceName = TreeImagesBasePathSheathingConf + "SheathingLayoutTree.png";
            nodeSheatingCncNailing.Data = sas.SheatingLayoutSettings;
            // As in the part builder, this visibility depends only on OPEN_ALL_TREE, and the
            // node's Data is the layout settings rather than the nailing settings.
            nodeSheatingCncNailing.IsVisible = GLOBAL_SETTINGS.OPEN_ALL_TREE;
            TreeNodes.Add(nodeSheatingCncNailing);


            #endregion 
        }

        /// <summary>
        /// Called when the settings change to update the tabs.
        /// </summary>
        /// <param name="sender">The data container class.</param>
        /// <param name="e">The property changed event argument.</param>
        public void SettingsChangeed(object sender, PropertyChangedEventArgs e)
		{
			// The sender and event arguments are ignored, so any property change refreshes every
			// tab of every node. The outer catch swallows failures during enumeration, such as
			// TreeNodes changing while the loop runs, and the remaining tabs are then skipped
			// without any log.
			try
			{
                //foreach for the tree view nodes are for the overall nodes and the
                //nested tree view sub nodes
                foreach (TreeViewNodeProvider item in TreeNodes)
                {
                    //these are the overall tree nodes, foreach on the tab providers
                    foreach (ITreeViewTabProvider item1 in item.TabsProvider)
                    {
                        //find the method we are interrested in using using reflection
                        try
                        {
                            // GetMethod with only a name finds public methods, and it returns null
                            // for tab types without RefreshTabImages, which are simply skipped. If
                            // the name is overloaded, the AmbiguousMatchException is caught below
                            // and only this tab is skipped.
                            System.Reflection.MethodInfo refreshImages = item1.GetType().GetMethod("RefreshTabImages");

                            //see if we found one
                            if (refreshImages != null)
                            {
                                //call it if we are using a Part Configuration class
                                if (this.SAS is PartConfigurationVM ||
                                    this.SAS is SheathingConfigurationVM)
                                {
                                    // The configuration is passed as the single argument. An
                                    // argument-count or type mismatch makes Invoke throw, and the
                                    // empty catch drops that tab's refresh without logging.
                                    refreshImages.Invoke(item1, new object[] { this.SAS });
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
			catch
			{
			}
		}
        #endregion
    }
}
