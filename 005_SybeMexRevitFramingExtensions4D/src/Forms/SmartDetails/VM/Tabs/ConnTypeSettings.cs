using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs
{
    /// <summary>
    /// The kind and direction of connection that a detail rule applies to.
    /// </summary>
    public class ConnTypeSettings
    {
        public ConnectionType ConnectionType { get; set; }

        public ConnectionDirection ConnectionDirection { get; set; }

        public string DisplayName { get; set; }
    }
}
