using System.IO;
using System.Xml.Serialization;
using SybeMex.Utilities.AppDomainUtils;

namespace SybeMex.Repository.Configuration
{
    /// <summary>
    /// A configuration kept as "&lt;name&gt;.xml" in the folder that its repository reads.
    /// </summary>
    public abstract class FolderXmlConfiguration<T> : ConfigurationNameAndGuid, IXmlConfigurationWithPersistance<T>
    {
        /// <summary>
        /// The folder of this kind of configuration.
        /// </summary>
        [XmlIgnore]
        public abstract string Folder { get; }

        /// <summary>
        /// Writes the configuration under the given name, or under its own name when none is given,
        /// replacing a file of that name; the folder is made when missing.
        /// </summary>
        public bool Persist(string name = "")
        {
            Directory.CreateDirectory(Folder);
            ApplicationData.SerializeXmlWithPath(this, Path.Combine(Folder, (string.IsNullOrWhiteSpace(name) ? ConfigurationName : name) + ".xml"));
            return true;
        }
    }
}
