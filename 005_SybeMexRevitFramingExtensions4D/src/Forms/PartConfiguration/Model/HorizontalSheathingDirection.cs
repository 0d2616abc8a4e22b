namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.Model
{
    /// <summary>
    /// The side from which horizontal sheets are laid along a wall.
    /// </summary>
    public enum HorizontalSheathingDirection
    {
        LeftToRight,
        RightToLeft
    }
}
