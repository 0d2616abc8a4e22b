using System;
using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    /// <summary>
    /// Directions: of curves and between points, and how two directions relate.
    /// </summary>
    public static class VectorUtils
    {
        /// <summary>
        /// The unit direction of the curve: a line's direction (bound or not), otherwise the
        /// direction from its start point to its end point. Not an extension method, because
        /// callers name it bare through a using static of this class, which extension methods do
        /// not allow; curve.GetVectorOfCurve() is CurveUtils' extension form of it.
        /// </summary>
        public static XYZ GetVectorOfCurve(Curve curve)
        {
            if (curve is Line line)
                return line.Direction.Normalize();

            return (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
        }

        /// <summary>
        /// The unit direction from the first point to the second.
        /// </summary>
        public static XYZ GetVector(XYZ from, XYZ to)
        {
            return (to - from).Normalize();
        }

        /// <summary>
        /// True when the two vectors point the same way, whatever their lengths.
        /// </summary>
        public static bool IsVectorsEqual(this XYZ first, XYZ second)
        {
            return first.Normalize().IsAlmostEqualTo(second.Normalize(), GeometryUtils.DirectionTolerance);
        }

        /// <summary>
        /// True when the two vectors lie on one line: the same way or opposite ways.
        /// </summary>
        public static bool IsVectorsEqualAnySide(this XYZ first, XYZ second)
        {
            return first.IsVectorsEqual(second) || first.IsVectorsEqual(second.Negate());
        }

        /// <summary>
        /// True when the vector points to the side that the side vector shows: the cosine of the
        /// angle between them is above the threshold (by default a hair above 0, so that a
        /// perpendicular vector does not count).
        /// </summary>
        public static bool IsVectorPointingToSide(this XYZ vector, XYZ side,
            double threshold = GeometryUtils.DirectionTolerance)
        {
            return vector.Normalize().DotProduct(side.Normalize()) > threshold;
        }

        /// <summary>
        /// True when the vector has length and lies in a horizontal plane.
        /// </summary>
        public static bool IsHorizontal(this XYZ vector)
        {
            XYZ unit = vector.Normalize();
            return !unit.IsZeroLength() && Math.Abs(unit.Z) <= GeometryUtils.DirectionTolerance;
        }

        /// <summary>
        /// True when the vector has length and points straight up or straight down.
        /// </summary>
        public static bool IsVertical(this XYZ vector)
        {
            XYZ unit = vector.Normalize();
            return !unit.IsZeroLength()
                && Math.Sqrt(unit.X * unit.X + unit.Y * unit.Y) <= GeometryUtils.DirectionTolerance;
        }
    }
}
