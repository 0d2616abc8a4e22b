/*
 * Exposes text note general settings to the UI as a view model type that adds no members of its
 * own, passing the settings model and display flag straight to the wrapper base class.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.FramingDimensioning.UI.ModelWrappers.TextNote;
using SybeMex.WorkshopDrawings.TextNote;

namespace SybeMex.Revit.FramingExtensions4D.Forms.FramingDimensioning.UI.ViewModels.TextNotes
{
    /// <summary>
    /// All properties and behaviour come from the wrapper base; the single constructor has no
    /// defaults, so every caller must supply both the settings model and the full-setting display
    /// flag.
    /// </summary>
    public class TextNoteGeneralSettingsViewModel : TextNoteGeneralSettingsWrapper
    {
        //===================================================================================================
        //===================================================================================================
        #region CONSTRUCTORS

        //=============================================== 011 =============================================
        public TextNoteGeneralSettingsViewModel(TextNoteGeneralSettings model, bool displayFullTextNoteSetting) : base(model, displayFullTextNoteSetting)
        {
        }

        #endregion
        //===================================================================================================
        //===================================================================================================
    }
}
