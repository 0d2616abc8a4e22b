namespace SybeMex.SplitExtentions
{
    /// <summary>
    /// The settings of a split of parts along a layout that the user draws, kept with a
    /// configuration.
    /// </summary>
    public class SplitSettings
    {
    }
}
