/*
 * Holds the Gemini EM plate settings. It defaults to fluorescence, uses the fixed "MultimodeBasic"
 * microplate group, and offers three read modes (fluorescence, luminescence and time-resolved),
 * each paired with four read types. The overridden update hooks run the M2 logic first. For these
 * three modes they then enable bottom reads and PMT commands, disable integration time, set flash
 * counts, and report excitation, emission and luminescence ranges of 250 to 850. Both constructors
 * finish by setting the same feature flags.
 */
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class GeminiEmSettings : SpectraMaxM2Settings
    {
        public GeminiEmSettings()
        {
            // The plate descriptor is created for the same constant group that MicroplateGroup
            // reports.
            ReadMode = ReadMode.Fluorescence;
            mPlate = new PlateDescriptor(constMicroplateGroup);
            InitializeReaderFeatures();
        }

        public GeminiEmSettings(GeminiEmSettings originalObject)
            : base(originalObject)
        {
            // Feature flags are reset after copying, so a copy gets these fixed values whatever
            // the original held.
            InitializeReaderFeatures();
        }

        #region Properties

        /// <summary>
        /// A read-only constant, so it is kept out of XML serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override string MicroplateGroup
        {
            get
            {
                return constMicroplateGroup;
            }
        }

        public override Collection<ReadMode> GetSupportedReadModes()
        {
            Collection<ReadMode> supportedReadModes = new Collection<ReadMode>();
            supportedReadModes.Add(ReadMode.Fluorescence);
            supportedReadModes.Add(ReadMode.Luminescence);
            supportedReadModes.Add(ReadMode.TimeResolved);
            return supportedReadModes;
        }

        public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            // Twelve pairs: each supported mode combined with endpoint, kinetic, spectrum and well
            // scan. Absorbance appears nowhere.
            Collection<ReadModeAndType> supportedModeTypeCombinations = new Collection<ReadModeAndType>
                               {
                                   new ReadModeAndType(ReadMode.Fluorescence, ReadType.Endpoint),
                                   new ReadModeAndType(ReadMode.Fluorescence, ReadType.Kinetic),
                                   new ReadModeAndType(ReadMode.Fluorescence, ReadType.Spectrum),
                                   new ReadModeAndType(ReadMode.Fluorescence, ReadType.WellScan),
                                   new ReadModeAndType(ReadMode.Luminescence, ReadType.Endpoint),
                                   new ReadModeAndType(ReadMode.Luminescence, ReadType.Kinetic),
                                   new ReadModeAndType(ReadMode.Luminescence, ReadType.Spectrum),
                                   new ReadModeAndType(ReadMode.Luminescence, ReadType.WellScan),
                                   new ReadModeAndType(ReadMode.TimeResolved, ReadType.Endpoint),
                                   new ReadModeAndType(ReadMode.TimeResolved, ReadType.Kinetic),
                                   new ReadModeAndType(ReadMode.TimeResolved, ReadType.Spectrum),
                                   new ReadModeAndType(ReadMode.TimeResolved, ReadType.WellScan)
                               };
            return supportedModeTypeCombinations;
        }
        #endregion

        #region Reader command
        protected override void UpdateSensitivitySettings()
        {
            // update settings for all read modes.

            base.UpdateSensitivitySettings();

            // For any other mode, the base values stand. For the three supported modes, the
            // assignments below overwrite what the base call set.
            if (mReadMode != ReadMode.Fluorescence && mReadMode != ReadMode.Luminescence && mReadMode != ReadMode.TimeResolved)
            {
                return;
            }


            // or fl or lum
            mSensitivitySettings.IsReadFromBottomSupported = true;
            // Reads Plate, which the default constructor sets. FlashesPerRead starts at 6, within
            // a maximum of 30.
            mSensitivitySettings.IsClearBottomPlate = Plate.Microplate.PlateSpecification.IsClearBottom;
            mSensitivitySettings.IsIntegrationTimeEnabled = false;
            mSensitivitySettings.MaximumFlashesPerRead = 30;
            mSensitivitySettings.FlashesPerRead = 6;
            mSensitivitySettings.IsFlashesPerReadEnable = true;
            mSensitivitySettings.IsPMTCommandsSupported = true;
        }

        protected override WavelengthRanges GetSupportedWavelengthRanges()
        {
            // The object is created once and reused, but its bounds are rewritten on every call,
            // so values changed elsewhere do not survive a call.
            if (mWavelengthRanges == null)
            {
                mWavelengthRanges = new WavelengthRanges();
            }

            mWavelengthRanges.ExcitationMinimum = 250;
            mWavelengthRanges.ExcitationMaximum = 850;
            mWavelengthRanges.EmissionMinimum = 250;
            mWavelengthRanges.EmissionMaximum = 850;
            mWavelengthRanges.LuminescenceMinimum = 250; // per SPRD4813-3
            mWavelengthRanges.LuminescenceMaximum = 850;

            return mWavelengthRanges;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Private, so GeminiXpsSettings runs its own copy after this one; both set the same three
        /// flags.
        /// </summary>
        private void InitializeReaderFeatures()
        {
            // M2e features
            IsCustomPlatesSupported = true;
            IsCuvetteSupported = false;
            IsPathCheckSupported = false;
        }
        #endregion
        /// <summary>
        /// Shared by the constructor's PlateDescriptor and the MicroplateGroup property.
        /// </summary>
        private const string constMicroplateGroup = "MultimodeBasic";

    }
}
