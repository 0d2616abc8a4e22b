namespace SybeMex.GeometryAnalyzer.ClipperLib
{
    /// <summary>
    /// The rule that tells which regions of overlapping polygons are inside.
    /// </summary>
    public enum PolyFillType
    {
        /// <summary>
        /// A region is inside when an odd number of polygon edges lie between it and the outside.
        /// </summary>
        pftEvenOdd
    }
}
