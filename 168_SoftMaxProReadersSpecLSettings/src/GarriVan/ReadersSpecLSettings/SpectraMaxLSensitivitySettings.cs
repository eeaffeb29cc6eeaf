using System;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.ReadersCommon;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.ReadersSpecLSettings.Properties;
using SensitivitySettings = SoftMaxPro.ReadersSpecLSettings.Properties.Resources;

namespace SoftMaxPro.ReadersSpecLSettings
{
    /// <summary>
    /// Spectrum sensitivity settings
    /// </summary>
    public class SpectraMaxLSensitivitySettings : IDisplayableSetting, ICloneable, ISettingsCompatibility,
        ISensitivitySettings
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public SpectraMaxLSensitivitySettings()
        {
            InitializeSettings();
        }
        
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="originalObject"></param>
        public SpectraMaxLSensitivitySettings(SpectraMaxLSensitivitySettings originalObject)
        {
            // A null original leaves every property at its CLR default (PmtMode 0, indexes 0,
            // correction off), not the values set by InitializeSettings.
            if (originalObject != null)
            {
                CopySettings(originalObject);
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// PMT mode
        /// </summary>
        
        public PmtModes PmtMode { get; set; }

        /// <summary>
        /// Index of the target calibration wavelength
        /// </summary>

        public int RluCalWaveIndex { get; set; }

        /// <summary>
        /// Specify if the correction calibration is to be used
        /// </summary>

        public bool UseCustomCorrection { get; set; }

        /// <summary>
        /// Specify which correction calibration is to be used
        /// </summary>
        public int CustomCalibrationToUse { get; set; }

        /// <summary>
        /// The selected Target Calibration Wavelength
        /// </summary>
        public int TargetCalibrationWavelength
        {
            get
            {
                // Index 0 gives 395, 1 gives 470, 2 gives 527, and any other value, negative or
                // too large, gives 570. No index is rejected.
                return GetCalibrationWavelength(RluCalWaveIndex);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns the description text for the selected Target Calibration Wavelength
        /// </summary>
        /// <param name="rluCalWaveIndex">Index of the wavelength description</param>
        /// <returns></returns>
        public string GetTargetWaveDescription(int rluCalWaveIndex)
        {
            switch (rluCalWaveIndex)
            {
                case 0: return Resources.Wavelength395info;
                case 1: return Resources.Wavelength470info;
                case 2: return Resources.Wavelength527info;
                // Out-of-range indexes fall to the 570 text, which keeps this in step with
                // GetCalibrationWavelength.
                default: return Resources.Wavelength570info;
            }
        }

        /// <summary>
        /// Builds a wavelength based on an index value
        /// </summary>
        /// <param name="rluCalWaveIndex">The index of the wavelength</param>
        /// <returns></returns>
        private static int GetCalibrationWavelength(int rluCalWaveIndex)
        {
            switch (rluCalWaveIndex)
            {
                case 0: return 395;
                case 1: return 470;
                case 2: return 527;
                default: return 570;
            }
        }

        /// <summary>
        /// Initializes all the settings
        /// </summary>
        private void InitializeSettings()
        {
            PmtMode = PmtModes.Automatic;
            // Index 1 selects 470 as the default target wavelength.
            RluCalWaveIndex = 1;
            UseCustomCorrection = false;
            // This value has effect only once UseCustomCorrection is turned on.
            CustomCalibrationToUse = 1;
        }

        /// <summary>
        /// Check for equality with another object
        /// </summary>
        /// <param name="obj">The object to compare to</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            SpectraMaxLSensitivitySettings other = obj as SpectraMaxLSensitivitySettings;
            if (other == null)
                return false;

            // expand the number of things compared if user forces seperation
            // to prevent the combining of otherwise identical operations
            if (UseCustomCorrection)
            {
                // With correction on, a different calibration number makes the settings unequal.
                // With it off, the number is ignored, so such settings compare equal.
                if (CustomCalibrationToUse != other.CustomCalibrationToUse)
                {
                    return false;
                }
            }
            // proceed with equality for the sensitivity Settings
            return ((PmtMode == other.PmtMode)
                    && (RluCalWaveIndex == other.RluCalWaveIndex)
                    && (UseCustomCorrection == other.UseCustomCorrection)
                    );
        }

        /// <summary>
        /// Get the hash code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equals and GetHashCode must agree: the correction number enters the hash only when
            // UseCustomCorrection is set, just as Equals compares it only then. Two objects that
            // differ only in CustomCalibrationToUse, with correction off, are equal and hash
            // alike.
            int result = (int)PmtMode;
            result = (result * 397) ^ RluCalWaveIndex;
            result = (result * 397) ^ UseCustomCorrection.GetHashCode();
            if (UseCustomCorrection)
            {
                result = (result * 397) ^ CustomCalibrationToUse;
            }
            return result;
        }
        public bool IsCompatibleWith(object inSettings)
        {
            // Any instance of this type or a derived type counts as compatible, whatever its
            // values. Null is not compatible.
            if (!(inSettings is SpectraMaxLSensitivitySettings))
                return false;
            return true;
        }
        
        /// <summary>
        /// Copies one object into another
        /// </summary>
        /// <param name="inSettings">Values to copy to this object</param>
        public void CopyFrom(object inSettings)
        {
            SpectraMaxLSensitivitySettings otherSettings = inSettings as SpectraMaxLSensitivitySettings;
            // A null or foreign object gives null from the cast, and CopySettings then returns
            // without change, so a mismatched type is ignored without an error.
            CopySettings(otherSettings);
        }

        /// <summary>
        /// Copy the settings between objects
        /// </summary>
        /// <param name="settingsToCopy"></param>
        private void CopySettings(SpectraMaxLSensitivitySettings settingsToCopy)
        {
            if (settingsToCopy == null)
                return;

            PmtMode = settingsToCopy.PmtMode;
            RluCalWaveIndex = settingsToCopy.RluCalWaveIndex;
            UseCustomCorrection = settingsToCopy.UseCustomCorrection;
            CustomCalibrationToUse = settingsToCopy.CustomCalibrationToUse;

        }
        #endregion

        #region Overrides of IDisplayableSetting

        /// <summary>
        /// The display name of the setting
        /// </summary>
        public override string DisplayName
        {
            get { return SensitivitySettings.SensivitySettings; }
        }

        /// <summary>
        /// Returns the UI class type for the setting.
        /// </summary>
        /// <returns>The UI class type</returns>
        public override Type GetUIClassType()
        {
            return typeof(SensitivitySettingsUI);
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // Get the label for the PMT mode 
                string pmtDescription = PmtMode.ToString();
                // The title joins the label and the enum name, for example the label followed by
                // "Automatic".
                string title = SensitivitySettings.SensLabel + pmtDescription;

                ParameterSuite settings = new ParameterSuite("SensitivitySettingsParameterID") { DisplayName = title };

                // Only include the target kinetic wavelength if the selected PMT mode is not Manual
                if (PmtMode != PmtModes.Manual)
                    settings.AddParameter(new ValueParameter(null, "TargetWaveID", Resources.TargetWavelengthLabel, 
                        (string.Format("{0} ", GetCalibrationWavelength(RluCalWaveIndex)) + Resources.Nanometer),
                        ""));
                else
                {
                    // When correction is off, the label reads as no correction and the value is
                    // left empty.
                    string correctionToolLabel = UseCustomCorrection ? Resources.CorrectionCalLabel : Resources.NoCorrection;
                
                    string correctionToolValue = UseCustomCorrection ? string.Format("{0}", CustomCalibrationToUse) : "";
                    settings.AddParameter(new ValueParameter(null, "CustomCorrID", correctionToolLabel,
                        correctionToolValue, ""));
                }
                return settings;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Make a copy of this object
        /// </summary>
        /// <returns>The cloned object.</returns>
        public object Clone()
        {
            // The type is created through the copy constructor, so a derived type needs a
            // constructor taking this type. Otherwise Activator throws MissingMethodException.
            return Activator.CreateInstance(GetType(), this);
        }
        #endregion

        #region IReaderWriter Members
        /// <summary>
        /// Serialization method
        /// </summary>
        /// <param name="sectionWriter">Write method</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The base section is written first; Deserialize relies on this to decide whether the
            // first own element follows the base data or starts the section.
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, PmtMode, "PmtMode");
            SerializableObjectUtilities.WriteItem(sectionWriter, RluCalWaveIndex, "RluCalWaveIndex");
            SerializableObjectUtilities.WriteItem(sectionWriter, UseCustomCorrection, "UseCustomCorrection");
            SerializableObjectUtilities.WriteItem(sectionWriter, CustomCalibrationToUse, "CustomCalibrationToUse");
        }

        /// <summary>
        /// Deserialization method
        /// </summary>
        /// <param name="sectionReader">Name of the reader</param>
        /// <returns>Always true</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // we need to check to see if we are at first element to know if we should iterate
            IElement element = (base.Deserialize(sectionReader)) ? sectionReader.GetNext() : sectionReader.GetFirst();
            PmtMode = SerializableObjectUtilities.ReadItem<PmtModes>(element);
            // Fields are read back in the order Serialize wrote them: PmtMode, RluCalWaveIndex,
            // UseCustomCorrection, CustomCalibrationToUse. Adding or reordering a field needs the
            // same change in both methods, or values land in the wrong properties.
            RluCalWaveIndex = SerializableObjectUtilities.ReadItem<Int32>(sectionReader.GetNext());
            UseCustomCorrection = SerializableObjectUtilities.ReadItem<Boolean>(sectionReader.GetNext());
            CustomCalibrationToUse = SerializableObjectUtilities.ReadItem<Int32>(sectionReader.GetNext());
            // The result is true even when items are missing; errors come only from the reader
            // calls themselves.
            return true;
        }
        #endregion
    }
}
