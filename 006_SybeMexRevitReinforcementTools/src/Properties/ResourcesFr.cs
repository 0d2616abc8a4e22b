using System.Resources;

namespace SybeMex.Revit.ReinforcementTools.Properties
{
    /// <summary>
    /// The French names of the tools' files, from the embedded ResourcesFr table.
    /// </summary>
    internal static class ResourcesFr
    {
        public static ResourceManager ResourceManager { get; } =
            new ResourceManager("SybeMex.Revit.ReinforcementTools.Properties.ResourcesFr", typeof(ResourcesFr).Assembly);
    }
}
