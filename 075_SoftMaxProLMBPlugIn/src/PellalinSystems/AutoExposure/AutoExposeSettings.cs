/*
 * Holds the tuning values for automatic exposure, each starting from a fixed default in its field
 * initializer. Create loads them from an XML file named AutoExpose.Config in a subfolder of the
 * application data folder. A missing file returns a default instance. An unreadable file, or one
 * that fails to deserialize, is logged and also returns a default instance, so a load failure
 * gives defaults rather than an exception.
 */
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.Constants;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    public class AutoExposeSettings : IAutoExposeSettings
    {
        /// <summary>
        /// The target intensity the auto exposure tries to reach.
        /// </summary>
        int _targetIntensity = 3000;
        /// <summary>
        /// Gets or sets the target intensity.
        /// </summary>
        /// <value>
        /// The target intensity.
        /// </value>
        public int TargetIntensity
        {
            get { return _targetIntensity; }
            set { _targetIntensity = value; }
        }

        /// <summary>
        /// The default starting exposure is 1, the same as the default minimum, and the default
        /// maximum is 2000. Nothing here checks that loaded values keep the minimum below the
        /// maximum or keep any value within a range.
        /// </summary>
        double _initialExposureMS = 1;
		public  double InitialExposureMS
        {
            get { return _initialExposureMS; }
            set { _initialExposureMS = value; }
        }

		double _maximumExposureMS = 2000;
		public  double MaximumExposureMS
        {
            get { return _maximumExposureMS; }
            set { _maximumExposureMS = value; }
        }

		private double _percentPixelsAtTargetIntensity = 0.2;
		public  double PercentPixelsAtTargetIntensity
        {
            get { return _percentPixelsAtTargetIntensity; }
            set { _percentPixelsAtTargetIntensity = value; }
        }

		private double _percentPixelsAtMaxForSaturation = 1.0;
		public  double PercentPixelsAtMaxForSaturation
        {
            get { return _percentPixelsAtMaxForSaturation; }
            set { _percentPixelsAtMaxForSaturation = value; }
        }

		double _targetTolerancePercentage = 5;
		public  double TargetTolerancePercentage
        {
            get { return _targetTolerancePercentage; }
            set { _targetTolerancePercentage = value; }
        }

        int _maximumAttempts = 7;
        public int MaximumAttempts
        {
            get { return _maximumAttempts; }
            set { _maximumAttempts = value; }
        }

        double _minimumExposureMS = 1;
        public double MinimumExposureMS
        {
            get { return _minimumExposureMS; }
            set { _minimumExposureMS = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoExposeSettings"/> class with default values.
        /// </summary>
        internal AutoExposeSettings()
        {
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns></returns>
        internal static IAutoExposeSettings Create()
        {
            FileStream filestream = null;
            try
            {
                // The path joins the application data folder, a subfolder and the file name, and
                // GetFullPath normalizes it. Any exception thrown while building the path also
                // lands in the catch and returns defaults.
                var fileInfo = new FileInfo(Path.GetFullPath(Path.Combine(Path.Combine(SMPConstants.GetSmpApplicationDataFolder(), "MiniMax"), "AutoExpose.Config")));

                if (!fileInfo.Exists)
                {
                    AutoExposeSettings aes = new AutoExposeSettings();
                    return aes;
                }
                // Opening and closing a text reader right away makes an unreadable file throw
                // here, before any deserialization starts, so it takes the catch path and yields
                // defaults.
                fileInfo.OpenText().Close();
                // The root element is named explicitly, so the file's root must be an element
                // called AutoExposeSettings. Properties with no matching element in the file keep
                // the defaults from the field initializers.
                var xmlSerializer = new XmlSerializer(typeof(AutoExposeSettings), new XmlRootAttribute {ElementName = "AutoExposeSettings"});
                filestream = fileInfo.OpenRead();
                using (var xmlTextReader = new XmlTextReader(filestream))
                {
                    // Clearing the local keeps the finally block from disposing the stream a
                    // second time. If the XmlTextReader constructor throws, the local is still set
                    // and finally disposes the stream.
                    filestream = null; //Ownership given to XmlTextReader.
                    // A null resolver keeps the reader from fetching external entities or DTDs
                    // that the file refers to.
                    xmlTextReader.XmlResolver = null;
                    return  (AutoExposeSettings)xmlSerializer.Deserialize(xmlTextReader);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged at debug level only and replaced by a fresh default
                // instance, so a corrupt file does not stop the caller.
                LoggerHelper.Debug(ex.Message, false);
                return new AutoExposeSettings();
            }
            finally
            {
                if (null != filestream)
                {
                    filestream.Dispose();
                }
            }

        }

    }
}
