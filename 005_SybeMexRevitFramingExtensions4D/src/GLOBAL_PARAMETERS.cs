namespace SybeMex.Revit.FramingExtensions4D
{
    public static class GLOBAL_PARAMETERS
    {
        /// <summary>
        /// The sub-folder of the configurations that this version of the tools reads and writes.
        /// </summary>
        public const string CONF_PREFIX = "D21";
    }
}
