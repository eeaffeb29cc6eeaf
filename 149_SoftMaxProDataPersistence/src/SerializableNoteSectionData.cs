/*
 * Adds raw note bytes and a position-recalculation flag after the base section's entries, read
 * back by position in the order written.
 */
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    [XmlType("SerializableNoteSection")]
    public class SerializableNoteSectionData : SerializableBaseSectionData
    {
        public SerializableNoteSectionData()
        {
            RecalculatePositionsOnLoad = false;
        }

        public byte[] NotesContent { get; set; }

        public bool RecalculatePositionsOnLoad { get; set; }

        /// <summary>
        /// HasData is neither written nor read by this class, so it keeps whatever value is set in
        /// memory.
        /// </summary>
        public bool HasData { get; set; }

        [XmlIgnore]
        public object NoteSection { get; set; }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteList(NotesContent, string.Empty);

            // serialize or not preserve notes positions
            sectionWriter.WriteItem(RecalculatePositionsOnLoad, string.Empty);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // A true result from the base read continues after its entries; a false one restarts
            // at the first entry, so the notes bytes come from the start of the section.
            var result = base.Deserialize(sectionReader)
                ? sectionReader.GetNext()
                : sectionReader.GetFirst();

            NotesContent = result.ReadList<byte[], byte>() as byte[];

            RecalculatePositionsOnLoad = sectionReader.GetNext().ReadItem<bool>();

            return true;
        }
    }
}
