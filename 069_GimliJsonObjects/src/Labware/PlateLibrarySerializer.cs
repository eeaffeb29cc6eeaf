using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Gimli.JsonObjects.Labware
{
    /// <summary> Loads plate libraries (the loading half of the plate library part's serializer, for this part's MicroplateLibrary). </summary>
    public class PlateLibrarySerializer
    {
        /// <summary>Loads the plate library from resources.</summary>
        /// <returns>Microplate Library.</returns>
        public MicroplateLibrary LoadPlateLibraryFromResources()
        {
            lock (mLocker)
            {
                // User cannot select the standard plates as they are maintained in this file in resources.
                var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Gimli.JsonObjects.Labware.Resources.MicroplateLibrary.xml");
                return LoadXmlPlateLibrary(resourceStream);
            }
        }

        public MicroplateLibrary LoadXmlPlateLibrary(Stream stream)
        {
            lock (mLocker)
            {
                if (stream == null)
                {
                    return null;
                }
                TextReader reader = new StreamReader(stream);
                var serializer = new XmlSerializer(typeof(MicroplateLibrary));
                // DTD processing is prohibited and no resolver is set, so the XML cannot pull in
                // external entities.
                var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });

                var plateLibrary = (MicroplateLibrary)serializer.Deserialize(xmlReader);
                xmlReader.Close();
                reader.Close();
                return plateLibrary;
            }
        }

        public MicroplateLibrary LoadXmlPlateLibrary(string fileName)
        {
            lock (mLocker)
            {
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    return null;
                }
                StreamReader reader = new StreamReader(fileName);
                // The reader is not closed here; the inner load closes it through its StreamReader
                // wrapper.
                return LoadXmlPlateLibrary(reader.BaseStream);
            }
        }

        private object mLocker = new object();
    }
}
