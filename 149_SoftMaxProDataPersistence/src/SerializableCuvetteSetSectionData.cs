/*
 * Carries a cuvette-set section and streams it after whatever the base section writes: the cuvette
 * count, the reader settings, display and reduction options, the set's data, a read-info legend, a
 * template plate and the reading user's name. Reader settings are stored as their full type name
 * followed by a byte list. Reading rebuilds them by asking ReaderManager for an object of that
 * type and then loading the bytes into it. Deserialize reads by position in the order Serialize
 * writes, and reads the user name only from sections of version 60554 or later.
 */
using System.Xml.Serialization;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// SerializableCuvetteSetSection
    /// </summary>
    [XmlType("SerializableCuvetteSetSection")]
    public class SerializableCuvetteSetSectionData : SerializableBaseSectionData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SerializableCuvetteSetSectionData()
        {
            // A new section starts with LastRefReadCuvette at -1 instead of the int default of 0,
            // and with a non-null ReadInfoLegend.
            LastRefReadCuvette = -1;
            ReadInfoLegend = new SerializableReadInfoData();
        }

        /// <summary>
        /// NumberOfCuvettes
        /// </summary>
        [XmlAttribute]
        public int NumberOfCuvettes { get; set; }

        /// <summary>
        /// CurrentReaderSettings
        /// </summary>
        [XmlElement]
        public ReaderSettingsBase CurrentReaderSettings { get; set; }

        /// <summary>
        /// CurrentDisplayOptions
        /// </summary>
        [XmlElement]
        public SerializableDisplayOptionsData CurrentDisplayOptions { get; set; }

        /// <summary>
        /// ReductionSettings
        /// </summary>
        [XmlElement]
        public SerializableReductionSettingsData ReductionSettings { get; set; }

        /// <summary>
        /// LastRefReadCuvette
        /// </summary>
        [XmlAttribute]
        public int LastRefReadCuvette { get; set; }

        /// <summary>
        /// CuvetteSetData
        /// </summary>
        [XmlElement]
        public SerializableDocumentCuvetteSetDataInfo CuvetteSetData { get; set; }

        /// <summary>
        /// ReadInfoLegend
        /// </summary>
        [XmlElement]
        public SerializableReadInfoData ReadInfoLegend { get; set; }

        /// <summary>
        /// TemplatePlate
        /// </summary>
        [XmlElement]
        public SerializableTemplatePlateData TemplatePlate { get; set; }

        /// <summary>
        /// Name of the user who read the cuvettes.
        /// </summary>
        [XmlAttribute]
        public string ReadByUserName { get; set; }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="sectionWriter">sectionWriter</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The base section's items are written first; Deserialize relies on this to know where
            // this class's own items begin.
            base.Serialize(sectionWriter);

            SerializableObjectUtilities.WriteItem(sectionWriter, NumberOfCuvettes, string.Empty);
            // The concrete type name is stored so that Deserialize can create the same settings
            // class; CurrentReaderSettings must be set before Serialize, since calling GetType on
            // null throws NullReferenceException.
            SerializableObjectUtilities.WriteItem(sectionWriter, CurrentReaderSettings.GetType().FullName, string.Empty);
            // The settings' content goes out as a byte list, produced with the writer's
            // RemoveRuntimeInfo flag passed through.
            SerializableObjectUtilities.WriteList(sectionWriter, CurrentReaderSettings.GetSerializedSettings(sectionWriter.RemoveRuntimeInfo), string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, CurrentDisplayOptions, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, ReductionSettings, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, LastRefReadCuvette, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, CuvetteSetData, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, ReadInfoLegend, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, TemplatePlate, string.Empty);
            SerializableObjectUtilities.WriteItem(sectionWriter, ReadByUserName, string.Empty);
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="sectionReader">sectionReader</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base reports success it has consumed its own leading elements, so reading
            // continues with GetNext; when it reports failure, the cursor restarts at GetFirst and
            // the first element is taken as NumberOfCuvettes.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            NumberOfCuvettes = SerializableObjectUtilities.ReadItem<int>(element);
            var readerSettingsType = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            // The as cast yields null if ReadList does not return a byte array.
            var serializedSettings = SerializableObjectUtilities.ReadList<byte[], byte>(sectionReader.GetNext()) as byte[];
            // The settings object must exist before its bytes can be loaded, so this step comes
            // between reading the type name and calling SetSerializedSettings.
            CurrentReaderSettings = ReaderManager.BuildReaderSettings(readerSettingsType);
            CurrentReaderSettings.SetSerializedSettings(serializedSettings);
            CurrentDisplayOptions = SerializableObjectUtilities.ReadItem<SerializableDisplayOptionsData>(sectionReader.GetNext());
            ReductionSettings = SerializableObjectUtilities.ReadItem<SerializableReductionSettingsData>(sectionReader.GetNext());
            LastRefReadCuvette = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            CuvetteSetData = SerializableObjectUtilities.ReadItem<SerializableDocumentCuvetteSetDataInfo>(sectionReader.GetNext());
            ReadInfoLegend = SerializableObjectUtilities.ReadItem<SerializableReadInfoData>(sectionReader.GetNext());
            TemplatePlate = SerializableObjectUtilities.ReadItem<SerializableTemplatePlateData>(sectionReader.GetNext());

            // Sections older than version 60554 end after TemplatePlate, so no further element is
            // read and ReadByUserName stays null; for example, a version 60553 section leaves it
            // unset.
            if(sectionReader.GetSectionObject().Version >= 60554)
            {
                ReadByUserName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            }

            return true;
        }
    }
}
