using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;
using System.Collections.ObjectModel;
using System.Linq;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Reader settings for Maxline reader.
    /// </summary>
    public class SpectraMaxM2Settings : MaxlineSettings
    {
        /// <summary>
        /// Constructor of class SpectraMaxM2Settings.
        /// </summary>
        public SpectraMaxM2Settings() : base()
        {
            // Runs after the base constructor so these reader-specific minimum intervals replace
            // whatever the base set up.
            UpdateReaderKineticIntervalSettings();
        }

        /// <summary>
        /// Constructor of class SpectraMaxM2Settings.
        /// </summary>
        public SpectraMaxM2Settings(SpectraMaxM2Settings originalObject) : base(originalObject)
        {
            UpdateReaderKineticIntervalSettings();
        }

        /// <summary>
        /// Update reader specific kinetic interval settings
        /// </summary>
        protected void UpdateReaderKineticIntervalSettings()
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
        /// Update reader specific kinetic interval settings
        /// </summary>
        public override void UpdateKineticIntervalSettings()
        {
            // Replaces both interval objects with new defaults, so any edits made to the current
            // ones are lost.
            UpdateReaderKineticIntervalSettings();
        }

        /// <summary>
        /// Initializes the Wavelength range settings for the SpectraMaxM2 reader object.
        /// </summary>
        protected override WavelengthRanges GetSupportedWavelengthRanges()
        {
            // Reuses the cached object but writes the limits again on every call, so outside
            // changes are overwritten.
            if (mWavelengthRanges == null)
            {
                mWavelengthRanges = new WavelengthRanges();
            }
            mWavelengthRanges.ExcitationMinimum = 250;
            mWavelengthRanges.ExcitationMaximum = 850;
            // Emission and luminescence start at 360, higher than the 250 excitation minimum; the
            // M2e allows 250 for all three.
            mWavelengthRanges.EmissionMinimum = 360;
            mWavelengthRanges.EmissionMaximum = 850;
            mWavelengthRanges.LuminescenceMinimum = 360;
            mWavelengthRanges.LuminescenceMaximum = 850;

            return mWavelengthRanges;
        }

        /// <summary>
        /// Converts from legacy reader settings to current reader settings
        /// </summary>
        public override bool ConvertFrom5XReaderSettings(SoftMaxPro.Readers.ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
        {
            // A false result from the base conversion is passed on unchanged, and nothing specific
            // to this reader is converted afterwards.
            if (!base.ConvertFrom5XReaderSettings(settings5X))
            {
                return false;
            }

            return true;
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
