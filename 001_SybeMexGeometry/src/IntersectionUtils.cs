using System.Linq;
using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    /// <summary>
    /// Where and whether two curves meet, within their bounds.
    /// </summary>
    public static class IntersectionUtils
    {
        /// <summary>
        /// The point where the curves cross that comes first along the first curve; null when they
        /// do not meet or only lie along one another.
        /// </summary>
        public static XYZ GetIntersectPointFirst(Curve first, Curve second)
        {
            if (first.Intersect(second, out IntersectionResultArray results) == SetComparisonResult.Disjoint
                || results == null || results.Size == 0)
                return null;

            return results.Cast<IntersectionResult>().OrderBy(r => r.Parameter).First().XYZPoint;
        }

        /// <summary>
        /// True when the curves have any point in common: a crossing, a touch or a stretch where
        /// they lie along one another.
        /// </summary>
        public static bool IsCurvesIntersectingInAnyWay(Curve first, Curve second)
        {
            return first.Intersect(second) != SetComparisonResult.Disjoint;
        }

        /// <summary>
        /// The point where the two curves cross (for unbounded lines, where their carriers cross);
        /// null when they do not meet or only lie along one another.
        /// </summary>
        public static XYZ GetCurvesIntersectionPoint(this Curve first, Curve second)
        {
            return GetIntersectPointFirst(first, second);
        }
    }
}
