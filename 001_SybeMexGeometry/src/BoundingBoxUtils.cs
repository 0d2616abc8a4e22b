using System.Linq;
using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    /// <summary>
    /// Boxes around geometry.
    /// </summary>
    public static class BoundingBoxUtils
    {
        /// <summary>
        /// The smallest axis-aligned box that holds all the points: the smallest and the largest
        /// coordinates on each axis.
        /// </summary>
        public static Outline GetOutlineFromPoints(XYZ[] points)
        {
            var minimum = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z));
            var maximum = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z));
            return new Outline(minimum, maximum);
        }
    }
}
