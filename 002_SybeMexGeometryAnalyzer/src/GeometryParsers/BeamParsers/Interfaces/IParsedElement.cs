namespace SybeMex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// An element whose geometry was parsed.
    /// </summary>
    public interface IParsedElement
    {
    }
}
