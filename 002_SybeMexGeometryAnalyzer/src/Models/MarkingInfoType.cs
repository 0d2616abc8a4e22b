/*
 * Enumerates two marking info kinds; Beam is zero and so the default value.
 */
namespace SybeMex.GeometryAnalyzer.Models
{
    public enum MarkingInfoType
    {
        Beam,
        Dummy
    }
}
