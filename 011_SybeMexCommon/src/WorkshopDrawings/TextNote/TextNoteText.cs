namespace SybeMex.WorkshopDrawings.TextNote
{
    /// <summary>
    /// The text note that goes with a measurement.
    /// </summary>
    public class TextNoteText
    {
    }
}
