using SybeMex.WorkshopDrawings.TextNote;

namespace SybeMex.Revit.FramingExtensions4D.Forms.FramingDimensioning.UI.ModelWrappers.TextNote
{
    /// <summary>
    /// The base of the text notes' common settings view model.
    /// </summary>
    public class TextNoteGeneralSettingsWrapper
    {
        public TextNoteGeneralSettingsWrapper(TextNoteGeneralSettings model, bool displayFullTextNoteSetting)
        {
        }
    }
}
