using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace SybeMex.Geometry.Comparers
{
    /// <summary>
    /// Orders points along a direction: a point further along it comes later.
    /// </summary>
    public class XYZ_ByDirectionComparer : IComparer<XYZ>
    {
        private readonly XYZ _direction;

        /// <summary>
        /// A comparer that orders points along the given direction.
        /// </summary>
        public XYZ_ByDirectionComparer(XYZ direction)
        {
            _direction = direction;
        }

        /// <summary>
        /// Compares how far along the direction the two points lie.
        /// </summary>
        public int Compare(XYZ x, XYZ y)
        {
            return x.DotProduct(_direction).CompareTo(y.DotProduct(_direction));
        }
    }
}
