/*
 * Builds the bar centrelines for L and B shaped wall connections and lays them out as sets of
 * bars. The configured owner and row position pick a bar shape: a U bar, a five-leg U bar, an L
 * bar or a diagonal L bar. Each shape starts at the end of the longest perimeter curve on the
 * connected side. The public entry point then copies each shape at spaced offsets along the wall's
 * vertical direction and clips every copy against the union of this part's solid and the connected
 * elements' solids. It keeps only the bars whose legs all survive clipping, and can optionally
 * regroup them by length and distance.
 */
using SybeMex.Geometry;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.Connections
{
    /// <summary>
    /// Each instance reads one connection configuration and is then used through
    /// GetConnectionMultipleCurves; all fields except _perimeterReb are fixed in the constructor.
    /// </summary>
    public class LConnectionCurvesCreator
    {
        /// <summary>
        /// Which face and connection kind the bars belong to (LOuter, LInner, BOuter, BInner); this
        /// picks the cover used for the bar plane and which connection types get bars.
        /// </summary>
        private readonly OwnerProperty _configOwner;
        /// <summary>
        /// The row position here selects the bar geometry: Bar3 gives a U bar, Bar4 a five-leg U
        /// bar, Bar5 an L bar and Bar6 a diagonal L bar.
        /// </summary>
        private readonly RowPosition _barShape;
        private readonly RebarBarType _rebarType;

        private readonly double _interiorCover;
        private readonly double _exteriorCover;

        /// <summary>
        /// _lInterior is used both as an anchorage length into this wall and as the leg length of
        /// the generated shapes.
        /// </summary>
        private readonly double _lInterior;
        private readonly double _lExterior;

        /// <summary>
        /// _distA and _distB are offsets measured across the connected element's width; outer and
        /// inner owners use them in swapped roles.
        /// </summary>
        private readonly double _distA;
        private readonly double _distB;

        private readonly LayoutDirection _layoutDirection;
        private readonly double _spacing;

        private readonly double _startOffset;
        private readonly double _endOffset;

        private readonly WallDataCollector _elementData;
        private readonly XYZ _wallNormal;
        private readonly XYZ _faceNormal;
        private readonly XYZ _horDirection;
        private readonly XYZ _verDirection;

        /// <summary>
        /// Total thickness of the layer; plane distances measured from the other face are computed
        /// as this width minus a cover.
        /// </summary>
        private readonly double _layerWidth;

        private readonly double _barDiam;

        private readonly double _minBarLength;
        private readonly double _minDistance;
        /// <summary>
        /// Trim applied to the first and last legs whenever clipping by the solid shortens them.
        /// </summary>
        private readonly double _minCover;

        /// <summary>
        /// When true, the cut bars are regrouped by length and then by distance before being
        /// returned.
        /// </summary>
        private readonly bool _useGroup;

        private readonly List<WallConnectionInfo> _connectionsInfo;

        /// <summary>
        /// Written by GetConnectionOriginalCurves and read by GetConnectionOriginalMultipleCurves,
        /// so it must be filled before the layout step runs.
        /// </summary>
        private List<RebarCurve> _perimeterReb;

        /// <summary>
        /// Copies every setting into readonly fields; only the perimeter curves are computed later.
        /// </summary>
        public LConnectionCurvesCreator(WallDataCollector elementData, List<WallConnectionInfo> connectionsInfo,
            LConnectionItemInConfig config, RebarBarType rebarType, CommonSettings commonSettings, OwnerProperty configOwner)
        {
            _configOwner = configOwner;
            _barShape = config.RowPos;
            _rebarType = rebarType;

            _interiorCover = config.InteriorCover;
            _exteriorCover = config.ExteriorCover;

            _lInterior = config.LInterior;
            _lExterior = config.LExterior;

            _distA = config.DistA;
            _distB = config.DistB;

            _layoutDirection = config.LayoutDirection;
            _spacing = config.Spacing;

            _startOffset = config.StartOffset;
            _endOffset = config.EndOffset;

            _elementData = elementData;
            _wallNormal = _elementData.WallNormal;
            _faceNormal = _elementData.FaceNormal;
            _horDirection = _elementData.HorizontalDirection;
            _verDirection = _elementData.VerticalDirection;

            _layerWidth = _elementData.GetLayerWidth();

            _minBarLength = commonSettings.MinimalRebarLength;
            _minDistance = commonSettings.MinimalDistanceBetweenBars;
            _minCover = commonSettings.MinCover;

            // A missing bar type gives a diameter of zero, so every half-diameter correction below
            // becomes zero.
            _barDiam = _rebarType?.BarModelDiameter ?? 0;

            _useGroup = commonSettings.ConnectionSet;

            _connectionsInfo = connectionsInfo;
        }

        /// <summary>
        /// Returns one base bar per connection end, keyed by ConnectedEndIndex. A connection whose
        /// type does not match the owner, or whose row position has no case, adds nothing. Two
        /// matching connections on the same end make Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, List<Curve>> GetConnectionOriginalCurves()
        {
            var groupedCurves = new Dictionary<int, List<Curve>>();

            // The bar plane lies one cover plus half a bar from the face; with covers 0.03 and a
            // bar of 0.02 it lies 0.04 from the face.
            double planeDist = _configOwner switch
            {
                OwnerProperty.LOuter => _exteriorCover + _barDiam / 2,
                OwnerProperty.BOuter => _exteriorCover + _barDiam / 2,
                OwnerProperty.LInner => _interiorCover + _barDiam / 2,
                OwnerProperty.BInner => _interiorCover + _barDiam / 2,
                _ => _exteriorCover + _barDiam / 2,
            };
            // For an L bar, a non-zero cover on the opposite side moves the plane so it is
            // measured from that side. For example, width 0.3, interior cover 0.03 and bar 0.02
            // give 0.3 - 0.03 - 0.01 = 0.26.
            if (_configOwner == OwnerProperty.LOuter && _barShape == RowPosition.Bar5 && _interiorCover > 0)
                planeDist = _layerWidth - _interiorCover - _barDiam / 2;
            if (_configOwner == OwnerProperty.LInner && _barShape == RowPosition.Bar5 && _exteriorCover > 0)
                planeDist = _layerWidth - _exteriorCover - _barDiam / 2;

            // The perimeter profile is taken on the chosen plane so the base bars lie in the bar
            // layer.
            var profileOnPlane = _elementData.GetPerimeterProfileOnPlane(planeDist).ToList();
            _perimeterReb = _elementData.GetRebarCurves(profileOnPlane);

            foreach (var info in _connectionsInfo)
            {
                // End 0 maps to the left side and end 1 to the right. The longest curve on that
                // side is used, so at least one perimeter curve must exist there or Last throws.
                PositionName side = info.ConnectedEndIndex == 0 ? PositionName.Left : PositionName.Right;
                var rebar = _perimeterReb.FindAll(x => x.Side == side).OrderBy(y => y.Curve.Length).Last();

                XYZ absOrigin;
                XYZ absDirection;

                // At end 0 the bar starts from the curve's end point and points along the
                // horizontal direction. At end 1 it starts from the start point and points the
                // opposite way, so both cases point away from the wall body.
                if (info.ConnectedEndIndex == 0)
                {
                    absOrigin = rebar.Curve.GetEndPoint(1);
                    absDirection = _horDirection;
                }
                else
                {
                    absOrigin = rebar.Curve.GetEndPoint(0);
                    absDirection = _horDirection.Negate();
                }

                // The && binds tighter than ||, so this reads as (LOuter type with LOuter owner)
                // or (LInner type with LInner owner).
                if (info.ConnectionType == WallConnectionType.LOuter && _configOwner == OwnerProperty.LOuter ||
                    info.ConnectionType == WallConnectionType.LInner && _configOwner == OwnerProperty.LInner)
                {
                    if (_barShape == RowPosition.Bar3)
                    {
                        // The start point is pushed past the wall end by the anchorage plus
                        // _distA; the U bar then runs back toward the wall.
                        var startPt = absOrigin.OffsetPoint(_lInterior + _distA, absDirection);
                        var curveList = GetUShapeBar(startPt, absDirection.Negate());
                        groupedCurves.Add(info.ConnectedEndIndex, curveList);
                    }
                    else if (_barShape == RowPosition.Bar4)
                    {
                        // The start point is pushed out by the anchorage plus the connected
                        // element's full width.
                        var startPt = absOrigin.OffsetPoint(_lInterior + info.ConnectedToElementWidth, absDirection);
                        var curveList = GetComplexUShapeBar(startPt, absDirection.Negate(), planeDist, info);
                        groupedCurves.Add(info.ConnectedEndIndex, curveList);
                    }
                    else if (_barShape == RowPosition.Bar5)
                    {
                        // A zero distance is replaced by what is left of the connected width. For
                        // example, width 0.8, _distA 0.1 and bar 0.02 give 0.8 - 0.1 - 0.02 =
                        // 0.68.
                        double len;
                        if (_configOwner == OwnerProperty.LOuter)
                        {
                            len = _distB == 0 ? info.ConnectedToElementWidth - _distA - _barDiam : _distB;
                        }
                        else
                        {
                            len = _distA == 0 ? info.ConnectedToElementWidth - _distB - _barDiam : _distA;
                        }
                        var startPt = absOrigin.OffsetPoint(_lInterior + len, absDirection);
                        var curveList = GetLShapeBar(startPt, absDirection.Negate(), info);
                        groupedCurves.Add(info.ConnectedEndIndex, curveList);
                    }
                    else if (_barShape == RowPosition.Bar6)
                    {
                        // The diagonal bar starts from the unshifted perimeter end point; its legs
                        // come from line intersections rather than from fixed offsets.
                        var curveList = GetLDiagonalShapeBar(absOrigin, absDirection.Negate(), planeDist, info);
                        groupedCurves.Add(info.ConnectedEndIndex, curveList);
                    }
                }
                else if (info.ConnectionType == WallConnectionType.BOuter && _configOwner == OwnerProperty.BOuter ||
                    info.ConnectionType == WallConnectionType.BInner && _configOwner == OwnerProperty.BInner)
                {
                    if (_barShape == RowPosition.Bar3)
                    {
                        // For B connections the U bar starts one connected width closer than in
                        // the L case.
                        var startPt = absOrigin.OffsetPoint(_lInterior + _distA - info.ConnectedToElementWidth, absDirection);
                        var curveList = GetUShapeBar(startPt, absDirection.Negate());
                        groupedCurves.Add(info.ConnectedEndIndex, curveList);
                    }
                    else if (_barShape == RowPosition.Bar4)
                    {
                        var startPt = absOrigin.OffsetPoint(_lInterior, absDirection);
                        var curveList = GetComplexUShapeBar(startPt, absDirection.Negate(), planeDist, info);
                        groupedCurves.Add(info.ConnectedEndIndex, curveList);
                    }
                }
            }

            return groupedCurves;
        }

        /// <summary>
        /// Turns each base bar into a list of copies spaced along the vertical direction. Layers
        /// run from outer to inner: connection end, then bar position, then bar segments. The
        /// longest perimeter curve on the matching side gives the span being filled.
        /// </summary>
        private List<List<List<Curve>>> GetConnectionOriginalMultipleCurves()
        {
            var groupedCurves = GetConnectionOriginalCurves();

            var resultCurveGroups = new List<List<List<Curve>>>();
            for (int i = 0; i < groupedCurves.Count; i++)
            {
                RebarCurve rebar;
                if (groupedCurves.ElementAt(i).Key == 0)
                {
                    rebar = _perimeterReb.FindAll(x => x.Side == PositionName.Left).OrderBy(y => y.Curve.Length).Last();
                }
                else
                {
                    rebar = _perimeterReb.FindAll(x => x.Side == PositionName.Right).OrderBy(y => y.Curve.Length).Last();
                }

                double axisLength;
                List<Curve> curveGroup;
                IEnumerable<double> rangeOffset;
                XYZ dir = _verDirection;

                // Centred layout: when the span minus both start offsets is not a whole number of
                // spacings, whole spacings are centred instead. For example, length 3.0, offset
                // 0.1 and spacing 0.5 give 2.8, which is off by 0.2. The floor gives 2.5, so both
                // margins become 0.25.
                if (_layoutDirection == LayoutDirection.CenterFromStart)
                {
                    axisLength = rebar.Curve.Length - 2 * _startOffset;

                    var tolerance = _elementData.Doc.Application.ShortCurveTolerance;
                    // The document's short-curve tolerance decides whether the span already counts
                    // as a whole multiple of the spacing.
                    if (Math.Abs(axisLength - Math.Round(axisLength / _spacing) * _spacing) > tolerance)
                    {
                        var axisDistance = Math.Floor(axisLength / _spacing) * _spacing;
                        var offset = (rebar.Curve.Length - axisDistance) / 2;
                        rangeOffset = CurveShapeGenerator.Range(rebar.Curve.Length - 2 * offset, _spacing, _minDistance);
                        curveGroup = CurveShapeGenerator.GetCurvesOffsetByDirection(groupedCurves.ElementAt(i).Value, offset, _verDirection);
                    }
                    else
                    {
                        rangeOffset = CurveShapeGenerator.Range(rebar.Curve.Length - 2 * _startOffset, _spacing, _minDistance);
                        curveGroup = CurveShapeGenerator.GetCurvesOffsetByDirection(groupedCurves.ElementAt(i).Value, _startOffset, _verDirection);
                    }
                }
                else if (_layoutDirection == LayoutDirection.FromStart)
                {
                    axisLength = rebar.Curve.Length - _startOffset - _endOffset;
                    rangeOffset = CurveShapeGenerator.Range(axisLength, _spacing, _minDistance);
                    curveGroup = CurveShapeGenerator.GetCurvesOffsetByDirection(groupedCurves.ElementAt(i).Value, _startOffset, _verDirection);
                }
                else if (_layoutDirection == LayoutDirection.MaximumSpacing)
                {
                    axisLength = rebar.Curve.Length - _startOffset - _endOffset;
                    rangeOffset = CurveShapeGenerator.Range(axisLength, _spacing, _spacing);
                    curveGroup = CurveShapeGenerator.GetCurvesOffsetByDirection(groupedCurves.ElementAt(i).Value, _startOffset, _verDirection);
                }
                else
                {
                    axisLength = rebar.Curve.Length - _endOffset - _startOffset;
                    rangeOffset = CurveShapeGenerator.Range(axisLength, _spacing, _spacing);
                    curveGroup = CurveShapeGenerator.GetCurvesOffsetByDirection(groupedCurves.ElementAt(i).Value, rebar.Curve.Length - _endOffset, _verDirection);
                    dir = _verDirection.Negate();
                }

                var multipleCurves = new List<List<Curve>>();
                // Each offset from the range gives one copy of the whole base bar, so the number
                // of bars equals the number of offsets.
                foreach (double offset in rangeOffset)
                {
                    var curves = CurveShapeGenerator.GetCurvesOffsetByDirection(curveGroup, offset, dir);
                    multipleCurves.Add(curves);
                }
                resultCurveGroups.Add(multipleCurves);
            }

            return resultCurveGroups;
        }

        /// <summary>
        /// Order matters here: the bars are laid out, then clipped by the unified solid, and only
        /// the clipped result is regrouped.
        /// </summary>
        public List<List<List<Curve>>> GetConnectionMultipleCurves()
        {
            var originalGroups = GetConnectionOriginalMultipleCurves();
            var solidForCut = GetUnifiedSolid();
            var cutCurveGroups = GetCutCurves(originalGroups, solidForCut);

            if (_useGroup)
            {
                var groupedCurveGroups = CurveShapeGenerator.GetCurvesGroupByLength(cutCurveGroups);
                return CurveShapeGenerator.GetCurvesGroupByDistance(groupedCurveGroups);
            }
            else
            {
                return cutCurveGroups;
            }
        }

        /// <summary>
        /// Three legs: in along the given direction, across the layer between the covers, and back
        /// by the first leg's length. For example, width 0.3, covers 0.03 and bar 0.02 give a cross
        /// leg of 0.22.
        /// </summary>
        private List<Curve> GetUShapeBar(XYZ startPt, XYZ firstCurveDirect)
        {
            var firstPt = startPt.OffsetPoint(_lInterior - _barDiam / 2, firstCurveDirect);
            // The cross leg runs against the face normal, from the face the bar plane was measured
            // from toward the opposite one.
            var secondPt = firstPt.OffsetPoint(_layerWidth - _exteriorCover - _interiorCover - _barDiam, _faceNormal.Negate());
            var thirdPt = secondPt.OffsetPoint(startPt.DistanceTo(firstPt), firstCurveDirect.Negate());

            Curve line1 = Line.CreateBound(startPt, firstPt);
            Curve line2 = Line.CreateBound(firstPt, secondPt);
            Curve line3 = Line.CreateBound(secondPt, thirdPt);

            return new List<Curve>() { line1, line2, line3 };
        }

        /// <summary>
        /// Five legs wrap around the connected element. Outer owners use _distB on the outgoing leg
        /// and _distA on the returning leg, and inner owners swap them. The cover used on the
        /// return leg also switches side.
        /// </summary>
        private List<Curve> GetComplexUShapeBar(XYZ startPt, XYZ firstCurveDirect, double planeDist, WallConnectionInfo info)
        {
            var distOut = _configOwner is OwnerProperty.LOuter or OwnerProperty.BOuter ? _distB : _distA;
            var distIn = _configOwner is OwnerProperty.LOuter or OwnerProperty.BOuter ? _distA : _distB;

            var extCov = _configOwner is OwnerProperty.LOuter or OwnerProperty.BOuter ? _interiorCover : _exteriorCover;

            var firstPt = startPt.OffsetPoint(_lInterior + info.ConnectedToElementWidth - distOut - _barDiam / 2,
                firstCurveDirect);
            // This leg runs along the connected element's direction for the rest of the layer
            // beyond the bar plane, plus _lExterior.
            var secondPt = firstPt.OffsetPoint(_layerWidth - planeDist + _lExterior - _barDiam / 2, info.ConnectedToElementDirection);
            // The back leg spans the connected width less both distances and one diameter. For
            // example, 0.8 - 0.1 - 0.1 - 0.02 = 0.58.
            var thirdPt = secondPt.OffsetPoint(info.ConnectedToElementWidth - _distB - _distA - _barDiam, firstCurveDirect.Negate());
            var fourthPt = thirdPt.OffsetPoint(_lExterior + extCov, info.ConnectedToElementDirection.Negate());
            var fifthPt = fourthPt.OffsetPoint(_lInterior + distIn + _barDiam / 2, firstCurveDirect.Negate());

            Curve line1 = Line.CreateBound(startPt, firstPt);
            Curve line2 = Line.CreateBound(firstPt, secondPt);
            Curve line3 = Line.CreateBound(secondPt, thirdPt);
            Curve line4 = Line.CreateBound(thirdPt, fourthPt);
            Curve line5 = Line.CreateBound(fourthPt, fifthPt);

            return new List<Curve>() { line1, line2, line3, line4, line5 };
        }

        /// <summary>
        /// Two legs of equal length: one along the given direction and one turning along the
        /// connected element.
        /// </summary>
        private List<Curve> GetLShapeBar(XYZ startPt, XYZ directToPartEndPt, WallConnectionInfo info)
        {
            var firstPt = startPt.OffsetPoint(_lInterior - _barDiam / 2, directToPartEndPt);
            var secondPt = firstPt.OffsetPoint(_lInterior - _barDiam / 2, info.ConnectedToElementDirection);

            Curve line1 = Line.CreateBound(startPt, firstPt);
            Curve line2 = Line.CreateBound(firstPt, secondPt);

            return new List<Curve>() { line1, line2 };
        }

        /// <summary>
        /// Builds a three-leg bar whose middle leg is a diagonal across the corner. The diagonal
        /// lies at _distA plus half a bar from an inner corner point, perpendicular to the line
        /// from that point to the face-side point. The end legs come from intersecting it with two
        /// unbound lines and extending by _lInterior.
        /// </summary>
        private List<Curve> GetLDiagonalShapeBar(XYZ partEndPt, XYZ directToPartEndPt, double planeDist, WallConnectionInfo info)
        {
            var cntPt = partEndPt.OffsetPoint(_layerWidth - planeDist, _faceNormal.Negate()).OffsetPoint(info.ConnectedToElementWidth, directToPartEndPt.Negate());
            var commonPt = partEndPt.OffsetPoint(planeDist, _faceNormal);

            var commonDir = VectorUtils.GetVector(cntPt, commonPt);
            Curve line2 = Line.CreateUnbound(cntPt.OffsetPoint(_distA + _barDiam / 2, commonDir), commonDir.CrossProduct(_verDirection));

            Curve line1 = Line.CreateUnbound(partEndPt, _horDirection);
            XYZ dir;
            // The sign of the perpendicular depends on which end is connected and on which side of
            // the wall normal the connected element points. This keeps the third line offset
            // toward the bar plane in both cases.
            if ((info.ConnectedEndIndex == 0 && VectorUtils.IsVectorPointingToSide(info.ConnectedToElementDirection, _wallNormal, 0))
                || (info.ConnectedEndIndex == 1 && VectorUtils.IsVectorPointingToSide(info.ConnectedToElementDirection, _wallNormal.Negate(), 0)))
            {
                dir = info.ConnectedToElementDirection.CrossProduct(_verDirection);
            }
            else
            {
                dir = info.ConnectedToElementDirection.CrossProduct(_verDirection).Negate();
            }
            Curve line3 = Line.CreateUnbound(partEndPt.OffsetPoint(planeDist, dir.Negate()), info.ConnectedToElementDirection);

            var intPt1 = line1.GetCurvesIntersectionPoint(line2);
            var intPt2 = line3.GetCurvesIntersectionPoint(line2);

            // Each end leg extends _lInterior beyond its bend point, one back along this wall and
            // one along the connected element.
            var pt1 = intPt1.OffsetPoint(_lInterior, directToPartEndPt.Negate());
            var pt2 = intPt2.OffsetPoint(_lInterior, info.ConnectedToElementDirection);

            Curve retLine1 = Line.CreateBound(pt1, intPt1);
            Curve retLine2 = Line.CreateBound(intPt1, intPt2);
            Curve retLine3 = Line.CreateBound(intPt2, pt2);

            (retLine1, retLine3) = UpdateLDiagonalBarLengthByRevitRounding(retLine1, retLine2, retLine3);

            return new List<Curve>() { retLine1, retLine2, retLine3 };
        }

        /// <summary>
        /// Offsets the three legs by half a diameter perpendicular to each leg and intersects the
        /// offset lines. It then lengthens the outer legs by how much each leg's length differs
        /// from its offset length.
        /// </summary>
        private (Curve scaledCurve1, Curve scaledCurve3) UpdateLDiagonalBarLengthByRevitRounding(Curve curve1, Curve curve2, Curve curve3)
        {
            var dir1 = curve1.GetVectorOfCurve();
            var dir2 = curve2.GetVectorOfCurve();
            var dir3 = curve3.GetVectorOfCurve();

            Curve leftCntLine = curve1.OffsetCurveByDirection(dir1.CrossProduct(_verDirection), _barDiam / 2);
            Curve cntCentreLine = curve2.OffsetCurveByDirection(dir2.CrossProduct(_verDirection), _barDiam / 2);
            Curve rightCntLine = curve3.OffsetCurveByDirection(dir3.CrossProduct(_verDirection), _barDiam / 2);

            // The end points are read before MakeUnbound, because an unbound line has no end
            // points.
            var axisStartPt = leftCntLine.GetEndPoint(0);
            var axisEndPt = rightCntLine.GetEndPoint(1);

            leftCntLine.MakeUnbound();
            cntCentreLine.MakeUnbound();
            rightCntLine.MakeUnbound();

            var pt1 = leftCntLine.GetCurvesIntersectionPoint(cntCentreLine);
            var pt2 = cntCentreLine.GetCurvesIntersectionPoint(rightCntLine);

            Curve axisOffsetLine1 = Line.CreateBound(axisStartPt, pt1);   // Высчитываем фактические длинны нижних стержней
            Curve axisOffsetLine2 = Line.CreateBound(pt2, axisEndPt);

            // Each difference is applied to one end only: the start of the first leg and the end
            // of the third leg.
            double ext = curve1.Length - axisOffsetLine1.Length;
            double cor = curve3.Length - axisOffsetLine2.Length;

            var lengthenCurve1 = curve1.LenthenCurve(ext, 0);
            var lengthenCurve2 = curve3.LenthenCurve(0, cor);

            return (lengthenCurve1, lengthenCurve2);
        }

        /// <summary>
        /// Clips every segment of every bar against the solid and keeps a bar only when all of its
        /// segments survive. A connection end whose bars are all dropped is left out of the result.
        /// </summary>
        private List<List<List<Curve>>> GetCutCurves(List<List<List<Curve>>> originalCurves, Solid cutSolid)
        {
            var curveGroups = new List<List<List<Curve>>>();
            foreach (var curveSet in originalCurves)
            {
                var cutCurveGroups = new List<List<Curve>>();
                foreach (var curveList in curveSet)
                {
                    var cutCurves = new List<Curve>();
                    for (int i = 0; i < curveList.Count; i++)
                    {
                        var curves = CurveShapeGenerator.GetCutCurvesBySolid(curveList[i], cutSolid);
                        // A segment with no piece inside the solid is skipped, which leaves the
                        // count short so the whole bar is dropped.
                        if (curves.Count is 0)
                            continue;

                        Curve cutCurve;
                        // The first leg keeps the last piece returned and the last leg keeps the
                        // first. If clipping shortened a leg, its free end is pulled back by the
                        // minimum cover.
                        if (i == 0)
                        {
                            cutCurve = curves.Last();
                            if (!curveList[i].IsLengthOfCurvesEqual(cutCurve))
                                cutCurve = cutCurve.LenthenCurve(-_minCover, 0);
                        }
                        else if (i == curveList.Count - 1)
                        {
                            cutCurve = curves.First();
                            if (!curveList[i].IsLengthOfCurvesEqual(cutCurve))
                                cutCurve = cutCurve.LenthenCurve(0, -_minCover);
                        }
                        else
                        {
                            // An inner segment must come out at full length. If it was shortened,
                            // the loop stops and the bar is dropped.
                            cutCurve = curves.First();
                            if (!curveList[i].IsLengthOfCurvesEqual(cutCurve))
                                break;
                        }

                        cutCurves.Add(cutCurve);
                    }

                    if (curveList.Count == cutCurves.Count)
                        cutCurveGroups.Add(cutCurves);
                }

                if (cutCurveGroups.Count is not 0)
                    curveGroups.Add(cutCurveGroups);
            }

            return curveGroups;
        }

        /// <summary>
        /// Combines this part's solid with the largest-volume solid of each connected element into
        /// a single solid that the bars are clipped against.
        /// </summary>
        private Solid GetUnifiedSolid()
        {
            var solidForCut = _elementData.GetPartSolid();
            foreach (var connection in _connectionsInfo)
            {
                // Null solids are ordered with a null volume key. If an element has no solids,
                // LastOrDefault gives null and that element is skipped.
                var solidToBeCut = _elementData.Doc.GetElement(new ElementId(connection.ConnectToElementId))
                    .GetSolids().OrderBy(x => x?.Volume).LastOrDefault();
                if (solidToBeCut is not null)
                {
                    solidForCut = BooleanOperationsUtils.ExecuteBooleanOperation(solidForCut, solidToBeCut, BooleanOperationsType.Union);
                }
            }

            return solidForCut;
        }
    }
}
