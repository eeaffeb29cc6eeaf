namespace BelleRo.Acquisition
{
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Settings to control FRAP calibration
    /// </summary>
    /// <portability>Portable</portability>
    /// <platform>win32</platform>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Naming", 
            "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FrapCalibrationSettings : ParameterSuite
    {
        /// <summary>
        /// Identifiers under which each setting is stored.
        /// </summary>
        private const string MagnificationSettingID = "MagnificationSetting";

        private const string ImageIlluminationSettingID = "ImageIlluminationSetting";

        private const string ExposureID = "ExposureSetting";

        private const string PulseSpanID = "PulseSpanPercent";

        private const string ShowAllImagesID = "ShowAllImages";

        /// <summary>
        /// Gets or sets the name of the image illumination setting.
        /// </summary>
        /// <value>The name of the image illumination setting.</value>
        /// <portability>Portable</portability>
        public ValueParameter<string> ImageIlluminationSettingName { get; set; }

        /// <summary>
        /// Gets or sets the name of the magnification setting.
        /// </summary>
        /// <value>The name of the magnification setting.</value>
        /// <portability>Portable</portability>
        public ValueParameter<string> MagnificationSettingName { get; set; }

        /// <summary>
        /// Gets the exposure.
        /// </summary>
        /// <value>The exposure.</value>
        /// <portability>Portable</portability>
        public ValueParameter<double> Exposure { get; private set; }

        /// <summary>
        /// Gets the name of the pulse illumination setting.
        /// </summary>
        /// <value>The name of the pulse illumination setting.</value>
        /// <portability>Portable</portability>
        public ValueParameter<string> PulseIlluminationSettingName
        {
            // Not owned by this suite; it reads the shared Frap manager value on each get.
            get { return AcquisitionManager.Manager.Frap.PulseIlluminationSettingName; }
        }

        /// <summary>
        /// Gets the percent of pulse time span between the capture of images.
        /// </summary>
        /// <value>The percent of pulse time span between the capture of images.</value>
        /// <portability>Portable</portability>
        public ValueParameter<int> PulseSpanPercent { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [show all images].
        /// </summary>
        /// <value><c>true</c> if [show all images]; otherwise, <c>false</c>.</value>
        /// <portability>Portable</portability>
        public ValueParameter<bool> ShowAllImages { get; private set; }

        /// <summary>
        /// Gets the pulse settings.
        /// </summary>
        /// <value>The pulse settings.</value>
        /// <portability>Portable</portability>
        public FrapPulseSettings PulseSettings { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FrapCalibrationSettings"/> class.
        /// </summary>
        /// <portability>Portable</portability>
        public FrapCalibrationSettings() : base("FrapCalibrationSettings")
        {
            // The "< None >" default marks that no magnification is selected yet.
            this.MagnificationSettingName = ValueParameter<string>.Create(
                this,
                MagnificationSettingID,
                UserStrings.FrapCalibrationMagnificationDisplayName,
                UserStrings.FrapCalibrationMagnificationDescription,
                Facets.All,
                "< None >");

            this.ImageIlluminationSettingName =
                ValueParameter<string>.Create(
                    this,
                    ImageIlluminationSettingID,
                    UserStrings.FrapCalibrationImageIlluminationDisplayName,
                    UserStrings.FrapCalibrationImageIlluminationDescription,
                    Facets.All,
                    "< None >");

            // Default 100, limited to 0..10000.
            this.Exposure = ValueParameter<double>.Create(
                this,
                ExposureID,
                UserStrings.FrapCalibrationExposureDisplayName,
                UserStrings.FrapCalibrationExposureDescription,
                Facets.All,
                100,
                new FixedLimitDouble(0, 10000));

            // Percentage from 0 to 100 of the time between images spent pulsing, e.g. 50 means
            // half of that interval.
            this.PulseSpanPercent = ValueParameter<int>.Create(
                this,
                PulseSpanID,
                UserStrings.FrapCalibrationPulseSpanDisplayName,
                UserStrings.FrapCalibrationPulseSpanDescription,
                Facets.All,
                50,
                new FixedLimitInt(0, 100));

            this.ShowAllImages = ValueParameter<bool>.Create(
                this,
                ShowAllImagesID,
                UserStrings.FrapCalibrationShowImagesDisplayName,
                UserStrings.FrapCalibrationShowImagesDescription,
                Facets.All,
                false);

            // The nested pulse settings are added as a child so they are saved and loaded with
            // this suite; they also register their own device-change handler.
            this.PulseSettings = new FrapPulseSettings();
            this.AddParameter(this.PulseSettings);
        }
    }
}
