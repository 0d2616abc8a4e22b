using System.IO;
using SybeMex.CommonControls.Services;
using SybeMex.Repository.Configuration;
using SybeMex.Repository.Repositories.Implementations;

namespace SybeMex.Revit.FramingExtensions4D.TrussRT.TrussMemberMark
{
    /// <summary>
    /// How the members of trusses are marked.
    /// </summary>
    public class TrussMemberMarkConfiguration : FolderXmlConfiguration<TrussMemberMarkConfiguration>
    {
        public override string Folder => Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(GLOBAL_PARAMETERS.CONF_PREFIX), "Truss Member Mark Configurations");

        public TrussMemberMarkGroup Members { get; set; } = new TrussMemberMarkGroup();
    }

    /// <summary>
    /// The truss member mark configurations in their folder.
    /// </summary>
    public class TrussMemberMarkRepository : FolderXmlConfigurationRepository<TrussMemberMarkConfiguration>
    {
        public static TrussMemberMarkRepository GetRepository()
        {
            return new TrussMemberMarkRepository();
        }
    }
}
