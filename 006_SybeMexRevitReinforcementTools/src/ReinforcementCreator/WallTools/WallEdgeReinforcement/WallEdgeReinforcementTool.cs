/*
 * Builds edge reinforcement for one wall from five groups of settings: openings, doors, windows,
 * perimeter and additional edges. For each settings item with a non-zero Count it resolves the bar
 * type, measures the rebar curves inside a sub-transaction that is rolled back, and only then
 * creates the real rebars. A Count of 1 uses one wall face, and any other non-zero Count uses both
 * faces. With both faces, an optional flag merges the two sides into arrayed sets plus leftover
 * single bars. The class keeps the document, wall, bar type and wall normal in static fields, and
 * the two private helpers read them, so they only work during a call to CreateStraightEdgeRebar.
 * The method also sets numbering partitions, owner tags and view settings on the created rebars,
 * and returns them grouped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

#pragma warning disable 8618,8602,8604,8714
namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement
{
    #region Class WallEdgeReinforcementTool

    /// <summary>
    /// Static-only tool. Every piece of state lives in static fields that each call overwrites, so
    /// two calls running at once would mix their wall, document and bar type.
    /// </summary>
    public class WallEdgeReinforcementTool
    {
        #region Properties

        /// <summary>
        /// Document of the current call. Set first in CreateStraightEdgeRebar and used by the
        /// helpers to create rebars.
        /// </summary>
        private static Document _doc;
        /// <summary>
        /// Wall that hosts every created rebar. The helpers also pass it to the existing-rebar
        /// check.
        /// </summary>
        private static Element _wall;

        /// <summary>
        /// Layer configuration used to find the part element and to build each WallDataCollector.
        /// </summary>
        private static HostObjectLayerConfigVM _layerInfo;

        /// <summary>
        /// Normal taken from the last wall data collector built. With two faces it comes from the
        /// external collector only. It is passed to rebar creation and to the grouping of the two
        /// sides' curves.
        /// </summary>
        private static XYZ _wallNormal = null;
        /// <summary>
        /// Rebar numbering schema of the document, fetched once per call. Created bars are assigned
        /// to a partition through it.
        /// </summary>
        private static NumberingSchema _rebarNrSchema = null;

        /// <summary>
        /// Style, hook types and hook orientations are never changed in this class. Every bar is
        /// created as Standard style with null hook types and Right orientations.
        /// </summary>
        private static RebarStyle _rebarStyle = RebarStyle.Standard;
        /// <summary>
        /// Bar type of the item being processed. It is reassigned at the start of each item, and
        /// GetRebar and GetRebarGroup read it, so those must run after that assignment.
        /// </summary>
        private static RebarBarType _rebarBarType = null;
        private static RebarHookType _rebarStartHookType = null;
        private static RebarHookType _rebarEndHookType = null;
        private static RebarHookOrientation _rebarStartHookOrient = RebarHookOrientation.Right;
        private static RebarHookOrientation _rebarEndHookOrient = RebarHookOrientation.Right;

        /// <summary>
        /// One owner record per non-empty rebar group created in the current call. It is reset at
        /// the start of each call. Groups enter it in the same order as the non-empty groups in the
        /// returned list, so the two lists line up index by index when the method completes.
        /// </summary>
        public static List<List<OwnerProperty>> RebarOwners { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Creating rebars from Edge settings
        /// </summary>
        public static List<List<Rebar>> CreateStraightEdgeRebar(UIDocument uiDoc, Element wall,
            WallEdgeReinforcementConfiguration config, HostObjectLayerConfigVM layerInfo,
            SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common.CommonSettings commonSettings)
        {
            // These static fields must be set before any helper runs, because GetRebar and
            // GetRebarGroup read them instead of taking parameters.
            _doc = uiDoc.Document;
            _wall = wall;

            _layerInfo = layerInfo;

            // Fetched once and reused for every item's partition assignment below.
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);

            // Result list. Each entry holds the rebars from one GetRebar or GetRebarGroup call,
            // and empty results are never added.
            List<List<Rebar>> rebarGroups = new List<List<Rebar>>();
            // Reset here so that the owner records from an earlier call are not mixed with the
            // ones from this call.
            RebarOwners = new List<List<SybeMex.Revit.ReinforcementTools.Enums.OwnerProperty>>();

            #region Opening Settings
            // Opening edges. Door, window and additional edges below follow the same steps with a
            // different owner tag and set flag, while perimeter edges add extra curve families.
            if (config.OpeningsSettings.SideSettings.Items.Count != 0)
            {
                foreach (var item in config.OpeningsSettings.SideSettings.Items)
                {
                    // Items with Count 0 are skipped entirely: no bar type lookup, no dialog and
                    // no rebar.
                    if (item.Count != 0)
                    {
                        _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);

                        // If the bar type can't be resolved, Cancel aborts the whole call with
                        // null, so groups collected so far are not returned. Any other answer
                        // breaks out of this section's loop, skipping its remaining items while
                        // later sections still run.
                        if (_rebarBarType == null)
                        {
                            if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelDoorEdge", "Opening Edge"))
                                == TaskDialogResult.Cancel) return null;
                            else break;
                        }
                        List<List<Curve>> shapes_0 = null;

                        List<List<Curve>> shapes_1 = null;

                        List<List<Curve>> shapes_2 = null;

                        // Curve measurement runs in a sub-transaction that is rolled back further
                        // down, so anything GetPartByElement or the collectors add to the document
                        // is undone. Only the curves, held in local variables, survive. A Revit
                        // SubTransaction needs a Transaction the caller has already opened.
                        using (SubTransaction t = new SubTransaction(_doc))
                        {
                            t.Start();

                            // The part is looked up again for every item because each rollback
                            // undoes whatever the previous item's lookup may have added.
                            Element part = CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo);

                            // Count 1 means bars on one face only. Center is treated like
                            // External, so both measure against the external face. Internal, or
                            // any other side, uses the internal face.
                            if (item.Count == 1)
                            {
                                if (item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External)
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                    DoorEdgeRebarCurvesCreator doorEdgeData = new DoorEdgeRebarCurvesCreator(wallData, item,
                                    _rebarBarType, commonSettings, OwnerProperty.OpeningEdge);
                                    shapes_0 = doorEdgeData.GetDoorCurves();
                                    _wallNormal = wallData.WallNormal;
                                }
                                else
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                    DoorEdgeRebarCurvesCreator doorEdgeData = new DoorEdgeRebarCurvesCreator(wallData, item,
                                    _rebarBarType, commonSettings, OwnerProperty.OpeningEdge);
                                    shapes_0 = doorEdgeData.GetDoorCurves();
                                    _wallNormal = wallData.WallNormal;
                                }
                            }
                            else
                            {
                                // Any Count other than 0 or 1 measures both faces. External curves
                                // go to shapes_1, internal curves to shapes_2, and shapes_0 stays
                                // null.
                                WallDataCollector wallData_ext = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                DoorEdgeRebarCurvesCreator doorEdgeData_ext = new DoorEdgeRebarCurvesCreator(wallData_ext, item,
                                    _rebarBarType, commonSettings, OwnerProperty.OpeningEdge);
                                shapes_1 = doorEdgeData_ext.GetDoorCurves();
                                // Only the external collector's normal is kept. The internal
                                // collector's normal is not read, so later grouping and creation
                                // use the external face direction.
                                _wallNormal = wallData_ext.WallNormal;

                                WallDataCollector wallData_int = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                DoorEdgeRebarCurvesCreator doorEdgeData_int = new DoorEdgeRebarCurvesCreator(wallData_int, item,
                                    _rebarBarType, commonSettings, OwnerProperty.OpeningEdge);
                                shapes_2 = doorEdgeData_int.GetDoorCurves();
                            }
                            // The rollback comes before rebar creation, so the rebars made below
                            // are not undone with the measurement changes.
                            t.RollBack();
                        }

                        #region Common Data
                        // Partition settings and the id set are rebuilt for each item, so each
                        // item's bars are assigned to the partition on their own.
                        var partition_name = commonSettings.Partition;
                        // Only the out parameter of IsValidPartitionName writes to this variable
                        // further down, which replaces this initial text.
                        var invalidName = Localization.GetString("labelInvalidName", "Invalid name");
                        // Collects the ids of every rebar created for this item. GetRebar and
                        // GetRebarGroup add to it and the partition assignment reads it.
                        var rebarIds = new HashSet<ElementId>();
                        #endregion

                        if (item.Count == 1)
                        {
                            var rebarData_0 = GetRebar(shapes_0, rebarIds, OwnerProperty.OpeningEdge);
                            // A partition is assigned only when the name is not blank and the
                            // numbering schema accepts it. Otherwise the bars stay out of any
                            // partition sequence and no message is shown.
                            if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                            // Empty results are dropped, so the result list never holds an empty
                            // group.
                            if (rebarData_0.Count != 0) rebarGroups.Add(rebarData_0);
                        }
                        else
                        {
                            // With the set flag on, external and internal curves are merged. Item1
                            // and Item4 of the result feed GetRebarGroup as curves and array
                            // lengths, while Item2 and Item3 become plain bars. With the flag off,
                            // each side becomes its own bars.
                            if (commonSettings.OpenEdgeSet)
                            {
                                // The external-face normal saved above is what the two sides'
                                // curves are grouped against.
                                var combinedBends = CommonTools.RebarCreator.GetCurvesGroupData(shapes_1, shapes_2,
                                    _wallNormal);

                                // item.Count becomes the layout number of each arrayed set. For
                                // example, an item with Count 2 sets number 2 on every bar built
                                // from Item1, each over its matching length in Item4.
                                var rebarDataGroup = GetRebarGroup(combinedBends.Item1, combinedBends.Item4, rebarIds,
                                    item.Count, OwnerProperty.OpeningEdge);

                                // Curves from Item2 and Item3 that were not put into a set are
                                // created as individual bars with the same owner tag.
                                var rebarData_B = GetRebar(combinedBends.Item2, rebarIds, OwnerProperty.OpeningEdge);
                                var rebarData_C = GetRebar(combinedBends.Item3, rebarIds, OwnerProperty.OpeningEdge);

                                // Assignment runs after all three creations, so the set bars and
                                // the leftover bars of this item go into the partition together.
                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                if (rebarDataGroup.Count != 0) rebarGroups.Add(rebarDataGroup);
                                if (rebarData_B.Count != 0) rebarGroups.Add(rebarData_B);
                                if (rebarData_C.Count != 0) rebarGroups.Add(rebarData_C);
                            }
                            else
                            {
                                // With the set flag off, the external and internal sides each
                                // produce their own groups, external first.
                                var rebarData_A = GetRebar(shapes_1, rebarIds, OwnerProperty.OpeningEdge);
                                var rebarData_B = GetRebar(shapes_2, rebarIds, OwnerProperty.OpeningEdge);

                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                if (rebarData_A.Count != 0) rebarGroups.Add(rebarData_A);
                                if (rebarData_B.Count != 0) rebarGroups.Add(rebarData_B);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Door Settings
            // Door edges: same steps as opening edges, with the DoorEdge owner tag and the DoorSet
            // flag deciding whether both sides are merged into sets.
            if (config.DoorSettings.SideSettings.Items.Count != 0)
            {
                foreach (var item in config.DoorSettings.SideSettings.Items)
                {
                    if (item.Count != 0)
                    {
                        // Reassigning the shared bar type here means GetRebar and GetRebarGroup
                        // below create bars with this item's type.
                        _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);

                        // Same rule as for openings: Cancel returns null for the whole call, and
                        // any other answer skips the remaining door items.
                        if (_rebarBarType == null)
                        {
                            if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelDoorEdge", "Door Edge"))
                                == TaskDialogResult.Cancel) return null;
                            else break;
                        }

                        List<List<Curve>> shapesDoor_0 = null;

                        List<List<Curve>> shapesDoor_1 = null;

                        List<List<Curve>> shapesDoor_2 = null;

                        using (SubTransaction t = new SubTransaction(_doc))
                        {
                            t.Start();

                            Element part = CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo);

                            // A Count of 1 measures one face, with Center counted as External. Any
                            // other Count fills both shapesDoor_1 and shapesDoor_2.
                            if (item.Count == 1)
                            {
                                if (item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External)
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                        commonSettings.RemoveInserts);
                                    DoorEdgeRebarCurvesCreator doorEdgeData = new DoorEdgeRebarCurvesCreator(wallData, item,
                                        _rebarBarType, commonSettings, OwnerProperty.DoorEdge);
                                    shapesDoor_0 = doorEdgeData.GetDoorCurves();
                                    _wallNormal = wallData.WallNormal;
                                }
                                else
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                        commonSettings.RemoveInserts);
                                    DoorEdgeRebarCurvesCreator doorEdgeData = new DoorEdgeRebarCurvesCreator(wallData, item,
                                        _rebarBarType, commonSettings, OwnerProperty.DoorEdge);
                                    shapesDoor_0 = doorEdgeData.GetDoorCurves();
                                    _wallNormal = wallData.WallNormal;
                                }
                            }
                            else
                            {
                                WallDataCollector wallData_ext = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                DoorEdgeRebarCurvesCreator doorEdgeData_ext = new DoorEdgeRebarCurvesCreator(wallData_ext, item,
                                    _rebarBarType, commonSettings, OwnerProperty.DoorEdge);
                                shapesDoor_1 = doorEdgeData_ext.GetDoorCurves();
                                _wallNormal = wallData_ext.WallNormal;

                                WallDataCollector wallData_int = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                DoorEdgeRebarCurvesCreator doorEdgeData_int = new DoorEdgeRebarCurvesCreator(wallData_int, item,
                                    _rebarBarType, commonSettings, OwnerProperty.DoorEdge);
                                shapesDoor_2 = doorEdgeData_int.GetDoorCurves();
                            }
                            // Rolled back before creation, like the opening branch, so only the
                            // measured curves outlive the sub-transaction.
                            t.RollBack();
                        }

                        #region Common Data
                        var partition_name = commonSettings.Partition;
                        var invalidName = Localization.GetString("labelInvalidName", "Invalid name");
                        var rebarIds = new HashSet<ElementId>();
                        #endregion

                        if (item.Count == 1)
                        {
                            var rebarData_0 = GetRebar(shapesDoor_0, rebarIds, OwnerProperty.DoorEdge);
                            if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                            if (rebarData_0.Count != 0) rebarGroups.Add(rebarData_0);
                        }
                        else
                        {
                            // The DoorSet flag picks merged arrayed sets over separate bars for
                            // each side.
                            if (commonSettings.DoorSet)
                            {
                                var combinedBends = CommonTools.RebarCreator.GetCurvesGroupData(shapesDoor_1, shapesDoor_2,
                                    _wallNormal);

                                // Door sets also use item.Count as the layout number and Item4 as
                                // the per-set lengths.
                                var rebarDataGroup = GetRebarGroup(combinedBends.Item1, combinedBends.Item4, rebarIds,
                                    item.Count, OwnerProperty.DoorEdge);

                                var rebarData_B = GetRebar(combinedBends.Item2, rebarIds, OwnerProperty.DoorEdge);
                                var rebarData_C = GetRebar(combinedBends.Item3, rebarIds, OwnerProperty.DoorEdge);

                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                if (rebarDataGroup.Count != 0) rebarGroups.Add(rebarDataGroup);
                                if (rebarData_B.Count != 0) rebarGroups.Add(rebarData_B);
                                if (rebarData_C.Count != 0) rebarGroups.Add(rebarData_C);
                            }
                            else
                            {
                                var rebarData_A = GetRebar(shapesDoor_1, rebarIds, OwnerProperty.DoorEdge);
                                var rebarData_B = GetRebar(shapesDoor_2, rebarIds, OwnerProperty.DoorEdge);

                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                if (rebarData_A.Count != 0) rebarGroups.Add(rebarData_A);
                                if (rebarData_B.Count != 0) rebarGroups.Add(rebarData_B);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Window Settings
            // Window edges reuse DoorEdgeRebarCurvesCreator for their curves and differ only in
            // the WindowEdge owner tag, the warning label and the WindowSet flag.
            if (config.WindowSettings.SideSettings.Items.Count != 0)
            {
                foreach (var item in config.WindowSettings.SideSettings.Items)
                {
                    if (item.Count != 0)
                    {
                        // A missing window bar type follows the same cancel-or-skip rule as the
                        // other sections.
                        _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);

                        if (_rebarBarType == null)
                        {
                            if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelWindowEdge", "Window Edge"))
                                == TaskDialogResult.Cancel) return null;
                            else break;
                        }

                        List<List<Curve>> shapesWindow_0 = null;

                        List<List<Curve>> shapesWindow_1 = null;

                        List<List<Curve>> shapesWindow_2 = null;

                        using (SubTransaction t = new SubTransaction(_doc))
                        {
                            t.Start();

                            Element part = CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo);

                            if (item.Count == 1)
                            {
                                if (item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External)
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                        commonSettings.RemoveInserts);
                                    // The WindowEdge owner passed here is the only difference from
                                    // the door call with the same creator.
                                    DoorEdgeRebarCurvesCreator doorEdgeData = new DoorEdgeRebarCurvesCreator(wallData, item,
                                        _rebarBarType, commonSettings, OwnerProperty.WindowEdge);
                                    shapesWindow_0 = doorEdgeData.GetDoorCurves();
                                    _wallNormal = wallData.WallNormal;
                                }
                                else
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                        commonSettings.RemoveInserts);
                                    DoorEdgeRebarCurvesCreator doorEdgeData = new DoorEdgeRebarCurvesCreator(wallData, item,
                                        _rebarBarType, commonSettings, OwnerProperty.WindowEdge);
                                    shapesWindow_0 = doorEdgeData.GetDoorCurves();
                                    _wallNormal = wallData.WallNormal;
                                }
                            }
                            else
                            {
                                WallDataCollector wallData_ext = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                DoorEdgeRebarCurvesCreator doorEdgeData_ext = new DoorEdgeRebarCurvesCreator(wallData_ext, item,
                                    _rebarBarType, commonSettings, OwnerProperty.WindowEdge);
                                shapesWindow_1 = doorEdgeData_ext.GetDoorCurves();
                                _wallNormal = wallData_ext.WallNormal;

                                WallDataCollector wallData_int = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                DoorEdgeRebarCurvesCreator doorEdgeData_int = new DoorEdgeRebarCurvesCreator(wallData_int, item,
                                    _rebarBarType, commonSettings, OwnerProperty.WindowEdge);
                                shapesWindow_2 = doorEdgeData_int.GetDoorCurves();
                            }
                            // Measurement changes are undone before any window bar is created.
                            t.RollBack();
                        }

                        #region Common Data
                        var partition_name = commonSettings.Partition;
                        var invalidName = Localization.GetString("labelInvalidName", "Invalid name");
                        var rebarIds = new HashSet<ElementId>();
                        #endregion

                        if (item.Count == 1)
                        {
                            var rebarData_0 = GetRebar(shapesWindow_0, rebarIds, OwnerProperty.WindowEdge);
                            if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                            if (rebarData_0.Count != 0) rebarGroups.Add(rebarData_0);
                        }
                        else
                        {
                            // The WindowSet flag chooses between merged sets and separate bars for
                            // each side.
                            if (commonSettings.WindowSet)
                            {
                                var combinedBends = CommonTools.RebarCreator.GetCurvesGroupData(shapesWindow_1, shapesWindow_2,
                                    _wallNormal);

                                var rebarDataGroup = GetRebarGroup(combinedBends.Item1, combinedBends.Item4, rebarIds,
                                    item.Count, OwnerProperty.WindowEdge);

                                var rebarData_B = GetRebar(combinedBends.Item2, rebarIds, OwnerProperty.WindowEdge);
                                var rebarData_C = GetRebar(combinedBends.Item3, rebarIds, OwnerProperty.WindowEdge);

                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                if (rebarDataGroup.Count != 0) rebarGroups.Add(rebarDataGroup);
                                if (rebarData_B.Count != 0) rebarGroups.Add(rebarData_B);
                                if (rebarData_C.Count != 0) rebarGroups.Add(rebarData_C);
                            }
                            else
                            {
                                var rebarData_A = GetRebar(shapesWindow_1, rebarIds, OwnerProperty.WindowEdge);
                                var rebarData_B = GetRebar(shapesWindow_2, rebarIds, OwnerProperty.WindowEdge);

                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                if (rebarData_A.Count != 0) rebarGroups.Add(rebarData_A);
                                if (rebarData_B.Count != 0) rebarGroups.Add(rebarData_B);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Perimeter Settings
            // Perimeter edges produce three curve families for each face: the offset edge curves,
            // plus the regular and L-shaped curves from the tuple of
            // GetPerimeterLUShapeCurvesOffset.
            if (config.PerimeterSettings.SideSettings.Items.Count != 0)
            {
                foreach (var item in config.PerimeterSettings.SideSettings.Items)
                {
                    if (item.Count != 0)
                    {
                        _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);

                        if (_rebarBarType == null)
                        {
                            if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelPerimeterEdge", "Perimeter Edge"))
                                == TaskDialogResult.Cancel) return null;
                            else break;
                        }

                        List<List<Curve>> shapes_0 = null;

                        List<List<Curve>> shapes_1 = null;

                        List<List<Curve>> shapes_2 = null;

                        // Holds the tuple of regular and L-shaped curves. _1 is filled for one
                        // face, while _2 (external) and _3 (internal) are filled for two faces.
                        Tuple<List<List<Curve>>, List<List<Curve>>> allShapesOffset_1 = null;
                        Tuple<List<List<Curve>>, List<List<Curve>>> allShapesOffset_2 = null;
                        Tuple<List<List<Curve>>, List<List<Curve>>> allShapesOffset_3 = null;

                        using (SubTransaction t = new SubTransaction(_doc))
                        {
                            t.Start();

                            Element part = CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo);

                            if (item.Count == 1)
                            {
                                if (item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External)
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                        commonSettings.RemoveInserts);
                                    PerimeterEdgeRebarCurvesCreator perimeterEdgeData = new PerimeterEdgeRebarCurvesCreator(wallData, item,
                                        _rebarBarType, commonSettings);
                                    // Two separate calls on the same creator give the plain offset
                                    // edges and the regular and L-shaped pair.
                                    shapes_0 = perimeterEdgeData.GetPerimeterEdgeCurvesOffset();

                                    allShapesOffset_1 = perimeterEdgeData.GetPerimeterLUShapeCurvesOffset();

                                    _wallNormal = wallData.WallNormal;
                                }
                                else
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                        commonSettings.RemoveInserts);
                                    PerimeterEdgeRebarCurvesCreator perimeterEdgeData = new PerimeterEdgeRebarCurvesCreator(wallData, item,
                                        _rebarBarType, commonSettings);
                                    shapes_0 = perimeterEdgeData.GetPerimeterEdgeCurvesOffset();

                                    allShapesOffset_1 = perimeterEdgeData.GetPerimeterLUShapeCurvesOffset();

                                    _wallNormal = wallData.WallNormal;
                                }
                            }
                            else
                            {
                                // Both faces are measured with separate creators. The external
                                // results go to shapes_1 and allShapesOffset_2, the internal
                                // results to shapes_2 and allShapesOffset_3.
                                WallDataCollector wallData_ext = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                PerimeterEdgeRebarCurvesCreator perimeterEdgeData_ext = new PerimeterEdgeRebarCurvesCreator(wallData_ext, item,
                                    _rebarBarType, commonSettings);
                                shapes_1 = perimeterEdgeData_ext.GetPerimeterEdgeCurvesOffset();

                                allShapesOffset_2 = perimeterEdgeData_ext.GetPerimeterLUShapeCurvesOffset();

                                _wallNormal = wallData_ext.WallNormal;

                                WallDataCollector wallData_int = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                PerimeterEdgeRebarCurvesCreator perimeterEdgeData_int = new PerimeterEdgeRebarCurvesCreator(wallData_int, item,
                                    _rebarBarType, commonSettings);
                                shapes_2 = perimeterEdgeData_int.GetPerimeterEdgeCurvesOffset();

                                allShapesOffset_3 = perimeterEdgeData_int.GetPerimeterLUShapeCurvesOffset();
                            }
                            // Everything a perimeter item measured is now in local variables, and
                            // the sub-transaction's changes are undone.
                            t.RollBack();
                        }

                        #region Common Data
                        var partition_name = commonSettings.Partition;
                        var invalidName = Localization.GetString("labelInvalidName", "Invalid name");
                        var rebarIds = new HashSet<ElementId>();
                        #endregion

                        // For one face, the edge, regular and L-shaped families become three
                        // groups in that order. This reads allShapesOffset_1, which only the
                        // one-face branch fills.
                        if (item.Count == 1)
                        {
                            var regularRebar = allShapesOffset_1.Item1;
                            var lShapeRebar = allShapesOffset_1.Item2;

                            var rebarData_0 = GetRebar(shapes_0, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarData_1 = GetRebar(regularRebar, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarData_2 = GetRebar(lShapeRebar, rebarIds, OwnerProperty.PerimeterEdge);

                            if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                            if (rebarData_0.Count != 0) rebarGroups.Add(rebarData_0);
                            if (rebarData_1.Count != 0) rebarGroups.Add(rebarData_1);
                            if (rebarData_2.Count != 0) rebarGroups.Add(rebarData_2);
                        }
                        else
                        {
                            // For two faces, the regular and L-shaped lists of each side are
                            // unpacked so that the same family from both sides can be grouped
                            // together.
                            List<List<Curve>> regularRebar_2 = allShapesOffset_2.Item1;
                            List<List<Curve>> lShapeRebar_2 = allShapesOffset_2.Item2;

                            List<List<Curve>> regularRebar_3 = allShapesOffset_3.Item1;
                            List<List<Curve>> lShapeRebar_3 = allShapesOffset_3.Item2;

                            // With PerimEdgeSet on, each family is merged across the two faces
                            // separately: A for edge curves, B for regular curves, D for L-shaped
                            // curves.
                            if (commonSettings.PerimEdgeSet)
                            {
                                var combinedBends_A = CommonTools.RebarCreator.GetCurvesGroupData(shapes_1, shapes_2,
                                    _wallNormal);

                                var combinedBends_B = CommonTools.RebarCreator.GetCurvesGroupData(regularRebar_2, regularRebar_3,
                                    _wallNormal);

                                var combinedBends_D = CommonTools.RebarCreator.GetCurvesGroupData(lShapeRebar_2, lShapeRebar_3,
                                    _wallNormal);

                                // The three arrayed sets are created before any leftover bar, all
                                // with item.Count as the layout number.
                                var rebarDataGroup_A = GetRebarGroup(combinedBends_A.Item1, combinedBends_A.Item4, rebarIds,
                                    item.Count, OwnerProperty.PerimeterEdge);

                                var rebarDataGroup_B = GetRebarGroup(combinedBends_B.Item1, combinedBends_B.Item4, rebarIds,
                                    item.Count, OwnerProperty.PerimeterEdge);

                                var rebarDataGroup_D = GetRebarGroup(combinedBends_D.Item1, combinedBends_D.Item4, rebarIds,
                                    item.Count, OwnerProperty.PerimeterEdge);

                                // Item2 leftovers of families A, B and D are created next, then
                                // their Item3 leftovers. The letters C, E, F, G and H only name
                                // those results.
                                var rebarData_A = GetRebar(combinedBends_A.Item2, rebarIds, OwnerProperty.PerimeterEdge);
                                var rebarData_C = GetRebar(combinedBends_B.Item2, rebarIds, OwnerProperty.PerimeterEdge);
                                var rebarData_E = GetRebar(combinedBends_D.Item2, rebarIds, OwnerProperty.PerimeterEdge);

                                var rebarData_F = GetRebar(combinedBends_A.Item3, rebarIds, OwnerProperty.PerimeterEdge);
                                var rebarData_G = GetRebar(combinedBends_B.Item3, rebarIds, OwnerProperty.PerimeterEdge);
                                var rebarData_H = GetRebar(combinedBends_D.Item3, rebarIds, OwnerProperty.PerimeterEdge);

                                // One partition assignment covers all nine possible groups of this
                                // item, because they share rebarIds.
                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                #region Add to big list
                                // Groups are added in creation order: three sets, then the Item2
                                // leftovers, then the Item3 leftovers, keeping them in line with
                                // RebarOwners.
                                if (rebarDataGroup_A.Count != 0) rebarGroups.Add(rebarDataGroup_A);
                                if (rebarDataGroup_B.Count != 0) rebarGroups.Add(rebarDataGroup_B);
                                if (rebarDataGroup_D.Count != 0) rebarGroups.Add(rebarDataGroup_D);

                                if (rebarData_A.Count != 0) rebarGroups.Add(rebarData_A);
                                if (rebarData_C.Count != 0) rebarGroups.Add(rebarData_C);
                                if (rebarData_E.Count != 0) rebarGroups.Add(rebarData_E);

                                if (rebarData_F.Count != 0) rebarGroups.Add(rebarData_F);
                                if (rebarData_G.Count != 0) rebarGroups.Add(rebarData_G);
                                if (rebarData_H.Count != 0) rebarGroups.Add(rebarData_H);
                                #endregion
                            }
                            else
                            {
                                // Without merging, the external side's three families are created
                                // first, then the internal side's, and each becomes its own group.
                                var rebarData_0 = GetRebar(shapes_1, rebarIds, OwnerProperty.PerimeterEdge);
                                var rebarData_1 = GetRebar(regularRebar_2, rebarIds, OwnerProperty.PerimeterEdge);
                                var rebarData_2 = GetRebar(lShapeRebar_2, rebarIds, OwnerProperty.PerimeterEdge);

                                var rebarData_3 = GetRebar(shapes_2, rebarIds, OwnerProperty.PerimeterEdge);
                                var rebarData_4 = GetRebar(regularRebar_3, rebarIds, OwnerProperty.PerimeterEdge);
                                var rebarData_5 = GetRebar(lShapeRebar_3, rebarIds, OwnerProperty.PerimeterEdge);

                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                #region Add to big list
                                if (rebarData_0.Count != 0) rebarGroups.Add(rebarData_0);
                                if (rebarData_1.Count != 0) rebarGroups.Add(rebarData_1);
                                if (rebarData_2.Count != 0) rebarGroups.Add(rebarData_2);

                                if (rebarData_3.Count != 0) rebarGroups.Add(rebarData_3);
                                if (rebarData_4.Count != 0) rebarGroups.Add(rebarData_4);
                                if (rebarData_5.Count != 0) rebarGroups.Add(rebarData_5);
                                #endregion
                            }
                        }
                    }
                }
            }
            #endregion

            #region Additional Settings
            // Additional edges follow the opening pattern, with AdditionalEdgeRebarCurvesCreator
            // for the curves and the AdditionalEdge owner tag.
            if (config.AdditionalSettings.SideSettings.Items.Count != 0)
            {
                foreach (var item in config.AdditionalSettings.SideSettings.Items)
                {
                    if (item.Count != 0)
                    {
                        _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);

                        if (_rebarBarType == null)
                        {
                            // A missing bar type gives the same choice as in the other sections:
                            // Cancel returns null, and any other answer skips the remaining
                            // additional items.
                            if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelAdditionalEdge", "Additional Edge"))
                                == TaskDialogResult.Cancel) return null;
                            else break;
                        }
                        List<List<Curve>> shapes_0 = null;

                        List<List<Curve>> shapes_1 = null;

                        List<List<Curve>> shapes_2 = null;

                        using (SubTransaction t = new SubTransaction(_doc))
                        {
                            t.Start();

                            Element part = CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo);

                            if (item.Count == 1)
                            {
                                if (item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External)
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                        commonSettings.RemoveInserts);
                                    AdditionalEdgeRebarCurvesCreator addEdgeData = new AdditionalEdgeRebarCurvesCreator(wallData, item,
                                        _rebarBarType, commonSettings);
                                    shapes_0 = addEdgeData.GetAdditionalEdgeCurvesOffset();
                                    _wallNormal = wallData.WallNormal;
                                }
                                else
                                {
                                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                        commonSettings.RemoveInserts);
                                    AdditionalEdgeRebarCurvesCreator addEdgeData = new AdditionalEdgeRebarCurvesCreator(wallData, item,
                                        _rebarBarType, commonSettings);
                                    shapes_0 = addEdgeData.GetAdditionalEdgeCurvesOffset();
                                    _wallNormal = wallData.WallNormal;
                                }
                            }
                            else
                            {
                                WallDataCollector wallData_ext = new WallDataCollector(part, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                AdditionalEdgeRebarCurvesCreator addEdgeData_ext = new AdditionalEdgeRebarCurvesCreator(wallData_ext, item,
                                    _rebarBarType, commonSettings);
                                shapes_1 = addEdgeData_ext.GetAdditionalEdgeCurvesOffset();
                                _wallNormal = wallData_ext.WallNormal;

                                WallDataCollector wallData_int = new WallDataCollector(part, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                AdditionalEdgeRebarCurvesCreator addEdgeData_int = new AdditionalEdgeRebarCurvesCreator(wallData_int, item,
                                    _rebarBarType, commonSettings);
                                shapes_2 = addEdgeData_int.GetAdditionalEdgeCurvesOffset();
                            }
                            // Rolled back before creation, like the other sections.
                            t.RollBack();
                        }

                        #region Common Data
                        var partition_name = commonSettings.Partition;
                        var invalidName = Localization.GetString("labelInvalidName", "Invalid name");
                        var rebarIds = new HashSet<ElementId>();
                        #endregion

                        if (item.Count == 1)
                        {
                            var rebarData_0 = GetRebar(shapes_0, rebarIds, OwnerProperty.AdditionalEdge);
                            if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                            if (rebarData_0.Count != 0) rebarGroups.Add(rebarData_0);
                        }
                        else
                        {
                            // Merging of additional edges is controlled by PerimEdgeSet, the same
                            // flag as for perimeter edges, so both sections switch together.
                            if (commonSettings.PerimEdgeSet)
                            {
                                var combinedBends = CommonTools.RebarCreator.GetCurvesGroupData(shapes_1, shapes_2,
                                    _wallNormal);

                                var rebarDataGroup = GetRebarGroup(combinedBends.Item1, combinedBends.Item4, rebarIds,
                                    item.Count, OwnerProperty.AdditionalEdge);

                                var rebarData_B = GetRebar(combinedBends.Item2, rebarIds, OwnerProperty.AdditionalEdge);
                                var rebarData_C = GetRebar(combinedBends.Item3, rebarIds, OwnerProperty.AdditionalEdge);

                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                if (rebarDataGroup.Count != 0) rebarGroups.Add(rebarDataGroup);
                                if (rebarData_B.Count != 0) rebarGroups.Add(rebarData_B);
                                if (rebarData_C.Count != 0) rebarGroups.Add(rebarData_C);

                            }
                            else
                            {
                                var rebarData_A = GetRebar(shapes_1, rebarIds, OwnerProperty.AdditionalEdge);
                                var rebarData_B = GetRebar(shapes_2, rebarIds, OwnerProperty.AdditionalEdge);

                                if (!string.IsNullOrWhiteSpace(partition_name) && NumberingSchema.IsValidPartitionName(partition_name,
                                out invalidName)) _rebarNrSchema.AssignElementsToSequence(rebarIds, partition_name);

                                if (rebarData_A.Count != 0) rebarGroups.Add(rebarData_A);
                                if (rebarData_B.Count != 0) rebarGroups.Add(rebarData_B);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Set common settings on created rebar
            // Skipped when nothing was created, so the helpers below never receive an empty
            // collection.
            if (rebarGroups.Any())
            {
                // Runs over every group from all five sections together, after all items are done.
                RebarCreator.SetPrefferedConstraintToHostFaceAll(rebarGroups);
                // The solid and unobscured settings apply to the view active when the call runs,
                // and only when their flags are on.
                if (commonSettings.IsSolidInView) RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, rebarGroups);
                if (commonSettings.IsUnobscured) RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, rebarGroups);
            }
            #endregion

            // Either the list of non-empty groups, which is empty if no item produced bars, or
            // null if the user cancelled at a missing bar type.
            return rebarGroups;
        }
        #endregion

        #region Define OUT Values
        /// <summary>
        /// Creates arrayed rebars from merged curves. Each resulting bar is paired by index with an
        /// entry of arrayLengths, so that list needs at least as many entries as bars created, or
        /// the indexing in the loop throws. Reads the static wall, document, bar type and normal.
        /// </summary>
        private static List<Rebar> GetRebarGroup(List<List<Curve>> rebarCurves, List<double> arrayLengths, ISet<ElementId> rebarIds,
            int count, OwnerProperty owner)
        {
            // Unlike GetRebar, the existence check here also receives the array lengths, and it
            // runs before any bar of this group is created.
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurves, arrayLengths);

            // Creation data combines the per-call wall and the per-item bar type with the fixed
            // style, null hooks and Right orientations. The trailing zeros are passed as they
            // stand.
            RebarCreatorData rebarData = new RebarCreatorData(_wall, rebarCurves, _rebarStyle,
                        _rebarBarType, _rebarStartHookType, _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient, 0, 0);
            // The current _wallNormal is passed on, so it must hold the normal from this item's
            // measurement.
            List<Rebar> rebarGroup = RebarCreator.CreateRebar(_doc, rebarData, _wallNormal);

            // An owner record is added only for non-empty groups, which keeps RebarOwners in step
            // with the non-empty groups the caller keeps.
            if (rebarGroup.Count != 0) RebarOwners.Add(RebarCreator.SetRebarOwner(rebarGroup, owner));

            // Set layout number with spacing due to equal distance instead of automatic one
            for (int i = 0; i < rebarGroup.Count; i++)
            {
                #region Define the values
                // Every new id goes into the caller's shared set, so one partition assignment can
                // cover this group together with the item's other groups.
                rebarIds.Add(rebarGroup[i].Id);
                #endregion
                // Bar i gets count as its layout number over arrayLengths[i]. For example, with
                // count 2 and arrayLengths [a, b], bar 0 uses length a and bar 1 uses length b.
                RebarCreator.SetLayoutNumberWithSpacing(rebarGroup[i], count, arrayLengths[i], false);
            }

            return rebarGroup;
        }

        /// <summary>
        /// Creates plain rebars from a list of curve sets, with no array layout. It uses the same
        /// static state as GetRebarGroup and adds the new ids to the caller's set.
        /// </summary>
        private static List<Rebar> GetRebar(List<List<Curve>> rebarCurves, ISet<ElementId> rebarIds, OwnerProperty owner)
        {
            // Here the existence check receives only the wall and curves, because no array lengths
            // apply to plain bars.
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurves);

            RebarCreatorData rebarData = new RebarCreatorData(_wall, rebarCurves, _rebarStyle,
                        _rebarBarType, _rebarStartHookType, _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient, 0, 0);
            List<Rebar> rebarGroup = RebarCreator.CreateRebar(_doc, rebarData, _wallNormal);

            // Same rule as in GetRebarGroup: an empty result adds no owner record.
            if (rebarGroup.Count != 0) RebarOwners.Add(RebarCreator.SetRebarOwner(rebarGroup, owner));

            // The ids are gathered so the caller can assign every bar of the item to a partition
            // at once.
            foreach (Rebar rebar in rebarGroup)
            {
                #region Define the values
                rebarIds.Add(rebar.Id);
                #endregion
            }

            // May be empty. The caller drops empty groups before adding them to its result list.
            return rebarGroup;
        }
        #endregion
    }
    #endregion
}
