/*
 * Holds a cuvette set: its name, its counts of time points, wavelengths and cuvettes, the
 * per-cuvette records and the per-time-point data. Serialize writes the name, a literal 0, the
 * three counts and then the two arrays as lists. Deserialize reads the same seven positions back,
 * discarding the 0. The counts are stored apart from the arrays, and nothing here checks them
 * against the array lengths.
 */
using SoftMaxPro.ReaderInterface;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// SerializableDocumentCuvetteSetData
    /// </summary>
    [XmlType("SerializableDocumentCuvetteSetData")]
    public class SerializableDocumentCuvetteSetDataInfo : SerializableObject
    {
        /// <summary>
        /// TimePointData
        /// </summary>
        [XmlElement]
        public SerializableDocumentTimePointDataInfo[] TimePointData;

        /// <summary>
        /// Constructor
        /// </summary>
		public SerializableDocumentCuvetteSetDataInfo()
        {
            // A new set has an empty name rather than null and counts of 1, while both arrays
            // start null.
            CuvetteSetName = string.Empty;
            AvailableTimePoints = 1;
            NumberOfWavelengths = 1;
            NumberOfCuvettes = 1;
        }

        /// <summary>
        /// CuvetteSetName
        /// </summary>
        [XmlAttribute]
        public string CuvetteSetName { get; set; }

        /// <summary>
        /// AvailableTimePoints
        /// </summary>
        [XmlAttribute]
        public int AvailableTimePoints { get; set; }

        /// <summary>
        /// NumberOfWavelengths
        /// </summary>
        [XmlAttribute]
        public int NumberOfWavelengths { get; set; }

        /// <summary>
        /// NumberOfCuvettes
        /// </summary>
        [XmlAttribute]
        public int NumberOfCuvettes { get; set; }

        /// <summary>
        /// Cuvettes
        /// </summary>
        [XmlElement]
        public SerializableCuvetteDataInfo[] Cuvettes { get; set; }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="sectionWriter">sectionWriter</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, CuvetteSetName, string.Empty);
            // A constant 0 fills the second position; Deserialize reads and discards it, so
            // dropping it from only one of the two methods would shift every later item by one.
            SerializableObjectUtilities.WriteItem(sectionWriter, 0, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, AvailableTimePoints, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, NumberOfWavelengths, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, NumberOfCuvettes, string.Empty);

            // Cuvettes is written before TimePointData, matching the order of the two ReadList
            // calls at the end of Deserialize.
            SerializableObjectUtilities.WriteList(sectionWriter, Cuvettes, string.Empty);
            SerializableObjectUtilities.WriteList(sectionWriter, TimePointData, string.Empty);
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="sectionReader">sectionReader</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            CuvetteSetName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
            // Skips the placeholder 0 without storing it.
            sectionReader.GetNext();
            AvailableTimePoints = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            NumberOfWavelengths = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            NumberOfCuvettes = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());

            // The as casts give null if ReadList returns something other than the expected array
            // type.
            Cuvettes = SerializableObjectUtilities.ReadList<SerializableCuvetteDataInfo[], SerializableCuvetteDataInfo>(sectionReader.GetNext()) as SerializableCuvetteDataInfo[];
            TimePointData = SerializableObjectUtilities.ReadList<SerializableDocumentTimePointDataInfo[], SerializableDocumentTimePointDataInfo>(sectionReader.GetNext()) as SerializableDocumentTimePointDataInfo[];
            
            // Returns true without comparing the counts with the lengths of the arrays read.
            return true;
        }
    }
}
