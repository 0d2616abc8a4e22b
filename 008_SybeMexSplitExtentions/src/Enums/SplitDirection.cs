namespace SybeMex.SplitExtentions.Enums
{
    /// <summary>
    /// How a split line runs across its profile.
    /// </summary>
    public enum SplitDirection
    {
        Horizontal,
        Vertical
    }
}
