/*
 * Holds a group section's data flag, raw notes bytes and a flag for recalculating note positions,
 * stored after the base section's entries. Entries are written with empty names and read back by
 * position, so the order in both methods must match.
 */
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.DataPersistence
{
    [XmlType("SerializableGroupSection")]
    public class SerializableGroupSectionData : SerializableBaseSectionData
    {
        public SerializableGroupSectionData()
        {
            // New sections keep saved note positions unless this is set to true.
            RecalculatePositionsOnLoad = false;
        }

        [XmlIgnore]
        public object GroupSection { get; set; }
        public bool HasData { get; set; }
        public byte[] NotesContent { get; set; }
        public bool RecalculatePositionsOnLoad { get; set; }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(HasData, string.Empty);
            sectionWriter.WriteList(NotesContent, string.Empty);

            // serialize or not preserve notes positions
            sectionWriter.WriteItem(RecalculatePositionsOnLoad, string.Empty);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base read returns true, reading continues after its entries; when it
            // returns false, reading restarts at the section's first entry and HasData is taken
            // from there.
            var result = base.Deserialize(sectionReader)
                ? sectionReader.GetNext()
                : sectionReader.GetFirst();

            HasData = result.ReadItem<bool>();
            NotesContent = sectionReader.GetNext().ReadList<byte[], byte>() as byte[];

            RecalculatePositionsOnLoad = sectionReader.GetNext().ReadItem<bool>();

            return true;
        }
    }
}
