/*
 * Reads and writes the device configuration as XML through XmlSerializer. When the file is absent,
 * Load first writes a default configuration so that there is always a file to parse. It then
 * replaces the caller's reference with the deserialized object.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Pellalin.Analysis.Logic
{
    internal static class DeviceConfigSerializer
    {
        public static void Load(string filePath, ref PellalinDeviceConfig config)
        {
            if (!File.Exists(filePath))
            {
                 PellalinDeviceConfig defaultConfig = PellalinDeviceConfig.DefaultConfig();
                 Save(filePath, defaultConfig); 
            }
            // This runs in both branches, so a freshly written default is read back from disk
            // rather than the in-memory default being handed out.
            LoadExistingFile(filePath, ref config);
        }

        private static void LoadExistingFile(string filePath, ref PellalinDeviceConfig config)
        {
            var serializer = new XmlSerializer(typeof(PellalinDeviceConfig));
            using (var stream = new FileStream(filePath, FileMode.Open))
            {
                // DTD processing is prohibited and no resolver is set, so the reader does not
                // process a DTD or fetch external entities while parsing.
                using (var reader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
                {
                    // On malformed XML, or a root that does not map to PellalinDeviceConfig,
                    // Deserialize throws before the assignment, so the caller's config keeps its
                    // previous value.
                    config = (PellalinDeviceConfig)serializer.Deserialize(reader);
                }
            }
        }

        public static void Save(string filePath, PellalinDeviceConfig config)
        {
            // A null config writes nothing. The file is left untouched because the FileStream,
            // whose FileMode.Create truncates, is only opened after this check.
            if (config == null)
            {
                return;
            }
            var serializer = new XmlSerializer(typeof(PellalinDeviceConfig));
            using (var stream = new FileStream(filePath, FileMode.Create))
            {
                var writer = new XmlTextWriter(stream, new UTF8Encoding())
                {
                    Formatting = Formatting.Indented,
                    IndentChar = ' ',
                    Indentation = 4
                };

                var namespacesDeclarations = new XmlSerializerNamespaces();
                // The prefix is bound to the namespace that the PellalinDevice element attributes use.
                namespacesDeclarations.Add("PellalinDevices", ProjectConfigFile.GetConfigFile().GetDefaultNamespace());
                serializer.Serialize(writer, config, namespacesDeclarations);
                writer.Close();
            }
        }
    }
}
