using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D
{
    /// <summary>
    /// Settings of the framing tools for the session.
    /// </summary>
    public static class GLOBAL_SETTINGS
    {
        /// <summary>
        /// Shows every node and tab of the configuration trees, also those that the host or the
        /// tool hides.
        /// </summary>
        public static bool OPEN_ALL_TREE { get; set; }

        /// <summary>
        /// The document of the running command, for what its windows read from the model.
        /// </summary>
        public static Document DocumentStatic { get; set; }
    }
}
