using System;
using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    /// <summary>
    /// Points: moving, halving, measuring and comparing them.
    /// </summary>
    public static class PointUtils
    {
        /// <summary>
        /// The point moved by the distance along the direction; the direction's own length does not
        /// count, and a zero direction leaves the point where it is.
        /// </summary>
        public static XYZ OffsetPoint(this XYZ point, double distance, XYZ direction)
        {
            return point + direction.Normalize() * distance;
        }

        /// <summary>
        /// The point halfway between the two points.
        /// </summary>
        public static XYZ GetMiddlePoint(XYZ first, XYZ second)
        {
            return (first + second) / 2;
        }

        /// <summary>
        /// The distance between the two points; a distance not above the tolerance counts as 0
        /// (pass 0 to get the exact distance).
        /// </summary>
        public static double GetDistance(XYZ first, XYZ second, double tolerance = GeometryUtils.PointTolerance)
        {
            double distance = first.DistanceTo(second);
            return distance <= tolerance ? 0 : distance;
        }

        /// <summary>
        /// The distance between the two points seen from above: the difference in height does not
        /// count.
        /// </summary>
        public static double Get2DDistance(this XYZ first, XYZ second)
        {
            double dx = first.X - second.X;
            double dy = first.Y - second.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// True when both points are given and lie within the point tolerance of each other.
        /// </summary>
        public static bool IsTwoPointsEqual(this XYZ first, XYZ second)
        {
            if (first == null || second == null)
                return false;

            return first.DistanceTo(second) <= GeometryUtils.PointTolerance;
        }
    }
}
