using System.IO;
using SybeMex.CommonControls.Services;
using SybeMex.Repository.Configuration;

namespace SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig
{
    /// <summary>
    /// How framed elements are nailed, trimmed and named for the machines.
    /// </summary>
    public class AdvancedConfigVM : FolderXmlConfiguration<AdvancedConfigVM>
    {
        public override string Folder => Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(GLOBAL_PARAMETERS.CONF_PREFIX), "CNC Export Configurations");
    }
}
