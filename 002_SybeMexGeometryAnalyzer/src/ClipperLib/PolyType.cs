namespace SybeMex.GeometryAnalyzer.ClipperLib
{
    /// <summary>
    /// The part a polygon plays in a clipping.
    /// </summary>
    public enum PolyType
    {
        /// <summary>
        /// A polygon that is clipped.
        /// </summary>
        ptSubject,

        /// <summary>
        /// A polygon that clips the subjects.
        /// </summary>
        ptClip
    }
}
