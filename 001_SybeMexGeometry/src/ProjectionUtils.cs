using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    /// <summary>
    /// Projections of points onto curves.
    /// </summary>
    public static class ProjectionUtils
    {
        /// <summary>
        /// The point of the curve nearest to the given point: its foot on an unbounded line, and on
        /// a bound curve at most its nearer end.
        /// </summary>
        public static XYZ GetPointProjected(this Curve curve, XYZ point)
        {
            return curve.Project(point).XYZPoint;
        }
    }
}
