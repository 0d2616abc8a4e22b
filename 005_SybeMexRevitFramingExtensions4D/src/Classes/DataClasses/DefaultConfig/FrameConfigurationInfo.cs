using SybeMex.Repository.Configuration;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig
{
    /// <summary>
    /// The framing configuration that a layer kind uses.
    /// </summary>
    public class FrameConfigurationInfo : ConfigurationNameAndGuid
    {
    }
}
