namespace SybeMex.WorkshopDrawings.TextNote
{
    /// <summary>
    /// The text note that goes with a measurement.
    /// </summary>
    public class TextNoteText
    {
    }

    /// <summary>
    /// The sides of an element that a text note or a cut may lie on.
    /// </summary>
    [System.Flags]
    public enum PositionType
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8
    }

    /// <summary>
    /// The settings that every text note of a drawing shares.
    /// </summary>
    public class TextNoteGeneralSettings
    {
    }
}
