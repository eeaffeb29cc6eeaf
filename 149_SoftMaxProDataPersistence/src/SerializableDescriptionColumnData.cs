using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// SerializableDescriptionColumnData.
    /// </summary>
    [XmlType("SerializableDescriptionColumn")]
    public class SerializableDescriptionColumnData : SerializableGroupColumnData
    {
        // Default constructor needed for serialization.
        public SerializableDescriptionColumnData() { }

        /// <summary>
        /// Gets or sets the DescriptionId.
        /// </summary>
        public int DescriptionId { get; set; }

        /// <summary>
        /// Serialize.
        /// </summary>
        /// <param name="sectionWriter">sectionWriter.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The id is written by name after the base items, so Deserialize reads the base part
            // first.
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, DescriptionId, nameof(DescriptionId));
        }

        /// <summary>
        /// Deserialize.
        /// </summary>
        /// <param name="sectionReader">sectionReader.</param>
        /// <returns>true if deserialization succeeded.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // DescriptionId comes right after whatever the base consumed, or at the first element
            // when the base read nothing.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            DescriptionId = SerializableObjectUtilities.ReadItem<int>(element);
            return true;
        }
    }
}
