using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules
{
    /// <summary>
    /// A detail rule: which connections it applies to.
    /// </summary>
    public class SDRule
    {
        public ConnTypeSettings ConnTypeSettings { get; set; }
    }

    /// <summary>
    /// The document that the detail rules are applied in.
    /// </summary>
    public static class DetailSettings
    {
        public static Document doc { get; set; }
    }
}
