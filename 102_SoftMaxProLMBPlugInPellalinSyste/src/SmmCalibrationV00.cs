// DO NOT MODIFY THIS FILE

using System.IO;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    // ReSharper disable InconsistentNaming
    public class SmmCalibrationV00 : ISmmCalibrationUpgrade
    {
        /// <summary>
        /// Version string this class accepts: Deserialize requires an exact match, and
        /// SmmCalibrationV10.UpgradeFromOtherCalVersion converts only calibrations that report
        /// "0.0".
        /// </summary>
        internal const string VERSION = "0.0";

        internal SmmCalibrationV00()
        {
            Version = VERSION;

            FocusOffsetBlueLightUM = 0;
            A1XOffsetUM = 0;
            A1YOffsetUM = 0;
            IlluminationPower = 500;
            MaximumTLExposureMS = 10;
        }

        public bool Serialize(FileInfo calFileInfo)
        {
            return SmmXMLSerializerDeserializer.Serialize<SmmCalibrationV00>(this, calFileInfo);
        }

        /// <summary>
        /// Reads the file as this type and returns the result only when its Version is exactly
        /// "0.0". A missing or different version gives null, so a caller can try another version
        /// class instead. The smmCalDirFinder argument is not used here.
        /// </summary>
        public ISmmCalibrationUpgrade Deserialize(FileInfo calFileInfo, ISmmDirectoryFinder smmCalDirFinder)
        {
            SmmCalibrationV00 cal = SmmXMLSerializerDeserializer.Deserialize<SmmCalibrationV00>(calFileInfo);

            if (cal.Version == null)
            {
                return null;
            }

            if (!cal.Version.Equals(VERSION))
            {
                return null;
            }

            return cal;
        }

        /// <summary>
        /// Returns null for any input, including another V00 instance.
        /// </summary>
        public ISmmCalibrationUpgrade UpgradeFromOtherCalVersion(ISmmCalibrationUpgrade otherCal)
        {
            // this calibration does not have an earlier version
            return null;
        }



        /*========================================================
		* Fields
		* ======================================================*/
        #region fields

        /// <summary>
        /// Provides a unique string to distinquish a calibration file
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public string Version { get; set; }

        /// <summary>
        /// Each property is written as its own XML element.
        /// SmmCalibrationV10.UpgradeFromOtherCalVersion passes instances of this class to
        /// MiniMaxCalXMLv0.CreateFromPreviousVersion.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public int FocusOffsetBlueLightUM { get; set; }

        [System.Xml.Serialization.XmlElement]
        public double A1XOffsetUM { get; set; }

        [System.Xml.Serialization.XmlElement]
        public double A1YOffsetUM { get; set; }

        [System.Xml.Serialization.XmlElement]
        public int IlluminationPower { get; set; }

        [System.Xml.Serialization.XmlElement]
        public int MaximumTLExposureMS { get; set; }

        #endregion fields
        /*======================================================*/
    }
}
