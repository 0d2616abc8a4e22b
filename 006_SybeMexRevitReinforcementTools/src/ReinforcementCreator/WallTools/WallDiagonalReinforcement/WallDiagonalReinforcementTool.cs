/*
 * Generates diagonal reinforcement bars in a wall for four groups of settings, in this order:
 * openings, doors, windows and perimeter. For each enabled settings item it works out bar curves
 * inside a sub-transaction that is rolled back, then creates the real Rebar elements from those
 * curves, assigns them to a numbering partition and records an owner list for each created bar
 * list. Every call shares its state through static fields: the document, wall, bar type, wall
 * normal and the growing result list. So calls must not overlap, and the helper methods rely on
 * CreateDiagonalRebar having set these fields first. Once every group is done, the collected bars
 * are shifted where they intersect, their constraints are set, and optional view settings are
 * applied.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallDiagonalReinforcement
{
    /// <summary>
    /// Static-only tool. Each public call overwrites the shared fields, so it holds the state of
    /// one wall run at a time.
    /// </summary>
    public class WallDiagonalReinforcementTool
    {
        /// <summary>
        /// Document, wall and layer settings are set at the start of CreateDiagonalRebar and read
        /// by the private helpers, which take no document or wall parameters.
        /// </summary>
        private static Document _doc;
        private static Element _wall;
        private static HostObjectLayerConfigVM _layerInfo;
        /// <summary>
        /// Result of the current run: one inner list per non-empty batch of created bars. It is
        /// re-created on every call and returned to the caller.
        /// </summary>
        private static List<List<Rebar>> _diagonalRebar;

        /// <summary>
        /// Both vectors are overwritten by every processed settings item. The values left by the
        /// last item processed are the ones passed to the intersection shift and to rebar creation.
        /// </summary>
        private static XYZ _wallNormal = null;
        private static XYZ _southWestDirect = null;
        private static NumberingSchema _rebarNrSchema = null;

        /// <summary>
        /// Style and hook settings are never changed in this class, so every diagonal bar is
        /// created as Standard with null hook types and Right orientation at both ends.
        /// </summary>
        private static RebarStyle _rebarStyle = RebarStyle.Standard;
        private static RebarBarType _rebarBarType = null;

        /// <summary>
        /// Passed as null hook types to RebarCreatorData for every bar.
        /// </summary>
        private static RebarHookType _rebarStartHookType = null;
        private static RebarHookType _rebarEndHookType = null;

        private static RebarHookOrientation _rebarStartHookOrient = RebarHookOrientation.Right;
        private static RebarHookOrientation _rebarEndHookOrient = RebarHookOrientation.Right;

        /// <summary>
        /// Owner tags, one inner list per created bar list. Entries are added in the same order and
        /// under the same non-empty condition as _diagonalRebar entries, so index i in both lists
        /// refers to the same batch.
        /// </summary>
        public static List<List<OwnerProperty>> RebarOwners
        {
            get; private set;
        }

        /// <summary>
        /// Returns the created bar lists, or null if the user cancels a missing-bar-type warning.
        /// On cancel, bars already created for earlier groups in this call stay in the document and
        /// are not returned. Writes back into config: it zeroes Count for too-short bars and
        /// changes LayerSide on two-sided items.
        /// </summary>
        public static List<List<Rebar>> CreateDiagonalRebar(UIDocument uiDoc, Element wall, WallDiagReinforcementConfiguration config, HostObjectLayerConfigVM layerInfo, CommonSettings commonSettings)
        {
            _doc = uiDoc.Document;
            _wall = wall;
            _layerInfo = layerInfo;

            // The numbering schema is fetched once and later used to put each batch's bar ids into
            // the chosen partition.
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);

            Curve layerCenterCurve = null;
            // Both result lists are re-created here, so output from a previous call is never
            // returned again.
            _diagonalRebar = new List<List<Rebar>>();
            RebarOwners = new List<List<OwnerProperty>>();

            // Opening group. The door, window and perimeter blocks below follow the same steps and
            // differ only in the curve creator, the owner tag, the set flag and the warning label.
            if (config.OpeningSettings.SideSettings.Items.Count != 0)
            {
                foreach (var openDiag in config.OpeningSettings.SideSettings.Items)
                {
                    // A bar shorter than 0.000328084 in document length units is turned off by
                    // setting Count to 0 on the configuration item itself, so the next check skips
                    // it and the change remains on the caller's object.
                    if (openDiag.BarLength < 0.000328084)
                        openDiag.Count = 0;

                    if (openDiag.Count != 0)
                    {
                        // The bar type is looked up per item and stored in the shared field that
                        // GetRebar and GetRebarGroup read when they build the bars.
                        _rebarBarType = RebarCreator.GetRebarBarType(_doc, openDiag.RebarBarType);

                        // A missing bar type shows a warning. Cancel aborts the whole run and
                        // returns null. Any other answer breaks out of this group's loop, so the
                        // remaining opening items are skipped and processing continues with the
                        // door group.
                        if (_rebarBarType is null)
                        {
                            if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelOpeningDiagonal", "Opening Diagonal")) == TaskDialogResult.Cancel)
                                return null;
                            else
                                break;
                        }

                        List<List<Curve>> diagonalCurves = null;
                        List<List<Curve>> diagonalExteCurves = null;
                        List<List<Curve>> diagonalInteCurves = null;

                        // Curve generation runs inside a sub-transaction that is rolled back
                        // before any bar is created. Document changes made while the part is
                        // fetched and the curves are computed are undone, and only the in-memory
                        // curves, vectors and centre curve carry on.
                        using (SubTransaction subTransaction = new SubTransaction(_doc))
                        {
                            subTransaction.Start();

                            // The part is looked up from the wall and the layer settings, and the
                            // WallDataCollector instances read their geometry from it.
                            Element part = CurveShapeGenerator.GetPartByElement(_doc, wall, _layerInfo);

                            // A single-bar item is placed on one face only. Any other Count takes
                            // the two-sided path and fills the exterior and interior curve lists
                            // instead of diagonalCurves.
                            if (openDiag.Count == 1)
                            {
                                // Center is treated the same as External. For example, Count 1
                                // with LayerSide Center reads the external face, and its curves go
                                // to diagonalCurves.
                                if (openDiag.LayerSide == LayerSideName.Center ||
                                    openDiag.LayerSide == LayerSideName.External)
                                {
                                    WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.External, commonSettings.RemoveInserts);
                                    DoorDiagonalRebarCurvesCreator rebarManager = new DoorDiagonalRebarCurvesCreator(access, openDiag, _rebarBarType, commonSettings, OwnerProperty.OpeningDiagonal);
                                    diagonalCurves = rebarManager.GetDiagonalCurves();
                                    _wallNormal = access.WallNormal;
                                    _southWestDirect = access.SouthWestDirection;
                                    layerCenterCurve = access.GetLayerCenterCurve();
                                }
                                else
                                {
                                    WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts);
                                    DoorDiagonalRebarCurvesCreator rebarManager = new DoorDiagonalRebarCurvesCreator(access, openDiag, _rebarBarType, commonSettings, OwnerProperty.OpeningDiagonal);
                                    diagonalCurves = rebarManager.GetDiagonalCurves();
                                    _wallNormal = access.WallNormal;
                                    _southWestDirect = access.SouthWestDirection;
                                    layerCenterCurve = access.GetLayerCenterCurve();
                                }
                            }
                            else
                            {
                                // Two-sided path: the exterior collector supplies the shared
                                // normal, direction and centre curve. The interior collector is
                                // used only for its curves.
                                WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.External, commonSettings.RemoveInserts);
                                DoorDiagonalRebarCurvesCreator rebarManager = new DoorDiagonalRebarCurvesCreator(access, openDiag, _rebarBarType, commonSettings, OwnerProperty.OpeningDiagonal);
                                diagonalExteCurves = rebarManager.GetDiagonalCurves();
                                _wallNormal = access.WallNormal;
                                _southWestDirect = access.SouthWestDirection;
                                layerCenterCurve = access.GetLayerCenterCurve();

                                // LayerSide is set to Internal before the second creator is built
                                // from the same item. This change stays on the configuration item
                                // after the call.
                                WallDataCollector access_2 = new WallDataCollector(part, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts);
                                openDiag.LayerSide = LayerSideName.Internal;
                                DoorDiagonalRebarCurvesCreator rebarManager_2 = new DoorDiagonalRebarCurvesCreator(access_2, openDiag, _rebarBarType, commonSettings, OwnerProperty.OpeningDiagonal);
                                diagonalInteCurves = rebarManager_2.GetDiagonalCurves();
                            }

                            // Rolling back here, rather than committing, keeps the part and other
                            // helper edits out of the model. The bars are created afterwards,
                            // outside this sub-transaction.
                            subTransaction.RollBack();
                        }

                        // Only one of the two curve sets is filled, depending on Count, and
                        // GetDiagonalRebar uses the same Count to pick which set to read. Opening
                        // bars use the OpenDiagonalSet flag.
                        GetDiagonalRebar(diagonalCurves, diagonalExteCurves, diagonalInteCurves, openDiag.Count,
                            commonSettings.Partition, commonSettings.OpenDiagonalSet, OwnerProperty.OpeningDiagonal);
                    }
                }
            }

            // Door group: same steps as the opening group, with the DoorDiagonal owner tag and the
            // DoorSet flag.
            if (config.DoorSettings.SideSettings.Items.Count != 0)
            {
                foreach (var doorDiag in config.DoorSettings.SideSettings.Items)
                {
                    // Same length threshold as for openings; it zeroes Count on the door item.
                    if (doorDiag.BarLength < 0.000328084)
                        doorDiag.Count = 0;

                    if (doorDiag.Count != 0)
                    {
                        _rebarBarType = RebarCreator.GetRebarBarType(_doc, doorDiag.RebarBarType);

                        // Cancel aborts the whole run; otherwise the remaining door items are
                        // skipped and the window group runs next.
                        if (_rebarBarType is null)
                        {
                            if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelDoorDiagonal", "Door Diagonal")) == TaskDialogResult.Cancel)
                                return null;
                            else
                                break;
                        }

                        List<List<Curve>> diagonalCurves = null;
                        List<List<Curve>> diagonalExteCurves = null;
                        List<List<Curve>> diagonalInteCurves = null;

                        using (SubTransaction subTransaction = new SubTransaction(_doc))
                        {
                            subTransaction.Start();

                            Element part = CurveShapeGenerator.GetPartByElement(_doc, wall, _layerInfo);

                            // Same face selection as for openings: Count 1 uses one face (Center
                            // maps to External), any other Count builds both faces.
                            if (doorDiag.Count == 1)
                            {
                                if (doorDiag.LayerSide == LayerSideName.Center ||
                                    doorDiag.LayerSide == LayerSideName.External)
                                {
                                    WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.External, commonSettings.RemoveInserts);
                                    DoorDiagonalRebarCurvesCreator rebarManager = new DoorDiagonalRebarCurvesCreator(access, doorDiag, _rebarBarType, commonSettings, OwnerProperty.DoorDiagonal);
                                    diagonalCurves = rebarManager.GetDiagonalCurves();
                                    _wallNormal = access.WallNormal;
                                    _southWestDirect = access.SouthWestDirection;
                                    layerCenterCurve = access.GetLayerCenterCurve();
                                }
                                else
                                {
                                    WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts);
                                    DoorDiagonalRebarCurvesCreator rebarManager = new DoorDiagonalRebarCurvesCreator(access, doorDiag, _rebarBarType, commonSettings, OwnerProperty.DoorDiagonal);
                                    diagonalCurves = rebarManager.GetDiagonalCurves();
                                    _wallNormal = access.WallNormal;
                                    _southWestDirect = access.SouthWestDirection;
                                    layerCenterCurve = access.GetLayerCenterCurve();
                                }
                            }
                            else
                            {
                                WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.External, commonSettings.RemoveInserts);
                                DoorDiagonalRebarCurvesCreator rebarManager = new DoorDiagonalRebarCurvesCreator(access, doorDiag, _rebarBarType, commonSettings, OwnerProperty.DoorDiagonal);
                                diagonalExteCurves = rebarManager.GetDiagonalCurves();
                                _wallNormal = access.WallNormal;
                                _southWestDirect = access.SouthWestDirection;
                                layerCenterCurve = access.GetLayerCenterCurve();

                                WallDataCollector access_2 = new WallDataCollector(part, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts);
                                // The door item's LayerSide is switched to Internal for the
                                // interior creator and keeps that value afterwards.
                                doorDiag.LayerSide = LayerSideName.Internal;
                                DoorDiagonalRebarCurvesCreator rebarManager_2 = new DoorDiagonalRebarCurvesCreator(access_2, doorDiag, _rebarBarType, commonSettings, OwnerProperty.DoorDiagonal);
                                diagonalInteCurves = rebarManager_2.GetDiagonalCurves();
                            }

                            subTransaction.RollBack();
                        }

                        GetDiagonalRebar(diagonalCurves, diagonalExteCurves, diagonalInteCurves, doorDiag.Count,
                            commonSettings.Partition, commonSettings.DoorSet, OwnerProperty.DoorDiagonal);
                    }
                }
            }

            // Window group: same steps, with the WindowDiagonal owner tag and the WindowSet flag.
            if (config.WindowSettings.SideSettings.Items.Count != 0)
            {
                foreach (var windowDiag in config.WindowSettings.SideSettings.Items)
                {
                    if (windowDiag.BarLength < 0.000328084)
                        windowDiag.Count = 0;

                    if (windowDiag.Count != 0)
                    {
                        _rebarBarType = RebarCreator.GetRebarBarType(_doc, windowDiag.RebarBarType);

                        // Cancel returns null; otherwise the remaining window items are skipped
                        // and the perimeter group runs next.
                        if (_rebarBarType is null)
                        {
                            if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelWindowDiagonal", "Window Diagonal")) == TaskDialogResult.Cancel)
                                return null;
                            else
                                break;
                        }

                        List<List<Curve>> diagonalCurves = null;
                        List<List<Curve>> diagonalExteCurves = null;
                        List<List<Curve>> diagonalInteCurves = null;

                        using (SubTransaction subTransaction = new SubTransaction(_doc))
                        {
                            subTransaction.Start();

                            Element part = CurveShapeGenerator.GetPartByElement(_doc, wall, _layerInfo);

                            if (windowDiag.Count == 1)
                            {
                                if (windowDiag.LayerSide == LayerSideName.Center ||
                                    windowDiag.LayerSide == LayerSideName.External)
                                {
                                    WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.External, commonSettings.RemoveInserts);
                                    DoorDiagonalRebarCurvesCreator rebarManager = new DoorDiagonalRebarCurvesCreator(access, windowDiag, _rebarBarType, commonSettings, OwnerProperty.WindowDiagonal);
                                    diagonalCurves = rebarManager.GetDiagonalCurves();
                                    _wallNormal = access.WallNormal;
                                    _southWestDirect = access.SouthWestDirection;
                                    layerCenterCurve = access.GetLayerCenterCurve();
                                }
                                else
                                {
                                    WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts);
                                    DoorDiagonalRebarCurvesCreator rebarManager = new DoorDiagonalRebarCurvesCreator(access, windowDiag, _rebarBarType, commonSettings, OwnerProperty.WindowDiagonal);
                                    diagonalCurves = rebarManager.GetDiagonalCurves();
                                    _wallNormal = access.WallNormal;
                                    _southWestDirect = access.SouthWestDirection;
                                    layerCenterCurve = access.GetLayerCenterCurve();
                                }
                            }
                            else
                            {
                                WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.External, commonSettings.RemoveInserts);
                                DoorDiagonalRebarCurvesCreator rebarManager = new DoorDiagonalRebarCurvesCreator(access, windowDiag, _rebarBarType, commonSettings, OwnerProperty.WindowDiagonal);
                                diagonalExteCurves = rebarManager.GetDiagonalCurves();
                                _wallNormal = access.WallNormal;
                                _southWestDirect = access.SouthWestDirection;
                                layerCenterCurve = access.GetLayerCenterCurve();

                                WallDataCollector access_2 = new WallDataCollector(part, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts);
                                windowDiag.LayerSide = LayerSideName.Internal;
                                DoorDiagonalRebarCurvesCreator rebarManager_2 = new DoorDiagonalRebarCurvesCreator(access_2, windowDiag, _rebarBarType, commonSettings, OwnerProperty.WindowDiagonal);
                                diagonalInteCurves = rebarManager_2.GetDiagonalCurves();
                            }

                            subTransaction.RollBack();
                        }

                        GetDiagonalRebar(diagonalCurves, diagonalExteCurves, diagonalInteCurves, windowDiag.Count,
                            commonSettings.Partition, commonSettings.WindowSet, OwnerProperty.WindowDiagonal);
                    }
                }
            }

            // Perimeter group: same steps, but the curves come from
            // PerimeterDiagonalRebarCurvesCreator, which takes no owner tag. The tag is applied
            // only when the bars are created.
            if (config.PerimeterSettings.SideSettings.Items.Count != 0)
            {
                foreach (var perimDiag in config.PerimeterSettings.SideSettings.Items)
                {
                    // Same length threshold as the other groups, applied to the perimeter item.
                    if (perimDiag.BarLength < 0.000328084)
                        perimDiag.Count = 0;

                    if (perimDiag.Count != 0)
                    {
                        _rebarBarType = RebarCreator.GetRebarBarType(_doc, perimDiag.RebarBarType);

                        if (_rebarBarType is null)
                        {
                            // Cancel returns null; otherwise the remaining perimeter items are
                            // skipped and the post-processing below still runs.
                            if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelPerimeterDiagonal", "Perimeter Diagonal")) == TaskDialogResult.Cancel)
                                return null;
                            else
                                break;
                        }

                        List<List<Curve>> diagonalCurves = null;
                        List<List<Curve>> diagonalExteCurves = null;
                        List<List<Curve>> diagonalInteCurves = null;

                        using (SubTransaction subTransaction = new SubTransaction(_doc))
                        {
                            subTransaction.Start();

                            Element part = CurveShapeGenerator.GetPartByElement(_doc, wall, _layerInfo);

                            if (perimDiag.Count == 1)
                            {
                                if (perimDiag.LayerSide == LayerSideName.Center ||
                                    perimDiag.LayerSide == LayerSideName.External)
                                {
                                    WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.External, commonSettings.RemoveInserts);
                                    // The constructor receives the item with its current
                                    // LayerSide, which is still the user's value on this
                                    // single-face path.
                                    PerimeterDiagonalRebarCurvesCreator rebarManager = new PerimeterDiagonalRebarCurvesCreator(access, perimDiag, _rebarBarType, commonSettings);
                                    diagonalCurves = rebarManager.GetDiagonalCurves();
                                    _wallNormal = access.WallNormal;
                                    _southWestDirect = access.SouthWestDirection;
                                    layerCenterCurve = access.GetLayerCenterCurve();
                                }
                                else
                                {
                                    WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts);
                                    PerimeterDiagonalRebarCurvesCreator rebarManager = new PerimeterDiagonalRebarCurvesCreator(access, perimDiag, _rebarBarType, commonSettings);
                                    diagonalCurves = rebarManager.GetDiagonalCurves();
                                    _wallNormal = access.WallNormal;
                                    _southWestDirect = access.SouthWestDirection;
                                    layerCenterCurve = access.GetLayerCenterCurve();
                                }
                            }
                            else
                            {
                                WallDataCollector access = new WallDataCollector(part, _layerInfo, LayerSideName.External, commonSettings.RemoveInserts);
                                PerimeterDiagonalRebarCurvesCreator rebarManager = new PerimeterDiagonalRebarCurvesCreator(access, perimDiag, _rebarBarType, commonSettings);
                                diagonalExteCurves = rebarManager.GetDiagonalCurves();
                                _wallNormal = access.WallNormal;
                                _southWestDirect = access.SouthWestDirection;
                                layerCenterCurve = access.GetLayerCenterCurve();

                                WallDataCollector access_2 = new WallDataCollector(part, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts);
                                perimDiag.LayerSide = LayerSideName.Internal;
                                // As in the other groups, the item's LayerSide is set to Internal
                                // before the interior creator is built, and the change persists.
                                PerimeterDiagonalRebarCurvesCreator rebarManager_2 = new PerimeterDiagonalRebarCurvesCreator(access_2, perimDiag, _rebarBarType, commonSettings);
                                diagonalInteCurves = rebarManager_2.GetDiagonalCurves();
                            }

                            subTransaction.RollBack();
                        }

                        GetDiagonalRebar(diagonalCurves, diagonalExteCurves, diagonalInteCurves, perimDiag.Count,
                            commonSettings.Partition, commonSettings.PerimDiagonalSet, OwnerProperty.PerimeterDiagonal);
                    }
                }
            }
            
            // Runs once over every batch from all four groups. It uses the direction, normal and
            // centre curve left by the last processed item, and the same numbering schema.
            RebarCreator.MoveDiagonalRebarByDiameterIfIntersects(_doc, _diagonalRebar, _southWestDirect, _wallNormal, layerCenterCurve, wall, _rebarNrSchema);
            // Constraint setup runs after the intersection shift, so it applies to the bars at
            // their final positions.
            RebarCreator.SetPrefferedConstraintToHostFacePlaneEdge(_diagonalRebar);

            // Both view options act on the active view of the UI document and cover every batch
            // collected in this run.
            if (commonSettings.IsSolidInView)
            {
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _diagonalRebar);
            }

            if (commonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _diagonalRebar);
            }

            // Returns the same list object held in the static field. It stays referenced by this
            // class until the next call replaces it.
            return _diagonalRebar;
        }

        /// <summary>
        /// Creates bars from the curves and lays each one out as a set of count bars, using the
        /// matching entry of arrayLengths as its array length. arrayLengths must have at least as
        /// many entries as bars created, because it is indexed in parallel with rebarCollection.
        /// </summary>
        private static List<Rebar> GetRebarGroup(List<List<Curve>> rebarCurves, List<double> arrayLengths, ISet<ElementId> rebarIds, int count, OwnerProperty owner)
        {
            // The existing-rebar check receives the array lengths as well as the curves, so a set
            // covers the same span it is checked against.
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurves, arrayLengths);
            RebarCreatorData rebarData = new RebarCreatorData(_wall, rebarCurves, _rebarStyle, _rebarBarType, _rebarStartHookType,
                _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient);

            // All bars use the style, bar type and hooks held in the static fields, and the normal
            // taken from the last processed item.
            var rebarCollection = RebarCreator.CreateRebar(_doc, rebarData, _wallNormal);

            // An owner entry is added only for a non-empty batch, matching the non-empty check on
            // _diagonalRebar in GetDiagonalRebar and keeping the two lists aligned.
            if (rebarCollection.Count != 0)
            {
                RebarOwners.Add(RebarCreator.SetRebarOwner(rebarCollection, owner));
            }

            // Each id goes into the caller's shared set so the whole batch can be put into one
            // numbering partition. Each bar is then turned into a set of count bars spread over
            // arrayLengths[i].
            for (int i = 0; i < rebarCollection.Count; i++)
            {
                rebarIds.Add(rebarCollection[i].Id);
                RebarCreator.SetLayoutNumberWithSpacing(rebarCollection[i], count, arrayLengths[i], false);
            }

            return rebarCollection;
        }

        /// <summary>
        /// Same as GetRebarGroup but without a layout step, so each curve list becomes a single
        /// bar.
        /// </summary>
        private static List<Rebar> GetRebar(List<List<Curve>> rebarCurves, ISet<ElementId> rebarIds, OwnerProperty owner)
        {
            // Only the curves are passed to the existing-rebar check here, because single bars
            // have no array length.
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurves);
            RebarCreatorData rebarData = new RebarCreatorData(_wall, rebarCurves, _rebarStyle, _rebarBarType, _rebarStartHookType,
                _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient);

            var rebarCollection = RebarCreator.CreateRebar(_doc, rebarData, _wallNormal);

            if (rebarCollection.Count != 0)
            {
                RebarOwners.Add(RebarCreator.SetRebarOwner(rebarCollection, owner));
            }

            // Ids are added to the shared set so that the caller assigns the partition once for
            // all batches of this item.
            foreach (var item in rebarCollection)
            {
                rebarIds.Add(item.Id);
            }

            return rebarCollection;
        }

        /// <summary>
        /// Turns one settings item's curves into bars. count selects which curve arguments are
        /// read: diagonalCurves when count is 1, otherwise the exterior and interior lists, which
        /// are combined into sets when useSet is true.
        /// </summary>
        private static void GetDiagonalRebar(List<List<Curve>> diagonalCurves, List<List<Curve>> diagonalExteCurves,
            List<List<Curve>> diagonalInteCurves, int count, string partitionName, bool useSet, OwnerProperty owner)
        {
            // The out argument of IsValidPartitionName overwrites this value, and nothing else in
            // the method reads it.
            string invalidPartitionName = Localization.GetString("labelInvalidName", Localization.GetString("labelInvalidName", "Invalid name"));
            // A new id set per item, so partition assignment covers only the bars created for this
            // item.
            ISet<ElementId> rebarIds = new HashSet<ElementId>();

            // Single-face case. One batch of single bars is made from diagonalCurves, and the
            // exterior and interior lists are null here.
            if (count == 1)
            {
                var rebarSingle = GetRebar(diagonalCurves, rebarIds, owner);

                // The partition is assigned only when a non-blank name passes the numbering
                // schema's validity check. Otherwise the bars are left out of any sequence.
                if (!string.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName, out invalidPartitionName))
                {
                    _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                }

                if (rebarSingle.Count != 0)
                {
                    // Empty batches are not added, so every inner list in the result holds at
                    // least one bar.
                    _diagonalRebar.Add(rebarSingle);
                }
            }
            else if (useSet)
            {
                // Set case: the exterior and interior curves are combined into three groups,
                // relative to the wall normal. These are exterior-plane curves with spacing values
                // that become bar sets, plus exterior-plane and result-plane curves that become
                // single bars.
                var curvesData = RebarCreator.GetCurvesGroupData(diagonalExteCurves, diagonalInteCurves, _wallNormal);
                // spacingForPlaneCurves is passed as arrayLengths, so each of its entries sets how
                // far the matching bar's set is spread.
                var rebarGroup = GetRebarGroup(curvesData.correctExtPlaneCurves, curvesData.spacingForPlaneCurves, rebarIds, count, owner);
                // Single bars from the exterior-plane and result-plane curves add their ids to the
                // same set as the grouped bars.
                var rebarExte = GetRebar(curvesData.extPlaneCurves, rebarIds, owner);
                var rebarInte = GetRebar(curvesData.resultPlaneCurves, rebarIds, owner);

                // One partition assignment covers all three batches of this item.
                if (!string.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName, out invalidPartitionName))
                {
                    _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                }

                // Up to three batches are added, in the order group, exterior, interior, which is
                // the same order their owner entries were added.
                if (rebarGroup.Count != 0)
                {
                    _diagonalRebar.Add(rebarGroup);
                }

                if (rebarExte.Count != 0)
                {
                    _diagonalRebar.Add(rebarExte);
                }

                if (rebarInte.Count != 0)
                {
                    _diagonalRebar.Add(rebarInte);
                }
            }
            else
            {
                // No-set case: each face gets its own batch of single bars, with exterior bars
                // created before interior bars.
                var rebarExte = GetRebar(diagonalExteCurves, rebarIds, owner);
                var rebarInte = GetRebar(diagonalInteCurves, rebarIds, owner);

                // The exterior and interior bars of this item share one partition assignment.
                if (!string.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName, out invalidPartitionName))
                {
                    _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                }

                // Batches are added in the order they were created, matching RebarOwners.
                if (rebarExte.Count != 0)
                {
                    _diagonalRebar.Add(rebarExte);
                }

                if (rebarInte.Count != 0)
                {
                    _diagonalRebar.Add(rebarInte);
                }
            }
        }
    }
}
