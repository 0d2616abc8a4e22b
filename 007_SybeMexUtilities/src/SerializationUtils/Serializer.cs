using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SybeMex.Utilities.SerializationUtils
{
    public static class Serializer
    {
        /// <summary>
        /// Writes the object as XML, replacing the file.
        /// </summary>
        public static void SerializeXml(object serializationObject, string path)
        {
            var serializer = new XmlSerializer(serializationObject.GetType());
            using (var writer = new StreamWriter(path, false))
            {
                serializer.Serialize(writer, serializationObject);
            }
        }

        /// <summary>
        /// Reads an object of the given type from an XML file. With useCanDeserializeToCheck, a file
        /// that does not hold that type gives null instead of an exception. No caller sets reserved.
        /// </summary>
        public static object DeserializeXml(Type serializationClass, string path, bool reserved, bool useCanDeserializeToCheck)
        {
            var serializer = new XmlSerializer(serializationClass);
            using (XmlReader reader = XmlReader.Create(path))
            {
                if (useCanDeserializeToCheck && !serializer.CanDeserialize(reader))
                {
                    return null;
                }

                return serializer.Deserialize(reader);
            }
        }
    }
}
