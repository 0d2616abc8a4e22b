namespace SybeMex.ElementExtentions.StorageClasses.CNC.DataClasses
{
    /// <summary>
    /// The machining that a CNC command does on a part.
    /// </summary>
    public enum CncCommand
    {
        Marking,
        Nailing,
        Trimming
    }
}
