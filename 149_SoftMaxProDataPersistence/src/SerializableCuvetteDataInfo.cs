/*
 * Holds the saved state of one cuvette and moves it to and from a section stream: its index, id
 * and name, its data, reference, selection and mask flags, its read count, timestamps and point
 * read info, and a nested read-info object. Serialize writes the values as unnamed items in a
 * fixed order. Deserialize reads them back by position, starting with GetFirst and stepping with
 * GetNext, so both methods must list the fields in the same order. The Xml attributes let
 * XmlSerializer map the same properties as XML attributes and elements, which is a path separate
 * from the section writer.
 */
using SoftMaxPro.ReaderInterface;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// SerializableCuvetteData
    /// </summary>
    [XmlType("SerializableCuvetteData")]
    public class SerializableCuvetteDataInfo : SerializableObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
		public SerializableCuvetteDataInfo()
        {
            // A new instance starts with an empty SerializableReadInfoData rather than null, so
            // CuvetteReadInfoData can be used before anything is read; Deserialize later replaces
            // it with whatever the stream holds.
            CuvetteReadInfoData = new SerializableReadInfoData();
        }

        /// <summary>
        /// CuvetteIndex
        /// </summary>
        [XmlAttribute]
        public int CuvetteIndex { get; set; }

        /// <summary>
        /// CuvetteId
        /// </summary>
        [XmlAttribute]
        public int ID { get; set; }

        /// <summary>
        /// CuvetteName
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// HasData
        /// </summary>
        [XmlAttribute]
        public bool HasData { get; set; }

        /// <summary>
        /// HasRef
        /// </summary>
        [XmlAttribute]
        public bool HasRef { get; set; }

        /// <summary>
        /// IsSelected
        /// </summary>
        [XmlAttribute]
        public bool IsSelected { get; set; }

        /// <summary>
        /// IsMasked
        /// </summary>
        [XmlAttribute]
        public bool IsMasked { get; set; }

        /// <summary>
        /// LastReadCount
        /// </summary>
        [XmlAttribute]
        public int LastReadCount { get; set; }

        /// <summary>
        /// DataTimestamp
        /// </summary>
        [XmlAttribute]
        public string DataTimestamp { get; set; }

        /// <summary>
        /// RefTimestamp
        /// </summary>
        [XmlAttribute]
        public string RefTimestamp { get; set; }

        /// <summary>
        /// PointsReadInfo
        /// </summary>
        [XmlAttribute]
        public string PointsReadInfo { get; set; }

        /// <summary>
        /// RefPointsReadInfo
        /// </summary>
        [XmlAttribute]
        public string RefPointsReadInfo { get; set; }

        /// <summary>
        /// CuvetteReadInfoData
        /// </summary>
        [XmlElement]
        public SerializableReadInfoData CuvetteReadInfoData { get; set; }

        /// <summary>
        /// ReducedValue
        /// </summary>
        [XmlAttribute]
        public string ReducedValue { get; set; }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="sectionWriter">sectionWriter</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Items go out with an empty name, so the reader finds them only by position: adding,
            // removing or reordering a line here needs the same change in Deserialize, or every
            // later field is read from the wrong item.
            SerializableObjectUtilities.WriteItem(sectionWriter, CuvetteIndex, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, ID, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, Name, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, HasData, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, HasRef, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, IsSelected, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, IsMasked, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, LastReadCount, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, DataTimestamp, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, RefTimestamp, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, PointsReadInfo, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, RefPointsReadInfo, string.Empty);
            // The nested read-info object is written last, after the twelve scalar items, and is
            // read back as the thirteenth element.
            SerializableObjectUtilities.WriteItem(sectionWriter, CuvetteReadInfoData, string.Empty);
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="sectionReader">sectionReader</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // GetFirst restarts at the section's first element and each GetNext advances one, so
            // the type parameter on every line must match the type written at that position; for
            // example, the fifth element is HasRef, read as bool.
            CuvetteIndex = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetFirst());
            ID = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            Name = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            HasData = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            HasRef = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            IsSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            IsMasked = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            LastReadCount = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            DataTimestamp = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            RefTimestamp = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            PointsReadInfo = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            RefPointsReadInfo = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            // The nested object is rebuilt by ReadItem from its own element and replaces the
            // instance the constructor made.
            CuvetteReadInfoData = SerializableObjectUtilities.ReadItem<SerializableReadInfoData>(sectionReader.GetNext());
            
            // The method returns true without checking the values it read.
            return true;
        }
    }
}
