/*
 * Stores legend text for a read and writes each string as a named item. Deserialize reads the
 * first five items by position. Sections older than 100000 carry one extra string before
 * UserDetails, which is read and dropped. ReadInfo is then looked up by name, so a missing element
 * leaves it unchanged.
 */
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    [XmlType("LegendData")]
    public class SerializableReadInfoData : ISerializableObject
    {
        public string DeviceInfo
        {
            get; set;
        }

        public string TemperatureInfo
        {
            get; set;
        }

        public string ReadDetails
        {
            get; set;
        }

        public string ChecksumResults
        {
            get; set;
        }

        public string UserDetails
        {
            get; set;
        }

        public string ReadInfo
        {
            get; set;
        }

        #region ISerializableObject Members

        /// <summary>
        /// Names are passed with each item so readers such as Deserialize can find one by name
        /// through GetElement.
        /// </summary>
        public void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(DeviceInfo, "DeviceInfo");
            sectionWriter.WriteItem(TemperatureInfo, "TemperatureInfo");
            sectionWriter.WriteItem(ReadDetails, "ReadDetails");
            sectionWriter.WriteItem(ChecksumResults, "ChecksumResults");
            sectionWriter.WriteItem(UserDetails, "UserDetails");
            sectionWriter.WriteItem(ReadInfo, "ReadInfo");
        }

        public bool Deserialize(ISectionReader sectionReader)
        {
            int version = sectionReader.GetSectionObject().Version;

            DeviceInfo = sectionReader.GetFirst().ReadItem<string>();
            TemperatureInfo = sectionReader.GetNext().ReadItem<string>();
            ReadDetails = sectionReader.GetNext().ReadItem<string>();
            ChecksumResults = sectionReader.GetNext().ReadItem<string>();
            if (version < 100000)
            {
                // Consumes the extra string found only in older sections so UserDetails lines up.
                sectionReader.GetNext().ReadItem<string>();
            }
            UserDetails = sectionReader.GetNext().ReadItem<string>();

            long replaceVersion;
            // The lookup by name makes ReadInfo optional; replaceVersion is not used afterward.
            IElement element = sectionReader.GetElement("ReadInfo", 0L, out replaceVersion);
            
            if (element != null)
            {
                ReadInfo = element.ReadString();
            }

            return true;
        }

        /// <summary>
        /// Deserialize treats sections below this value as having the extra string.
        /// </summary>
        public int Version
        {
            // increment this version every time the serialized format changes
            get { return 100000; }
        }
        #endregion
    }
}
