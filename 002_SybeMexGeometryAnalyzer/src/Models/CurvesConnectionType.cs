/*
 * Enumerates three curve connection kinds; None is zero and so the default value.
 */
namespace SybeMex.GeometryAnalyzer.Models
{
    public enum CurvesConnectionType
    {
        None,
        AreEqual,
        Common
    }
}
