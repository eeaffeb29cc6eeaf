/*
 * Writes and reads one plate clone: its flags, display, reduction and template settings, scan
 * density, wells, per-well read counts and reading user. Deserialize reads entries by position and
 * checks the stored section version to handle older layouts, while Serialize writes only the
 * newest layout.
 */
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using System.Xml.Serialization;

namespace SoftMaxPro.DataPersistence
{
    [XmlType("SerializablePlateClone")]
    public class SerializablePlateCloneData : SerializableObject
    {
        [XmlAttribute]
        public string Name { get; set; }


        [XmlAttribute]
        public bool IsOriginal { get; set; }


        public bool HasData { get; set; }


        [XmlAttribute]
        public bool IsReading { get; set; }

 
        [XmlElement]
        public SerializableDisplayOptionsData CurrentDisplayOptions { get; set; }

        [XmlElement]
        public SerializableReductionSettingsData ReductionSettings { get; set; }


        [XmlElement]
        public SerializableTemplatePlateData TemplatePlate { get; set; }


        public int[] WellsReadCounts { get; set; }

        
        [XmlAttribute]
        public int WellScanDensity { get; set; }


        /// <summary>
        /// CurrentReaderSettings, AccessorIndexMap, ReadInfoLegend and CloneData are not touched by
        /// Serialize or Deserialize.
        /// </summary>
        [XmlIgnore]
        public ReaderSettingsBase CurrentReaderSettings { get; set; }

        public IEnumerable<KeyValuePair<string, int>> AccessorIndexMap { get; set; }

        [XmlIgnore]
        public SerializableReadInfoData ReadInfoLegend { get; set; }

        [XmlElement]
        public SerializableWellDataInfo[] Wells { get; set; }


        [XmlElement]
        public bool IsSelectedClone { get; set; }

        [XmlAttribute]
        public string ReadByUserName { get; set; }

        public SerializableDocumentPlateDataInfo CloneData { get; set; }

       
        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(Name, string.Empty);
            sectionWriter.WriteItem(IsOriginal, string.Empty);
            sectionWriter.WriteItem(HasData, string.Empty);
            sectionWriter.WriteItem(IsReading, string.Empty);

            sectionWriter.WriteItem(CurrentDisplayOptions, string.Empty);
            sectionWriter.WriteItem(ReductionSettings, string.Empty);
            sectionWriter.WriteItem(TemplatePlate, string.Empty);
            sectionWriter.WriteItem(WellScanDensity, string.Empty);
            sectionWriter.WriteList(Wells, string.Empty);
            sectionWriter.WriteItem(IsSelectedClone, string.Empty);
            // Per-well counts follow IsSelectedClone, which is where the newest read layout
            // expects them.
            sectionWriter.WriteList(WellsReadCounts, string.Empty);
            sectionWriter.WriteItem(ReadByUserName, string.Empty);

        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The version comes from the reader's section object and selects which of three
            // layouts to expect.
            var version = sectionReader.GetSectionObject().Version;

            Name = sectionReader.GetFirst().ReadItem<string>();
            IsOriginal = sectionReader.GetNext().ReadItem<bool>();

            HasData = sectionReader.GetNext().ReadItem<bool>();
            IsReading = sectionReader.GetNext().ReadItem<bool>();

            CurrentDisplayOptions = sectionReader.GetNext().ReadItem<SerializableDisplayOptionsData>();

            ReductionSettings = sectionReader.GetNext().ReadItem<SerializableReductionSettingsData>();


            TemplatePlate = sectionReader.GetNext().ReadItem<SerializableTemplatePlateData>();

            var lastReadCount = 0;
            // Below version 60548 a single read count sits between TemplatePlate and
            // WellScanDensity; later layouts drop it and store counts per well after
            // IsSelectedClone.
            if (version < 60548)
            {
                lastReadCount = sectionReader.GetNext().ReadItem<int>();
            }

            
            WellScanDensity = sectionReader.GetNext().ReadItem<int>();

            Wells = sectionReader.GetNext().ReadList<SerializableWellDataInfo[], SerializableWellDataInfo>() as SerializableWellDataInfo[];
            IsSelectedClone = sectionReader.GetNext().ReadItem<bool>();
            
            if (version >= 60548)
            {
                WellsReadCounts = sectionReader.GetNext().ReadList<int>().ToArray();
                // From 60554 on, the reading user's name follows the counts; for 60548 to 60553 it
                // is not read and ReadByUserName keeps its prior value.
                if (version >= 60554)
                {
                    ReadByUserName = sectionReader.GetNext().ReadItem<string>();
                }
            }
            else
            {                
                // Old layouts give every well the one stored count; for example, 96 wells with a
                // stored count of 3 give an array of 96 threes. With no wells the counts array is
                // left unassigned.
                if (Wells != null)
                {
                    WellsReadCounts = Wells.Select(well => lastReadCount).ToArray();   
                }
            }
            
            return true;
        }
    }
}
