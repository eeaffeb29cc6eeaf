using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;
using System.Collections.ObjectModel;
using System.Linq;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Reader settings for Maxline reader.
    /// </summary>
    public class SpectraMaxM2eSettings : MaxlineSettings
    {
        /// <summary>
        /// Constructor of class SpectraMaxM2eSettings.
        /// </summary>
        public SpectraMaxM2eSettings() : base()
        {
            // Runs after the base constructor so these reader-specific minimum intervals replace
            // whatever the base set up.
            UpdateReaderKineticIntervalSettings();
        }

        /// <summary>
        /// Constructor of class SpectraMaxM2eSettings.
        /// </summary>
        public SpectraMaxM2eSettings(SpectraMaxM2eSettings originalObject) : base(originalObject)
        {
            // The copy keeps the copied settings but always gets new M2 interval objects rather
            // than the original's instances.
            UpdateReaderKineticIntervalSettings();
        }

        /// <summary>
        /// Update reader specific kinetic interval settings
        /// </summary>
        private void UpdateReaderKineticIntervalSettings()
        {
            //Kinetic settings
            if (TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
            {
                ((MaxlineKineticSettings)TimeBasedSettings).PlateMinimumInterval = new SpectraMaxM2KineticPlateIntervalSettings();
                ((MaxlineKineticSettings)TimeBasedSettings).CuvetteMinimumInterval = new SpectraMaxM2KineticCuvetteIntervalSettings();
            }
        }

        /// <summary>
        /// Gets the settings type for the reader
        /// </summary>
        public override SettingsType SettingsType
        {
            get { return ReaderInterface.SettingsType.Plate; }
        }
        
        /// <summary>
        /// Get Supported Read Modes
        /// </summary>
        public override Collection<ReadMode> GetSupportedReadModes()
        {
            return CommonPlateSettingsGenerator.GetSupportedReadModes();
        }

        /// <summary>
        /// Get Supported Read Types
        /// </summary>
        public override Collection<ReadType> GetSupportedReadTypes()
        {
            return CommonPlateSettingsGenerator.GetSupportedReadTypes();
        }
        
        /// <summary>
        /// Gets the supported mode/type combinations
        /// </summary>
        public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            return CommonPlateSettingsGenerator.GetSupportedReadModeAndTypeCombinations();
        }

        /// <summary>
        /// Update sensitivity settings.
        /// </summary>
        protected override void UpdateSensitivitySettings()
        {
            base.UpdateSensitivitySettings();

            // SettingsType always returns Normal here, so this block always runs; the check only
            // matters if an override changes the type.
            if (SettingsType == ReaderInterface.SettingsType.Plate)
            {
                // Fluorescence and unknown modes return early and keep what the base set;
                // absorbance, luminescence and time-resolved fluorescence fall through and enable
                // bottom reads.
                switch (this.mReadMode)
                {
                    case ReadMode.Absorbance:
                        break;

                    case ReadMode.Fluorescence:
                        return;

                    case ReadMode.Luminescence:
                        break;

                    case ReadMode.TimeResolved:
                        break;

                    default:
                        return;
                }
                mSensitivitySettings.IsReadFromBottomSupported = true;
                // Reads the plate specification, so mPlate and its Microplate must be set before
                // sensitivity settings are updated.
                mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
            }
        }

        /// <summary>
        /// Update reader specific kinetic interval settings
        /// </summary>
        public override void UpdateKineticIntervalSettings()
        {
            // Resets both plate and cuvette minimum intervals to fresh M2 defaults, so any edits
            // made to the current ones are lost.
            UpdateReaderKineticIntervalSettings();
        }
        
        /// <summary>
        /// Initializes the Wavelength range settings for the SpectraMaxM2e reader object.
        /// </summary>
        protected override WavelengthRanges GetSupportedWavelengthRanges()
        {
            // Reuses the cached object but writes the limits again on every call, so any outside
            // change to the ranges is overwritten.
            if (mWavelengthRanges == null)
            {
                mWavelengthRanges = new WavelengthRanges();
            }
            // The M2e uses 250 to 850 for excitation, emission and luminescence alike. The M2
            // instead starts emission and luminescence at 360.
            mWavelengthRanges.ExcitationMinimum = 250;
            mWavelengthRanges.ExcitationMaximum = 850;
            mWavelengthRanges.EmissionMinimum = 250;
            mWavelengthRanges.EmissionMaximum = 850;
            mWavelengthRanges.LuminescenceMinimum = 250;
            mWavelengthRanges.LuminescenceMaximum = 850;

            return mWavelengthRanges;
        }

        /// <summary>
        /// Serializes the current object into the passed section writer.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        /// <summary>
        /// Deserializes an object from the passed section reader.
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
    }
}
