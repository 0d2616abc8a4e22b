using System;
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.ElementUtils;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallUOStirrupsReinforcement
{
    /// <summary>
    /// Creates the U and O stirrups of one wall layer: at the sides of openings, for the opening,
    /// door and window items, and along the perimeter around the main bars. State is kept in
    /// static fields that every call resets, so calls must not overlap.
    /// </summary>
    public class WallUOStirrupReinforcementTool
    {
        #region Fields

        private static Document _doc;
        private static Element _wall;
        private static HostObjectLayerConfigVM _layerInfo;
        private static XYZ _wallNormal;
        private static string _partitionName;
        private static NumberingSchema _rebarNrSchema;

        // Bar settings of the stirrups being created; set before each batch.
        private static RebarStyle _rebarStyle = RebarStyle.StirrupTie;
        private static RebarBarType _rebarBarType;
        private static RebarHookType _rebarStartHookType;
        private static RebarHookType _rebarEndHookType;
        private static RebarHookOrientation _rebarStartHookOrient = RebarHookOrientation.Right;
        private static RebarHookOrientation _rebarEndHookOrient = RebarHookOrientation.Right;
        private static double _hookRotationAtStart;
        private static double _hookRotationAtEnd;

        private static List<List<Rebar>> _stirrupRebar;

        #endregion

        #region Properties

        /// <summary>
        /// One owner list per returned rebar list, bar for bar.
        /// </summary>
        public static List<List<OwnerProperty>> RebarOwners { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the opening sides, the opening, door and window items and the perimeter, in that
        /// order. Returns null when the user cancels at a missing bar type; bars made before that
        /// stay in the document.
        /// </summary>
        public static List<List<Rebar>> CreateUOStirrupRebar(UIDocument uiDoc, Element wall,
            WallUStirrupReinforcementConfiguration config, WallMainReinforcementConfiguration mainConfig,
            HostObjectLayerConfigVM layerInfo, CommonSettings commonSettings)
        {
            _doc = uiDoc.Document;
            _wall = wall;
            _layerInfo = layerInfo;
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
            _partitionName = commonSettings.Partition;

            _stirrupRebar = new List<List<Rebar>>();
            RebarOwners = new List<List<OwnerProperty>>();

            var openings = config.OpeningUStirrupSettings;
            if (openings.CreateOpeningsUStirrups)
            {
                if (GetOpeningSideRebar(openings.TopOpeningUStirrupSettings, PositionName.Top,
                        openings.CreateTopOpeningUStirrups, openings.CreateTopOpeningOStirrups,
                        openings.MinSearchDist, openings.MaxSearchDist, commonSettings, OwnerProperty.TopOpeningUStirrup,
                        Localization.GetString("labelTopOpeningUStirrups", "Top Opening U-Stirrups")) == Result.Cancelled)
                    return null;

                if (GetOpeningSideRebar(openings.BottomOpeningUStirrupSettings, PositionName.Bottom,
                        openings.CreateBottomOpeningUStirrups, openings.CreateBottomOpeningOStirrups,
                        openings.MinSearchDist, openings.MaxSearchDist, commonSettings, OwnerProperty.BottomOpeningUStirrup,
                        Localization.GetString("labelBottomOpeningUStirrups", "Bottom Opening U-Stirrups")) == Result.Cancelled)
                    return null;

                if (GetOpeningSideRebar(openings.LeftOpeningUStirrupSettings, PositionName.Left,
                        openings.CreateLeftOpeningUStirrups, openings.CreateLeftOpeningOStirrups,
                        openings.MinSearchDist, openings.MaxSearchDist, commonSettings, OwnerProperty.LeftOpeningUStirrup,
                        Localization.GetString("labelLeftOpeningUStirrups", "Left Opening U-Stirrups")) == Result.Cancelled)
                    return null;

                if (GetOpeningSideRebar(openings.RightOpeningUStirrupSettings, PositionName.Right,
                        openings.CreateRightOpeningUStirrups, openings.CreateRightOpeningOStirrups,
                        openings.MinSearchDist, openings.MaxSearchDist, commonSettings, OwnerProperty.RightOpeningUStirrup,
                        Localization.GetString("labelRightOpeningUStirrups", "Right Opening U-Stirrups")) == Result.Cancelled)
                    return null;
            }

            if (GetItemsRebar(config.OpeningSettings.SideSettings.Items, commonSettings, commonSettings.OpenStirrupSet,
                    OwnerProperty.OpeningUStirrup, Localization.GetString("labelOpeningUStirrups", "Opening U-Stirrups")) == Result.Cancelled)
                return null;

            if (GetItemsRebar(config.DoorSettings.SideSettings.Items, commonSettings, commonSettings.DoorSet,
                    OwnerProperty.DoorUStirrup, Localization.GetString("labelDoorUStirrups", "Door U-Stirrups")) == Result.Cancelled)
                return null;

            if (GetItemsRebar(config.WindowSettings.SideSettings.Items, commonSettings, commonSettings.WindowSet,
                    OwnerProperty.WindowUStirrup, Localization.GetString("labelWindowUStirrups", "Window U-Stirrups")) == Result.Cancelled)
                return null;

            if (GetPerimeterRebar(config.PerimeterUStirrupSettings, mainConfig, commonSettings) == Result.Cancelled)
                return null;

            if (_stirrupRebar.Any())
            {
                RebarCreator.SetPrefferedConstraintToHostFaceAll(_stirrupRebar);
                if (commonSettings.IsSolidInView) RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _stirrupRebar);
                if (commonSettings.IsUnobscured) RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _stirrupRebar);
            }

            return _stirrupRebar;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// U and O stirrups along one side of the openings, with that side's settings. Failed means
        /// nothing was asked for or the bar type was missing and the user went on.
        /// </summary>
        private static Result GetOpeningSideRebar(OneSideUStirrupSettings settings, PositionName side,
            bool createU, bool createO, double minOpeningWidth, double maxOpeningWidth,
            CommonSettings commonSettings, OwnerProperty owner, string label)
        {
            if (!createU && !createO) return Result.Failed;

            _rebarBarType = RebarCreator.GetRebarBarType(_doc, settings.RebarBar.RebarBarType);
            if (_rebarBarType == null)
            {
                return MessageGenerator.ShowRebarTypeWarningCancel(label) == TaskDialogResult.Cancel
                    ? Result.Cancelled
                    : Result.Failed;
            }

            var rebarIds = new HashSet<ElementId>();
            CreateOpeningStirrups(settings, side, createU, createO, minOpeningWidth, maxOpeningWidth,
                commonSettings, commonSettings.OpenStirrupSet, owner, rebarIds);
            AssignPartition(_rebarNrSchema, _partitionName, rebarIds);

            return Result.Succeeded;
        }

        /// <summary>
        /// Stirrups of an opening, door or window item list. Each item is turned into side settings
        /// and placed on each side its wall edge names. A missing bar type stops the list, or the
        /// whole run on Cancel.
        /// </summary>
        private static Result GetItemsRebar(List<UStirrupItemInConfig> items, CommonSettings commonSettings,
            bool useSet, OwnerProperty owner, string label)
        {
            foreach (var item in items)
            {
                _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                if (_rebarBarType == null)
                {
                    if (MessageGenerator.ShowRebarTypeWarningCancel(label) == TaskDialogResult.Cancel) return Result.Cancelled;
                    break;
                }

                var settings = GetSideSettings(item);
                var createU = item.BarShape == BarShape.UShape;
                var createO = item.BarShape == BarShape.OShape || item.CreateOShape;

                var rebarIds = new HashSet<ElementId>();
                foreach (var side in GetOpeningSides(item.WallEdge))
                {
                    CreateOpeningStirrups(settings, side, createU, createO, item.MinSearchDist, item.MaxSearchDist,
                        commonSettings, useSet, owner, rebarIds, item);
                }

                AssignPartition(_rebarNrSchema, _partitionName, rebarIds);
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Vertical and horizontal perimeter stirrups. The U stirrups come with the perimeter
        /// switch, the O stirrups also need their own switch. The main bar types give the
        /// diameters that the stirrups are placed around.
        /// </summary>
        private static Result GetPerimeterRebar(PerimeterUStirrupSettings settings,
            WallMainReinforcementConfiguration mainConfig, CommonSettings commonSettings)
        {
            if (!settings.CreatePerimeterUStirrups) return Result.Failed;

            var verSettings = settings.VerticalPerimeterUStirrupSettings;
            var horSettings = settings.HorizontalPerimeterUStirrupSettings;

            var verBarType = RebarCreator.GetRebarBarType(_doc, verSettings.RebarBar.RebarBarType);
            var horBarType = RebarCreator.GetRebarBarType(_doc, horSettings.RebarBar.RebarBarType);
            if (verBarType == null || horBarType == null)
            {
                return MessageGenerator.ShowRebarTypeWarningCancel(
                           Localization.GetString("labelPerimeterUStirrups", "Perimeter U-Stirrups")) == TaskDialogResult.Cancel
                    ? Result.Cancelled
                    : Result.Failed;
            }

            var mainVerBarType = GetMainBarType(mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings) ??
                                 GetMainBarType(mainConfig.InternalLayerMainBarSettings.VerticalBarSettings);
            var mainHorBarType = GetMainBarType(mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings) ??
                                 GetMainBarType(mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings);

            var useSet = commonSettings.PerimStirrupSet;
            Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>> curves = null;
            Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>> curveGroups = null;

            // The part and the data collector are only needed to read the curves, so the
            // sub-transaction is rolled back and the bars are made on the wall afterwards.
            using (SubTransaction t = new SubTransaction(_doc))
            {
                t.Start();

                Element part = CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo);
                WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                    commonSettings.RemoveInserts);
                _wallNormal = wallData.WallNormal;

                PerimeterUOStirrupCurvesCreator perimeterData = new PerimeterUOStirrupCurvesCreator(part, wallData,
                    settings, mainVerBarType, mainHorBarType, verBarType, horBarType, commonSettings);

                if (useSet) curveGroups = perimeterData.GetPerimeterUOStirrupCurvesGroupedOffset();
                else curves = perimeterData.GetPerimeterMiltipleUOStirrupCurvesOffset();

                t.RollBack();
            }

            var rebarIds = new HashSet<ElementId>();

            // Items 1 and 2 are the vertical and horizontal U stirrups, items 3 and 4 the O ones.
            _rebarBarType = verBarType;
            SetUStirrupSettings(verSettings.RebarBar);
            if (useSet) GetRebarGroup(curveGroups.Item1, rebarIds, OwnerProperty.VerticalPerimeterUStirrup);
            else GetPerimeterRebar(curves.Item1, rebarIds, OwnerProperty.VerticalPerimeterUStirrup);

            _rebarBarType = horBarType;
            SetUStirrupSettings(horSettings.RebarBar);
            if (useSet) GetRebarGroup(curveGroups.Item2, rebarIds, OwnerProperty.HorizontalPerimeterUStirrup);
            else GetPerimeterRebar(curves.Item2, rebarIds, OwnerProperty.HorizontalPerimeterUStirrup);

            if (settings.CreateVerticalOStirrups)
            {
                _rebarBarType = verBarType;
                SetOStirrupSettings(verSettings);
                if (useSet) GetRebarGroup(curveGroups.Item3, rebarIds, OwnerProperty.VerticalPerimeterUStirrup);
                else GetPerimeterRebar(curves.Item3, rebarIds, OwnerProperty.VerticalPerimeterUStirrup);
            }

            if (settings.CreateHorizontalOStirrups)
            {
                _rebarBarType = horBarType;
                SetOStirrupSettings(horSettings);
                if (useSet) GetRebarGroup(curveGroups.Item4, rebarIds, OwnerProperty.HorizontalPerimeterUStirrup);
                else GetPerimeterRebar(curves.Item4, rebarIds, OwnerProperty.HorizontalPerimeterUStirrup);
            }

            AssignPartition(_rebarNrSchema, _partitionName, rebarIds);

            return Result.Succeeded;
        }

        /// <summary>
        /// Reads the U and O stirrup curves of one opening side on a temporary part and creates
        /// the asked kinds with _rebarBarType, one by one or as sets. A door or window item works
        /// on its own kind of opening alone, its stirrups run from its start offset to its end
        /// offset, and an O-shape item closes its U stirrups.
        /// </summary>
        private static void CreateOpeningStirrups(OneSideUStirrupSettings settings, PositionName side,
            bool createU, bool createO, double minOpeningWidth, double maxOpeningWidth,
            CommonSettings commonSettings, bool useSet, OwnerProperty owner, ISet<ElementId> rebarIds,
            UStirrupItemInConfig item = null)
        {
            Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>> curves;
            var kind = owner == OwnerProperty.DoorUStirrup ? BuiltInCategory.OST_Doors
                : owner == OwnerProperty.WindowUStirrup ? BuiltInCategory.OST_Windows : BuiltInCategory.INVALID;

            using (SubTransaction t = new SubTransaction(_doc))
            {
                t.Start();

                // The other inserts leave the wall until the roll-back, and the creator keeps the
                // doors and windows.
                if (kind != BuiltInCategory.INVALID)
                {
                    _doc.Delete(((HostObject)_wall).FindInserts(true, false, true, true)
                        .Where(x => !_doc.GetElement(x).IsElementOfCategory(kind)).ToList());
                    _doc.Regenerate();
                }

                Element part = CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo);
                WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                    commonSettings.RemoveInserts);
                _wallNormal = wallData.WallNormal;

                OpeningUOStirrupCurvesCreator openingData = new OpeningUOStirrupCurvesCreator(wallData, settings, side,
                    _rebarBarType, commonSettings, minOpeningWidth, maxOpeningWidth, kind == BuiltInCategory.INVALID, item?.MinLength);

                // The grouped curves hold one list per set of equally spaced stirrups, the others
                // one list per opening.
                curves = useSet ? openingData.GetOpenUOCurvesGroup() : openingData.GetOpenMultipleUOCurves();

                // The creator keeps the mean of the offsets at both ends (see GetSideSettings); the
                // stirrups move along the side by half their difference.
                if (item != null && !item.EqualOffsets)
                {
                    var along = side == PositionName.Top || side == PositionName.Bottom ? wallData.HorizontalDirection : wallData.VerticalDirection;
                    double shift = (item.StartOffset - item.EndOffset) / 2;
                    curves = Tuple.Create(curves.Item1.GetCurvesOffsetByDirection(shift, along), curves.Item2.GetCurvesOffsetByDirection(shift, along));
                }

                t.RollBack();
            }

            if (item?.BarShape == BarShape.OShape)
                curves = Tuple.Create(curves.Item1, Closed(curves.Item1));

            if (createU)
            {
                SetUStirrupSettings(settings.RebarBar);
                if (useSet) GetRebarGroup(curves.Item1, rebarIds, owner);
                else GetOpeningRebar(curves.Item1, rebarIds, owner);
            }

            if (createO)
            {
                SetOStirrupSettings(settings);
                if (useSet) GetRebarGroup(curves.Item2, rebarIds, owner);
                else GetOpeningRebar(curves.Item2, rebarIds, owner);
            }
        }

        /// <summary>
        /// One bar per stirrup of each opening. Stirrups already in the wall and the empty places
        /// the creator leaves are skipped.
        /// </summary>
        private static void GetOpeningRebar(List<List<List<Curve>>> curves, ISet<ElementId> rebarIds, OwnerProperty owner)
        {
            RebarCreator.CheckForExistingRebarsInElement(_wall, curves);

            RebarCreatorData rebarData = new RebarCreatorData(_wall, curves, _rebarStyle, _rebarBarType,
                _rebarStartHookType, _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient,
                _hookRotationAtStart, _hookRotationAtEnd);

            AddRebar(RebarCreator.CreateOpenURebar(_doc, rebarData, _wallNormal), rebarIds, owner);
        }

        /// <summary>
        /// One bar per perimeter stirrup, each in its own plane across the wall.
        /// </summary>
        private static void GetPerimeterRebar(List<List<Curve>> curves, ISet<ElementId> rebarIds, OwnerProperty owner)
        {
            RebarCreator.CheckForExistingRebarInElement(_wall, curves);

            RebarCreatorData rebarData = new RebarCreatorData(_wall, curves, _rebarStyle, _rebarBarType,
                _rebarStartHookType, _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient,
                _hookRotationAtStart, _hookRotationAtEnd);

            AddRebar(RebarCreator.CreatePerimURebar(_doc, rebarData, _wallNormal), rebarIds, owner);
        }

        /// <summary>
        /// One bar per set of stirrups; each stirrup's plane is square to its first leg that does
        /// not run along the wall normal, and to the wall normal.
        /// </summary>
        private static void GetRebarGroup(List<List<List<Curve>>> curveGroups, ISet<ElementId> rebarIds, OwnerProperty owner)
        {
            var rebars = CreateRebarSets(_doc, _wall, curveGroups,
                x => x.Select(c => c.GetVectorOfCurve().CrossProduct(_wallNormal)).First(n => !n.IsZeroLength()),
                x => new RebarCreatorData(_wall, x, _rebarStyle, _rebarBarType,
                    _rebarStartHookType, _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient,
                    _hookRotationAtStart, _hookRotationAtEnd));

            AddRebar(rebars, rebarIds, owner);
        }

        /// <summary>
        /// One bar per set, made from the set's first bar in the plane of the given normal and laid
        /// out as many times as the set holds bars, at their spacing, towards the second one. The
        /// additional bars are laid out in sets the same way.
        /// </summary>
        internal static List<Rebar> CreateRebarSets(Document doc, Element wall, List<List<List<Curve>>> curveGroups,
            Func<List<Curve>, XYZ> getNormal, Func<List<Curve>, RebarCreatorData> getRebarData)
        {
            var groupData = CurveShapeGenerator.GetCurvesGroupData(curveGroups);
            RebarCreator.CheckForExistingRebarGroupInElement(wall, curveGroups, groupData.Item1, groupData.Item2);

            var rebars = new List<Rebar>();
            for (int i = 0; i < curveGroups.Count; i++)
            {
                var firstBar = curveGroups[i].FirstOrDefault();
                if (firstBar == null || firstBar.Count == 0) continue;

                var normal = getNormal(firstBar);

                Rebar rebar = RebarCreator.CreateSingleRebar(doc, getRebarData(firstBar), normal);
                if (rebar == null) continue;

                if (groupData.Item1[i] > 1)
                {
                    var toSecond = curveGroups[i][1][0].GetEndPoint(0) - firstBar[0].GetEndPoint(0);
                    RebarCreator.SetLayoutNumberWithSpacing(rebar, groupData.Item1[i], groupData.Item2[i],
                        toSecond.DotProduct(normal) > 0);
                }

                rebars.Add(rebar);
            }

            return rebars;
        }

        /// <summary>
        /// Keeps a non-empty batch with one owner per bar, so that the owner lists stay parallel to
        /// the rebar lists.
        /// </summary>
        private static void AddRebar(List<Rebar> rebars, ISet<ElementId> rebarIds, OwnerProperty owner)
        {
            if (rebars.Count == 0) return;

            _stirrupRebar.Add(rebars);
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebars, owner));
            rebars.ForEach(x => rebarIds.Add(x.Id));
        }

        /// <summary>
        /// Puts the bars in the partition when its name is set and valid; the additional bars too.
        /// </summary>
        internal static void AssignPartition(NumberingSchema rebarNrSchema, string partitionName, ISet<ElementId> rebarIds)
        {
            string status = Localization.GetString("labelInvalidName", "Invalid name");

            if (rebarIds.Count != 0 && !string.IsNullOrWhiteSpace(partitionName) &&
                NumberingSchema.IsValidPartitionName(partitionName, out status))
            {
                rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
            }
        }

        /// <summary>
        /// U stirrups take the style, hooks and hook settings of their bar settings.
        /// </summary>
        private static void SetUStirrupSettings(RebarBarSettings rebarBar)
        {
            _rebarStyle = rebarBar.RebarStyle;
            _rebarStartHookType = GetHookType(rebarBar.RebarStartHookType, rebarBar.RebarStyle);
            _rebarEndHookType = GetHookType(rebarBar.RebarEndHookType, rebarBar.RebarStyle);
            _rebarStartHookOrient = rebarBar.RebarStartHookOrientation;
            _rebarEndHookOrient = rebarBar.RebarEndHookOrientation;
            _hookRotationAtStart = rebarBar.HookRotationAtStart;
            _hookRotationAtEnd = rebarBar.HookRotationAtEnd;
        }

        /// <summary>
        /// O stirrups take the bar's style and the closed stirrup hook at both ends.
        /// </summary>
        private static void SetOStirrupSettings(OneSideUStirrupSettings settings)
        {
            _rebarStyle = settings.RebarBar.RebarStyle;
            _rebarStartHookType = GetHookType(settings.OStirrupHook.RebarHookType, settings.RebarBar.RebarStyle);
            _rebarEndHookType = _rebarStartHookType;
            _rebarStartHookOrient = settings.OStirrupHook.RebarHookOrientation;
            _rebarEndHookOrient = settings.OStirrupHook.RebarHookOrientation;
            _hookRotationAtStart = 0;
            _hookRotationAtEnd = 0;
        }

        private static RebarHookType GetHookType(PersistModel hookType, RebarStyle rebarStyle)
        {
            return rebarStyle == RebarStyle.StirrupTie
                ? RebarCreator.GetRebarStirrupHookType(_doc, hookType)
                : RebarCreator.GetRebarStandartHookType(_doc, hookType);
        }

        /// <summary>
        /// The bar type of a main bar direction that is created, else null.
        /// </summary>
        private static RebarBarType GetMainBarType(MainBarSettings mainBarSettings)
        {
            return mainBarSettings.CreateRebar
                ? RebarCreator.GetRebarBarType(_doc, mainBarSettings.RebarBar.RebarBarType)
                : null;
        }

        /// <summary>
        /// The U stirrups closed into O stirrups: each gets a fourth leg from the end of its last
        /// leg back to the start of its first.
        /// </summary>
        private static List<List<List<Curve>>> Closed(List<List<List<Curve>>> curves) =>
            curves.Select(x => x.Select(bar => bar.Count == 0 ? bar
                : bar.Concat(new[] { Line.CreateBound(bar.Last().GetEndPoint(1), bar[0].GetEndPoint(0)) }).ToList()).ToList()).ToList();

        /// <summary>
        /// An item as opening side settings: its bar length is the stirrup leg, its spacing the
        /// step, and the mean of its start and end offsets the distance from the opening corners,
        /// kept at both ends or, with equal offsets, the start offset evened out.
        /// </summary>
        private static OneSideUStirrupSettings GetSideSettings(UStirrupItemInConfig item)
        {
            var settings = new OneSideUStirrupSettings();

            settings.RebarBar.RebarBarType = item.RebarBarType;
            settings.RebarBar.RebarStyle = RebarStyle.StirrupTie;
            settings.RebarBar.RebarStartHookType = item.RebarHookType;
            settings.RebarBar.RebarEndHookType = item.RebarHookType;
            settings.OStirrupHook.RebarHookType = item.RebarHookType;

            settings.UStirrupLength.ASegmentLength = item.BarLength;
            settings.UStirrupLength.Step = item.Spacing;
            settings.UStirrupLength.DistanceFromEdge = item.EqualOffsets ? item.StartOffset : (item.StartOffset + item.EndOffset) / 2;
            settings.UStirrupLength.DistOption = item.EqualOffsets ? DistanceOption.DistanceEqual : DistanceOption.DistanceBoth;

            settings.UStirrupCover.EdgeCover = item.EdgeCover;
            settings.UStirrupCover.EdgeCover2 = item.EdgeCover;
            settings.UStirrupCover.ExternalCover = item.ExteriorCover;
            settings.UStirrupCover.InternalCover = item.InteriorCover;

            return settings;
        }

        private static List<PositionName> GetOpeningSides(PositionName wallEdge)
        {
            switch (wallEdge)
            {
                case PositionName.Top:
                case PositionName.Bottom:
                case PositionName.Left:
                case PositionName.Right:
                    return new List<PositionName> { wallEdge };
                case PositionName.TopAndBottom:
                    return new List<PositionName> { PositionName.Top, PositionName.Bottom };
                case PositionName.LeftAndRight:
                    return new List<PositionName> { PositionName.Left, PositionName.Right };
                default:
                    return new List<PositionName>();
            }
        }

        #endregion
    }
}
