using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Geometry;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Utilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamSupportReinforcement
{
    /// <summary>
    /// Builds the U bars of one support item at the beam's end faces. A U has two legs along the
    /// beam and a crossing leg parallel to the end face: a UShape stands upright (legs under the
    /// top and over the bottom) and the bars are spread across the width; a UShape90 lies flat
    /// (legs inside the two sides) and the bars are spread up the height. Without an extension the
    /// crossing leg sits EndCover inside the face and the bar is BarLength long; with one it sits
    /// ExtendDist outside the face and the legs reach AnchorageLength into the beam. The legs
    /// follow the section where they run (an L or T flange gives shorter U bars), keeping the side
    /// covers, which are clear covers like those of the main bars.
    /// </summary>
    public class BeamSupportCurvesCreator
    {
        private readonly BeamDataCollector _elementData;

        private readonly PositionName _facePosition;
        private readonly double _minSearchDist;
        private readonly double _maxSearchDist;
        private readonly BarShape _barShape;
        private readonly double _barLength;
        private readonly double _extendDist;
        private readonly double _ancLength;
        private readonly double _endCover;
        private readonly LayoutDirection _layoutDirection;
        private readonly int _count;
        private readonly double _spacing;
        private readonly double _topCover;
        private readonly double _botCover;
        private readonly double _leftCover;
        private readonly double _rightCover;
        private readonly double _barDiam;

        private readonly XYZ _normal;
        private readonly XYZ _facingDirect;
        private readonly XYZ _handleDirect;
        private readonly Solid _solid;

        public BeamSupportCurvesCreator(BeamDataCollector elementData, SupportItemInConfig config, RebarBarType rebarBarType)
        {
            _elementData = elementData;

            _facePosition = config.FacePosition;
            _minSearchDist = config.MinSearchDist;
            _maxSearchDist = config.MaxSearchDist;
            _barShape = config.BarShape;
            _barLength = config.BarLength;
            _extendDist = config.ExtendDist;
            _ancLength = config.AnchorageLength;
            _endCover = config.EndCover;
            _layoutDirection = config.LayoutDirection;
            _count = config.Count;
            _spacing = config.Spacing;
            _topCover = config.TopCover;
            _botCover = config.BottomCover;
            _leftCover = config.LeftCover;
            _rightCover = config.RightCover;
            _barDiam = rebarBarType?.BarModelDiameter ?? 0;

            // Left is the facing side and right the other, as for the main bars and stirrups.
            _normal = elementData.Normal;
            _facingDirect = elementData.FacingDirect;
            _handleDirect = elementData.HandleDirect;
            _solid = elementData.InstanceSolid;
        }

        /// <summary>
        /// The bars of every end face the item asks for, grouped per face into runs of equal
        /// bars at equal spacing, each run ordered up the layout direction (across the width
        /// towards the facing side, or upwards); empty when no face is found.
        /// </summary>
        public List<List<List<Curve>>> GetSupportMultipleCurves()
        {
            var groups = new List<List<List<Curve>>>();
            foreach (var (facePoint, outward) in GetSupportFaces())
            {
                var bars = GetFaceBars(facePoint, outward);
                if (bars.Count != 0)
                {
                    groups.AddRange(new List<List<List<Curve>>> { bars }.GetColumnCurvesGroupByLength().GetCurvesGroupByDistance());
                }
            }

            return groups;
        }

        /// <summary>
        /// The end faces searched for: the faces that look out of the start (or end) whose
        /// distance from that end of the beam, its farthest such face, is between the search
        /// distances. Each is given by the middle of the section box in its plane and its outward
        /// direction.
        /// </summary>
        private List<(XYZ, XYZ)> GetSupportFaces()
        {
            var center = _elementData.GetFaceCenterPointByWidthHeight();
            var outwards = new List<XYZ>();
            if (_facePosition == PositionName.Start || _facePosition == PositionName.StartAndEnd)
                outwards.Add(_handleDirect.Negate());
            if (_facePosition == PositionName.End || _facePosition == PositionName.StartAndEnd)
                outwards.Add(_handleDirect);

            var faces = new List<(XYZ, XYZ)>();
            foreach (var outward in outwards)
            {
                // The faces' places along the beam from the middle of the section box, which may
                // lie outside the concrete (an L or T with a narrow web).
                var places = FaceUtils.FindFacesByDirection(outward, Transform.Identity, _solid.Faces.Cast<Face>().ToList())
                    .Select(face => (((PlanarFace)face).Origin - center).DotProduct(outward)).ToList();
                foreach (var place in places)
                {
                    var dist = Math.Round(places.Max() - place, 6);
                    if (dist >= Math.Round(_minSearchDist, 6) && dist <= Math.Round(_maxSearchDist, 6))
                    {
                        faces.Add((center.OffsetPoint(place, outward), outward));
                    }
                }
            }

            return faces;
        }

        /// <summary>
        /// The U bars at one face, in the order of their place along the layout direction. A place
        /// where the section leaves no room for the bar between its covers gets none.
        /// </summary>
        private List<List<Curve>> GetFaceBars(XYZ facePoint, XYZ outward)
        {
            var upright = _barShape != BarShape.UShape90;
            // Places are measured from the right side (upright) or the bottom (flat), along
            // layoutDir; the legs lie along sideDir between the section's bounds at each place.
            var layoutDir = upright ? _facingDirect : _normal;
            var sideDir = upright ? _normal : _facingDirect;
            var halfSize = (upright ? _elementData.Width : _elementData.Height) / 2;
            var first = (upright ? _rightCover : _botCover) + _barDiam / 2;
            var last = (upright ? _leftCover : _topCover) + _barDiam / 2;
            var lowCover = (upright ? _botCover : _rightCover) + _barDiam / 2;
            var highCover = (upright ? _topCover : _leftCover) + _barDiam / 2;

            // Along the beam, from the face outwards: the crossing leg, and the inner ends of the legs.
            var cross = DoubleUtilities.IsZero(_extendDist) ? -(_endCover + _barDiam / 2) : _extendDist - _barDiam / 2;
            var inner = DoubleUtilities.IsZero(_extendDist) ? -(_endCover + _barLength) : -_ancLength;
            // The section is read halfway along the legs inside the beam.
            var probe = facePoint.OffsetPoint((Math.Min(cross, 0) + inner) / 2, outward);

            var bars = new List<List<Curve>>();
            foreach (var place in GetPlaces(2 * halfSize - first - last))
            {
                var at = probe.OffsetPoint(-halfSize + first + place, layoutDir);
                var section = _solid.IntersectWithCurve(at.GetCurveFromMidPointByDirection(4 * (_elementData.Width + _elementData.Height), sideDir), null).ToList();
                if (section.Count == 0) continue;

                var low = (section.First().GetEndPoint(0) - at).DotProduct(sideDir) + lowCover;
                var high = (section.Last().GetEndPoint(1) - at).DotProduct(sideDir) - highCover;
                if (high - low < _barDiam) continue;

                var legStart = facePoint.OffsetPoint(-halfSize + first + place, layoutDir);
                XYZ Point(double alongBeam, double side) => legStart.OffsetPoint(alongBeam, outward).OffsetPoint(side, sideDir);
                bars.Add(new List<Curve>
                {
                    Point(inner, high).NewLine(Point(cross, high)),
                    Point(cross, high).NewLine(Point(cross, low)),
                    Point(cross, low).NewLine(Point(inner, low))
                });
            }

            return bars;
        }

        /// <summary>
        /// The places of the bars over the available length, from its start: Right from the
        /// start and Left from the end, Count bars (all that fit when 0) Spacing apart; Middle
        /// spreads Count bars evenly over the whole length, or, with no count, centres all that
        /// fit at Spacing; Distance centres Count bars (all that fit when 0) Spacing apart.
        /// </summary>
        private List<double> GetPlaces(double available)
        {
            if (available < 0) return new List<double>();

            var fit = _spacing > 0 ? (int)Math.Floor(Math.Round(available / _spacing, 4)) + 1 : 1;
            var count = _count > 0 ? Math.Min(_count, fit) : fit;
            if (_layoutDirection == LayoutDirection.Middle && _count > 0)
            {
                return Enumerable.Range(0, _count)
                    .Select(i => _count == 1 ? available / 2 : available * i / (_count - 1)).ToList();
            }

            var span = (count - 1) * _spacing;
            var start = _layoutDirection == LayoutDirection.Left ? available - span
                : _layoutDirection == LayoutDirection.Right ? 0
                : (available - span) / 2;
            return Enumerable.Range(0, count).Select(i => start + i * _spacing).ToList();
        }
    }
}
