/*
 * Builds the rebar centre-line curves that run along chosen sides of wall openings in one wall
 * layer, and returns them as groups of Revit curves ready to become bars. GetDoorCurves drives the
 * work in a fixed order. GetExtendedDoorCurves takes opening curves from the WallDataCollector,
 * keeps the requested sides, offsets them by the edge cover, marks which ends may bend and
 * lengthens them. GetWallSolids then builds the layer solids, and GetCutCurves trims each curve to
 * a solid, applies end cover, adds bent legs through GetBentCutCurves and drops short bars. The
 * bar-plane distance is shared state: GetDoorOriginalCurvesBySide may mirror it, and the solids
 * are built afterwards on that value and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SybeMex.Utilities;
using SybeMex.Revit.UnitUtilities.Converters.Model;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement
{
    /// <summary>
    /// One instance serves one layer and one edge configuration. GetDoorCurves depends on state the
    /// class keeps: the plane distance, which can be mirrored, and the two solids, which are built
    /// on the first call and then reused.
    /// </summary>
    public class DoorEdgeRebarCurvesCreator
    {
        /// <summary>
        /// Both flags are true only for the DoorEdge owner. Each is passed to the collector
        /// together with its negation, so exactly one of the collector's two curve kinds is
        /// requested.
        /// </summary>
        private readonly bool _createPerimeterDoor;
        private readonly bool _createOpeningDoor;

        /// <summary>
        /// These bounds are passed to CurveShapeGenerator.FilterDoorOrWindowCurvesByWidth to keep
        /// only openings in that width range.
        /// </summary>
        private readonly double _minSearchDist, _maxSearchDist;

        private readonly RebarBarType _rebarBarType;
        private readonly int _count;
        private readonly double _ancLength;
        private readonly double _edgeCover;
        private readonly double _endCover;
        private readonly double _exteriorCover;
        private readonly double _interiorCover;
        /// <summary>
        /// Offset of the bar plane within the layer. It is set in the constructor and may be
        /// replaced with its mirror across the layer width in GetDoorOriginalCurvesBySide;
        /// GetWallSolids and the final offset read the current value.
        /// </summary>
        private double _planeDist;

        private readonly double _minBarLength;
        /// <summary>
        /// Clearance the cover solid keeps from the wall perimeter and openings. GetCutCurves uses
        /// it as interMin or wallMin, depending on which solid the curves were cut with.
        /// </summary>
        private double _minCover;
        private readonly bool _bendBarsAtEdge;

        private readonly LayerSideName _layerPosition;
        private readonly LayerSideName _itemPosition;
        private readonly PositionName _wallEdge;
        private readonly ExtensionName _extension;
        private readonly LayerSideName _coverSide;

        private readonly WallDataCollector _elementData;
        private readonly XYZ _wallNormal;
        private readonly XYZ _faceNormal;
        private readonly XYZ _horWallDirection, _verWallDirection;
        private readonly double _layerWidth;
        private readonly double _wallLength, _wallHeight;

        /// <summary>
        /// Both solids are built once, on the first GetDoorCurves call, and kept.
        /// </summary>
        private Solid _wallSolid, _wallSolidByCover;

        private readonly double _barDiam;
        private readonly OwnerProperty _owner;
        /// <summary>
        /// Plane distance as first computed, kept for the final offset after _planeDist may have
        /// been mirrored.
        /// </summary>
        private readonly double _originPlaneDist;

        public DoorEdgeRebarCurvesCreator(WallDataCollector elementData, ExtendEdgeItemInConfig config,
            RebarBarType rebarBarType, CommonSettings commonSettings, OwnerProperty owner)
        {
            _owner = owner;

            _createPerimeterDoor = _owner == OwnerProperty.DoorEdge;
            _createOpeningDoor = _owner == OwnerProperty.DoorEdge;

            _count = config.Count;
            _minSearchDist = config.MinSearchDist;
            _maxSearchDist = config.MaxSearchDist;
            _rebarBarType = rebarBarType;

            _wallEdge = config.WallEdge;
            _extension = config.Extension;
            _itemPosition = config.LayerSide;
            _coverSide = config.CoverSide;
            // With no bar type the diameter and the standard bend diameter count as zero.
            _barDiam = _rebarBarType?.BarModelDiameter ?? 0;
            _ancLength = config.AnchorageLength;
            // Adding half the diameter makes the edge-cover offset land on the bar axis, not the
            // bar face. For example, a cover of 0.1 with a bar diameter of 0.04 gives 0.12.
            _edgeCover = config.EdgeCover + _barDiam / 2;

            // Dividing millimetres by MillimetresPerFoot converts them to model units. An edge
            // cover below 0.1 mm, such as a zero cover with no bar type, is raised to 0.11 mm, so
            // the offset along the cross vector is never zero or negative.
            if (_edgeCover < 0.1 / ModelUnitsConverter.MillimetresPerFoot)
                _edgeCover = 0.11 / ModelUnitsConverter.MillimetresPerFoot;

            // Face covers also include half the diameter, so plane distances built from them
            // locate the bar axis. The end cover stays a plain clear distance and is applied
            // lengthwise in GetCutCurves.
            _exteriorCover = config.ExteriorCover + _barDiam / 2;
            _interiorCover = config.InteriorCover + _barDiam / 2;
            _endCover = config.EndCover;

            // Bars whose straight or bent total length falls below this value are dropped in
            // GetCutCurves.
            _minBarLength = commonSettings.MinimalRebarLength;
            _minCover = commonSettings.MinCover;
            _bendBarsAtEdge = config.BendBarsAtEdge;

            _elementData = elementData;
            _wallNormal = _elementData.WallNormal;
            _faceNormal = _elementData.FaceNormal;
            _horWallDirection = _elementData.HorizontalDirection;
            _verWallDirection = _elementData.VerticalDirection;
            _wallLength = _elementData.GetLayerLength();
            _wallHeight = _elementData.GetLayerMaxHeight();
            _layerWidth = _elementData.GetLayerWidth();
            _layerPosition = _elementData.LayerSideName;

            // A single-bar configuration places the plane by the item's own side, while multi-bar
            // configurations follow the layer's side. For example, with Count 1, a Center item and
            // a layer width of 0.8, the plane distance is 0.4.
            if (config.Count == 1)
            {
                if (_itemPosition == LayerSideName.Center)
                    _planeDist = _layerWidth / 2.0;
                else if (_itemPosition == LayerSideName.Internal)
                    _planeDist = _interiorCover;
                else
                    _planeDist = _exteriorCover;
            }
            else
            {
                if (_layerPosition == LayerSideName.Internal)
                    _planeDist = _interiorCover;
                else
                    _planeDist = _exteriorCover;
            }

            // This value is captured before any mirroring done in GetDoorOriginalCurvesBySide.
            _originPlaneDist = _planeDist;
        }

        /// <summary>
        /// Mirrors _planeDist when the cover side differs from the placement side, collects opening
        /// curves on that plane, filters them by width and keeps only the sides named by the
        /// configured edge. Groups left empty are not returned. Because the method writes
        /// _planeDist, GetWallSolids must run after it.
        /// </summary>
        private List<List<RebarCurve>> GetDoorOriginalCurvesBySide()
        {
            if (_count == 1)
            {
                // A Default cover side, or one equal to the item side, leaves the plane where the
                // constructor put it.
                if (_itemPosition != _coverSide && _coverSide != LayerSideName.Default)
                {
                    if (_coverSide == LayerSideName.Center)
                    {
                        // A Center cover side always puts the plane at mid-layer, whatever the
                        // item side is.
                        _planeDist = _layerWidth / 2.0;
                    }
                    else if (_itemPosition == LayerSideName.Center)
                    {
                        //Если coverSide == LayerSideName.External, то [_planeDist = _exteriorCover]
                        //Иначе [_planeDist = _layerWidth - _interiorCover]
                        _planeDist = _coverSide == LayerSideName.External
                            ? _exteriorCover : _layerWidth - _interiorCover;
                    }
                    else
                        _planeDist = _layerWidth - _planeDist;
                }
            }
            else
            {
                // In multi-bar mode the plane is mirrored against the layer's side instead. For
                // example, with a layer width of 0.8 and a plane distance of 0.1, a differing
                // cover side gives 0.7.
                if (_layerPosition != _coverSide && _coverSide != LayerSideName.Default)
                {
                    if (_coverSide == LayerSideName.Center)
                        _planeDist = _layerWidth / 2.0;
                    else
                        _planeDist = _layerWidth - _planeDist;
                }
            }

            List<List<RebarCurve>> doorRebCurves = new List<List<RebarCurve>>();

            // The OpeningEdge owner takes opening curves without the door-or-window selection and
            // converts each opening into its own group of RebarCurves.
            if (_owner == OwnerProperty.OpeningEdge)
            {
                _elementData.GetOpeningsCurvesNoDoorsNoWindows(_planeDist)
                    .ForEach(x => doorRebCurves.Add(_elementData.GetRebarCurves(x, false)));
            }
            else
            {
                // The two calls collect perimeter and inner opening curves on the same plane. Each
                // group in the list holds the side curves of one opening.
                doorRebCurves.AddRange(_elementData.GetPerimeterDoorOrWindowCurves(_planeDist, 0, _createPerimeterDoor,
                    !_createPerimeterDoor));
                doorRebCurves.AddRange(_elementData.GetOpeningsDoorOrWindowCurves(_planeDist, _createOpeningDoor,
                    !_createOpeningDoor));
            }

            // The call works on doorRebCurves itself; its result is not assigned.
            CurveShapeGenerator.FilterDoorOrWindowCurvesByWidth(doorRebCurves, _minSearchDist, _maxSearchDist);

            List<List<RebarCurve>> resultCurves = new List<List<RebarCurve>>();

            // Each group belongs to one opening. Only curves whose Side matches the requested edge
            // survive.
            foreach (var curves in doorRebCurves)
            {
                List<RebarCurve> windowSidesCurves;

                // TopAndBottom and LeftAndRight each stand for two sides. Any other edge value
                // must match a curve's Side exactly.
                if (_wallEdge == PositionName.TopAndBottom)
                {
                    windowSidesCurves = curves.FindAll(x => x.Side == PositionName.Bottom || x.Side == PositionName.Top);
                }
                else if (_wallEdge == PositionName.LeftAndRight)
                {
                    windowSidesCurves = curves.FindAll(x => x.Side == PositionName.Left || x.Side == PositionName.Right);
                }
                else
                {
                    windowSidesCurves = curves.FindAll(x => x.Side == _wallEdge);
                }

                // Openings with no curve on the requested edge contribute no group, so every
                // returned group is non-empty.
                if (windowSidesCurves.Any())
                    resultCurves.Add(windowSidesCurves);
            }

            return resultCurves;
        }

        /// <summary>
        /// Every step mutates the same RebarCurve objects in the same lists. The edge-cover offset
        /// and the bend flags are applied before lengthening, and the flags tell GetBentCutCurves
        /// later which ends may bend.
        /// </summary>
        private List<List<RebarCurve>> GetExtendedDoorCurves()
        {
            List<List<RebarCurve>> originalCurves = GetDoorOriginalCurvesBySide();
            originalCurves = GetOffsetRebarCurvesByEdgeCover(originalCurves);

            SetRebarCurveBendParameter(originalCurves);

            List<List<RebarCurve>> extendedCurves = new List<List<RebarCurve>>();

            // An extension value not listed here leaves extendedCurves as a new empty list, so
            // GetDoorCurves returns no curves.
            switch (_extension)
            {
                // Both ends grow by the anchorage length, matching both bend flags being set.
                case ExtensionName.Extension:
                    extendedCurves = GetExtendedRebarCurves(originalCurves, _ancLength, _ancLength);
                    break;

                // On Left curves the start gets the anchorage length and the end the full wall
                // height; Right curves get the reverse. Curves on other sides stay unchanged. The
                // later cut against the wall solid trims whatever ends up outside it.
                case ExtensionName.ToBottom:
                    foreach (var curves in originalCurves)
                    {
                        for (int i = 0; i < curves.Count; i++)
                        {
                            if (curves[i].Side == PositionName.Left)
                                curves[i] = GetExtendedRebarCurve(curves[i], _ancLength, _wallHeight);
                            else if (curves[i].Side == PositionName.Right)
                                curves[i] = GetExtendedRebarCurve(curves[i], _wallHeight, _ancLength);
                        }
                    }

                    extendedCurves = originalCurves;
                    break;

                // This is the mirror of ToBottom: the wall-height extension moves to the opposite
                // end of each vertical curve.
                case ExtensionName.ToTop:
                    foreach (var curves in originalCurves)
                    {
                        for (int i = 0; i < curves.Count; i++)
                        {
                            if (curves[i].Side == PositionName.Left)
                                curves[i] = GetExtendedRebarCurve(curves[i], _wallHeight, _ancLength);
                            else if (curves[i].Side == PositionName.Right)
                                curves[i] = GetExtendedRebarCurve(curves[i], _ancLength, _wallHeight);
                        }
                    }

                    extendedCurves = originalCurves;
                    break;

                // Horizontal sides are lengthened by the wall length at one end and the anchorage
                // length at the other, so the long end runs toward the chosen side.
                case ExtensionName.ToLeft:
                    foreach (var curves in originalCurves)
                    {
                        for (int i = 0; i < curves.Count; i++)
                        {
                            if (curves[i].Side == PositionName.Bottom)
                                curves[i] = GetExtendedRebarCurve(curves[i], _wallLength, _ancLength);
                            else if (curves[i].Side == PositionName.Top)
                                curves[i] = GetExtendedRebarCurve(curves[i], _ancLength, _wallLength);
                        }
                    }

                    extendedCurves = originalCurves;
                    break;

                case ExtensionName.ToRight:
                    foreach (var curves in originalCurves)
                    {
                        for (int i = 0; i < curves.Count; i++)
                        {
                            if (curves[i].Side == PositionName.Bottom)
                                curves[i] = GetExtendedRebarCurve(curves[i], _ancLength, _wallLength);
                            else if (curves[i].Side == PositionName.Top)
                                curves[i] = GetExtendedRebarCurve(curves[i], _wallLength, _ancLength);
                        }
                    }

                    extendedCurves = originalCurves;
                    break;

                // Both ends get the wall height, so only the cut against the solid decides where
                // the bar stops. No bends are flagged in this mode.
                case ExtensionName.TopToBottom:
                    extendedCurves = GetExtendedRebarCurves(originalCurves, _wallHeight, _wallHeight);
                    break;

                // This is the horizontal counterpart of TopToBottom and uses the wall length.
                case ExtensionName.LeftToRight:
                    extendedCurves = GetExtendedRebarCurves(originalCurves, _wallLength, _wallLength);
                    break;
            }

            return extendedCurves;
        }

        /// <summary>
        /// Curves are produced first and the solids second. Both solids therefore use the possibly
        /// mirrored _planeDist. The final offset receives both the original and the current plane
        /// distance.
        /// </summary>
        public List<List<Curve>> GetDoorCurves()
        {
            List<List<RebarCurve>> extendedCurves = GetExtendedDoorCurves();
            GetWallSolids();

            List<List<Curve>> curves;

            // The cover solid is preferred. The bare wall solid is used only when the cover solid
            // could not be built, and GetCutCurves repeats the same null test to pick its trims.
            if (_wallSolidByCover != null)
                curves = GetCutCurves(extendedCurves, _wallSolidByCover);
            else
                curves = GetCutCurves(extendedCurves, _wallSolid);

            // The count, the sides and both plane distances decide how the cut curves are moved
            // across the layer thickness.
            curves = CurveShapeGenerator.GetOffsetCurvesByCoverSideInWall(curves, _count, _coverSide, _itemPosition,
                _layerPosition, _wallNormal, _layerWidth, _exteriorCover, _interiorCover, _originPlaneDist,
                _planeDist);

            return curves;
        }

        /// <summary>
        /// Each solid is built only if its field is still null, so later calls reuse the first
        /// result.
        /// </summary>
        private void GetWallSolids()
        {
            if (_wallSolid == null)
            {
                List<Curve> perimeter =
                    _elementData.GetPerimeterProfileOnPlane(_planeDist, false).ToList();
                List<List<Curve>> openingsList =
                    _elementData.GetOpeningsCurvesOnPlane(_planeDist);

                // The profile loops taken on the plane are shifted by _planeDist along the face
                // normal and then inflated through the layer width opposite to that normal, which
                // gives a slab one layer thick.
                perimeter = CurveShapeGenerator.GetCurvesOffsetByDirection(perimeter, _planeDist, _faceNormal);
                openingsList = CurveShapeGenerator.GetCurvesOffsetByDirection(openingsList, _planeDist, _faceNormal);

                // The outer perimeter is appended after the opening loops, so it is the last loop
                // in the list given to GetInflatedSolid.
                openingsList.Add(perimeter);
                _wallSolid = SolidUtilities.GetInflatedSolid(openingsList, _faceNormal.Negate(), _layerWidth, true);
            }

            if (_wallSolidByCover == null)
            {
                // For this solid the perimeter is shrunk inward and the openings are offset by
                // _minCover. Bars cut against it therefore already keep that clearance from every
                // edge.
                List<Curve> perimeter =
                    _elementData.GetOffsetInsideWallPerimeterOnPlane(_minCover, _planeDist, false).ToList();
                List<List<Curve>> openingsList = _elementData.GetOffsetOpeningsCurvesOnPlane(_minCover, _planeDist);

                perimeter = CurveShapeGenerator.GetCurvesOffsetByDirection(perimeter, _planeDist, _faceNormal);
                openingsList = CurveShapeGenerator.GetCurvesOffsetByDirection(openingsList, _planeDist, _faceNormal);

                openingsList.Add(perimeter);
                _wallSolidByCover = SolidUtilities.GetInflatedSolid(openingsList, _faceNormal.Negate(), _layerWidth,
                    true);
            }
        }

        /// <summary>
        /// Moves each curve sideways along its own CrossVector by the edge cover. The lists are
        /// changed in place and the same list is returned.
        /// </summary>
        private List<List<RebarCurve>> GetOffsetRebarCurvesByEdgeCover(List<List<RebarCurve>> curvesList)
        {
            foreach (var curves in curvesList)
            {
                if (curves.Count > 0)
                {
                    for (int i = 0; i < curves.Count; i++)
                    {
                        curves[i].Curve =
                            CurveShapeGenerator.OffsetCurveByDirection(curves[i].Curve, curves[i].CrossVector,
                                _edgeCover);
                    }
                }
            }

            return curvesList;
        }

        /// <summary>
        /// Trims each rebar curve to the solid, applies the end cover and keeps bars whose length
        /// reaches _minBarLength. When bending is on, a kept bar may become a group of one to three
        /// curves. The result has one group per kept bar or bar piece.
        /// </summary>
        private List<List<Curve>> GetCutCurves(List<List<RebarCurve>> originalCurves, Solid cutSolid)
        {
            // interMin is the clearance the cut solid already gives, and wallMin is the clearance
            // still to trim by hand. Exactly one of them equals _minCover. With the cover solid,
            // end cover is reduced by _minCover; with the bare solid, inner gap ends are trimmed
            // by _minCover.
            double interMin = _wallSolidByCover != null ? _minCover : 0;
            double wallMin = _wallSolidByCover != null ? 0 : _minCover;

            List<List<Curve>> result = new List<List<Curve>>();

            foreach (var rebCurves in originalCurves)
            {
                foreach (var rebCurve in rebCurves)
                {
                    // The solid can split one curve into several pieces, for example where it
                    // crosses another opening.
                    List<Curve> cutCurves = CurveShapeGenerator.GetCutCurvesBySolid(rebCurve.Curve, cutSolid);

                    // An empty cut, meaning the curve lies wholly outside the solid, adds nothing.
                    if (cutCurves.Count == 1)
                    {
                        // An end equal to the original end was not touched by the cut, so it lies
                        // inside the solid, away from its boundary.
                        bool isStartPointEqual = PointUtils.IsTwoPointsEqual(rebCurve.Curve.GetEndPoint(0),
                            cutCurves[0].GetEndPoint(0));

                        bool isEndPointEqual = PointUtils.IsTwoPointsEqual(rebCurve.Curve.GetEndPoint(1),
                            cutCurves[0].GetEndPoint(1));

                        // The piece must have room for the extra end trim at both ends. For
                        // example, with an end cover of 0.1 and interMin 0.05, the piece must be
                        // at least 0.1 long; if interMin already covers the end cover, any length
                        // passes.
                        if (interMin - _endCover >= 0 || cutCurves[0].Length >= Math.Abs(2 * (interMin - _endCover)))
                        {
                            // Extra trim d = _endCover - interMin. An end the cut produced sits on
                            // the solid boundary and is shortened by d directly; the final else
                            // handles both ends cut that way.
                            if (_endCover - interMin > 0)
                            {
                                // Both ends are inside, so each is stretched by d, re-cut, and
                                // pulled back by the part that leaves the solid. For example, with
                                // d 0.05 and an end 0.02 from the boundary, the stretch pokes out
                                // 0.03, and pulling back 0.03 leaves the end 0.05 inside.
                                if (isStartPointEqual && isEndPointEqual)
                                {
                                    Curve newCurve =
                                        CurveUtils.LenthenCurve(cutCurves[0], _endCover - interMin, _endCover - interMin);

                                    var newCutCurves = CurveShapeGenerator.GetCutCurvesBySolid(newCurve, cutSolid);
                                    double newStartExtension =
                                        Math.Abs(newCurve.GetEndPoint(0).DistanceTo(newCutCurves[0].GetEndPoint(0)));

                                    double newEndExtension =
                                        Math.Abs(newCurve.GetEndPoint(1).DistanceTo(newCutCurves[0].GetEndPoint(1)));

                                    if (!DoubleUtilities.IsZero(newStartExtension) &&
                                        !DoubleUtilities.IsZero(newEndExtension))
                                        cutCurves[0] =
                                            CurveUtils.LenthenCurve(cutCurves[0], -newStartExtension, -newEndExtension);
                                    else if (newStartExtension != 0)
                                        cutCurves[0] =
                                            CurveUtils.LenthenCurve(cutCurves[0], -newStartExtension, 0);
                                    else if (newEndExtension != 0)
                                        cutCurves[0] =
                                            CurveUtils.LenthenCurve(cutCurves[0], 0, -newEndExtension);
                                }
                                else if (isStartPointEqual && !isEndPointEqual)
                                {
                                    // Only the inner start gets the stretch-and-recut test; the
                                    // cut end is shortened by d directly.
                                    Curve newCurve =
                                        CurveUtils.LenthenCurve(cutCurves[0], _endCover - interMin, 0);

                                    var newCutCurves = CurveShapeGenerator.GetCutCurvesBySolid(newCurve, cutSolid);
                                    double newStartExtension =
                                        Math.Abs(newCurve.GetEndPoint(0).DistanceTo(newCutCurves[0].GetEndPoint(0)));

                                    if (!DoubleUtilities.IsZero(newStartExtension))
                                        cutCurves[0] = CurveUtils.LenthenCurve(cutCurves[0],
                                            -newStartExtension, interMin - _endCover);
                                    else
                                        cutCurves[0] =
                                            CurveUtils.LenthenCurve(cutCurves[0], 0, interMin - _endCover);
                                }
                                else if (!isStartPointEqual && isEndPointEqual)
                                {
                                    // This mirrors the previous case: the inner end is tested, and
                                    // the cut start is shortened by d.
                                    Curve newCurve = CurveUtils.LenthenCurve(cutCurves[0],
                                        0, _endCover - interMin);

                                    var newCutCurves = CurveShapeGenerator.GetCutCurvesBySolid(newCurve, cutSolid);
                                    double newEndExtension =
                                        Math.Abs(newCurve.GetEndPoint(1).DistanceTo(newCutCurves[0].GetEndPoint(1)));

                                    if (!DoubleUtilities.IsZero(newEndExtension))
                                        cutCurves[0] = CurveUtils.LenthenCurve(cutCurves[0],
                                            interMin - _endCover, -newEndExtension);
                                    else
                                        cutCurves[0] =
                                            CurveUtils.LenthenCurve(cutCurves[0], interMin - _endCover, 0);
                                }
                                else
                                    cutCurves[0] = CurveUtils.LenthenCurve(cutCurves[0],
                                        interMin - _endCover, interMin - _endCover);
                            }

                            // Both ends may receive legs here, but GetBentCutCurves also checks
                            // each end's bend flag. The minimum-length test uses the summed length
                            // of the legs and the straight part.
                            if (_bendBarsAtEdge)
                            {
                                cutCurves = GetBentCutCurves(cutSolid, rebCurve, cutCurves[0], true, true);

                                double bentBarLength = 0;
                                cutCurves.ForEach(x => bentBarLength += x.Length);

                                if (bentBarLength >= _minBarLength)
                                {
                                    result.Add(cutCurves);
                                }
                            }
                            else if (cutCurves[0].Length >= _minBarLength)
                                result.Add(cutCurves);
                        }
                        else
                        {
                            // Too short for the end trim, so the bar is discarded and nothing is
                            // added.
                            cutCurves.Clear();
                        }
                    }
                    else if (cutCurves.Count > 1)
                    {
                        // The loop runs backward so RemoveAt never shifts a piece not yet visited.
                        // Only the first piece's start and the last piece's end can be original
                        // bar ends; every other piece end lies on the boundary of an opening.
                        int lastIndex = cutCurves.Count - 1;
                        for (int i = cutCurves.Count - 1; i >= 0; i--)
                        {
                            if (i == 0)
                            {
                                // The first piece can bend only at its start, and its end, which
                                // faces the gap, is shortened by wallMin.
                                bool isStartPointEqual = PointUtils.IsTwoPointsEqual(rebCurve.Curve.GetEndPoint(0),
                                    cutCurves[i].GetEndPoint(0));

                                if (interMin - _endCover >= 0 || cutCurves[i].Length >=
                                    Math.Abs(2 * (interMin - _endCover)))
                                {
                                    if (_endCover - interMin > 0)
                                    {
                                        if (isStartPointEqual)
                                        {
                                            Curve newCurve =
                                                CurveUtils.LenthenCurve(cutCurves[i], _endCover - interMin, 0);

                                            var newCutCurves = CurveShapeGenerator.GetCutCurvesBySolid(newCurve, cutSolid);
                                            double newStartExtension =
                                                Math.Abs(newCurve.GetEndPoint(0).DistanceTo(newCutCurves[0].GetEndPoint(0)));

                                            // If the stretched start stays inside the solid, the
                                            // piece is left unchanged.
                                            if (newStartExtension != 0)
                                                cutCurves[i] = CurveUtils.LenthenCurve(cutCurves[i],
                                                    -newStartExtension, -wallMin);
                                        }
                                        else
                                            cutCurves[i] = CurveUtils.LenthenCurve(cutCurves[i],
                                                interMin - _endCover, -wallMin);
                                    }

                                    if (_bendBarsAtEdge)
                                    {
                                        // Replacing cutCurves here does not disturb the loop,
                                        // because i == 0 is its last pass.
                                        cutCurves = GetBentCutCurves(cutSolid, rebCurve, cutCurves[i], true, false);

                                        double bentBarLength = 0;
                                        cutCurves.ForEach(x => bentBarLength += x.Length);

                                        if (bentBarLength >= _minBarLength)
                                        {
                                            result.Add(cutCurves);
                                        }
                                    }
                                    else if (cutCurves[i].Length >= _minBarLength)
                                        result.Add(new List<Curve> { cutCurves[i] });
                                }
                                else
                                    cutCurves.RemoveAt(i);
                            }
                            else if (i == lastIndex)
                            {
                                // The last piece is the mirror of the first: it is tested at its
                                // end, trimmed by wallMin at its start, and may bend only at its
                                // end.
                                bool isEndPointEqual = PointUtils.IsTwoPointsEqual(rebCurve.Curve.GetEndPoint(1),
                                    cutCurves[i].GetEndPoint(1));

                                if (interMin - _endCover >= 0 || cutCurves[i].Length >=
                                    Math.Abs(2 * (interMin - _endCover)))
                                {
                                    if (_endCover - interMin > 0)
                                    {
                                        if (isEndPointEqual)
                                        {
                                            Curve newCurve =
                                                CurveUtils.LenthenCurve(cutCurves[i], 0, _endCover - interMin);

                                            var newCutCurves = CurveShapeGenerator.GetCutCurvesBySolid(newCurve, cutSolid);
                                            double newEndExtension =
                                                Math.Abs(newCurve.GetEndPoint(1).DistanceTo(newCutCurves[0].GetEndPoint(1)));

                                            if (!DoubleUtilities.IsZero(newEndExtension))
                                                cutCurves[i] = CurveUtils.LenthenCurve(cutCurves[i],
                                                    -wallMin, -newEndExtension);
                                        }
                                        else
                                            cutCurves[i] = CurveUtils.LenthenCurve(cutCurves[i],
                                                -wallMin, interMin - _endCover);
                                    }

                                    if (_bendBarsAtEdge)
                                    {
                                        // The bent group goes to a separate list so cutCurves
                                        // keeps its indices for the remaining passes.
                                        List<Curve> bentCurves = GetBentCutCurves(cutSolid, rebCurve, cutCurves[i], false, true);

                                        double bentBarLength = 0;
                                        bentCurves.ForEach(x => bentBarLength += x.Length);

                                        if (bentBarLength >= _minBarLength)
                                        {
                                            result.Add(bentCurves);
                                        }
                                    }
                                    else if (cutCurves[i].Length >= _minBarLength)
                                        result.Add(new List<Curve> { cutCurves[i] });
                                }
                                else
                                    cutCurves.RemoveAt(i);
                            }
                            else
                            {
                                // Middle pieces are trimmed by wallMin at both ends and kept if
                                // they are still at least _minBarLength. A piece shorter than
                                // 2·wallMin is removed.
                                if (wallMin != 0)
                                {
                                    if (cutCurves[i].Length >= Math.Abs(2 * wallMin))
                                    {
                                        cutCurves[i] =
                                            CurveUtils.LenthenCurve(cutCurves[i], -wallMin, -wallMin);

                                        if (cutCurves[i].Length >= _minBarLength)
                                            result.Add(new List<Curve> { cutCurves[i] });
                                    }
                                    else
                                    {
                                        cutCurves.RemoveAt(i);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lengthens every curve in every group by the same amounts, in place, and returns the same
        /// list.
        /// </summary>
        private List<List<RebarCurve>> GetExtendedRebarCurves(List<List<RebarCurve>> curvesList,
            double startExtension, double endExtension)
        {
            foreach (var curves in curvesList)
            {
                for (int i = 0; i < curves.Count(); i++)
                {
                    curves[i] = GetExtendedRebarCurve(curves[i], startExtension, endExtension);
                }
            }

            return curvesList;
        }

        /// <summary>
        /// The RebarCurve object itself is modified; the returned reference is the one passed in.
        /// </summary>
        private RebarCurve GetExtendedRebarCurve(RebarCurve rebCurve, double startExtension,
            double endExtension)
        {
            rebCurve.Curve =
                CurveUtils.LenthenCurve(rebCurve.Curve, startExtension, endExtension);
            return rebCurve;
        }

        /// <summary>
        /// Adds legs at the permitted trimmed ends of a straight bar. The result is ordered start
        /// leg, bar, end leg, so consecutive curves share endpoints. A leg is added only if the cut
        /// removed some length at that end and the bend flag allows it.
        /// </summary>
        private List<Curve> GetBentCutCurves(Solid solid, RebarCurve originCurve, Curve cutCurve,
            bool bendAtStart, bool bendAtEnd)
        {
            List<Curve> result = new List<Curve>();
            // This value is chosen by the same null test as in GetCutCurves, so it matches the
            // solid passed in.
            double interMin = _wallSolidByCover != null ? _minCover : 0;

            XYZ dirForCut;
            // Legs point away from the opening for the curve's side: down for Bottom, up for Top,
            // and along or against the horizontal direction for Right and the other sides.
            if (originCurve.Side == PositionName.Bottom)
                dirForCut = _verWallDirection.Negate();
            else if (originCurve.Side == PositionName.Top)
                dirForCut = _verWallDirection;
            else if (originCurve.Side == PositionName.Right)
                dirForCut = _horWallDirection;
            else
                dirForCut = _horWallDirection.Negate();

            XYZ dirInside = dirForCut.Negate();

            // The leg length is the length the cut removed at that end. It is 0 when bending is
            // not allowed there, and then no leg is made.
            double startDistance = bendAtStart && originCurve.BendAtStart
                ? PointUtils.GetDistance(originCurve.Curve.GetEndPoint(0), cutCurve.GetEndPoint(0)) : 0;

            double endDistance = bendAtEnd && originCurve.BendAtEnd
                ? PointUtils.GetDistance(originCurve.Curve.GetEndPoint(1), cutCurve.GetEndPoint(1)) : 0;

            Curve bendAtStartCurve = null;
            Curve bendAtEndCurve = null;

            if (!DoubleUtilities.IsZero(startDistance))
            {
                // The leg is capped at the anchorage length and loses half a bar diameter, and the
                // bar gives up the same half diameter at that end. For example, with 0.3 trimmed,
                // an anchorage of 0.25 and a diameter of 0.02, the leg becomes 0.24 and the bar
                // start moves back 0.01.
                if (startDistance > _ancLength)
                    startDistance = _ancLength;

                startDistance -= _barDiam / 2;
                cutCurve = CurveUtils.LenthenCurve(cutCurve, -_barDiam / 2, 0);

                // The start leg is reversed so it ends at the bar's new start point, which keeps
                // the chain continuous.
                bendAtStartCurve = CurveUtils.GetCurveFromPointByDirection(
                    cutCurve.GetEndPoint(0), startDistance, dirForCut).CreateReversed();
            }

            if (!DoubleUtilities.IsZero(endDistance))
            {
                if (endDistance > _ancLength)
                    endDistance = _ancLength;

                endDistance -= _barDiam / 2;
                cutCurve = CurveUtils.LenthenCurve(cutCurve, 0, -_barDiam / 2);

                bendAtEndCurve = CurveUtils.GetCurveFromPointByDirection(
                    cutCurve.GetEndPoint(1), endDistance, dirForCut);
            }

            if (bendAtStartCurve != null)
            {
                // The last cut piece is the one touching the bar, because the reversed leg ends
                // there.
                Curve startCutCurve = CurveShapeGenerator.GetCutCurvesBySolid(bendAtStartCurve, solid).Last();

                // If the leg was clipped, the opposite direction is tried, and the longer
                // surviving piece is kept.
                if (!DoubleUtilities.IsDoublesEqual(startCutCurve.Length, startDistance))
                {
                    Curve inverseStartDirCurve = CurveUtils
                        .GetCurveFromPointByDirection(
                        cutCurve.GetEndPoint(0), startDistance, dirInside).CreateReversed();

                    Curve insideStartCutCurve = 
                        CurveShapeGenerator.GetCutCurvesBySolid(inverseStartDirCurve, solid).Last();

                    if (insideStartCutCurve.Length > startCutCurve.Length)
                    {
                        startCutCurve = insideStartCutCurve;
                        bendAtStartCurve = inverseStartDirCurve;
                    }
                }

                // The free end of the leg equals the uncut end only when it stays inside the
                // solid. That decides between the stretch-and-recut trim and a plain end-cover
                // trim, as in GetCutCurves.
                bool isStartPointEqual = PointUtils.IsTwoPointsEqual(
                    startCutCurve.GetEndPoint(0), bendAtStartCurve.GetEndPoint(0));

                if (_endCover - interMin > 0)
                {
                    if (isStartPointEqual)
                    {
                        Curve newCurve =
                            CurveUtils.LenthenCurve(startCutCurve, _endCover - interMin, 0);

                        var newCutCurves =
                            CurveShapeGenerator.GetCutCurvesBySolid(newCurve, solid);

                        double newStartExtension =
                            Math.Abs(newCurve.GetEndPoint(0).DistanceTo(newCutCurves.Last().GetEndPoint(0)));

                        if (!DoubleUtilities.IsZero(newStartExtension))
                            startCutCurve = CurveUtils.LenthenCurve(startCutCurve,
                                -newStartExtension, 0);
                    }
                    else
                        startCutCurve = CurveUtils.LenthenCurve(startCutCurve,
                            interMin - _endCover, 0);
                }

                // Legs no longer than the standard bend diameter are dropped, and the bar keeps
                // its half-diameter shortening.
                if (startCutCurve != null &&
                    startCutCurve.Length > (_rebarBarType?.StandardBendDiameter ?? 0))
                    result.Add(startCutCurve);
            }

            // The straight part is always included, between the optional legs.
            result.Add(cutCurve);


            if (bendAtEndCurve != null)
            {
                // The first cut piece touches the bar, because the end leg starts at the bar's
                // end.
                Curve endCutCurve = CurveShapeGenerator.GetCutCurvesBySolid(bendAtEndCurve, solid).First();

                if (!DoubleUtilities.IsDoublesEqual(endCutCurve.Length, endDistance))
                {
                    Curve inverseEndDirCurve = CurveUtils
                        .GetCurveFromPointByDirection(
                        cutCurve.GetEndPoint(1), endDistance, dirInside);

                    Curve insideEndCutCurve =
                        CurveShapeGenerator.GetCutCurvesBySolid(inverseEndDirCurve, solid).First();

                    if (insideEndCutCurve.Length > endCutCurve.Length)
                    {
                        endCutCurve = insideEndCutCurve;
                        bendAtEndCurve = inverseEndDirCurve;
                    }
                }

                // This mirrors the start leg: the end cover is applied at the leg's free end.
                bool isEndPointEqual = PointUtils.IsTwoPointsEqual(
                    endCutCurve.GetEndPoint(1), bendAtEndCurve.GetEndPoint(1));

                if (_endCover - interMin > 0)
                {
                    if (isEndPointEqual)
                    {
                        Curve newCurve =
                            CurveUtils.LenthenCurve(endCutCurve, 0, _endCover - interMin);

                        var newCutCurves =
                            CurveShapeGenerator.GetCutCurvesBySolid(newCurve, solid);

                        double newEndExtension =
                            Math.Abs(newCurve.GetEndPoint(1).DistanceTo(newCutCurves.First().GetEndPoint(1)));

                        if (!DoubleUtilities.IsZero(newEndExtension))
                            endCutCurve = CurveUtils.LenthenCurve(endCutCurve,
                                0, -newEndExtension);
                    }
                    else
                        endCutCurve = CurveUtils.LenthenCurve(endCutCurve,
                            0, interMin - _endCover);
                }

                if (endCutCurve != null &&
                    endCutCurve.Length > (_rebarBarType?.StandardBendDiameter ?? 0))
                    result.Add(endCutCurve);
            }

            return result;
        }

        /// <summary>
        /// The bend flag is set on the end lengthened by the anchorage length and cleared on the
        /// end lengthened by the wall size. With both ends anchored, both flags are set; with
        /// full-span modes, neither is. In directional modes, curves on the other sides keep their
        /// earlier flags.
        /// </summary>
        private void SetRebarCurveBendParameter(List<List<RebarCurve>> rebCurves)
        {
            foreach (var curves in rebCurves)
            {
                foreach (var curve in curves)
                {
                    switch (_extension)
                    {
                        case ExtensionName.Extension:
                            curve.BendAtStart = true;
                            curve.BendAtEnd = true;
                            break;

                        case ExtensionName.ToBottom:
                            if (curve.Side == PositionName.Left)
                            {
                                curve.BendAtStart = true;
                                curve.BendAtEnd = false;
                            }
                            else if (curve.Side == PositionName.Right)
                            {
                                curve.BendAtStart = false;
                                curve.BendAtEnd = true;
                            }

                            break;

                        case ExtensionName.ToTop:
                            if (curve.Side == PositionName.Left)
                            {
                                curve.BendAtStart = false;
                                curve.BendAtEnd = true;
                            }
                            else if (curve.Side == PositionName.Right)
                            {
                                curve.BendAtStart = true;
                                curve.BendAtEnd = false;
                            }

                            break;

                        case ExtensionName.ToLeft:
                            if (curve.Side == PositionName.Bottom)
                            {
                                curve.BendAtStart = false;
                                curve.BendAtEnd = true;
                            }
                            else if (curve.Side == PositionName.Top)
                            {
                                curve.BendAtStart = true;
                                curve.BendAtEnd = false;
                            }

                            break;

                        case ExtensionName.ToRight:
                            if (curve.Side == PositionName.Bottom)
                            {
                                curve.BendAtStart = true;
                                curve.BendAtEnd = false;
                            }
                            else if (curve.Side == PositionName.Top)
                            {
                                curve.BendAtStart = false;
                                curve.BendAtEnd = true;
                            }

                            break;

                        case ExtensionName.TopToBottom:
                            curve.BendAtStart = false;
                            curve.BendAtEnd = false;
                            break;

                        case ExtensionName.LeftToRight:
                            curve.BendAtStart = false;
                            curve.BendAtEnd = false;
                            break;
                    }
                }
            }
        }
    }
}
