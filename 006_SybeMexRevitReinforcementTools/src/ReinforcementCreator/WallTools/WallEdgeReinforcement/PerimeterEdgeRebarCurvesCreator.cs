/*
 * Builds the centre-line curves for edge reinforcement that runs around a wall's perimeter and its
 * openings, on one plane parallel to the wall faces. GetEdgeOriginalCurves offsets the perimeter
 * inward by the edge cover and sorts the segments by their neighbouring angles. The extended and
 * original-curve methods then turn these segments into straight bars with anchorage, and into L
 * bars or three-segment corner bars. GetPerimeterEdgeCurves and GetPerimeterLUShapeCurves bend or
 * trim bar ends against cutting curves and drop short bars, and the two public methods apply the
 * final bar-diameter and cover-side offsets. The plane depth _planeDist is shared mutable state:
 * it is reset inside GetEdgeOriginalCurves, and each public path reaches that call before it reads
 * _planeDist for cutting curves or offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using XYZ = Autodesk.Revit.DB.XYZ;
using SybeMex.Revit.UnitUtilities.Converters.Model;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement
{
    /// <summary>
    /// One instance serves one wall layer and one edge configuration; every field is fixed in the
    /// constructor except _planeDist.
    /// </summary>
    public class PerimeterEdgeRebarCurvesCreator
    {
        private readonly RebarBarType _rebarBarType;
        private readonly int _count;
        /// <summary>
        /// Covers are measured to the bar centre line, so each configured cover has half of
        /// _barDiam added. _ancLength is the configured anchorage less _edgeCover, because bars are
        /// extended from a perimeter line that already sits _edgeCover inside the wall edge.
        /// </summary>
        private readonly double _ancLength, _edgeCover,_endCover, _exteriorCover, _interiorCover,
            _lShapeBarLength, _layerWidth;
        /// <summary>
        /// Depth of the bar plane, passed to the wall data collector's plane methods and to the
        /// cover-side offsets; it is the only field that changes after construction.
        /// </summary>
        private double _planeDist;
        /// <summary>
        /// Always true here, so door and window perimeter segments are always removed in
        /// GetEdgeOriginalCurves.
        /// </summary>
        private readonly bool _excludePerimeterDoorCurves = true;
        private readonly double _minBarLength;
        private readonly double _minCover;
        /// <summary>
        /// _layerPosition is the wall layer's side, _itemPosition is the side configured for this
        /// item, and _coverSide is the side whose cover decides the final plane; a _coverSide of
        /// Default means no override.
        /// </summary>
        private readonly LayerSideName _layerPosition, _itemPosition, _coverSide;
        private readonly WallDataCollector _elementData;
        private readonly XYZ _wallNormal;
        private readonly double _barDiam;
        /// <summary>
        /// Plane depth chosen by the constructor. GetEdgeOriginalCurves derives any override from
        /// this value and never from an earlier override, so repeated calls give the same
        /// _planeDist.
        /// </summary>
        private readonly double _originPlaneDist;
        public PerimeterEdgeRebarCurvesCreator(WallDataCollector elementData, EdgeItemInConfig config,
            RebarBarType rebarBarType, CommonSettings commonSettings)
        {
            _count = config.Count;
            _rebarBarType = rebarBarType;
            // Without a bar type the diameter is 0, so covers stay as configured and the
            // bar-diameter shifts and trims later in the class are all zero.
            _barDiam = _rebarBarType?.BarModelDiameter ?? 0;
            _edgeCover = config.EdgeCover + _barDiam / 2;

            // Keeps the inward perimeter offset positive: an edge cover below 0.1 mm, converted to
            // model feet, becomes 0.11 mm even when the configured cover is zero or negative.
            if (_edgeCover < 0.1 / ModelUnitsConverter.MillimetresPerFoot)
            {
                _edgeCover = 0.11 / ModelUnitsConverter.MillimetresPerFoot;
            }
            
            _endCover = config.EndCover + _barDiam / 2;
            // Example: 500 mm anchorage, with a 30 mm edge cover on a 12 mm bar (30 + 6 = 36 mm),
            // gives 464 mm added beyond each free segment end.
            _ancLength = config.AnchorageLength - _edgeCover;
            _exteriorCover = config.ExteriorCover + _barDiam / 2;
            _interiorCover = config.InteriorCover + _barDiam / 2;
            _lShapeBarLength = config.LShapeLegLength;
            _minBarLength = commonSettings.MinimalRebarLength;
            _minCover = commonSettings.MinCover + _barDiam / 2;
            _elementData = elementData;
            _wallNormal = _elementData.WallNormal;
            _layerWidth = _elementData.GetLayerWidth();                                       
            _layerPosition = _elementData.LayerSideName;
            _itemPosition = config.LayerSide;
            _coverSide = config.CoverSide;

            // A single bar row is placed by its own item side, and several rows by the layer side.
            // Example: one Internal row, 25 mm interior cover and a 12 mm bar gives 25 + 6 = 31
            // mm.
            if (_count == 1)
            {
                if (_itemPosition == LayerSideName.Center)
                {
                    _planeDist = _layerWidth / 2;
                }
                else if (_itemPosition == LayerSideName.Internal)
                {
                    _planeDist = _interiorCover;
                }
                else
                {
                    _planeDist = _exteriorCover;
                }
            }
            else
            {
                if (_layerPosition == LayerSideName.Internal)
                {
                    _planeDist = _interiorCover;
                }
                else
                {
                    _planeDist = _exteriorCover;
                }
            }
            _originPlaneDist= _planeDist;
        }

        /// <summary>
        /// Returns the inward-offset perimeter segments split by corner type. It also resets
        /// _planeDist from _coverSide, and every caller in the class reaches this method before it
        /// reads _planeDist.
        /// </summary>
        private Tuple<List<RebarCurve>, List<RebarCurve>, List<RebarCurve>, List<RebarCurve>> GetEdgeOriginalCurves()
        {
            if (_count == 1)
            {
                // The cover side overrides the plane only when it differs from the item side and
                // is not Default. Example: item External, cover side Internal, layer 200 mm and
                // exterior cover 36 mm gives 200 − 36 = 164 mm.
                if (_itemPosition != _coverSide && _coverSide != LayerSideName.Default)
                {
                    if (_coverSide == LayerSideName.Center)
                    {
                        _planeDist = _layerWidth / 2;
                    }
                    else if (_itemPosition == LayerSideName.Center)
                    {
                        // A centred item moved to a face takes that face's distance: the exterior
                        // cover for External, otherwise the layer width less the interior cover.
                        _planeDist = _coverSide == LayerSideName.External ? _exteriorCover : _layerWidth - _interiorCover;
                    }
                    else
                    {
                        _planeDist = _layerWidth - _originPlaneDist;
                    }
                }
            }
            else
            {
                // With several rows the layer side is compared to the cover side instead. Any
                // non-centre override takes the layer width less the constructor's depth.
                if (_layerPosition != _coverSide && _coverSide != LayerSideName.Default)
                {
                    if (_coverSide == LayerSideName.Center)
                    {
                        _planeDist = _layerWidth / 2;
                    }         
                    else
                    {
                        _planeDist = _layerWidth - _originPlaneDist;
                    }
                }
            }
            // The perimeter and openings are offset inward by _edgeCover on the chosen plane. They
            // are then converted to RebarCurve items, which carry the PrevAngle, NextAngle and
            // direction vectors used below.
            var offsetCurves = _elementData.GetOffsetInsideWallPerimeterOnPlane(_edgeCover, _planeDist).ToList();
            var rebarCurves = _elementData.GetRebarCurves(offsetCurves);

            if (_excludePerimeterDoorCurves)
            {
                // Segments lying on door or window perimeters are matched by equal midpoints and
                // removed, so no edge bar is produced along them.
                foreach (var curves in _elementData.GetPerimeterDoorOrWindowCurves(_planeDist, _edgeCover, true, true))
                {
                    foreach (var curve in curves)
                    {
                        var currCurve = rebarCurves.Find(x => PointUtils.IsTwoPointsEqual(x.OriginMidPoint, curve.OriginMidPoint));
                        rebarCurves.Remove(currCurve);
                    }
                }
            }

            var straightRebarCurves = new List<RebarCurve>();
            var tStartLShapeRebarCurves = new List<RebarCurve>();
            var tEndLShapeRebarCurves = new List<RebarCurve>();
            var tDoubleLShapeRebarCurves = new List<RebarCurve>();

            // Sorting by the angles to the neighbouring segments: both above π gives a straight
            // bar. Only the previous angle above π gives a start-L bar with its corner at the
            // segment end, and only the next angle gives an end-L bar with its corner at the
            // start. Neither gives a segment with corners at both ends.
            for (var i = 0; i < rebarCurves.Count; i++)
            {
                var rebarCurve = rebarCurves[i];
                if (rebarCurve.PrevAngle > Math.PI && rebarCurve.NextAngle > Math.PI)
                {
                    straightRebarCurves.Add(rebarCurve);
                    continue;
                }

                if (rebarCurve.PrevAngle > Math.PI)
                {
                    tStartLShapeRebarCurves.Add(rebarCurve);
                    continue;
                }

                if (rebarCurve.NextAngle > Math.PI)
                {
                    tEndLShapeRebarCurves.Add(rebarCurve);
                    continue;
                }
                tDoubleLShapeRebarCurves.Add(rebarCurve);
            }

            return Tuple.Create(straightRebarCurves, tStartLShapeRebarCurves, tEndLShapeRebarCurves, tDoubleLShapeRebarCurves);
        }

        /// <summary>
        /// Straight bars alone are shifted by one bar diameter, toward _wallNormal for an internal
        /// layer and against it otherwise; corner bars keep their plane. Reverse duplicates are
        /// then dropped, and GetOffsetCurvesByCoverSideInWall applies the cover-side offset with
        /// the _planeDist set during GetPerimeterEdgeCurves.
        /// </summary>
        public List<List<Curve>> GetPerimeterEdgeCurvesOffset()
        {
            var (simpleEdgeCurves, lShapeStartEdgeCurves, lShapeEndEdgeCurves, lShapeLEdgeCurves) = GetPerimeterEdgeCurves();
            var direction = _layerPosition == LayerSideName.Internal ? _wallNormal : _wallNormal.Negate();

            var simpleEdgeOffseted = CurveShapeGenerator.GetCurvesOffsetByDirection(simpleEdgeCurves, _barDiam, direction);
            simpleEdgeOffseted.AddRange(lShapeStartEdgeCurves);
            simpleEdgeOffseted.AddRange(lShapeEndEdgeCurves);
            simpleEdgeOffseted.AddRange(lShapeLEdgeCurves);

            simpleEdgeOffseted = CurveShapeGenerator.CheckForEqualReverseCurves(simpleEdgeOffseted);
            return CurveShapeGenerator.GetOffsetCurvesByCoverSideInWall(simpleEdgeOffseted, _count, _coverSide, _itemPosition, _layerPosition, _wallNormal,
                _layerWidth, _exteriorCover, _interiorCover, _originPlaneDist, _planeDist);
        }
         
        /// <summary>
        /// L bars and three-segment bars are deduplicated and offset by cover side separately, with
        /// the same arguments used for edge bars.
        /// </summary>
        public Tuple<List<List<Curve>>, List<List<Curve>>> GetPerimeterLUShapeCurvesOffset()
        {
            var (lShapeCurves, diagonalLShapeCurves, curvesVectors, diagCurvesVector) = GetPerimeterLUShapeCurves();

            lShapeCurves = CurveShapeGenerator.CheckForEqualReverseCurves(lShapeCurves);
            lShapeCurves = CurveShapeGenerator.GetOffsetCurvesByCoverSideInWall(lShapeCurves, _count, _coverSide, _itemPosition, _layerPosition,
                _wallNormal, _layerWidth, _exteriorCover, _interiorCover, _originPlaneDist, _planeDist);

            diagonalLShapeCurves = CurveShapeGenerator.CheckForEqualReverseCurves(diagonalLShapeCurves);
            diagonalLShapeCurves = CurveShapeGenerator.GetOffsetCurvesByCoverSideInWall(diagonalLShapeCurves, _count, _coverSide, _itemPosition, _layerPosition,
                _wallNormal, _layerWidth, _exteriorCover, _interiorCover, _originPlaneDist, _planeDist);

            return Tuple.Create(lShapeCurves, diagonalLShapeCurves);
        }

        /// <summary>
        /// Builds the corner bars from legs of length _lShapeBarLength. Each L bar is two lines:
        /// the first leg ends at the corner and the second leg starts there, a layout that the
        /// corner matching below and in GetPerimeterLUShapeExtendedCurves depends on. No bars are
        /// built when the leg is not longer than the bar type's standard bend diameter, or 0
        /// without a bar type.
        /// </summary>
        private Tuple<List<List<Curve>>, List<List<Curve>>> GetPerimeterLUShapeOriginalCurves()
        {
            var (_, lShapeStartEdgeCurves, lShapeEndEdgeCurves, lShapeLEdgeCurves) = GetEdgeOriginalCurves();

            var resultLShapeEdgeCurves = new List<List<Curve>>();
            var resultDiagonalEdgeCurves = new List<List<Curve>>();

            if (_lShapeBarLength > (_rebarBarType?.StandardBendDiameter ?? 0))
            {
                for (var i = 0; i < lShapeStartEdgeCurves.Count; i++)
                {
                    // Start-L: the corner is the segment's end point. The first leg runs back
                    // along the segment, and the second leg follows the next segment's direction.
                    var beginPoint = lShapeStartEdgeCurves[i].Curve.GetEndPoint(1);
                    var firstPoint =
                        PointUtils.OffsetPoint(beginPoint, _lShapeBarLength,
                            lShapeStartEdgeCurves[i].CurVector.Negate());
                    var secondPoint =
                        PointUtils.OffsetPoint(beginPoint, _lShapeBarLength,
                            lShapeStartEdgeCurves[i].NextVector);
                    var tempCurve1 = Line.CreateBound(firstPoint, beginPoint);
                    var tempCurve2 = Line.CreateBound(beginPoint, secondPoint);
                    resultLShapeEdgeCurves.Add(new List<Curve> { tempCurve1, tempCurve2 });
                }
                for (var j = 0; j < lShapeEndEdgeCurves.Count; j++)
                {
                    // End-L: the corner is the segment's start point. The first leg comes in along
                    // the previous segment's direction, and the second leg runs along the segment.
                    var endPoint = lShapeEndEdgeCurves[j].Curve.GetEndPoint(0);
                    var firstPoint =
                        PointUtils.OffsetPoint(endPoint, _lShapeBarLength, lShapeEndEdgeCurves[j].PrevVector.Negate());
                    var secondPoint =
                        PointUtils.OffsetPoint(endPoint, _lShapeBarLength, lShapeEndEdgeCurves[j].CurVector);
                    var tempCurve1 = Line.CreateBound(firstPoint, endPoint);
                    var tempCurve2 = Line.CreateBound(endPoint, secondPoint);
                    resultLShapeEdgeCurves.Add(new List<Curve> { tempCurve1, tempCurve2 });
                }
                // Corners at both ends: a segment no longer than two legs (for example 0.9 m with
                // 0.5 m legs) yields one bar of leg, whole segment and leg in the diagonal list. A
                // longer segment yields a separate L bar at each end, each with its first leg
                // ending at its corner.
                for (var k = 0; k < lShapeLEdgeCurves.Count; k++)
                {
                    var startPoint = lShapeLEdgeCurves[k].Curve.GetEndPoint(0);
                    var endPoint = lShapeLEdgeCurves[k].Curve.GetEndPoint(1);
                    var firstPoint =
                        PointUtils.OffsetPoint(startPoint, _lShapeBarLength, lShapeLEdgeCurves[k].PrevVector.Negate());
                    var secondPoint =
                        PointUtils.OffsetPoint(endPoint, _lShapeBarLength, lShapeLEdgeCurves[k].CurVector.Negate());
                    var thirdPoint =
                        PointUtils.OffsetPoint(startPoint, _lShapeBarLength, lShapeLEdgeCurves[k].CurVector);
                    var fourthPoint =
                        PointUtils.OffsetPoint(endPoint, _lShapeBarLength, lShapeLEdgeCurves[k].NextVector);
                    var tempCurve1 = Line.CreateBound(firstPoint, startPoint);
                    var tempCurve2 = Line.CreateBound(secondPoint, endPoint);
                    var tempCurve3 = Line.CreateBound(startPoint, thirdPoint);
                    var tempCurve4 = Line.CreateBound(endPoint, fourthPoint);
                    if (lShapeLEdgeCurves[k].Curve.Length <= 2 * _lShapeBarLength)
                    {
                        resultDiagonalEdgeCurves.Add(new List<Curve> { tempCurve1, lShapeLEdgeCurves[k].Curve, tempCurve4 });
                    }
                    else
                    {
                        resultLShapeEdgeCurves.Add(new List<Curve> { tempCurve1, tempCurve3 });
                        resultLShapeEdgeCurves.Add(new List<Curve> { tempCurve2, tempCurve4 });
                    }
                }
            }

            // Two L bars whose first legs end at the same corner were built from the two segments
            // meeting there. For each later bar, the first earlier match found is removed.
            for (var i = resultLShapeEdgeCurves.Count - 1; i > 0; i--)
            {
                for (var j = i - 1; j >= 0; j--)
                {
                    if (!PointUtils.IsTwoPointsEqual(resultLShapeEdgeCurves[i][0].GetEndPoint(1), resultLShapeEdgeCurves[j][0].GetEndPoint(1))) continue;
                    resultLShapeEdgeCurves.RemoveAt(j);
                    break;
                }
            }

            // Any L bar whose corner lies at either end of a diagonal bar's middle segment is
            // dropped, because the diagonal bar already has a leg at that corner.
            for (var i = resultDiagonalEdgeCurves.Count - 1; i >= 0; i--)
            {
                if (resultDiagonalEdgeCurves[i].Count == 0) continue;
                for (var j = resultLShapeEdgeCurves.Count - 1; j >= 0; j--)
                {
                    if (PointUtils.IsTwoPointsEqual(resultDiagonalEdgeCurves[i][1].GetEndPoint(0), resultLShapeEdgeCurves[j][0].GetEndPoint(1)) ||
                        PointUtils.IsTwoPointsEqual(resultDiagonalEdgeCurves[i][1].GetEndPoint(1), resultLShapeEdgeCurves[j][0].GetEndPoint(1)))
                    {
                        resultLShapeEdgeCurves.RemoveAt(j);
                    }
                }
            }

            return Tuple.Create(resultLShapeEdgeCurves, resultDiagonalEdgeCurves);
        }

        /// <summary>
        /// Prepares segments for straight and single-corner bars. Double-corner segments of at most
        /// two legs are left to diagonal bars, and the longer ones lose half a bar diameter at each
        /// end. Near-duplicate straight segments are merged, free ends get anchorage, and
        /// single-corner segments no longer than one leg are removed so that
        /// GetPerimeterLUShapeExtendedCurves can use them as legs.
        /// </summary>
        private Tuple<List<RebarCurve>, List<RebarCurve>, List<RebarCurve>, List<RebarCurve>> GetEdgeExtendedCurves()
        {
            var (simpleEdgeCurves, lShapeStartEdgeCurves, lShapeEndEdgeCurves, lShapeLEdgeCurves) = GetEdgeOriginalCurves();
            for (var i = lShapeLEdgeCurves.Count - 1; i >= 0; i--)
            {
                if (lShapeLEdgeCurves[i].Curve.Length <= 2 * _lShapeBarLength)
                {
                    lShapeLEdgeCurves.RemoveAt(i);
                    continue;
                }
                lShapeLEdgeCurves[i].Curve = CurveUtils.LenthenCurve(lShapeLEdgeCurves[i].Curve, -_barDiam / 2, -_barDiam / 2);
            }

            // Two straight segments are merged when their lines are less than one bar diameter
            // apart and their anchored bars would overlap, that is, when the midpoint distance is
            // under 2·_ancLength plus half of each length. The merged line joins the midpoints and
            // is lengthened by both half-lengths: lengths 2 and 3 with midpoints 4 apart give 4 +
            // 1 + 1.5 = 6.5. The later segment takes the result and the earlier one is removed.
            for (var i = simpleEdgeCurves.Count - 1; i > 0; i--)
            {
                for (var j = i - 1; j >= 0; j--)
                {
                    var pnt1 = PointUtils.GetMiddlePoint(simpleEdgeCurves[i].Curve.GetEndPoint(0), simpleEdgeCurves[i].Curve.GetEndPoint(1));
                    var pnt2 = PointUtils.GetMiddlePoint(simpleEdgeCurves[j].Curve.GetEndPoint(0), simpleEdgeCurves[j].Curve.GetEndPoint(1));
                    var len = pnt1.DistanceTo(pnt2);
                    if (CurveUtils.GetDistanceBetweenParallelLines(simpleEdgeCurves[i].Curve, simpleEdgeCurves[j].Curve) <
                           _barDiam &&
                        len < 2 * _ancLength + simpleEdgeCurves[i].Curve.Length / 2 + simpleEdgeCurves[j].Curve.Length / 2)
                    {
                        var tempCurve =
                            CurveUtils.LenthenCurve(
                                Line.CreateBound(pnt1, pnt2),
                                simpleEdgeCurves[i].Curve.Length / 2,
                                simpleEdgeCurves[j].Curve.Length / 2);
                        simpleEdgeCurves[i].Curve = tempCurve;
                        simpleEdgeCurves.RemoveAt(j);
                        break;
                    }
                }
            }

            // Every remaining straight segment gets _ancLength added at both ends.
            for (var i = 0; i < simpleEdgeCurves.Count; i++)
            {
                simpleEdgeCurves[i].Curve = CurveUtils.LenthenCurve(simpleEdgeCurves[i].Curve, _ancLength, _ancLength);
            }

            // A single-corner segment longer than one leg gets anchorage on its free end and loses
            // half a bar diameter at its corner end. A shorter one is removed here.
            for (var i = lShapeStartEdgeCurves.Count - 1; i >= 0; i--)
            {
                if (lShapeStartEdgeCurves[i].Curve.Length <= _lShapeBarLength)
                {
                    lShapeStartEdgeCurves.RemoveAt(i);
                }
                else
                {
                    lShapeStartEdgeCurves[i].Curve = CurveUtils.LenthenCurve(lShapeStartEdgeCurves[i].Curve, _ancLength, -_barDiam / 2);
                }
            }

            for (var i = lShapeEndEdgeCurves.Count - 1; i >= 0; i--)
            {
                if (lShapeEndEdgeCurves[i].Curve.Length <= _lShapeBarLength)
                {
                    lShapeEndEdgeCurves.RemoveAt(i);
                }
                else
                {
                    lShapeEndEdgeCurves[i].Curve = CurveUtils.LenthenCurve(lShapeEndEdgeCurves[i].Curve, -_barDiam / 2, _ancLength);
                }
            }

            return Tuple.Create(simpleEdgeCurves, lShapeStartEdgeCurves, lShapeEndEdgeCurves, lShapeLEdgeCurves);
        }

        /// <summary>
        /// Rebuilds the corner bars so that a single-corner segment no longer than one leg becomes
        /// the leg at its corner, lengthened by anchorage at its free end. Both calls below run
        /// GetEdgeOriginalCurves again on the same plane, and the two aliases are the same lists,
        /// edited in place.
        /// </summary>
        private Tuple<List<List<Curve>>, List<List<Curve>>> GetPerimeterLUShapeExtendedCurves()
        {
            var (_, lShapeStartEdgeCurves, lShapeEndEdgeCurves, _) = GetEdgeOriginalCurves();
            var (lShapeOriginalCurves, diagonalOriginalCurves) = GetPerimeterLUShapeOriginalCurves();

            var lShapeStartCur1 = lShapeOriginalCurves;
            var diagLShapeCur1 = diagonalOriginalCurves;

            // Keeps only the short segments, which are exactly the ones GetEdgeExtendedCurves
            // discards.
            for (var i = lShapeEndEdgeCurves.Count - 1; i >= 0; i--)
            {
                if (lShapeEndEdgeCurves[i].Curve.Length > _lShapeBarLength)
                {
                    lShapeEndEdgeCurves.RemoveAt(i);
                }
            }

            for (var i = lShapeStartEdgeCurves.Count - 1; i >= 0; i--)
            {
                if (lShapeStartEdgeCurves[i].Curve.Length > _lShapeBarLength)
                {
                    lShapeStartEdgeCurves.RemoveAt(i);
                }
            }

            // A short start-L segment ends at the corner, so it matches a bar whose first leg ends
            // at the same point; that leg is replaced by the segment extended by anchorage. A
            // short end-L segment starts at the corner and replaces the second leg in the same
            // way.
            for (var i = 0; i < lShapeStartCur1.Count; i++)
            {
                for (var j = 0; j < lShapeStartEdgeCurves.Count; j++)
                {
                    if (PointUtils.IsTwoPointsEqual(lShapeStartCur1[i][0].GetEndPoint(1), lShapeStartEdgeCurves[j].Curve.GetEndPoint(1)))
                    {
                        var tempCurve1 = CurveUtils.LenthenCurve(lShapeStartEdgeCurves[j].Curve, _ancLength, 0);
                        lShapeStartCur1[i].RemoveAt(0);
                        lShapeStartCur1[i].Insert(0, tempCurve1);
                    }
                }

                for (var j = 0; j < lShapeEndEdgeCurves.Count; j++)
                {
                    if (!PointUtils.IsTwoPointsEqual(lShapeStartCur1[i][1].GetEndPoint(0), lShapeEndEdgeCurves[j].Curve.GetEndPoint(0))) continue;
                    var tempCurve1 = CurveUtils.LenthenCurve(lShapeEndEdgeCurves[j].Curve, 0, _ancLength);
                    lShapeStartCur1[i].RemoveAt(1);
                    lShapeStartCur1[i].Insert(1, tempCurve1);
                }
            }

            // The same replacement is made for diagonal bars, whose legs are items 0 and 2; the
            // middle segment is left unchanged.
            for (var i = 0; i < diagLShapeCur1.Count; i++)
            {
                for (var j = 0; j < lShapeStartEdgeCurves.Count; j++)
                {
                    if (PointUtils.IsTwoPointsEqual(diagLShapeCur1[i][0].GetEndPoint(1), lShapeStartEdgeCurves[j].Curve.GetEndPoint(1)))
                    {
                        var tempCurve1 = CurveUtils.LenthenCurve(lShapeStartEdgeCurves[j].Curve, _ancLength, 0);
                        diagLShapeCur1[i].RemoveAt(0);
                        diagLShapeCur1[i].Insert(0, tempCurve1);
                    }
                }

                for (var j = 0; j < lShapeEndEdgeCurves.Count; j++)
                {
                    if (!PointUtils.IsTwoPointsEqual(diagLShapeCur1[i][2].GetEndPoint(0), lShapeEndEdgeCurves[j].Curve.GetEndPoint(0))) continue;
                    var tempCurve1 = CurveUtils.LenthenCurve(lShapeEndEdgeCurves[j].Curve, 0, _ancLength);
                    diagLShapeCur1[i].RemoveAt(2);
                    diagLShapeCur1[i].Insert(2, tempCurve1);
                }
            }
            return Tuple.Create(lShapeStartCur1, diagLShapeCur1);
        }

        /// <summary>
        /// Turns the extended segments into final bar curves. Two cutting sets are taken from the
        /// perimeter and openings on the current plane, one offset by _endCover as well as the edge
        /// cover and one by the edge cover only, and the shaping helpers use them to decide each
        /// end. Double-corner segments are passed on as single-curve bars, and every group is then
        /// filtered against _minBarLength.
        /// </summary>
        private Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>> GetPerimeterEdgeCurves()
        {
            var (tEdgeLongStraightCurves, tEdgeLongLShapeStartCurves, 
                tEdgeLongLShapeEndCurves, tEdgeLongLShapeLCurves) = GetEdgeExtendedCurves();
            var edgeOuterPerimeterCutCurves =
                _elementData.GetOffsetWallPerimeterAndOpeningsCuttingCurvesOnPlane(_edgeCover, _endCover, _planeDist);
            var edgeInnerPerimeterCutCurves =
                _elementData.GetOffsetWallPerimeterAndOpeningsCuttingCurvesOnPlane(_edgeCover, 0, _planeDist);

            var tempStartEdgeCurves = new List<List<Curve>>();
            var tempEndEdgeCurves = new List<List<Curve>>();

            // Each straight bar is shaped as a start half and an end half, then recombined by
            // GetBentOrStraightCurves.
            foreach (var rebarCurve in tEdgeLongStraightCurves)
            {
                var beginCurves = 
                    CurveShapeGenerator.GetBentOrStraightHalfCurveOnPlane(rebarCurve.Curve, CurvePartName.Start, edgeOuterPerimeterCutCurves, edgeInnerPerimeterCutCurves, _elementData, _rebarBarType, _planeDist, true);
                var endCurves =
                    CurveShapeGenerator.GetBentOrStraightHalfCurveOnPlane(rebarCurve.Curve, CurvePartName.End, edgeOuterPerimeterCutCurves, edgeInnerPerimeterCutCurves, _elementData, _rebarBarType, _planeDist, true);
                tempStartEdgeCurves.Add(beginCurves);
                tempEndEdgeCurves.Add(endCurves);
            }

            var tempEdgeStraightCurves = CurveShapeGenerator.GetBentOrStraightCurves(tempStartEdgeCurves, tempEndEdgeCurves);

            var tempStartLShapeEdgeCurves = new List<List<Curve>>();
            // Single-corner bars are shaped only at their free end: the start for start-L and the
            // end for end-L. The other end is the corner, already trimmed.
            foreach (var rebarCurve in tEdgeLongLShapeStartCurves)
            {
                var curves =
                    CurveShapeGenerator.GetBentOrStraightCurveOnPlane(rebarCurve.Curve, CurvePartName.Start, edgeOuterPerimeterCutCurves, edgeInnerPerimeterCutCurves, _elementData, _rebarBarType, _planeDist);
                tempStartLShapeEdgeCurves.Add(curves);
            }

            var tempEndLShapeEdgeCurves = new List<List<Curve>>();
            foreach (var rebarCurve in tEdgeLongLShapeEndCurves)
            {
                var curves =
                    CurveShapeGenerator.GetBentOrStraightCurveOnPlane(rebarCurve.Curve, CurvePartName.End, edgeOuterPerimeterCutCurves, edgeInnerPerimeterCutCurves, _elementData, _rebarBarType, _planeDist);
                tempEndLShapeEdgeCurves.Add(curves);
            }

            var tempLShapeEdgeCurves = new List<List<Curve>>();
            foreach (var rebarCurve in tEdgeLongLShapeLCurves)
            {
                tempLShapeEdgeCurves.Add(new List<Curve> { rebarCurve.Curve });
            }

            CurveShapeGenerator.FilterCurvesByMinLength(tempEdgeStraightCurves, _minBarLength);
            CurveShapeGenerator.FilterCurvesByMinLength(tempStartLShapeEdgeCurves, _minBarLength);
            CurveShapeGenerator.FilterCurvesByMinLength(tempEndLShapeEdgeCurves, _minBarLength);
            CurveShapeGenerator.FilterCurvesByMinLength(tempLShapeEdgeCurves, _minBarLength);

            return Tuple.Create(tempEdgeStraightCurves, tempStartLShapeEdgeCurves, tempEndLShapeEdgeCurves, tempLShapeEdgeCurves);
        }

        /// <summary>
        /// Shifts each corner bar by one bar diameter in the plane, then shapes its free ends. Only
        /// a leg still exactly _lShapeBarLength long, compared to 4 decimals, triggers a shift; a
        /// leg replaced by a short segment does not. The shift is _barDiam / cos(angle) along the
        /// other leg, so the perpendicular shift stays one diameter when the legs are not square:
        /// angle 0 gives _barDiam, and π/3 gives 2·_barDiam.
        /// </summary>
        private Tuple<List<List<Curve>>, List<List<Curve>>, List<List<XYZ>>, List<XYZ>> GetPerimeterLUShapeCurves()
        {
            var (lShapeEdgeCurves, diagonalLShapeEdgeCurves) = GetPerimeterLUShapeExtendedCurves();

            foreach (var curve in lShapeEdgeCurves)
            {
                // Both legs original: both legs move along the second leg's direction and then
                // against the first leg's direction, so the whole L moves.
                if (Math.Round(curve[0].Length, 4) == Math.Round(_lShapeBarLength, 4) &&
                    Math.Round(curve[1].Length, 4) == Math.Round(_lShapeBarLength, 4))
                {
                    var crossProd1 = curve[0].GetVectorOfCurve().CrossProduct(_wallNormal.Negate());
                    var crossProd2 = curve[1].GetVectorOfCurve().CrossProduct(_wallNormal.Negate());
                    var angle1 = curve[0].GetVectorOfCurve().Negate().AngleOnPlaneTo(crossProd2, _wallNormal);
                    var angle2 = crossProd1.AngleOnPlaneTo(curve[1].GetVectorOfCurve(), _wallNormal);

                    var tempCurve1 = CurveShapeGenerator.OffsetCurveByDirection(curve[0], curve[1].GetVectorOfCurve(), _barDiam / Math.Cos(angle2));
                    var tempCurve2 = CurveShapeGenerator.OffsetCurveByDirection(curve[1], curve[1].GetVectorOfCurve(), _barDiam / Math.Cos(angle2));

                    var tempCurve3 = CurveShapeGenerator.OffsetCurveByDirection(tempCurve1, curve[0].GetVectorOfCurve().Negate(), _barDiam / Math.Cos(angle1));
                    var tempCurve4 = CurveShapeGenerator.OffsetCurveByDirection(tempCurve2, curve[0].GetVectorOfCurve().Negate(), _barDiam / Math.Cos(angle1));

                    curve.Clear();
                    curve.Add(tempCurve3);
                    curve.Add(tempCurve4);
                    continue;
                }

                // Only the first leg original: both legs move along the second leg's direction,
                // and the second leg is cut back by one diameter.
                if (Math.Round(curve[0].Length, 4) == Math.Round(_lShapeBarLength, 4))
                {
                    var crossProd1 = curve[0].GetVectorOfCurve().CrossProduct(_wallNormal.Negate());
                    var angle2 = crossProd1.AngleOnPlaneTo(curve[1].GetVectorOfCurve(), _wallNormal);

                    var tempCurve1 = CurveShapeGenerator.OffsetCurveByDirection(curve[0], curve[1].GetVectorOfCurve(), _barDiam / Math.Cos(angle2));
                    var tempCurve2 = CurveShapeGenerator.OffsetCurveByDirection(curve[1], curve[1].GetVectorOfCurve(), _barDiam / Math.Cos(angle2));

                    tempCurve2 = CurveUtils.LenthenCurve(tempCurve2, 0, -_barDiam);

                    curve.Clear();
                    curve.Add(tempCurve1);
                    curve.Add(tempCurve2);
                    continue;
                }

                // Only the second leg original: both legs move against the first leg's direction,
                // and the first leg is cut back by one diameter.
                if (Math.Round(curve[1].Length, 4) == Math.Round(_lShapeBarLength, 4))
                {
                    var crossProd2 = curve[1].GetVectorOfCurve().CrossProduct(_wallNormal.Negate());
                    var angle1 = curve[0].GetVectorOfCurve().Negate().AngleOnPlaneTo(crossProd2, _wallNormal);

                    var tempCurve3 = CurveShapeGenerator.OffsetCurveByDirection(curve[0], curve[0].GetVectorOfCurve().Negate(), _barDiam / Math.Cos(angle1));
                    var tempCurve4 = CurveShapeGenerator.OffsetCurveByDirection(curve[1], curve[0].GetVectorOfCurve().Negate(), _barDiam / Math.Cos(angle1));
                    tempCurve3 = CurveUtils.LenthenCurve(tempCurve3, -_barDiam, 0);

                    curve.Clear();
                    curve.Add(tempCurve3);
                    curve.Add(tempCurve4);
                }
            }

            // For diagonal bars, each original end leg moves along or against the middle segment's
            // direction. The middle segment is shortened by the same amounts.
            foreach (var diagonalCurve in diagonalLShapeEdgeCurves)
            {
                if (Math.Round(diagonalCurve[0].Length, 4) == Math.Round(_lShapeBarLength, 4) &&
                    Math.Round(diagonalCurve[2].Length, 4) == Math.Round(_lShapeBarLength, 4))
                {
                    var crossProd1 = diagonalCurve[0].GetVectorOfCurve().CrossProduct(_wallNormal.Negate());
                    var crossProd2 = diagonalCurve[2].GetVectorOfCurve().CrossProduct(_wallNormal.Negate());
                    var angle2 = crossProd1.AngleOnPlaneTo(diagonalCurve[1].GetVectorOfCurve(), _wallNormal);
                    var angle1 = diagonalCurve[1].GetVectorOfCurve().Negate().AngleOnPlaneTo(crossProd2, _wallNormal);

                    var tempCurve1 = CurveShapeGenerator.OffsetCurveByDirection(diagonalCurve[0], diagonalCurve[1].GetVectorOfCurve(), _barDiam / Math.Cos(angle2));
                    var tempCurve2 = CurveShapeGenerator.OffsetCurveByDirection(diagonalCurve[2], diagonalCurve[1].GetVectorOfCurve().Negate(), _barDiam / Math.Cos(angle1));
                    var tempCurve3 = CurveUtils.LenthenCurve(diagonalCurve[1], -_barDiam / Math.Cos(angle2), -_barDiam / Math.Cos(angle1));

                    diagonalCurve.Clear();
                    diagonalCurve.Add(tempCurve1);
                    diagonalCurve.Add(tempCurve3);
                    diagonalCurve.Add(tempCurve2);
                    continue;
                }

                if (Math.Round(diagonalCurve[0].Length, 4) == Math.Round(_lShapeBarLength, 4))
                {
                    var crossProd1 = diagonalCurve[0].GetVectorOfCurve().CrossProduct(_wallNormal.Negate());
                    var angle2 = crossProd1.AngleOnPlaneTo(diagonalCurve[1].GetVectorOfCurve(), _wallNormal);
                    var tempCurve1 = CurveShapeGenerator.OffsetCurveByDirection(diagonalCurve[0], diagonalCurve[1].GetVectorOfCurve(), _barDiam / Math.Cos(angle2));
                    var tempCurve2 = CurveUtils.LenthenCurve(diagonalCurve[1], -_barDiam / Math.Cos(angle2), 0);
                    diagonalCurve.RemoveAt(0);
                    diagonalCurve.Insert(0, tempCurve1);
                    diagonalCurve.RemoveAt(1);
                    diagonalCurve.Insert(1, tempCurve2);
                    continue;
                }

                // A diagonal bar with neither end leg at its original length is left as it is.
                if (Math.Round(diagonalCurve[2].Length, 4) != Math.Round(_lShapeBarLength, 4)) continue;
                {
                var crossProd2 = diagonalCurve[2].GetVectorOfCurve().CrossProduct(_wallNormal.Negate());
                var angle1 = diagonalCurve[1].GetVectorOfCurve().Negate().AngleOnPlaneTo(crossProd2, _wallNormal);
                var tempCurve3 = CurveShapeGenerator.OffsetCurveByDirection(diagonalCurve[2], diagonalCurve[1].GetVectorOfCurve().Negate(), _barDiam / Math.Cos(angle1));
                var tempCurve4 = CurveUtils.LenthenCurve(diagonalCurve[1], 0, -_barDiam / Math.Cos(angle1));
                diagonalCurve.RemoveAt(1);
                diagonalCurve.Insert(1, tempCurve4);
                diagonalCurve.RemoveAt(2);
                diagonalCurve.Insert(2, tempCurve3);
                }
            }

            // The cutting curves are recomputed with the same arguments as in
            // GetPerimeterEdgeCurves; _planeDist has already been set by the GetEdgeOriginalCurves
            // calls reached above.
            var edgeOuterPerimeterCutCurves =
                _elementData.GetOffsetWallPerimeterAndOpeningsCuttingCurvesOnPlane(_edgeCover, _endCover, _planeDist);
            var edgeInnerPerimeterCutCurves =
                _elementData.GetOffsetWallPerimeterAndOpeningsCuttingCurvesOnPlane(_edgeCover, 0, _planeDist);

            var tempLongStartLShapeEdgeCurves = new List<List<Curve>>();
            var tempLongEndLShapeEdgeCurves = new List<List<Curve>>();

            // The first leg is shaped at its start and the second at its end, which are the ends
            // away from the corner. The two results are concatenated in that order.
            foreach (var curve in lShapeEdgeCurves)
            {
                var tempLongFirstCurve = CurveShapeGenerator.GetBentOrStraightCurveOnPlane(curve[0],
                    CurvePartName.Start, edgeOuterPerimeterCutCurves, edgeInnerPerimeterCutCurves,
                        _elementData, _rebarBarType, _planeDist);

                var tempLongSecondCurve = CurveShapeGenerator.GetBentOrStraightCurveOnPlane(curve[1], 
                    CurvePartName.End, edgeOuterPerimeterCutCurves, edgeInnerPerimeterCutCurves, 
                    _elementData, _rebarBarType, _planeDist);

                tempLongStartLShapeEdgeCurves.Add(tempLongFirstCurve);
                tempLongEndLShapeEdgeCurves.Add(tempLongSecondCurve);
            }

            var resultLShapeEdgeCurves = new List<List<Curve>>();
            var resultCurvesVec = new List<List<XYZ>>();

            // resultCurvesVec holds the directions of the two shifted legs, in the same order as
            // the bars before the length filter.
            for (var i = 0; i < tempLongStartLShapeEdgeCurves.Count; i++)
            {
                var tempCol = new List<Curve>();
                tempCol.AddRange(tempLongStartLShapeEdgeCurves[i]);
                tempCol.AddRange(tempLongEndLShapeEdgeCurves[i]);
                resultLShapeEdgeCurves.Add(tempCol);
                resultCurvesVec.Add(new List<XYZ> { lShapeEdgeCurves[i][0].GetVectorOfCurve(), lShapeEdgeCurves[i][1].GetVectorOfCurve() });
            }

            var tempCurvesStart = new List<List<Curve>>();
            var tempCurvesEnd = new List<List<Curve>>();

            foreach (var curves in diagonalLShapeEdgeCurves)
            {
                var tempFirstCurve = CurveShapeGenerator.GetBentOrStraightCurveOnPlane(curves[0], CurvePartName.Start, edgeOuterPerimeterCutCurves, edgeInnerPerimeterCutCurves,
                    _elementData, _rebarBarType, _planeDist);

                var tempSecondCurve =  CurveShapeGenerator.GetBentOrStraightCurveOnPlane(curves[2], CurvePartName.End, edgeOuterPerimeterCutCurves, edgeInnerPerimeterCutCurves, 
                    _elementData, _rebarBarType, _planeDist);

                tempCurvesStart.Add(tempFirstCurve);
                tempCurvesEnd.Add(tempSecondCurve);
            }

            var resultDiagonalCurves = new List<List<Curve>>();
            var diagonalCurvesVector = new List<XYZ>();

            // Each diagonal bar is built as the shaped start leg, the middle segment and the
            // shaped end leg, and its vector is the middle segment's direction.
            for (var i = 0; i < tempCurvesStart.Count; i++)
            {
                var tempCol = new List<Curve>();
                tempCol.AddRange(tempCurvesStart[i]);
                tempCol.Add(diagonalLShapeEdgeCurves[i][1]);
                tempCol.AddRange(tempCurvesEnd[i]);
                resultDiagonalCurves.Add(tempCol);
                diagonalCurvesVector.Add(diagonalLShapeEdgeCurves[i][1].GetVectorOfCurve());
            }
            // The minimum-length filter runs last, after shaping, so the lengths it checks include
            // any bends added at the free ends.
            CurveShapeGenerator.FilterCurvesByMinLength(resultLShapeEdgeCurves, _minBarLength);
            CurveShapeGenerator.FilterCurvesByMinLength(resultDiagonalCurves, _minBarLength);

            return Tuple.Create(resultLShapeEdgeCurves, resultDiagonalCurves, resultCurvesVec, diagonalCurvesVector);
        }
    }
}
