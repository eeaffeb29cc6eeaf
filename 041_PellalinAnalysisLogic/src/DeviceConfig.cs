/*
 * Supplies the name, path and default XML namespace of the device configuration file. It also
 * defines the element that holds an acquisition device's folder path and device name. The path is
 * built under the directory reported by SmmDirectoryFinder.
 */
using System.IO;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace Pellalin.Analysis.Logic
{
    internal class PellalinConfigFile : IConfigFile
    {
        /// <summary>
        /// The same string is the XmlElement namespace on both PellalinDevice properties, so the
        /// two need to change together for existing files to keep deserializing.
        /// </summary>
        public const string s_DeviceDefaultNamespace = "SMPMiniMaxDevicesConfig";
        public const string s_DeviceConfigFile = "SMPMiniMaxDevicesConfig.config";

        public string GetDefaultNamespace()
        {
            return s_DeviceDefaultNamespace;
        }

        public string GetConfigFileName()
        {
            return s_DeviceConfigFile;
        }

        public string GetConfigPath()
        {
            string miniMaxDir = SmmDirectoryFinder.Get().MiniMaxDirectory;
            return Path.Combine(miniMaxDir, s_DeviceConfigFile);
        }
    }

    /// <summary>
    /// Config class having AcquisitionDevice
    /// </summary>
    public class PellalinDevice
    {
        /// <summary>
        /// Property to get AcquisitionDevice path
        /// </summary>
        [System.Xml.Serialization.XmlElement(Namespace = "SMPMiniMaxDevicesConfig")]
        public string Path { get; set; }

        /// <summary>
        /// Property to get AcquisitionDevice type
        /// </summary>
        [System.Xml.Serialization.XmlElement(Namespace = "SMPMiniMaxDevicesConfig")]
        public string DeviceName { get; set; }
    }
}
