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
using SybeMex.Revit.UnitUtilities.Converters.Model;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement
{
    /// <summary>
    /// Builds the bar lines of additional edge bars: one bar along each perimeter edge of the layer
    /// that the item's wall edge names, inside the edge cover, on the plane of the item's face
    /// cover. All lengths are in Revit internal units (feet).
    /// </summary>
    public class AdditionalEdgeRebarCurvesCreator
    {
        #region Private Fields

        private readonly RebarBarType _rebarBarType;
        private readonly int _count;
        private readonly double _barDiam;
        private readonly double _edgeCover, _startCover, _endCover;
        private readonly double _exteriorCover, _interiorCover;
        private readonly double _ancLength, _lShapeLegLength;
        private readonly double _minSearchDist, _maxSearchDist;
        private readonly double _minBarLength;
        private readonly double _layerWidth;
        private readonly double _planeDist;
        private readonly BarShape _barShape;
        private readonly PositionName _wallEdge;
        private readonly LayerSideName _layerPosition, _itemPosition, _coverSide;

        // Edges that a door or window cuts into the perimeter get no additional bar.
        private readonly bool _excludePerimeterDoorCurves = true;

        private readonly WallDataCollector _elementData;
        private readonly XYZ _wallNormal;
        private readonly XYZ _horDirection, _verDirection;
        private int _outwardSign = 1;

        #endregion

        #region Constructor

        /// <summary>
        /// Covers are kept to the bar axis, so half the bar diameter is added to each of them.
        /// </summary>
        public AdditionalEdgeRebarCurvesCreator(WallDataCollector elementData, AddEdgeItemInConfig config,
            RebarBarType rebarBarType, CommonSettings commonSettings)
        {
            _rebarBarType = rebarBarType;
            _count = config.Count;
            _barDiam = _rebarBarType?.BarModelDiameter ?? 0;

            _edgeCover = config.EdgeCover + _barDiam / 2;
            // As for the perimeter edges, an edge cover at or below 0.1 mm is raised to 0.11 mm so
            // that the bar never lies on the wall edge itself.
            if (_edgeCover < 0.1 / ModelUnitsConverter.MillimetresPerFoot)
            {
                _edgeCover = 0.11 / ModelUnitsConverter.MillimetresPerFoot;
            }

            _startCover = config.StartCover + _barDiam / 2;
            _endCover = config.EndCover + _barDiam / 2;
            _exteriorCover = config.ExteriorCover + _barDiam / 2;
            _interiorCover = config.InteriorCover + _barDiam / 2;
            _ancLength = config.AnchorageLength;
            _lShapeLegLength = config.LShapeLegLength;
            _minSearchDist = config.MinSearchDist;
            _maxSearchDist = config.MaxSearchDist;
            _barShape = config.BarShape;
            _wallEdge = config.WallEdge;
            _minBarLength = commonSettings.MinimalRebarLength;

            _elementData = elementData;
            _wallNormal = _elementData.WallNormal;
            _horDirection = _elementData.HorizontalDirection;
            _verDirection = _elementData.VerticalDirection;
            _layerWidth = _elementData.GetLayerWidth();
            _layerPosition = _elementData.LayerSideName;
            _itemPosition = config.LayerSide;
            _coverSide = config.CoverSide;

            _planeDist = GetPlaneDistance();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// One curve list per bar: the bar along the edge, with a leg at its start for an L shape
        /// and at both ends for a U shape. Bars shorter than the minimal rebar length are left out.
        /// </summary>
        public List<List<Curve>> GetAdditionalEdgeCurvesOffset()
        {
            var barCurves = new List<List<Curve>>();

            foreach (var edge in GetAdditionalEdgeOriginalCurves())
            {
                var bar = GetEdgeBar(edge);
                if (bar.Count != 0) barCurves.Add(bar);
            }

            CurveShapeGenerator.FilterCurvesByMinLength(barCurves, _minBarLength);

            return barCurves;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Distance of the bar plane from the collector's face. A single bar follows its own side,
        /// several bars follow the collector's face. A cover side other than Default moves the
        /// plane to that face's cover, or to the middle of the layer for Center.
        /// </summary>
        private double GetPlaneDistance()
        {
            var side = _count == 1 ? _itemPosition : _layerPosition;
            var sameFaceCover = _layerPosition == LayerSideName.Internal ? _interiorCover : _exteriorCover;

            var planeDist = side == LayerSideName.Center ? _layerWidth / 2 : sameFaceCover;

            if (_coverSide == LayerSideName.Center)
            {
                planeDist = _layerWidth / 2;
            }
            else if (_coverSide == LayerSideName.External)
            {
                planeDist = _layerPosition == LayerSideName.Internal ? _layerWidth - _exteriorCover : _exteriorCover;
            }
            else if (_coverSide == LayerSideName.Internal)
            {
                planeDist = _layerPosition == LayerSideName.Internal ? _interiorCover : _layerWidth - _interiorCover;
            }

            return planeDist;
        }

        /// <summary>
        /// The perimeter edges on the bar plane that the wall edge names: those whose outside
        /// faces up, down, towards the wall's start or towards its end, and whose distance from
        /// the wall's top, bottom, start or end lies in the search range.
        /// </summary>
        private List<RebarCurve> GetAdditionalEdgeOriginalCurves()
        {
            var wallCurves = _elementData.GetPerimeterProfileOnPlane(_planeDist).ToList();
            var perimeterCurves = _elementData.GetRebarCurves(wallCurves);

            if (_excludePerimeterDoorCurves)
            {
                foreach (var curves in _elementData.GetPerimeterDoorOrWindowCurves(_planeDist, 0, true, true))
                {
                    foreach (var curve in curves)
                    {
                        var doorCurve = perimeterCurves.Find(x => PointUtils.IsTwoPointsEqual(x.OriginMidPoint, curve.OriginMidPoint));
                        perimeterCurves.Remove(doorCurve);
                    }
                }
            }

            // The cross vectors point out of a perimeter that runs counter-clockwise about the wall
            // normal and into one that runs the other way.
            _outwardSign = GetSignedArea(wallCurves) > 0 ? 1 : -1;

            var wallBottom = _elementData.GetWallLowestPointValue();
            var wallTop = _elementData.GetWallHighestPointValue();

            // The wall start is the end of the location line that the horizontal direction
            // leaves from.
            var wallLocation = _elementData.GetLocationCurveOnPlane(wallCurves.First());
            var isLocationForward = VectorUtils.IsVectorsEqual(VectorUtils.GetVectorOfCurve(wallLocation), _horDirection);
            var wallStart = isLocationForward ? wallLocation.GetEndPoint(0) : wallLocation.GetEndPoint(1);
            var wallEnd = isLocationForward ? wallLocation.GetEndPoint(1) : wallLocation.GetEndPoint(0);

            var topEdge = _wallEdge == PositionName.Top || _wallEdge == PositionName.TopAndBottom;
            var bottomEdge = _wallEdge == PositionName.Bottom || _wallEdge == PositionName.TopAndBottom;
            var startEdge = _wallEdge == PositionName.Start || _wallEdge == PositionName.Left ||
                            _wallEdge == PositionName.StartAndEnd || _wallEdge == PositionName.LeftAndRight;
            var endEdge = _wallEdge == PositionName.End || _wallEdge == PositionName.Right ||
                          _wallEdge == PositionName.StartAndEnd || _wallEdge == PositionName.LeftAndRight;

            var edgeCurves = new List<RebarCurve>();
            foreach (var curve in perimeterCurves)
            {
                var point = curve.Curve.GetMiddlePointOfCurve();
                var outward = curve.CrossVector * _outwardSign;

                var isTop = topEdge && outward.IsVectorsEqual(_verDirection) &&
                            IsInSearchRange(wallTop - point.Z);
                var isBottom = bottomEdge && outward.IsVectorsEqual(_verDirection.Negate()) &&
                               IsInSearchRange(point.Z - wallBottom);
                var isStart = startEdge && outward.IsVectorsEqual(_horDirection.Negate()) &&
                              IsInSearchRange(point.Get2DDistance(wallStart));
                var isEnd = endEdge && outward.IsVectorsEqual(_horDirection) &&
                            IsInSearchRange(point.Get2DDistance(wallEnd));

                if (isTop || isBottom || isStart || isEnd) edgeCurves.Add(curve);
            }

            return edgeCurves;
        }

        /// <summary>
        /// Twice the area the closed curves enclose, positive when they run counter-clockwise
        /// about the wall normal.
        /// </summary>
        private double GetSignedArea(List<Curve> closedCurves)
        {
            var origin = closedCurves[0].GetEndPoint(0);

            return closedCurves.Sum(x =>
                (x.GetEndPoint(0) - origin).CrossProduct(x.GetEndPoint(1) - origin).DotProduct(_wallNormal));
        }

        private bool IsInSearchRange(double distance)
        {
            return _minSearchDist <= distance && distance <= _maxSearchDist;
        }

        /// <summary>
        /// The bar of one edge: the edge moved inward by the edge cover. At a corner where the
        /// perimeter turns inward the bar stops at the start or end cover from the neighbouring
        /// edge and may take a leg along it; where the wall goes on past the corner the bar runs on
        /// by the anchorage length. The bar starts at the wall's start side of a horizontal edge
        /// and at the bottom of a vertical one, which is where the start cover and an L leg go.
        /// </summary>
        private List<Curve> GetEdgeBar(RebarCurve edge)
        {
            var direction = edge.CurVector;
            var inward = edge.CrossVector * -_outwardSign;
            var prevInward = edge.PrevCrossVector * -_outwardSign;
            var nextInward = edge.NextCrossVector * -_outwardSign;

            var isForward = direction.DotProduct(_horDirection) + direction.DotProduct(_verDirection) > 0;
            var coverAtFirst = isForward ? _startCover : _endCover;
            var coverAtLast = isForward ? _endCover : _startCover;

            var firstPoint = edge.Curve.GetEndPoint(0).OffsetPoint(_edgeCover, inward);
            var lastPoint = edge.Curve.GetEndPoint(1).OffsetPoint(_edgeCover, inward);

            // The neighbour turns inward when the edge runs into the wall side of it. The bar then
            // reaches the cover line parallel to that neighbour.
            var firstCosine = direction.DotProduct(prevInward);
            var lastCosine = direction.Negate().DotProduct(nextInward);
            var isFirstCorner = firstCosine > 1e-6;
            var isLastCorner = lastCosine > 1e-6;

            firstPoint = isFirstCorner
                ? firstPoint.OffsetPoint((coverAtFirst - _edgeCover * inward.DotProduct(prevInward)) / firstCosine, direction)
                : firstPoint.OffsetPoint(_ancLength, direction.Negate());
            lastPoint = isLastCorner
                ? lastPoint.OffsetPoint((coverAtLast - _edgeCover * inward.DotProduct(nextInward)) / lastCosine, direction.Negate())
                : lastPoint.OffsetPoint(_ancLength, direction);

            // An edge too short for its covers gives no bar.
            if ((lastPoint - firstPoint).DotProduct(direction) <= 0) return new List<Curve>();

            var bar = new List<Curve> { Line.CreateBound(firstPoint, lastPoint) };

            // A leg needs room for the bend, as for the perimeter corner bars.
            var canBend = _lShapeLegLength > (_rebarBarType?.StandardBendDiameter ?? 0);
            var legAtStart = _barShape == BarShape.UShape || _barShape == BarShape.LShape;
            var legAtEnd = _barShape == BarShape.UShape;

            var legAtFirst = canBend && (isForward ? legAtStart : legAtEnd) && isFirstCorner;
            var legAtLast = canBend && (isForward ? legAtEnd : legAtStart) && isLastCorner;

            // The legs run along the neighbouring edges, away from the corner.
            if (legAtFirst)
            {
                bar.Insert(0, Line.CreateBound(firstPoint.OffsetPoint(_lShapeLegLength, edge.PrevVector.Negate()), firstPoint));
            }

            if (legAtLast)
            {
                bar.Add(Line.CreateBound(lastPoint, lastPoint.OffsetPoint(_lShapeLegLength, edge.NextVector)));
            }

            if (isForward) return bar;

            // The bar is turned round so that it starts on the wall's start side or at the bottom.
            var reversedBar = bar.Select(x => x.CreateReversed()).ToList();
            reversedBar.Reverse();
            return reversedBar;
        }

        #endregion
    }
}
