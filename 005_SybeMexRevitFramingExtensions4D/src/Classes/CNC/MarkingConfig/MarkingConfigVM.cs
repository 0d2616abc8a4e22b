/*
 * Gives the marking settings a storage folder of their own, a subfolder of the configurations
 * folder for the configuration prefix.
 */
using System.IO;
using SybeMex.CommonControls.Services;
using SybeMex.Repository.Configuration;

namespace SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig
{
    /// <summary>
    /// What the machines mark on framed elements.
    /// </summary>
    public class MarkingConfigVM : FolderXmlConfiguration<MarkingConfigVM>
    {
        /// <summary>
        /// Computed on each read; the subfolder name differs from the export settings' folder,
        /// keeping the two apart.
        /// </summary>
        public override string Folder => Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(GLOBAL_PARAMETERS.CONF_PREFIX), "CNC Marking Configurations");
    }
}
