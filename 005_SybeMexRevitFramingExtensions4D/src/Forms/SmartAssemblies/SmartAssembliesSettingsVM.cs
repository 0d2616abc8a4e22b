using System.IO;
using SybeMex.CommonControls.Services;
using SybeMex.Repository.Configuration;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.DimensioningConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
    /// <summary>
    /// How assemblies' views are dimensioned and tagged.
    /// </summary>
    public class SmartAssembliesSettingsVM : FolderXmlConfiguration<SmartAssembliesSettingsVM>
    {
        public override string Folder => Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(GLOBAL_PARAMETERS.CONF_PREFIX), "Smart Assemblies Settings");

        public RebarDimensioningSettings RebarSettings { get; set; } = new RebarDimensioningSettings();

        public TagSettingsVM TagSettings { get; set; } = new TagSettingsVM();
    }
}
