using SybeMex.WorkshopDrawings.TextNote;

namespace SybeMex.Revit.FramingExtensions4D.Forms.FramingDimensioning.UI.ModelWrappers.TextNote
{
    /// <summary>
    /// Shows the text notes' common settings for editing; with displayFullTextNoteSetting, all of
    /// them rather than the short list.
    /// </summary>
    public class TextNoteGeneralSettingsWrapper
    {
        public TextNoteGeneralSettingsWrapper(TextNoteGeneralSettings model, bool displayFullTextNoteSetting)
        {
            Model = model;
            DisplayFullTextNoteSetting = displayFullTextNoteSetting;
        }

        public TextNoteGeneralSettings Model { get; }

        public bool DisplayFullTextNoteSetting { get; }
    }
}
