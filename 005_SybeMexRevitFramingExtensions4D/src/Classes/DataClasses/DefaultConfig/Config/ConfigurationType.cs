using System.ComponentModel;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config
{
    /// <summary>
    /// What a framing configuration builds: studs and plates, logs, siding, vertical siding or
    /// battens.
    /// </summary>
    public enum ConfigurationType
    {
        [Description("-- None --")]
        NONE,
        Wood,
        WoodLog,
        Siding,
        VerticalSiding,
        Batting
    }
}
