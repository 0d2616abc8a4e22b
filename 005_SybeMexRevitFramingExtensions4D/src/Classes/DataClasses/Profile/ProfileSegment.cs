using System;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.Profile
{
    /// <summary>
    /// A straight piece of a frame's top or bottom outline, with how its ends meet the pieces
    /// beside it.
    /// </summary>
    public class ProfileSegment
    {
        public ProfileSegment(XYZ start, XYZ end)
        {
            Start = start;
            End = end;
        }

        public XYZ Start { get; }

        public XYZ End { get; }

        /// <summary>The start ends the plate on the left.</summary>
        public bool IsEndLeft { get; set; }

        /// <summary>The end ends the plate on the right.</summary>
        public bool IsEndRight { get; set; }

        /// <summary>The start meets the piece before it in a T.</summary>
        public bool IsTConnectionStart { get; set; }

        /// <summary>The end meets the piece after it in a T.</summary>
        public bool IsTConnectionEnd { get; set; }

        /// <summary>
        /// The rise of the piece from start to end, in degrees from level (90 straight up, -90
        /// straight down). Members turned by the slope rise as the piece does; members that are
        /// not count a sloped piece as level, so only an upright piece rises.
        /// </summary>
        public double GetRealPitch(bool rotateBySlope, XYZ bottomToTopDirection)
        {
            double sine = Math.Max(-1, Math.Min(1, (End - Start).Normalize().DotProduct(bottomToTopDirection.Normalize())));
            double pitch = Math.Asin(sine) * 180 / Math.PI;
            return rotateBySlope || Math.Abs(Math.Abs(pitch) - 90) < 1e-6 ? pitch : 0;
        }
    }
}
