namespace SybeMex.GeometryAnalyzer.ValueObjects
{
    /// <summary>
    /// The corner points of an element, given by its frame.
    /// </summary>
    public class BoundaryPointsByFrame
    {
    }
}
