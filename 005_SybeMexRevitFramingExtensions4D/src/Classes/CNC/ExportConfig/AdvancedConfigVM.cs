using System.Collections.Generic;
using System.IO;
using SybeMex.CommonControls.Services;
using SybeMex.Repository.Configuration;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;

namespace SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig
{
    /// <summary>
    /// How framed elements are nailed, trimmed and named for the machines; siding may be nailed
    /// in several ways, one entry each.
    /// </summary>
    public class AdvancedConfigVM : FolderXmlConfiguration<AdvancedConfigVM>
    {
        public override string Folder => Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(GLOBAL_PARAMETERS.CONF_PREFIX), "CNC Export Configurations");

        public List<UiGroupCaption> SidingNailing { get; set; } = new List<UiGroupCaption>();
    }
}
