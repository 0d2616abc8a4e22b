using System;
using Autodesk.Revit.DB;

namespace SybeMex.GeometryAnalyzer.ValueObjects
{
    /// <summary>
    /// The frame of a wall: the normal of its exterior face, the level direction along its face
    /// and the upward direction. LeftToRight is BottomToTop x Normal, left to right for one who
    /// looks at the exterior face, so the frame keeps one handedness whichever way the wall is
    /// flipped; for a wall whose exterior lies left of its location line it runs against the
    /// location line.
    /// </summary>
    public class FrameVectorBase
    {
        /// <summary>
        /// The frame of the wall. Throws ArgumentNullException for no host and ArgumentException
        /// for a host that is not a wall.
        /// </summary>
        public FrameVectorBase(Element host)
        {
            if (host == null)
                throw new ArgumentNullException(nameof(host));
            if (!(host is Wall wall))
                throw new ArgumentException("Frame vectors are defined for walls only.", nameof(host));

            Normal = wall.Orientation.Normalize();
            BottomToTop = XYZ.BasisZ;
            LeftToRight = BottomToTop.CrossProduct(Normal).Normalize();
        }

        /// <summary>
        /// The unit normal of the wall's exterior face.
        /// </summary>
        public XYZ Normal { get; }

        /// <summary>
        /// The unit level direction along the wall's faces.
        /// </summary>
        public XYZ LeftToRight { get; }

        /// <summary>
        /// The unit upward direction.
        /// </summary>
        public XYZ BottomToTop { get; }
    }
}
