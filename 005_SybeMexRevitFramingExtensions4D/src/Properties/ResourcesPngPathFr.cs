using System.Resources;

namespace SybeMex.Revit.FramingExtensions4D.Properties
{
    /// <summary>
    /// The French names of the tab pictures, by their English names.
    /// </summary>
    internal static class ResourcesPngPathFr
    {
        internal static ResourceManager ResourceManager { get; } =
            new ResourceManager(typeof(ResourcesPngPathFr).FullName, typeof(ResourcesPngPathFr).Assembly);
    }
}
