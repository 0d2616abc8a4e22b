namespace SybeMex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes
{
    /// <summary>
    /// What a cut parser is given about the cut to find.
    /// </summary>
    public class CutInfo
    {
    }
}
