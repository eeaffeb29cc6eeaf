/*
 * Holds one time point of a plate, its TimeIndex plus the WavelengthsData and WavelengthsRef
 * lists, and writes them to a section and reads them back positionally.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    public class SerializableDocumentTimePointDataInfo : SerializableObject
    {
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public SerializableDocumentTimePointDataInfo()
        {
            TimeIndex = 0;
            WavelengthsData = new Collection<SerializableDocumentWavelengthDataInfo>();
            WavelengthsRef = new Collection<SerializableDocumentWavelengthDataInfo>();
        }
        
        [XmlAttribute]
        public int TimeIndex { get; set; }

        [XmlElement]
        public Collection<SerializableDocumentWavelengthDataInfo> WavelengthsData;

        [XmlElement]
        public Collection<SerializableDocumentWavelengthDataInfo> WavelengthsRef;

        /// <summary>
        /// The order is TimeIndex, WavelengthsData, WavelengthsRef; Deserialize reads with GetFirst
        /// and then two GetNext calls, so any new item must go in the same position in both
        /// methods.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(TimeIndex, string.Empty);
            sectionWriter.WriteList(WavelengthsData, string.Empty);
            sectionWriter.WriteList(WavelengthsRef, string.Empty);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Both lists are replaced by newly read collections rather than filled in place.
            TimeIndex = sectionReader.GetFirst().ReadItem<int>();
            WavelengthsData = sectionReader.GetNext().ReadList<Collection<SerializableDocumentWavelengthDataInfo>, SerializableDocumentWavelengthDataInfo>() as Collection<SerializableDocumentWavelengthDataInfo>;
            WavelengthsRef = sectionReader.GetNext().ReadList<Collection<SerializableDocumentWavelengthDataInfo>, SerializableDocumentWavelengthDataInfo>() as Collection<SerializableDocumentWavelengthDataInfo>;
            return true;
        }
    }
}
