namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop
{
    /// <summary>
    /// What a detail rule does at a connection.
    /// </summary>
    public enum ConnectionType
    {
        Arrangement
    }

    /// <summary>
    /// Which connections of an element a search looks at: all of them, or all of them once more for
    /// a second pass.
    /// </summary>
    public enum ConnectionDirection
    {
        All,
        Again
    }

    /// <summary>
    /// The side of an element that a connected element lies on, seen along the element with its
    /// exterior on the left.
    /// </summary>
    public enum Location
    {
        Left,
        Right
    }
}
