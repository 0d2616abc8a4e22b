using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using SybeMex.CommonControls.Services;

namespace SybeMex.Revit.FramingExtensions4D
{
    public static class GLOBAL_PARAMETERS
    {
        /// <summary>
        /// The sub-folder of the configurations that this version of the tools reads and writes.
        /// </summary>
        public const string CONF_PREFIX = "D21";

        /// <summary>
        /// The categories that framing members are placed in.
        /// </summary>
        public static readonly ICollection<int> allowedCategoriesInt = new[]
        {
            (int)BuiltInCategory.OST_StructuralFraming,
            (int)BuiltInCategory.OST_StructuralColumns
        };

        /// <summary>
        /// The folder of the part configurations, by which single-layer parts are split.
        /// </summary>
        public static string GetSplitPartsConfigPath()
        {
            return Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(CONF_PREFIX), "Part Configurations");
        }

        /// <summary>
        /// The folder of the sheathing configurations, by which the sheathing parts are split.
        /// </summary>
        public static string GetSplitSheathingPartsConfigPath()
        {
            return Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(CONF_PREFIX), "Sheathing Configurations");
        }
    }
}
