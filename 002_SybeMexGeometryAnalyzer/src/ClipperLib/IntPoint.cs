using System;

namespace SybeMex.GeometryAnalyzer.ClipperLib
{
    /// <summary>
    /// A point of the integer grid that the clipper works on. Callers scale their coordinates up
    /// first, so that the grid is fine enough.
    /// </summary>
    public struct IntPoint
    {
        /// <summary>
        /// The grid point nearest to the given coordinates (halves round away from zero).
        /// </summary>
        public IntPoint(double x, double y)
        {
            X = (long)Math.Round(x, MidpointRounding.AwayFromZero);
            Y = (long)Math.Round(y, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The first coordinate.
        /// </summary>
        public long X { get; }

        /// <summary>
        /// The second coordinate.
        /// </summary>
        public long Y { get; }
    }
}
