using System.IO;
using System.Xml.Serialization;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Keeps a reader's filter configuration in an XML file.
    /// </summary>
    public static class FilterConfigurationSerializationManager
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(FilterConfiguration));

        public static void SerializeFilterConfiguration(FilterConfiguration filterConfiguration, string fileName)
        {
            using (var writer = new StreamWriter(fileName))
            {
                Serializer.Serialize(writer, filterConfiguration);
            }
        }

        /// <summary>
        /// A file that does not exist yet gives an empty configuration.
        /// </summary>
        public static FilterConfiguration DeserializeFilterConfiguration(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return new FilterConfiguration();
            }
            using (var reader = new StreamReader(fileName))
            {
                return (FilterConfiguration)Serializer.Deserialize(reader);
            }
        }
    }
}
