namespace SybeMex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes
{
    /// <summary>
    /// One cut found on a parsed element.
    /// </summary>
    public interface ICut
    {
    }
}
