/*
 * Builds the data behind a framing-configuration tree: one TreeNodeInfoVM per tree entry, each
 * holding a caption, a tree icon given as a WPF pack URI, string keys for preview images and a
 * visibility flag. The constructors produce the wood wall or wood floor set. Factory methods then
 * layer other layouts on top. GetLogInfo and GetNailerInfo start from a wall instance,
 * GetSidingInfo builds on GetLogInfo, and GetVerticalSidingInfo and GetBattenInfo build on
 * GetSidingInfo, each overwriting fields so that later assignments win. The SetTo overloads copy
 * node data into another instance or into the live tab collection, SetTabNames renames rule
 * providers inside those tabs, and GetPreviewImage turns a tab tag and stud type into a preview
 * key. Global host, concrete-tool and OPEN_ALL_TREE state is read whenever nodes are built or tabs
 * are updated.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.Mark;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using Autodesk.Revit.DB.Structure;
using System;
using System.Linq;
using System.Windows;

namespace SybeMex.Revit.FramingExtensions4D.Forms
{
    #region Using Directives

    using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses;
    using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;
    using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel;
    using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel.Noggings;
    using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel.Openings;
    using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
    using SybeMex.Revit.FramingExtensions4D.Forms.TAB.LIST;
    using SybeMex.Revit.WPFStyles.ObservableCollections;
    using DefaultConfig = SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;

    #endregion Using Directives

    /// <summary>
    /// Holds the node objects of one tree layout in mutable fields. TreeNodeInfoVM must be a
    /// reference type, because the factories assign members through property getters. So when
    /// SetTo(TreeNodesInfoVM) copies nodes, both instances end up editing the same objects.
    /// </summary>
    public class TreeNodesInfoVM
    {
        #region Fields

        /// <summary>
        /// Host kind that GetPreviewImage reads only for the Wood configuration, where any non-wall
        /// host selects the Floor prefix. It starts as FloorFrame, and only the two-argument
        /// constructor, object initializers and SetTo change it.
        /// </summary>
        private FrameHostType _ft = FrameHostType.FloorFrame;

        /// <summary>
        /// Field initializers run before either constructor body, so the captions fetched here
        /// survive unless a constructor or factory replaces them. After the caption, each node
        /// receives its tree icon as a pack URI into this assembly's Tree image folder, followed by
        /// two string keys.
        /// </summary>
        private TreeNodeInfoVM _commonSettings = new(
            FramingLocalizationUtils.GetString("globalCaptionCommonSettings"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Common_Settings.png", "CommonSettings", "WallFrame");

        /// <summary>
        /// This literal caption never reaches the tree: every constructor passes through the
        /// parameterless one, and that constructor replaces WallFraming's DisplayName with a
        /// host-dependent string.
        /// </summary>
        private TreeNodeInfoVM _wallFraming = new("Wall Framing",
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Common_Settings.png", "WallFraming", "OpeningFrame");

        private TreeNodeInfoVM _windowFraming = new(
            FramingLocalizationUtils.GetString("globalCaptionWindowFraming"),
            // The preview is named by a key, as every other node's is, not by the icon's URI.
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Window_Framing.png", "WindowFraming", "WindowFraming");

        private TreeNodeInfoVM _doorFraming = new(
            FramingLocalizationUtils.GetString("globalCaptionDoorFraming"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Door_Framing.png", "DoorFraming", "DoorFraming");

        private TreeNodeInfoVM _openingFraming = new(
            FramingLocalizationUtils.GetString("globalCaptionOpeningFraming"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Opening_Framing.png", "OpeningFraming", "OpeningFrame");

        /// <summary>
        /// The English captions of the L and T connection nodes are replaced by localized strings
        /// in the parameterless constructor.
        /// </summary>
        private TreeNodeInfoVM _lConnection = new("L Connection",
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\L_Connections.png", "LConnection", "OpeningFrame");

        private TreeNodeInfoVM _tConnection = new("T Connection",
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\T_Connections.png", "TConnection", "OpeningFrame");

        /// <summary>
        /// FConnection gets a different localization key here from the one the parameterless
        /// constructor assigns. The constructor's key, globalCaptionFConnection, is what remains
        /// after construction.
        /// </summary>
        private TreeNodeInfoVM _fConnection = new(
            FramingLocalizationUtils.GetString("globalCaptionFreeEndConnection"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Free_End_Connection.png", "FConnection", "OpeningFrame");

        private TreeNodeInfoVM _vConnection = new(
            FramingLocalizationUtils.GetString("globalCaptionVConnectionTree"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\V_Connections.png", "VConnection", "OpeningFrame");

        private TreeNodeInfoVM _ridge = new(
            FramingLocalizationUtils.GetString("globalCaptionRidgeStud"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Ridge.png", "Ridge", "OpeningFrame");

        /// <summary>
        /// Nogging and Nogging2 start with the same icon file. The two-argument constructor later
        /// swaps both icons, depending on material and host.
        /// </summary>
        private TreeNodeInfoVM _nogging = new(
            FramingLocalizationUtils.GetString("globalCaptionNogging1"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Noging.png", "Nogging", "Nogging");

        /// <summary>
        /// SetTo(TreeTabs) applies this node to tabs tagged "Nogging2" and to tabs tagged
        /// "Bridging2".
        /// </summary>
        private TreeNodeInfoVM _nogging2 = new(
            FramingLocalizationUtils.GetString("globalCaptionNogging2"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Noging.png", "Nogging", "Bridging");

        private TreeNodeInfoVM _verticalNogging = new(
            FramingLocalizationUtils.GetString("globalCaptionVerticalNoggingTree"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\SecondaryNoging.png", "Nogging", "SecondaryNoggingNotAlternating");

        /// <summary>
        /// GetFloorInfo gives each node from here through _verAdditionalElements a Floor icon, and
        /// it gives four of them floor-specific captions. The log and nailer layouts hide all of
        /// these nodes except HorAdditionalElements.
        /// </summary>
        private TreeNodeInfoVM _cutOpenings = new(
            FramingLocalizationUtils.GetString("tabHorizontalServiceHoles"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\CutOpenings.png", "Nogging", "HorizontalServiceHoles");

        private TreeNodeInfoVM _horAdditionalElements = new(
            FramingLocalizationUtils.GetString("treeHorizontalAdditionalElements"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\AddHor.png", "Nogging", "AddHorElement");

        private TreeNodeInfoVM _vertHolesElements = new(
            FramingLocalizationUtils.GetString("tabVerticalServiceHoles"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\VerticalHoles.png", "Nogging", "AddVerHoles");

        private TreeNodeInfoVM _detailsOnStud = new(
            FramingLocalizationUtils.GetString("tabDetailsOnStud"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\VerticalHoles.png", "Nogging", "AddDetailsonHorizontal");

        private TreeNodeInfoVM _detailsOnHorElements = new(
            FramingLocalizationUtils.GetString("tabDetailsOnHorizontal"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\DetailsOnHorizontal.png", "Nogging", "AddDetailsonHorizontal");

        private TreeNodeInfoVM _verAdditionalElements = new(
            FramingLocalizationUtils.GetString("globalCaptionAdditionalStud"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\AddVer.png", "Nogging", "AddVerElement");

        /// <summary>
        /// The brace node is hidden in the log and nailer layouts. In the siding-based layouts its
        /// visibility follows IsBraceVisible.
        /// </summary>
        private TreeNodeInfoVM _brace = new(
            FramingLocalizationUtils.GetString("globalCaptionBracing"),
            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Bracing.png", "Brace", "Bracing");

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Reads GLOBAL_STATE during construction, so the WallFraming caption reflects the host
        /// that is active when the instance is built and does not change later. Example: if
        /// GetFrameHostString() returns "Wall" and the localized framing caption is "Framing", the
        /// node shows "Wall Framing".
        /// </summary>
        public TreeNodesInfoVM()
        {
            // Concatenates the host string, a single space and the localized framing caption.
            _wallFraming.DisplayName = GLOBAL_STATE.GetFrameHostString() + " " + FramingLocalizationUtils.GetString("globalCaptionFraming");
            // Runs after the host-string caption, so a roof host always ends with the
            // roof-specific caption in place of the concatenated one.
            if (GLOBAL_STATE.IsRoof())
            {
                _wallFraming.DisplayName = FramingLocalizationUtils.GetString("globalCaptionStudTopBottomPlateTreeNodeTextRoof");
            }
            // The properties return the same objects as the fields, so these assignments overwrite
            // the captions from the field initializers.
            LConnection.DisplayName = FramingLocalizationUtils.GetString("globalCaptionLConnection");
            TConnection.DisplayName = FramingLocalizationUtils.GetString("globalCaptionTConnection");
            VConnection.DisplayName = FramingLocalizationUtils.GetString("globalCaptionVConnectionTree");
            FConnection.DisplayName = FramingLocalizationUtils.GetString("globalCaptionFConnection");
        }

        /// <summary>
        /// Runs the parameterless constructor first. For any host other than WallFrame it then
        /// adopts the whole floor layout. Finally it adjusts the two nogging nodes for material and
        /// host. The material defaults to Wood, and only Steel triggers the material-specific
        /// changes.
        /// </summary>
        public TreeNodesInfoVM(FrameHostType ft, StructuralMaterialType mt = StructuralMaterialType.Wood) : this()
        {
            // SetTo below overwrites this value: for every non-wall ft, the instance leaves the
            // constructor with Ft = FloorFrame and Ct = Wood.
            Ft = ft;
            if (ft != FrameHostType.WallFrame)
            {
                // GetFloorInfo builds a separate instance through the parameterless constructor,
                // so there is no recursion. SetTo then copies that instance's Ct, Ft and node
                // references into this one, replacing the nodes from the field initializers. The
                // statements below edit those adopted floor nodes.
                GetFloorInfo().SetTo(this);
            }
            // For steel, both nogging nodes get the Bridging icon and the TAG "Nogging", and
            // Nogging gets the "Bridging" preview. For non-wall hosts the icon assignments at the
            // end replace these icons again, so only the TAG and preview changes persist.
            if (mt == StructuralMaterialType.Steel)
            {
                _nogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Bridging.png";
                _nogging.TAG = "Nogging";
                _nogging.PreviewResourceImage = "Bridging";
                _nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Bridging.png";
                _nogging2.TAG = "Nogging";
            }
            // Runs for every material and host, so Nogging2's preview is "Bridging" afterwards,
            // including for floor hosts where GetFloorInfo had prefixed it.
            _nogging2.PreviewResourceImage = "Bridging";
            // This host check comes after the material check, so floor icons take precedence over
            // the steel Bridging icons set above.
            if (ft != FrameHostType.WallFrame)
            {
                _nogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Noging.png";
                _nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\ContinuousNoging.png";
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Plain accessor with no side effects. GetPreviewImage consults it only when Ct is Wood.
        /// </summary>
        public FrameHostType Ft
        {
            get { return _ft; }
            set { _ft = value; }
        }

        /// <summary>
        /// Chooses the preview prefix in GetPreviewImage and is passed to
        /// StudTypeUtilities.GetEnumName by GetTabName. No constructor sets it directly, so it
        /// holds the enum default until a factory, an initializer or SetTo assigns it.
        /// </summary>
        public DefaultConfig.Config.ConfigurationType Ct { get; set; }

        /// <summary>
        /// Each node property exposes its field object directly. Assigning a property swaps the
        /// whole node object, which is how SetTo(TreeNodesInfoVM) makes two instances share nodes.
        /// </summary>
        public TreeNodeInfoVM CommonSettings
        {
            get => _commonSettings;
            set => _commonSettings = value;
        }

        public TreeNodeInfoVM WallFraming
        {
            get { return _wallFraming; }
            set { _wallFraming = value; }
        }

        public TreeNodeInfoVM WindowFraming
        {
            get { return _windowFraming; }
            set { _windowFraming = value; }
        }

        public TreeNodeInfoVM DoorFraming
        {
            get { return _doorFraming; }
            set { _doorFraming = value; }
        }

        public TreeNodeInfoVM OpeningFraming
        {
            get { return _openingFraming; }
            set { _openingFraming = value; }
        }

        public TreeNodeInfoVM LConnection
        {
            get { return _lConnection; }
            set { _lConnection = value; }
        }

        public TreeNodeInfoVM TConnection
        {
            get { return _tConnection; }
            set { _tConnection = value; }
        }

        public TreeNodeInfoVM FConnection
        {
            get { return _fConnection; }
            set { _fConnection = value; }
        }

        public TreeNodeInfoVM VConnection
        {
            get { return _vConnection; }
            set { _vConnection = value; }
        }

        public TreeNodeInfoVM Ridge
        {
            get { return _ridge; }
            set { _ridge = value; }
        }

        /// <summary>
        /// SetTo(TreeTabs) applies this node to tabs tagged "Nogging" and also to tabs tagged
        /// "Bridging".
        /// </summary>
        public TreeNodeInfoVM Nogging
        {
            get { return _nogging; }
            set { _nogging = value; }
        }

        public TreeNodeInfoVM Nogging2
        {
            get { return _nogging2; }
            set { _nogging2 = value; }
        }

        public TreeNodeInfoVM VerticalNogging
        {
            get { return _verticalNogging; }
            set { _verticalNogging = value; }
        }

        public TreeNodeInfoVM CutOpenings
        {
            get { return _cutOpenings; }
            set { _cutOpenings = value; }
        }

        public TreeNodeInfoVM HorAdditionalElements
        {
            get { return _horAdditionalElements; }
            set { _horAdditionalElements = value; }
        }

        /// <summary>
        /// SetTo(TreeTabs) matches this node to tabs tagged "VerHoleElements", which is not the
        /// property's name.
        /// </summary>
        public TreeNodeInfoVM VertHolesElements
        {
            get { return _vertHolesElements; }
            set { _vertHolesElements = value; }
        }

        public TreeNodeInfoVM DetailsOnStud
        {
            get { return _detailsOnStud; }
            set { _detailsOnStud = value; }
        }

        public TreeNodeInfoVM DetailsOnHorElements
        {
            get { return _detailsOnHorElements; }
            set { _detailsOnHorElements = value; }
        }

        public TreeNodeInfoVM VerAdditionalElements
        {
            get { return _verAdditionalElements; }
            set { _verAdditionalElements = value; }
        }

        public TreeNodeInfoVM Brace
        {
            get { return _brace; }
            set { _brace = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds the wood floor layout: Floor icons, floor captions, floor visibility and preview
        /// keys prefixed with "Floor". The two-argument constructor uses it for every non-wall
        /// host. Each call creates new node objects, so the results of separate calls never share
        /// nodes.
        /// </summary>
        public static TreeNodesInfoVM GetFloorInfo()
        {
            // Uses the parameterless constructor, which never calls GetFloorInfo. The two-argument
            // constructor would call back into this method for a non-wall host.
            var nodeInfoVM = new TreeNodesInfoVM
            {
                Ft = FrameHostType.FloorFrame,
                Ct = DefaultConfig.Config.ConfigurationType.Wood
            };
            // Every icon from here on points into the Tree\FloorFrame folder. DetailsOnStud and
            // DetailsOnHorElements end up with the same floor icon.
            nodeInfoVM.CommonSettings.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Common_Settings.png";
            nodeInfoVM.WallFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Wall_Framing.png";
            nodeInfoVM.WindowFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Window_Framing.png";
            nodeInfoVM.DoorFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Door_Framing.png";
            nodeInfoVM.OpeningFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Opening_Framing.png";
            nodeInfoVM.LConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\L_Connections.png";
            nodeInfoVM.TConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\T_Connections.png";
            nodeInfoVM.FConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Free_End_Connection.png";
            nodeInfoVM.VConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\V_Connections.png";
            nodeInfoVM.Ridge.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Ridge.png";
            nodeInfoVM.Nogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Noging.png";
            nodeInfoVM.Nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\ContinuousNoging.png";
            nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\ContinuousNoging.png";
            nodeInfoVM.Brace.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\Bracing.png";
            nodeInfoVM.HorAdditionalElements.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\AddHor.png";
            nodeInfoVM.VerAdditionalElements.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\AddVer.png";
            nodeInfoVM.CutOpenings.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\CutOpenings.png";
            nodeInfoVM.DetailsOnHorElements.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\DetailsOnHorizontal.png";
            nodeInfoVM.DetailsOnStud.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\DetailsOnHorizontal.png";
            nodeInfoVM.VertHolesElements.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\VerticalHoles.png";
            // CommonSettings' preview key is assigned directly and is left out of the prefix block
            // below.
            nodeInfoVM.CommonSettings.PreviewResourceImage = "FloorWallFrame";
            // The additional-stud caption reuses the key from the field initializer. The other
            // four captions switch to their floor variants.
            nodeInfoVM.VerAdditionalElements.DisplayName = FramingLocalizationUtils.GetString("globalCaptionAdditionalStud");
            nodeInfoVM.DetailsOnStud.DisplayName = FramingLocalizationUtils.GetString("tabDetailsOnStudFloor");
            nodeInfoVM.DetailsOnHorElements.DisplayName = FramingLocalizationUtils.GetString("tabDetailsOnHorizontalFloor");
            nodeInfoVM.CutOpenings.DisplayName = FramingLocalizationUtils.GetString("tabHorizontalServiceHolesFloor");
            nodeInfoVM.VertHolesElements.DisplayName = FramingLocalizationUtils.GetString("tabVerticalServiceHolesFloor");

            // Only these six visibility flags change here. Every other node keeps the visibility
            // its object was created with.
            nodeInfoVM.WindowFraming.IsVisible = true;

            nodeInfoVM.DoorFraming.IsVisible = false;
            nodeInfoVM.Ridge.IsVisible = true;
            nodeInfoVM.LConnection.IsVisible = false;
            nodeInfoVM.TConnection.IsVisible = false;
            nodeInfoVM.VConnection.IsVisible = false;

            nodeInfoVM.Ridge.DisplayName = FramingLocalizationUtils.GetString("globalCaptionRidgeStudFloor");
            // preview
            var prefix = "Floor";
            // Each key is read and rewritten exactly once on freshly built nodes, so no prefix is
            // doubled. Example: a stored key "OpeningFrame" becomes "FloorOpeningFrame".
            nodeInfoVM.WallFraming.PreviewResourceImage = prefix + nodeInfoVM.WallFraming.PreviewResourceImage;
            nodeInfoVM.WindowFraming.PreviewResourceImage = prefix + nodeInfoVM.WindowFraming.PreviewResourceImage;
            nodeInfoVM.DoorFraming.PreviewResourceImage = prefix + nodeInfoVM.DoorFraming.PreviewResourceImage;
            nodeInfoVM.OpeningFraming.PreviewResourceImage = prefix + nodeInfoVM.OpeningFraming.PreviewResourceImage;
            nodeInfoVM.LConnection.PreviewResourceImage = prefix + nodeInfoVM.LConnection.PreviewResourceImage;
            nodeInfoVM.TConnection.PreviewResourceImage = prefix + nodeInfoVM.TConnection.PreviewResourceImage;
            nodeInfoVM.FConnection.PreviewResourceImage = prefix + nodeInfoVM.FConnection.PreviewResourceImage;
            nodeInfoVM.VConnection.PreviewResourceImage = prefix + nodeInfoVM.VConnection.PreviewResourceImage;
            nodeInfoVM.Ridge.PreviewResourceImage = prefix + nodeInfoVM.Ridge.PreviewResourceImage;
            nodeInfoVM.Nogging.PreviewResourceImage = prefix + nodeInfoVM.Nogging.PreviewResourceImage;
            nodeInfoVM.Nogging2.PreviewResourceImage = prefix + nodeInfoVM.Nogging2.PreviewResourceImage;
            nodeInfoVM.VerticalNogging.PreviewResourceImage = prefix + nodeInfoVM.VerticalNogging.PreviewResourceImage;
            // The brace's preview takes the prefix too; it was assigned to itself.
            nodeInfoVM.Brace.PreviewResourceImage = prefix + nodeInfoVM.Brace.PreviewResourceImage;
            return nodeInfoVM;
        }

        /// <summary>
        /// Builds the wood-log layout on a wall-host instance, so Ft is WallFrame, with Ct =
        /// WoodLog and icons from the Tree\Log folder. Most previews point to "LogOpeningFrame" and
        /// all four connection nodes are shown. GetSidingInfo starts from this result, so it is
        /// also the baseline of the siding, vertical-siding and batten layouts.
        /// </summary>
        public static TreeNodesInfoVM GetLogInfo(FrameHostType ft)
        {
            // The wall host keeps the two-argument constructor out of its floor branch. With the
            // default Wood material, the only thing that constructor changes is Nogging2's
            // preview, set to "Bridging", and the log previews below replace it.
            var nodeInfoVM = new TreeNodesInfoVM(FrameHostType.WallFrame)
            {
                Ct = DefaultConfig.Config.ConfigurationType.WoodLog
            };
            // CommonSettings gets its own "LogWallFrame" preview, while most other nodes use
            // "LogOpeningFrame".
            nodeInfoVM.CommonSettings.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Common_Settings.png";
            nodeInfoVM.CommonSettings.PreviewResourceImage = "LogWallFrame";
            nodeInfoVM.WallFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Wall_Framing.png";
            nodeInfoVM.WindowFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Window_Framing.png";
            nodeInfoVM.WindowFraming.PreviewResourceImage = "LogOpeningFrame";
            nodeInfoVM.DoorFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Door_Framing.png";
            nodeInfoVM.DoorFraming.PreviewResourceImage = "LogOpeningFrame";
            nodeInfoVM.OpeningFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Opening_Framing.png";
            nodeInfoVM.OpeningFraming.PreviewResourceImage = "LogOpeningFrame";
            nodeInfoVM.LConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\L_Connections.png";
            nodeInfoVM.TConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\T_Connections.png";
            nodeInfoVM.FConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Free_End_Connection.png";
            nodeInfoVM.VConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\V_Connections.png";
            nodeInfoVM.Ridge.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Ridge.png";
            nodeInfoVM.Nogging.PreviewResourceImage = "LogOpeningFrame";
            nodeInfoVM.Nogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Noging.png";
            nodeInfoVM.Nogging2.PreviewResourceImage = "LogOpeningFrame";
            nodeInfoVM.Nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Noging.png";
            nodeInfoVM.VerticalNogging.PreviewResourceImage = "LogOpeningFrame";
            nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\SecondaryNoging.png";
            // Only Nogging gets a new caption here. GetSidingInfo replaces it with a localized
            // siding caption for every layout built on top of this one.
            nodeInfoVM.Nogging.DisplayName = "Wood Log";

            nodeInfoVM.Brace.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\Bracing.png";
            // Log layouts hide Brace, Ridge and the cut-opening, detail, vertical-element and
            // vertical-hole nodes, and show the four connection nodes and HorAdditionalElements.
            nodeInfoVM.Brace.IsVisible = false;
            nodeInfoVM.Ridge.IsVisible = false;
            nodeInfoVM.LConnection.IsVisible = true;
            nodeInfoVM.TConnection.IsVisible = true;
            nodeInfoVM.VConnection.IsVisible = true;
            nodeInfoVM.FConnection.IsVisible = true;
            nodeInfoVM.CutOpenings.IsVisible = false;
            nodeInfoVM.HorAdditionalElements.IsVisible = true;
            nodeInfoVM.DetailsOnStud.IsVisible = false;
            nodeInfoVM.VerAdditionalElements.IsVisible = false;
            nodeInfoVM.VertHolesElements.IsVisible = false;
            nodeInfoVM.DetailsOnHorElements.IsVisible = false;
            // Assigned after the earlier "LogOpeningFrame" preview, so the door node ends with the
            // cut bottom-plate preview.
            nodeInfoVM.DoorFraming.PreviewResourceImage = "LogWallFraming_Bottom_Plate_Cut";
            // preview
            nodeInfoVM.LConnection.PreviewResourceImage =
            nodeInfoVM.TConnection.PreviewResourceImage =
            nodeInfoVM.FConnection.PreviewResourceImage =
            nodeInfoVM.VConnection.PreviewResourceImage = "LogOpeningFrame";
            // Replaces the Log-folder nogging icon assigned to Nogging2 above with the generic
            // Tree\Noging.png.
            nodeInfoVM.Nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Noging.png";
            return nodeInfoVM;
        }

        /// <summary>
        /// Builds the nailer layout on a wall-host instance, with Ct taken directly from cf, so
        /// GetPreviewImage derives its prefix from cf. Icons come from the Tree\Nail folder. Apart
        /// from CommonSettings, the preview keys stay as the wall constructor left them.
        /// </summary>
        public static TreeNodesInfoVM GetNailerInfo(FrameHostType ft, DefaultConfig.Config.ConfigurationType cf)
        {
            var nodeInfoVM = new TreeNodesInfoVM(FrameHostType.WallFrame)
            {
                Ct = cf
            };
            nodeInfoVM.CommonSettings.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Common_Settings.png";
            nodeInfoVM.CommonSettings.PreviewResourceImage = "NailerWallFrame";
            nodeInfoVM.WallFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Wall_Framing.png";
            nodeInfoVM.WindowFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Window_Framing.png";
            nodeInfoVM.DoorFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Door_Framing.png";
            nodeInfoVM.OpeningFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Opening_Framing.png";
            nodeInfoVM.LConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\L_Connections.png";
            nodeInfoVM.TConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\T_Connections.png";
            nodeInfoVM.FConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Free_End_Connection.png";
            nodeInfoVM.VConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\V_Connections.png";
            nodeInfoVM.Ridge.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Ridge.png";
            nodeInfoVM.Nogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Noging.png";
            nodeInfoVM.Nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Noging.png";
            nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\SecondaryNoging.png";
            nodeInfoVM.Brace.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Nail\\Bracing.png";
            // Brace is always hidden in nailer layouts. Horizontal nogging is hidden only when the
            // concrete tool is active and OPEN_ALL_TREE is off.
            nodeInfoVM.Brace.IsVisible = false;

            nodeInfoVM.Nogging.IsVisible = IsHorizontalNoggingVisible(nodeInfoVM.Ct);
            // Nogging2 is always shown in this layout, whatever the global state.
            nodeInfoVM.Nogging2.IsVisible = true;
            nodeInfoVM.TConnection.IsVisible = false;
            nodeInfoVM.DetailsOnStud.IsVisible = false;
            nodeInfoVM.CutOpenings.IsVisible = false;
            nodeInfoVM.HorAdditionalElements.IsVisible = true;
            nodeInfoVM.VerAdditionalElements.IsVisible = false;
            nodeInfoVM.VertHolesElements.IsVisible = false;
            nodeInfoVM.DetailsOnHorElements.IsVisible = false;
            nodeInfoVM.TConnection.IsVisible = true;
            return nodeInfoVM;
        }

        /// <summary>
        /// Derives from GetSidingInfo for the same host, then changes Ct and switches the previews
        /// to the VerticalSiding keys. The visibility computed by GetSidingInfo is kept unchanged.
        /// </summary>
        public static TreeNodesInfoVM GetVerticalSidingInfo(FrameHostType ft)
        {
            var nodeInfoVM = GetSidingInfo(ft);
            // Set after GetSidingInfo has run, so GetPreviewImage uses the "VerticalSiding"
            // prefix. Example: tag "DoorFraming" with KingStud gives
            // "VerticalSidingDoorFraming_King_Studs".
            nodeInfoVM.Ct = DefaultConfig.Config.ConfigurationType.VerticalSiding;
            nodeInfoVM.CommonSettings.PreviewResourceImage = "VerticalSidingWallFrame";
            nodeInfoVM.OpeningFraming.PreviewResourceImage = "VerticalSidingOpeningFrame";
            // preview
            nodeInfoVM.FConnection.PreviewResourceImage =
            nodeInfoVM.LConnection.PreviewResourceImage =
            nodeInfoVM.TConnection.PreviewResourceImage = "VerticalSidingOpeningFrame";
            // The door preview uses the VerticalSiding cut bottom-plate key, whereas VConnection
            // keeps the preview it inherited from GetSidingInfo.
            nodeInfoVM.DoorFraming.PreviewResourceImage = "VerticalSidingWallFraming_Bottom_Plate_Cut";
            nodeInfoVM.Nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Noging.png";
            // Both nogging previews stay on the log frame key rather than a VerticalSiding key.
            nodeInfoVM.Nogging.PreviewResourceImage = "LogOpeningFrame";
            nodeInfoVM.Nogging2.PreviewResourceImage = "LogOpeningFrame";
            // The VerticalNogging icon is assigned twice in a row, and the VerticalNoging image is
            // the one that remains.
            nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\VerticalSiding\\Noging.png";
            nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\VerticalSiding\\VerticalNoging.png";
            // CommonSettings shares VerticalNogging's icon in this layout, replacing the Log or
            // Floor_Flooring icon from GetSidingInfo.
            nodeInfoVM.CommonSettings.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\VerticalSiding\\VerticalNoging.png";
            return nodeInfoVM;
        }


        /// <summary>
        /// Starts from GetLogInfo, changes Ct to Siding and localizes the nogging captions, then
        /// branches on host. Non-wall hosts get Floor_Flooring icons and flooring captions; wall
        /// hosts get VerticalSiding icons and log-style previews. The shared assignments after the
        /// branch run last, so they override any visibility either branch set for the same nodes.
        /// </summary>
        public static TreeNodesInfoVM GetSidingInfo(FrameHostType ft)
        {
            var nodeInfoVM = GetLogInfo(ft);
            nodeInfoVM.Ct = DefaultConfig.Config.ConfigurationType.Siding;
            nodeInfoVM.CommonSettings.PreviewResourceImage = "SidingWallFrame";
            // Replaces the literal "Wood Log" caption set by GetLogInfo, passing "Horizontal
            // Siding" to GetString together with the key.
            nodeInfoVM.Nogging.DisplayName = FramingLocalizationUtils.GetString("enumFrameLayerTypeSiding",
                "Horizontal Siding");
            nodeInfoVM.VerticalNogging.DisplayName =
                FramingLocalizationUtils.GetString("globalCaptionVerticalSiding");
            // Here ft chooses the icons, but the returned instance keeps Ft = WallFrame from
            // GetLogInfo. Since Ct is Siding, GetPreviewImage uses the "Log" prefix regardless of
            // Ft.
            if (ft != FrameHostType.WallFrame)
            {
                nodeInfoVM.CommonSettings.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Common_Settings.png";
                nodeInfoVM.CommonSettings.PreviewResourceImage = "FlooringWallFrame";
                nodeInfoVM.WallFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Wall_Framing.png";
                nodeInfoVM.WindowFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Window_Framing.png";
                nodeInfoVM.WindowFraming.PreviewResourceImage = "LogOpeningFrame";
                nodeInfoVM.DoorFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Door_Framing.png";
                nodeInfoVM.DoorFraming.PreviewResourceImage = "LogOpeningFrame";
                nodeInfoVM.OpeningFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Opening_Framing.png";
                nodeInfoVM.OpeningFraming.PreviewResourceImage = "LogOpeningFrame";
                nodeInfoVM.LConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\L_Connections.png";
                nodeInfoVM.TConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\T_Connections.png";
                nodeInfoVM.FConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Free_End_Connection.png";
                nodeInfoVM.VConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\V_Connections.png";
                nodeInfoVM.Ridge.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Ridge.png";
                nodeInfoVM.Nogging.PreviewResourceImage = "LogOpeningFrame";
                // In this floor layout both nogging nodes reuse the Floor_Flooring common-settings
                // icon, while VerticalNogging gets the flooring icon.
                nodeInfoVM.Nogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Common_Settings.png";
                nodeInfoVM.Nogging2.PreviewResourceImage = "LogOpeningFrame";
                nodeInfoVM.Nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Common_Settings.png";
                nodeInfoVM.VerticalNogging.PreviewResourceImage = "LogOpeningFrame";
                nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\FLFlooring.png";
                // FLOOR
                nodeInfoVM.Nogging2.DisplayName = "Flooring";
                // Nogging2 is captioned "Flooring" in this branch. GetBattenInfo's floor branch
                // later hides it.
                nodeInfoVM.Brace.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Flooring\\Bracing.png";
                // preview
                nodeInfoVM.CommonSettings.PreviewResourceImage = "FlooringWallFrame";
                nodeInfoVM.WallFraming.IsVisible = true;
                nodeInfoVM.WindowFraming.IsVisible = true;
                nodeInfoVM.DoorFraming.IsVisible = false;
                nodeInfoVM.LConnection.IsVisible = false;
                nodeInfoVM.FConnection.IsVisible = true;
                // Ridge visibility is computed here and computed again by the same rule after the
                // branch.
                nodeInfoVM.Ridge.IsVisible = IsRidgeVisible(nodeInfoVM.Ct);
                nodeInfoVM.VConnection.IsVisible = false;
                nodeInfoVM.TConnection.IsVisible = false;
                nodeInfoVM.Nogging2.IsVisible = true;
                // The assignments after the branch set Brace from IsBraceVisible, so this false
                // does not survive.
                nodeInfoVM.Brace.IsVisible = false;
                nodeInfoVM.VerticalNogging.IsVisible = true;
                nodeInfoVM.Nogging.IsVisible = IsHorizontalNoggingVisible(nodeInfoVM.Ct);
                // The vertical and horizontal nogging nodes are captioned as longitudinal and
                // transverse flooring, replacing the siding captions set above.
                nodeInfoVM.VerticalNogging.DisplayName = FramingLocalizationUtils.GetString("glocalCaptionLongitudinalFlooring");
                nodeInfoVM.Nogging.DisplayName = FramingLocalizationUtils.GetString("glocalCaptionTransverseFlooring");
                // The additional-element and cut-opening icons in this branch come from the
                // FloorFrame folder, not Floor_Flooring.
                nodeInfoVM.VerAdditionalElements.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\AddVer.png";
                nodeInfoVM.HorAdditionalElements.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\AddHor.png";
                nodeInfoVM.CutOpenings.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\CutOpenings.png";
            }
            else
            {
                // preview
                nodeInfoVM.VerticalNogging.PreviewResourceImage = "VerticalSidingOpeningFrame";
                // In the wall branch, VerticalNogging's icon is assigned twice, and the
                // VerticalNoging image is the one that remains.
                nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\VerticalSiding\\Noging.png";
                // Replaces Nogging2's "LogOpeningFrame" preview inherited from GetLogInfo.
                nodeInfoVM.Nogging2.PreviewResourceImage = "NoggingNotAlternating";
                nodeInfoVM.Nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Noging.png";
                nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\VerticalSiding\\VerticalNoging.png";
                nodeInfoVM.DoorFraming.PreviewResourceImage = "LogWallFraming_Bottom_Plate_Cut";
                nodeInfoVM.LConnection.PreviewResourceImage =
                nodeInfoVM.TConnection.PreviewResourceImage =
                nodeInfoVM.FConnection.PreviewResourceImage =
                nodeInfoVM.VConnection.PreviewResourceImage = "LogOpeningFrame";
                // Wall siding shows the L, F and T connection nodes. VConnection keeps the
                // visibility set by GetLogInfo.
                nodeInfoVM.LConnection.IsVisible = true;
                nodeInfoVM.FConnection.IsVisible = true;
                nodeInfoVM.Ridge.IsVisible = IsRidgeVisible(nodeInfoVM.Ct);
                nodeInfoVM.TConnection.IsVisible = true;
            }

            // Runs after either branch. It shows CutOpenings and VerAdditionalElements, which
            // GetLogInfo had hidden, and keeps the detail and vertical-hole nodes hidden.
            nodeInfoVM.CutOpenings.IsVisible = true;
            nodeInfoVM.Ridge.IsVisible = IsRidgeVisible(nodeInfoVM.Ct);
            nodeInfoVM.HorAdditionalElements.IsVisible = true;
            nodeInfoVM.VerAdditionalElements.IsVisible = true;
            nodeInfoVM.Brace.IsVisible = IsBraceVisible(nodeInfoVM.Ct);
            nodeInfoVM.DetailsOnStud.IsVisible = false;
            nodeInfoVM.VertHolesElements.IsVisible = false;

            nodeInfoVM.DetailsOnHorElements.IsVisible = false;
            return nodeInfoVM;
        }

        /// <summary>
        /// Delegates to IsConcreteVisible: false only while the concrete tool is active and
        /// OPEN_ALL_TREE is off.
        /// </summary>
        private static bool IsRidgeVisible(DefaultConfig.Config.ConfigurationType ct)
        {
            return IsConcreteVisible();
        }

        /// <summary>
        /// Follows the same rule as IsRidgeVisible, via IsConcreteVisible.
        /// </summary>
        private static bool IsBraceVisible(DefaultConfig.Config.ConfigurationType ct)
        {
            return IsConcreteVisible();
        }

        /// <summary>
        /// Follows the same rule as IsRidgeVisible, via IsConcreteVisible.
        /// </summary>
        private static bool IsHorizontalNoggingVisible(DefaultConfig.Config.ConfigurationType ct)
        {
            return IsConcreteVisible();
        }

        /// <summary>
        /// The globals are read on every call, so the factories capture their values at build time.
        /// Cases: concrete tool inactive gives true; tool active with the flag off gives false;
        /// tool active with the flag on gives true.
        /// </summary>
        public static bool IsConcreteVisible()
        {
            return !GLOBAL_STATE.IsConcreteTool() || GLOBAL_SETTINGS.OPEN_ALL_TREE;
        }

        /// <summary>
        /// Builds on GetSidingInfo, and so on GetLogInfo, changes Ct to Batting and points almost
        /// every preview at "BattenOpeningFrame". Non-wall hosts then get Floor_Batten icons and
        /// "BattenFreeEnd" connection previews. Wall hosts get HorizontalNailer icons and nailer
        /// captions. Visibility inherited from GetSidingInfo stays unless a branch below changes
        /// it.
        /// </summary>
        public static TreeNodesInfoVM GetBattenInfo(FrameHostType ft)
        {
            var nodeInfoVM = GetSidingInfo(ft);
            // Batting is the configuration type that GetPreviewImage maps to the "Batten" prefix.
            nodeInfoVM.Ct = DefaultConfig.Config.ConfigurationType.Batting;
            nodeInfoVM.CommonSettings.PreviewResourceImage = "SidingWallFrame";
            nodeInfoVM.Nogging.DisplayName = "Horizontal Siding";
            // The three opening nodes and, below, all nogging and connection nodes share one
            // batten preview key.
            nodeInfoVM.WindowFraming.PreviewResourceImage = "BattenOpeningFrame";
            nodeInfoVM.DoorFraming.PreviewResourceImage = "BattenOpeningFrame";
            nodeInfoVM.OpeningFraming.PreviewResourceImage = "BattenOpeningFrame";
            nodeInfoVM.Nogging.PreviewResourceImage =
            nodeInfoVM.Nogging2.PreviewResourceImage =
            nodeInfoVM.VerticalNogging.PreviewResourceImage =
            nodeInfoVM.LConnection.PreviewResourceImage =
            nodeInfoVM.TConnection.PreviewResourceImage =
            nodeInfoVM.FConnection.PreviewResourceImage =
            nodeInfoVM.VConnection.PreviewResourceImage = "BattenOpeningFrame";
            if (ft != FrameHostType.WallFrame)
            {
                // Icons come from the Floor_Batten folder, except VerticalNogging, which takes the
                // FloorFrame continuous-nogging icon.
                nodeInfoVM.CommonSettings.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Common_Settings.png";
                nodeInfoVM.WallFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Wall_Framing.png";
                nodeInfoVM.WindowFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Window_Framing.png";
                nodeInfoVM.DoorFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Door_Framing.png";
                nodeInfoVM.OpeningFraming.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Opening_Framing.png";
                nodeInfoVM.LConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\L_Connections.png";
                nodeInfoVM.TConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\T_Connections.png";
                nodeInfoVM.FConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Free_End_Connection.png";
                nodeInfoVM.VConnection.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\V_Connections.png";
                nodeInfoVM.Ridge.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Ridge.png";
                nodeInfoVM.Nogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Noging.png";
                nodeInfoVM.Nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Noging.png";
                nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\FloorFrame\\ContinuousNoging.png";
                nodeInfoVM.Brace.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Floor_Batten\\Bracing.png";
                // FLOOR
                nodeInfoVM.CommonSettings.PreviewResourceImage = "BattenWallFrame";

                nodeInfoVM.Nogging.DisplayName = "Batten";

                // Replaces "BattenOpeningFrame" on the L, T and F connection nodes. VConnection
                // keeps "BattenOpeningFrame".
                nodeInfoVM.LConnection.PreviewResourceImage =
                nodeInfoVM.TConnection.PreviewResourceImage =
                nodeInfoVM.FConnection.PreviewResourceImage = "BattenFreeEnd";

                nodeInfoVM.WallFraming.IsVisible = true;
                nodeInfoVM.LConnection.IsVisible = false;
                nodeInfoVM.FConnection.IsVisible = true;
                nodeInfoVM.Ridge.IsVisible = IsRidgeVisible(nodeInfoVM.Ct);
                nodeInfoVM.TConnection.IsVisible = false;
                // Hides Nogging2, which GetSidingInfo's floor branch had shown with the caption
                // "Flooring".
                nodeInfoVM.Nogging2.IsVisible = false;
                nodeInfoVM.VerticalNogging.IsVisible = true;
            }
            else
            {
                // In the wall branch, Nogging's icon is assigned twice and the HorizontalNailer
                // image remains. CommonSettings shares that icon.
                nodeInfoVM.VerticalNogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Log\\SecondaryNoging.png";
                nodeInfoVM.Nogging.DisplayName = FramingLocalizationUtils.GetString("globalCaptionHorizontalNailer");
                nodeInfoVM.Nogging2.DisplayName = FramingLocalizationUtils.GetString("globalCaptionHorizontalNailer2");
                nodeInfoVM.Nogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Noging.png";
                nodeInfoVM.Nogging.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\HorizontalNailer\\Noging.png";
                nodeInfoVM.CommonSettings.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\HorizontalNailer\\Noging.png";
                nodeInfoVM.Nogging2.ResourceImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Resources\\Images\\Tree\\Noging.png";
                nodeInfoVM.CommonSettings.PreviewResourceImage = "HorizontalNailerWallFrame";
                // The L and F connection nodes are shown again. Ridge follows the concrete rule.
                nodeInfoVM.LConnection.IsVisible = true;
                nodeInfoVM.FConnection.IsVisible = true;
                nodeInfoVM.Ridge.IsVisible = IsRidgeVisible(nodeInfoVM.Ct);
            }
            // Runs after both branches, so it replaces the siding or flooring caption that
            // GetSidingInfo gave VerticalNogging.
            nodeInfoVM.VerticalNogging.DisplayName = FramingLocalizationUtils.GetString("globalCaptionVerticalNoggingTree");
            return nodeInfoVM;
        }

        /// <summary>
        /// Copies Ct, Ft and every node reference into the target. Nodes are shared, not cloned, so
        /// later edits through either instance show in both; the two-argument constructor relies on
        /// this. A null target is ignored.
        /// </summary>
        public void SetTo(TreeNodesInfoVM TreeInfo)
        {
            if (TreeInfo != null)
            {
                TreeInfo.Ct = Ct;
                TreeInfo.Ft = Ft;
                TreeInfo.CommonSettings = CommonSettings;
                TreeInfo.WallFraming = WallFraming;
                TreeInfo.WindowFraming = WindowFraming;
                TreeInfo.DoorFraming = DoorFraming;
                TreeInfo.OpeningFraming = OpeningFraming;
                TreeInfo.LConnection = LConnection;
                TreeInfo.TConnection = TConnection;
                TreeInfo.FConnection = FConnection;
                TreeInfo.VConnection = VConnection;
                TreeInfo.Ridge = Ridge;
                TreeInfo.Nogging = Nogging;
                TreeInfo.Nogging2 = Nogging2;
                TreeInfo.VerticalNogging = VerticalNogging;
                TreeInfo.Brace = Brace;
                TreeInfo.CutOpenings = CutOpenings;
                TreeInfo.HorAdditionalElements = HorAdditionalElements;
                TreeInfo.VerAdditionalElements = VerAdditionalElements;
                TreeInfo.VertHolesElements = VertHolesElements;
                TreeInfo.DetailsOnHorElements = DetailsOnHorElements;
                TreeInfo.DetailsOnStud = DetailsOnStud;
            }
        }

        /// <summary>
        /// Pushes each node's caption and icon, and its visibility unless OPEN_ALL_TREE is set,
        /// into the first tab whose TAG matches a fixed list. Tabs with other tags, or with
        /// duplicate tags after the first, are untouched. A tag with no tab yields null and is
        /// skipped. Each lookup has its own try/catch, so a failure on one tag, such as a null
        /// collection making FirstOrDefault throw, does not stop the rest.
        /// </summary>
        internal void SetTo(ObservableCollectionEx<NameIRuleParameterProviderExtended> TreeTabs)
        {
            try
            {
                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "CommonSettings"), CommonSettings);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "WallFraming"), WallFraming);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "WindowFraming"), WindowFraming);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "DoorFraming"), DoorFraming);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "OpeningFraming"), OpeningFraming);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "LConnection"), LConnection);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "TConnection"), TConnection);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "FConnection"), FConnection);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "VConnection"), VConnection);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "Ridge"), Ridge);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "Nogging"), Nogging);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "Nogging2"), Nogging2);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "VerticalNogging"), VerticalNogging);
                }
                catch
                {
                }

                try
                {
                    // "Bridging" tabs receive the Nogging node, so a collection holding both
                    // "Nogging" and "Bridging" tabs shows the same caption, icon and visibility on
                    // each.
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "Bridging"), Nogging);
                }
                catch
                {
                }

                try
                {
                    // "Bridging2" tabs receive Nogging2, mirroring the Bridging mapping above.
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "Bridging2"), Nogging2);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "CutOpenings"), CutOpenings);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "Brace"), Brace);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "HorAdditionalElements"), HorAdditionalElements);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "VerAdditionalElements"), VerAdditionalElements);
                }
                catch
                {
                }

                try
                {
                    // Uses the "VerHoleElements" spelling here and in SetTabNames, while the node
                    // property is VertHolesElements.
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "VerHoleElements"), VertHolesElements);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "DetailsOnHorElements"), DetailsOnHorElements);
                }
                catch
                {
                }

                try
                {
                    SetTo(TreeTabs.FirstOrDefault(x => x.TAG == "DetailsOnStud"), DetailsOnStud);
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the node's DisplayName into the tab's Name and its ResourceImage into
        /// ImageResourceName. A null tab is skipped. A null node throws inside the try and leaves
        /// the tab as it was.
        /// </summary>
        private void SetTo(NameIRuleParameterProviderExtended realNode, TreeNodeInfoVM nodeInfo)
        {
            try
            {
                if (realNode != null)
                {
                    realNode.Name = nodeInfo.DisplayName;
                    realNode.ImageResourceName = nodeInfo.ResourceImage;
                    // With OPEN_ALL_TREE set, visibility is not copied and each tab keeps its
                    // current IsVisible.
                    if (!GLOBAL_SETTINGS.OPEN_ALL_TREE)
                    {
                        realNode.IsVisible = nodeInfo.IsVisible;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a tab tag and stud type to a preview resource key. A prefix chosen from Ct, and
        /// from Ft for Wood, is joined to a fixed key per stud type; any other Ct, including Wood
        /// on a wall host, gives an empty prefix. Examples: Ct = WoodLog, tag "WindowFraming",
        /// SillStud gives "LogWindowFraming_Sill"; Ct = Wood, Ft = FloorFrame, tag "Nogging",
        /// NoggingStud gives "FloorNogging".
        /// </summary>
        public string GetPreviewImage(string tag, StudType studType)
        {
            var prefix = "";
            switch (Ct)
            {
                case DefaultConfig.Config.ConfigurationType.VerticalSiding:
                    prefix = "VerticalSiding";
                    break;

                case DefaultConfig.Config.ConfigurationType.WoodLog:
                // Siding shares the Log prefix, so siding tabs resolve to the log preview keys.
                case DefaultConfig.Config.ConfigurationType.Siding:
                    prefix = "Log";
                    break;

                case DefaultConfig.Config.ConfigurationType.Batting:
                    prefix = "Batten";
                    break;

                // The case guard gives "Floor" to wood on any non-wall host. Wood walls match no
                // case and keep the empty prefix.
                case DefaultConfig.Config.ConfigurationType.Wood when Ft != FrameHostType.WallFrame:
                    prefix = "Floor";
                    break;
            }

            try
            {
                switch (tag)
                {
                    // Opening and window tabs share the WindowFraming keys. A stud type without
                    // its own case returns the node's stored preview key, without adding a prefix.
                    case "OpeningFraming":
                    case "WindowFraming":
                        switch (studType)
                        {
                            case StudType.HeaderStud:
                            case StudType.TopSupportHeaderStud:
                                return prefix + "WindowFraming_Header";
                            case StudType.KingStud:
                                return prefix + "WindowFraming_King_Studs";
                            case StudType.SillStud:
                                return prefix + "WindowFraming_Sill";
                            case StudType.TrimmerStud:
                                return prefix + "WindowFraming_Trimmer_Studs";
                            case StudType.TopTrimmerStud:
                                return prefix + "WindowFraming_Top_Trimmer_Studs";
                            case StudType.BottomCripleStud:
                                return prefix + "WindowFraming_Bottom_Cripple_Studs";
                            case StudType.BottomTrimmerStud:
                                return prefix + "WindowFraming_Bottom_Trimmer_Studs";
                            case StudType.TopCrippleStud:
                                return prefix + "WindowFraming_Top_Cripple_Studs";
                            default:
                                return WindowFraming.PreviewResourceImage;
                        }
                    // Door tabs have no cases for bottom cripple or bottom trimmer studs, so those
                    // return DoorFraming's stored preview key.
                    case "DoorFraming":
                        switch (studType)
                        {
                            case StudType.HeaderStud:
                            case StudType.TopSupportHeaderStud:
                                return prefix + "DoorFraming_Header";
                            case StudType.KingStud:
                                return prefix + "DoorFraming_King_Studs";
                            case StudType.SillStud:
                                // Door sills reuse the window sill key. Example: prefix "Batten"
                                // gives "BattenWindowFraming_Sill".
                                return prefix + "WindowFraming_Sill";
                            case StudType.TrimmerStud:
                                return prefix + "DoorFraming_Trimmer_Studs";
                            case StudType.TopTrimmerStud:
                                return prefix + "DoorFraming_Top_Trimmer_Studs";
                            case StudType.TopCrippleStud:
                                return prefix + "DoorFraming_Top_Cripple_Studs";
                            default:
                                return DoorFraming.PreviewResourceImage;
                        }

                    // Any other tag, including null, is resolved by stud type alone. Only bottom
                    // plates consult the tag again, to pick the cut or not-cut variant.
                    default:
                        switch (studType)
                        {
                            case StudType.TopStud:
                                return prefix + "WallFraming_Top_Plate";
                            case StudType.BottomStud:
                                // Example: tag "Bottom_Plate_Cut" gives prefix +
                                // "WallFraming_Bottom_Plate_Cut". Any tag other than the two
                                // listed gives prefix + "WallFraming_Bottom_Plate".
                                switch (tag)
                                {
                                    case "Bottom_Plate_Cut":
                                        return prefix + "WallFraming_Bottom_Plate_Cut";

                                    case "Bottom_Plate__Not_Cut":
                                        return prefix +
                                               "WallFraming_Bottom_Plate__Not_Cut";

                                    default:
                                        return prefix + "WallFraming_Bottom_Plate";
                                }

                            // Nogging studs use the tag itself as the key. Example: prefix "Log"
                            // and tag "Nogging" give "LogNogging".
                            case StudType.NoggingStud:
                                return prefix + tag;

                            case StudType.VerticalStud:
                                return prefix + "WallFraming_Vertical_Stud";

                            // WallEndFEnd and every unlisted stud type share the prefixed
                            // "OpeningFrame" key.
                            case StudType.WallEndFEnd:
                            default:
                                return prefix + "OpeningFrame";
                        }
                }
            }

            catch
            {
            }

            // Reached only if the try block throws, because every branch inside it returns.
            return OpeningFraming.PreviewResourceImage;
        }

        /// <summary>
        /// Renames the rule providers in every tab from their stud type via GetTabName. It appends
        /// a Roman numeral for NoggingInfoVM and an index string for NoggingBlockVm. Four tabs,
        /// selected by tag, and providers carrying four custom tags keep their names. Nested
        /// provider lists inside DoubleTabOpeningRuleParameterProviderBase parameters are renamed
        /// the same way. Each tab is wrapped in its own try/catch, so one failing tab leaves the
        /// others renamed.
        /// </summary>
        public void SetTabNames(ObservableCollectionEx<NameIRuleParameterProviderExtended> treeTabs, StructuralMaterialType mt)
        {
            try
            {
                if (treeTabs != null)
                {
                    foreach (var nameIRuleParameterProviderExtended in treeTabs)
                    {
                        try
                        {
                            // The property pattern skips null tabs and tabs whose
                            // RuleParamProvider is null.
                            if (nameIRuleParameterProviderExtended?.RuleParamProvider is { } providers)
                            {
                                // The detail, vertical-hole and horizontal additional-element tabs
                                // are excluded as whole tabs, nested lists included.
                                var check =
                                    nameIRuleParameterProviderExtended.TAG != "DetailsOnHorElements" &&
                                    nameIRuleParameterProviderExtended.TAG != "VerHoleElements" &&
                                    nameIRuleParameterProviderExtended.TAG != "DetailsOnStud" &&
                                    nameIRuleParameterProviderExtended.TAG != "HorAdditionalElements";
                                if (check)
                                {
                                    foreach (var provider in providers)
                                    {
                                        if (provider.TAG != "CustomDisplayName" &&
                                            provider.TAG != "CustomHeaderSill" &&
                                            provider.TAG != "JoinedOpeningBottomTrimmer" &&
                                            provider.TAG != "JoinedTrimmerCustomType")
                                        {
                                            // DisplayName is reassigned before any suffix is
                                            // appended, so running this again does not stack
                                            // suffixes. Example: if GetTabName returns "Nogging"
                                            // and the Roman helper returns " II", the name becomes
                                            // "Nogging II".
                                            provider.DisplayName = GetTabName(Ct, provider.TAG, provider.GroupName, provider.StudsType, mt);
                                            if (provider is NoggingInfoVM noggingInfoVm)
                                            {
                                                provider.DisplayName +=
                                                    noggingInfoVm.GetRomanNumberFromIndex(noggingInfoVm.Index);
                                            }

                                            if (provider is NoggingBlockVm noggingBlockVm)
                                            {
                                                provider.DisplayName += noggingBlockVm.GetIndexString();
                                            }
                                        }

                                        // Checked independently of the rename above. A provider
                                        // tagged "CustomHeaderSill", "JoinedOpeningBottomTrimmer"
                                        // or "JoinedTrimmerCustomType" keeps its own name but
                                        // still has its nested lists renamed.
                                        if (provider.TAG != "CustomDisplayName" &&
                                            provider is DoubleTabOpeningRuleParameterProviderBase doubleTabOpeningRuleParameterProviderBase)
                                        {
                                            try
                                            {
                                                foreach (var parameterProvider in doubleTabOpeningRuleParameterProviderBase.RuleParameters)
                                                {
                                                    // Only rule parameters whose value is a provider
                                                    // collection are walked. Any other value is skipped.
                                                    if (parameterProvider.ValueObject is ObservableCollectionEx<IRuleParameterExtendedProvider> list)
                                                    {
                                                        foreach (var menuName in list)
                                                        {
                                                            // Nested items skip only these two custom tags, so
                                                            // joined-trimmer items inside a list are renamed.
                                                            if (menuName != null && menuName.TAG != "CustomHeaderSill" && menuName.TAG != "CustomDisplayName")
                                                            {
                                                                menuName.DisplayName = GetTabName(Ct, menuName.TAG,
                                                                    menuName.GroupName, menuName.StudsType, mt);
                                                                if (menuName is NoggingInfoVM noggingInfoVm)
                                                                {
                                                                    menuName.DisplayName +=
                                                                        noggingInfoVm.GetRomanNumberFromIndex(noggingInfoVm.Index);
                                                                }

                                                                if (menuName is NoggingBlockVm noggingBlockVm)
                                                                {
                                                                    menuName.DisplayName += noggingBlockVm.GetIndexString();
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the name that StudTypeUtilities.GetEnumName gives for this stud type,
        /// configuration, material and tab. It falls back to defaultValue, which callers pass as
        /// the provider's GroupName, when the stud type is INVALID, the lookup returns blank or
        /// whitespace, or the lookup throws. Example: st = INVALID leaves the GroupName as the
        /// displayed name.
        /// </summary>
        private string GetTabName(DefaultConfig.Config.ConfigurationType ct, string tabTag, string defaultValue, StudType st, StructuralMaterialType mt)
        {
            try
            {
                if (st != StudType.INVALID)
                {
                    var name = StudTypeUtilities.GetEnumName(st, ct, mt, tabTag);
                    if (!string.IsNullOrWhiteSpace(name))
                    {
                        return name;
                    }
                }
            }
            catch
            {
            }

            return defaultValue;
        }

        #endregion Methods
    }
}
