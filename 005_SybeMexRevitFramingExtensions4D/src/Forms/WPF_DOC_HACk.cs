using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D.Forms
{
    /// <summary>
    /// Holds the model document for a window, for its controls to read.
    /// </summary>
    public class WPF_DOC_HACk
    {
        public Document ProjectDocument { get; set; }
    }
}
