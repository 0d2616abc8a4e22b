using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace SybeMex.Geometry
{
    /// <summary>
    /// Curves: making, lengthening, measuring and comparing them, and curve loops built from them.
    /// </summary>
    public static class CurveUtils
    {
        public static XYZ GetEndPoint(Curve curve, int index) => curve.GetEndPoint(index);

        /// <summary>
        /// The curve lengthened backwards from its start by atStart and forwards from its end by
        /// atEnd, along the curve (an arc stays on its circle); a negative value shortens that end.
        /// Throws ArgumentsInconsistentException when too little of the curve would be left.
        /// </summary>
        public static T LenthenCurve<T>(this T curve, double atStart, double atEnd) where T : Curve
        {
            if (curve is Arc arc)
                return (T)(Curve)LengthenArc(arc, atStart, atEnd);

            XYZ direction = curve.GetVectorOfCurve();
            XYZ start = curve.GetEndPoint(0) - direction * atStart;
            XYZ end = curve.GetEndPoint(1) + direction * atEnd;
            if ((end - start).DotProduct(direction) < Line.ShortCurveTolerance)
                throw new ArgumentsInconsistentException("The lengthened curve would be too short.");

            return (T)(Curve)Line.CreateBound(start, end);
        }

        /// <summary>
        /// The curve lengthened as LenthenCurve does: an arc along its circle, by arc lengths.
        /// </summary>
        public static Curve LenthenCurveArc(Curve arc, double atStart, double atEnd)
        {
            return arc.LenthenCurve(atStart, atEnd);
        }

        private static Arc LengthenArc(Arc arc, double atStart, double atEnd)
        {
            double startAngle = arc.GetEndParameter(0) - atStart / arc.Radius;
            double endAngle = arc.GetEndParameter(1) + atEnd / arc.Radius;
            if ((endAngle - startAngle) * arc.Radius < Line.ShortCurveTolerance)
                throw new ArgumentsInconsistentException("The lengthened arc would be too short.");

            return Arc.Create(arc.Center, arc.Radius, startAngle, endAngle, arc.XDirection, arc.YDirection);
        }

        /// <summary>
        /// The arc of the given radius about the plane's origin, from the start angle to the end
        /// angle measured from the plane's X axis towards its Y axis.
        /// </summary>
        public static Arc NewArc(Plane plane, double radius, double startAngle, double endAngle)
        {
            return Arc.Create(plane, radius, startAngle, endAngle);
        }

        /// <summary>
        /// The unit direction of the curve, as VectorUtils.GetVectorOfCurve gives it.
        /// </summary>
        public static XYZ GetVectorOfCurve(this Curve curve)
        {
            return VectorUtils.GetVectorOfCurve(curve);
        }

        /// <summary>
        /// The line from the point along the direction, of the given length.
        /// </summary>
        public static Curve GetCurveFromPointByDirection(this XYZ start, double length, XYZ direction)
        {
            return LineUtils.NewLine(start, start.OffsetPoint(length, direction));
        }

        /// <summary>
        /// The line along the direction, of the given length, whose middle is the point.
        /// </summary>
        public static Curve GetCurveFromMidPointByDirection(this XYZ middle, double length, XYZ direction)
        {
            return LineUtils.NewLine(middle.OffsetPoint(-length / 2, direction), middle.OffsetPoint(length / 2, direction));
        }

        /// <summary>
        /// The point halfway along the curve.
        /// </summary>
        public static XYZ GetMiddlePointOfCurve(this Curve curve)
        {
            return curve.Evaluate(0.5, true);
        }

        /// <summary>
        /// True when the two curves are equally long within the point tolerance.
        /// </summary>
        public static bool IsLengthOfCurvesEqual(this Curve first, Curve second)
        {
            return Math.Abs(first.Length - second.Length) <= GeometryUtils.PointTolerance;
        }

        /// <summary>
        /// The distance between two parallel lines, taken as unbounded: how far the second line's
        /// start lies from the first line.
        /// </summary>
        public static double GetDistanceBetweenParallelLines(Curve first, Curve second)
        {
            XYZ point = PointOn(second);
            return point.DistanceTo(FootOnLine(first, point));
        }

        /// <summary>
        /// The unit vector square to two parallel lines that leads from the first line to the
        /// second; zero when they lie on one another.
        /// </summary>
        public static XYZ GetTranslateVectorBetweenParallelLines(Curve from, Curve to)
        {
            XYZ point = PointOn(to);
            return (point - FootOnLine(from, point)).Normalize();
        }

        /// <summary>
        /// A point of the curve: its start, or the origin of an unbounded line.
        /// </summary>
        private static XYZ PointOn(Curve curve)
        {
            return curve.IsBound ? curve.GetEndPoint(0) : ((Line)curve).Origin;
        }

        /// <summary>
        /// The foot of the point on the unbounded line that carries the curve.
        /// </summary>
        internal static XYZ FootOnLine(Curve curve, XYZ point)
        {
            XYZ origin = PointOn(curve);
            XYZ direction = curve.GetVectorOfCurve();
            return origin + direction * (point - origin).DotProduct(direction);
        }

        /// <summary>
        /// The loop moved sideways by the offset in its plane, whose normal is given; the side
        /// follows the host's rule (tangent x normal for a positive offset, so a loop running
        /// counterclockwise about the normal grows).
        /// </summary>
        public static CurveLoop GetCurveLoopOffset(this CurveLoop loop, double offset, XYZ normal)
        {
            return CurveLoop.CreateViaOffset(loop, offset, normal);
        }

        /// <summary>
        /// The curves, in their order, as a curve array.
        /// </summary>
        public static CurveArray GetCurveArray(this IEnumerable<Curve> curves)
        {
            var array = new CurveArray();
            foreach (Curve curve in curves)
                array.Append(curve);
            return array;
        }

        /// <summary>
        /// True when the two curves cover the same points whichever way each runs: their ends
        /// match, one way or the other, and so do their middle points, all within the tolerance.
        /// </summary>
        public static bool IsCurvesEqualAnyDirection(this Curve curve, Curve other,
            double tolerance = GeometryUtils.PointTolerance)
        {
            if (curve == null || other == null)
                return false;

            XYZ start = curve.GetEndPoint(0), end = curve.GetEndPoint(1);
            XYZ otherStart = other.GetEndPoint(0), otherEnd = other.GetEndPoint(1);
            bool sameWay = start.IsAlmostEqualTo(otherStart, tolerance) && end.IsAlmostEqualTo(otherEnd, tolerance);
            bool otherWay = start.IsAlmostEqualTo(otherEnd, tolerance) && end.IsAlmostEqualTo(otherStart, tolerance);

            return (sameWay || otherWay)
                && curve.GetMiddlePointOfCurve().IsAlmostEqualTo(other.GetMiddlePointOfCurve(), tolerance);
        }

        /// <summary>
        /// True when the curve equals any curve of the list, whichever way they run.
        /// </summary>
        public static bool IsCurvesEqualAnyDirection(this Curve curve, List<Curve> others)
        {
            return others != null && others.Any(other => curve.IsCurvesEqualAnyDirection(other));
        }

        /// <summary>
        /// True when the curve runs level: its direction has no vertical part.
        /// </summary>
        public static bool IsHorizontal(this Curve curve)
        {
            return curve.GetVectorOfCurve().IsHorizontal();
        }

        /// <summary>
        /// True when the point lies on the curve (between its ends, for a bound curve) within the
        /// point tolerance.
        /// </summary>
        public static bool IsPointOnCurve(this Curve curve, XYZ point)
        {
            return curve.Distance(point) <= GeometryUtils.PointTolerance;
        }

        /// <summary>
        /// The point where the curve ends and the next one starts; null when the next curve does
        /// not start at the curve's end.
        /// </summary>
        public static XYZ GetConnectionPoint(this Curve curve, Curve next)
        {
            XYZ end = curve.GetEndPoint(1);
            return end.IsTwoPointsEqual(next.GetEndPoint(0)) ? end : null;
        }

        /// <summary>
        /// True when the next curve starts where the curve ends.
        /// </summary>
        public static bool AreConnected(this Curve curve, Curve next)
        {
            return curve.GetConnectionPoint(next) != null;
        }
    }
}
