using System.IO;
using System.Xml.Serialization;

namespace SybeMex.Repository.Configuration
{
    public static class XmlConfigurationExtensions
    {
        /// <summary>
        /// A copy of the configuration as its file would give it back: what is not saved is not
        /// copied.
        /// </summary>
        public static T Copy<T>(this IXmlConfigurationWithPersistance<T> config)
        {
            var serializer = new XmlSerializer(config.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, config);
                using (var reader = new StringReader(writer.ToString()))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
        }
    }
}
