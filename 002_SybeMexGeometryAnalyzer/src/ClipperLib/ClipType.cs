namespace SybeMex.GeometryAnalyzer.ClipperLib
{
    /// <summary>
    /// The operation a clipping performs.
    /// </summary>
    public enum ClipType
    {
        /// <summary>
        /// What the subjects cover and the clips do not.
        /// </summary>
        ctDifference
    }
}
