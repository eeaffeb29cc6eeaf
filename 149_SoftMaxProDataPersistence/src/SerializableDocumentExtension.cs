using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// This is used to store a key/data pair in a document.
    /// </summary>
    public class SerializableDocumentExtension : SerializableObject
    {
        /// <summary>
        /// Gets or sets the KeyID.
        /// </summary>
        public string KeyId { get; set; }

        /// <summary>
        /// Gets or sets the Data.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Serialize.
        /// </summary>
        /// <param name="sectionWriter">sectionWriter.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Key and data are written under fixed names. Changing "Key" or "Data" stops files
            // saved under the old names from loading.
            SerializableObjectUtilities.WriteItem(sectionWriter, KeyId, "Key");
            SerializableObjectUtilities.WriteItem(sectionWriter, Data, "Data");
        }

        /// <summary>
        /// Deserialize.
        /// </summary>
        /// <param name="sectionReader">sectionReader.</param>
        /// <returns>true if deserialization succeeded.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Lookup is by element name, so the order of the two items does not matter. The offset
            // out value is unused.
            long noOfBytesToNextElement;
            KeyId = SerializableObjectUtilities.ReadItem<string>(
                sectionReader.GetElement("Key", 0, out noOfBytesToNextElement));
            Data = SerializableObjectUtilities.ReadItem<string>(
                sectionReader.GetElement("Data", 0, out noOfBytesToNextElement));
            return true;
        }
    }
}
