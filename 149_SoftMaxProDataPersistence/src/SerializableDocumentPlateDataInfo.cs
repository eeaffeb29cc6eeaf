/*
 * Describes one plate in a document: its name, grid size, wavelengths, read flags and a list of
 * time points that each hold wavelength data. Serialize writes these items in a fixed order into
 * the given section writer and Deserialize reads them back in that same order, so the two methods
 * must change together. Items added in later formats are read only when the section version is
 * high enough, and the external data object goes through ExternalDataSerializerHelper at a fixed
 * spot between them.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;
using System.Linq;

namespace SoftMaxPro.DataPersistence
{
    [XmlType ("SerializableDocumentPlateData")]
    public class SerializableDocumentPlateDataInfo : SerializableObject
    {
        private double mWavelength900;
        private double mWavelength998;

        [XmlElement]
        public Collection<SerializableDocumentTimePointDataInfo> TimePointData;

        /// <summary>
        /// Set through SetExternalData or replaced by Deserialize, and handed to
        /// ExternalDataSerializerHelper by Serialize.
        /// </summary>
        private IExternalData _externalData;

        /// <summary>
        /// Defaults describe an 8-row by 12-column plate with one time point and one wavelength;
        /// TimeIntervalIsConstant stays true when an older section does not store it.
        /// </summary>
        public SerializableDocumentPlateDataInfo()
        {
            PlateName = string.Empty;
            AvailableTimePoints = 1;
            NumberOfWavelengths = 1;
            NumberOfColumns = 12;
            NumberOfRows = 8;
            Wavelength900 = 0.0;
            Wavelength998 = 0.0;
            NumberOfExternalMeasurements = 0;
            TimePointData = new Collection<SerializableDocumentTimePointDataInfo>();
            TimeIntervalIsConstant = true;
        }

        [XmlAttribute]
        public string PlateName { get; set; }

        [XmlAttribute]
        public int AvailableTimePoints { get; set; }

        [XmlAttribute]
        public int NumberOfWavelengths { get; set; }

        [XmlAttribute]
        public int NumberOfColumns { get; set; }

        [XmlAttribute]
        public int NumberOfRows { get; set; }

        [XmlAttribute]
        public double Wavelength900
        {
            get { return mWavelength900; }
            set { mWavelength900 = value; }
        }

        [XmlAttribute]
        public double Wavelength998
        {
            get { return mWavelength998; }
            set { mWavelength998 = value; }
        }

        [XmlAttribute]
        public int NumberOfExternalMeasurements { get; set; }

        /// <summary>
        /// Wells and ExternalDatatypes are left out of the XML form and are not written by
        /// Serialize either.
        /// </summary>
        [XmlIgnore]
        public SerializableWellDataInfo[] Wells { get; set; }

        [XmlIgnore]
        public string[] ExternalDatatypes { get; set; }

        public bool[] IsWellsRead { get; set; }

        /// <summary>
        /// External data is in the time point data, wavelength and then <see cref="IWellData"/>.
        /// This is used for internal SoftMaxPro use.
        /// </summary>
        public IExternalData GetExternalData()
        {
            return _externalData;
        }

        public bool TimeIntervalIsConstant { get; set; }

        /// <summary>
        /// External data is in the time point data, wavelength and then <see cref="IWellData"/>.
        /// This is used for internal SoftMaxPro use.
        /// </summary>
        public void SetExternalData(IExternalData data)
        {
            _externalData = data;
        }


        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(PlateName, string.Empty);
            // A fixed 0 fills the slot after PlateName; Deserialize steps over it with a bare
            // GetNext.
            sectionWriter.WriteItem(0, string.Empty); 
            sectionWriter.WriteItem(AvailableTimePoints, string.Empty);
            sectionWriter.WriteItem(NumberOfWavelengths, string.Empty);
            sectionWriter.WriteItem(NumberOfColumns, string.Empty);
            sectionWriter.WriteItem(NumberOfRows, string.Empty);
            sectionWriter.WriteItem(Wavelength900, string.Empty);
            sectionWriter.WriteItem(Wavelength998, string.Empty);
            sectionWriter.WriteList(TimePointData, string.Empty);
            sectionWriter.WriteList(IsWellsRead, string.Empty);
            ExternalDataSerializerHelper.Serialize(_externalData, sectionWriter);
            sectionWriter.WriteItem(TimeIntervalIsConstant, string.Empty);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            int version = sectionReader.GetSectionObject().Version;

            PlateName = sectionReader.GetFirst().ReadItem<string>();
            sectionReader.GetNext(); // placeholder item kept for compatibility but not used
            AvailableTimePoints = sectionReader.GetNext().ReadItem<int>();
            NumberOfWavelengths = sectionReader.GetNext().ReadItem<int>();
            NumberOfColumns = sectionReader.GetNext().ReadItem<int>();
            NumberOfRows = sectionReader.GetNext().ReadItem<int>();
            Wavelength900 = sectionReader.GetNext().ReadItem<double>();
            Wavelength998 = sectionReader.GetNext().ReadItem<double>();
            TimePointData = sectionReader.GetNext().ReadList<Collection<SerializableDocumentTimePointDataInfo>, SerializableDocumentTimePointDataInfo>() as Collection<SerializableDocumentTimePointDataInfo>;
            // IsWellsRead exists only in sections newer than version 60301; for older ones the
            // property keeps its current value.
            if (version > 60301)
                IsWellsRead = sectionReader.GetNext().ReadList<bool>().ToArray();
            // External data is read right after the read flags, matching its place in Serialize,
            // and replaces any data set earlier.
            _externalData = ExternalDataSerializerHelper.Deserialize(sectionReader);

            // TimeIntervalIsConstant is read only from version 60544 on; older sections keep the
            // value already set, which is true on a new instance.
            if (version >= 60544)
            {
                TimeIntervalIsConstant = sectionReader.GetNext().ReadItem<bool>();
            }

            return true;
        }
    }
}
