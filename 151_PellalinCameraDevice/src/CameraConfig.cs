using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Pellalin.CameraDevice
{
    /// <summary>
    ///  Helper for building CameraConfig objects.
    /// </summary>
    public static class CameraConfigHelper
    {
        /// <summary>
        /// Returns a default-constructed CameraConfig instance for general usage purpose.
        /// </summary>
        public static CameraConfig GetDefaultCameraConfig()
        {
            // Defaults used when no config file exists; Load writes them to disk so the file holds
            // them on the next start.
            var cameraConfig = new CameraConfig
            {
                TriggerSource = 0,
                TriggerMode = 0,
                EmbedFrameInfo = false,
                IsImageLittleEndianFromCamera = true,
                ImageGrabTimeoutMS = 8000,
                MaxImageErrors = 1,
                MaxRetrieveBufferRetries = 2,
                LogCameraInfo = true,
                TriggerPresence = 1328,
                CameraTimerInterval = 100,
                SaveCameraImages = false,
                BitDepth = 16,
                RecommendedPacketSize = 2928,
            };

            // UseSoftwareTrigger is not set here, so the written default file carries false for
            // it.
            return cameraConfig;
        }
    }
    /// <summary>
    /// Every field is serialized as an element in the MiniMaxCameraDriver namespace, so a config
    /// file whose elements lack that namespace will not bind to these fields on load.
    /// </summary>
    public class CameraConfig
    {
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public uint TriggerSource;
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public uint TriggerMode;
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public bool EmbedFrameInfo;
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public int ImageGrabTimeoutMS;
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public int MaxImageErrors;
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public int MaxRetrieveBufferRetries;
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public bool LogCameraInfo;
        /// <summary>
        /// Carried in the file but not read by the camera class shown.
        /// </summary>
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public uint TriggerPresence;
        /// <summary>
        /// Carried in the file but not read by the camera class shown.
        /// </summary>
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public double CameraTimerInterval;
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public bool SaveCameraImages;
        /// <summary>
        /// Only 8 and 16 are mapped to a grey format by the camera; any other value is reported as
        /// Gray8.
        /// </summary>
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public int BitDepth;
        /// <summary>
        /// Passed as the packet size when the Format7 configuration is applied.
        /// </summary>
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public uint RecommendedPacketSize;
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public bool IsImageLittleEndianFromCamera;
        [XmlElement(Namespace = "MiniMaxCameraDriver")]
        public bool UseSoftwareTrigger;
    }

    /// <summary>
    /// Camera configuration serializer
    /// </summary>
    internal static class CameraConfigSerializer
    {
        /// <summary>
        /// Loads the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="config">The camera configuration.</param>
        public static void Load(string filePath, out CameraConfig config)
        {
            // Source: http://msdn.microsoft.com/en-us/library/system.xml.serialization.xmlserializer.aspx

            if (!File.Exists(filePath))
            {
                // Set default values if it doesn't exist
                var defaultConfig = CameraConfigHelper.GetDefaultCameraConfig();
                // Save swallows write failures, so the defaults are still returned when the file
                // cannot be created.
                Save(filePath, defaultConfig);
                config = defaultConfig;
                return;
            }

            // load configuration file
            LoadExistingFile(filePath, out config);
        }

        /// <summary>
        /// Loads an existing camera configuration file.
        /// </summary>
        private static void LoadExistingFile(string filePath, out CameraConfig config)
        {
            //load existing file
            var serializer = new XmlSerializer(typeof(CameraConfig));

            // A FileStream is needed to read the XML document.
            using (var fs = new FileStream(filePath, FileMode.Open))
            {
                // Any read or deserialization error propagates to the caller; there is no fallback
                // to defaults for a corrupt file.
                using (var reader = new XmlTextReader(fs))
                {
                    // Turns off external resolution, so references inside the file are not fetched
                    // during load.
                    reader.XmlResolver = null;
                    // Use the Deserialize method to restore the object's state.
                    config = (CameraConfig)serializer.Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// Saves the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="config">The camera configuration to be saved.</param>
        public static void Save(string filePath, CameraConfig config)
        {
            // A null config writes nothing and leaves any existing file untouched.
            if (config == null)
                return;

            // Source: http://msdn.microsoft.com/en-us/library/system.xml.serialization.xmlserializer.aspx

            var serializer = new XmlSerializer(typeof(CameraConfig));
            // Writing the file requires a TextWriter.

            try
            {
                // FileMode.Create truncates an existing file, so a failure part-way through
                // serialization can leave it partly written.
                using (var fs = new FileStream(filePath, FileMode.Create))
                {
                    // Write to the file using UTF-8 encoding
                    var writer = new XmlTextWriter(fs, new UTF8Encoding())
                    {
                        Formatting = Formatting.Indented,
                        IndentChar = ' ',
                        Indentation = 4
                    };

                    // This namespace allows you to customize the top level namespace for the XML config file
                    // i.e. CameraConfig:CameraConfig (left:right), instead of the traditional: CameraConfig:xsi
                    var ns = new XmlSerializerNamespaces();
                    // Binds the element namespace used on every field to the CameraConfig prefix,
                    // so elements are written with that prefix.
                    ns.Add("CameraConfig", "MiniMaxCameraDriver");

                    // Serialize using the XmlTextWriter.
                    serializer.Serialize(writer, config, ns);

                    // Flushes the writer's buffered output into the stream before the stream is
                    // disposed.
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                // Failures are logged as a warning rather than thrown; Load relies on this to
                // still return defaults.
                var logger = Logger.CreateCameraLogger();
                logger.Warning(string.Format("Unable to write default camera config file: {0}", e.Message));
            }
        }
    }
}
