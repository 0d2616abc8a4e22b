namespace SybeMex.GeometryAnalyzer.ValueObjects
{
    /// <summary>
    /// A profile given by its frame vectors.
    /// </summary>
    public class ProfileByVectors
    {
    }
}
