using System.Globalization;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
// using GALRARIX.CommonComponents.Utilities; (nothing of it is used, and no part holds such a namespace)
// using GALRARIX.SoftMaxPro.CommonComponents.Utilities; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Sensitivity configuration for PMT Gain, Read From
    /// </summary>
    public class MaxlineSensitivitySettings : IDisplayableSetting, ISettingsCompatibility
    {
        #region Fields
        /// <summary>
        /// integration time default value
        /// </summary>
        public const int ConstDefaultIntegrationTime = 500;

        /// <summary>
        /// Default PMT Voltage
        /// </summary>
        public const int ConstDefaultPmtVoltage = 200;

        /// <summary>
        /// Max flashes per read field for a WaveLength 400-700nm
        /// </summary>
        public const int ConstDefaultMaximumFlashesPerRead = 30;

        /// <summary>
        /// Default Flashes per Read
        /// </summary>
        private const int constDefaultFlashesPerRead = 6;

        /// <summary>
        /// TRF Default Flashes per Read
        /// </summary>
        private const int constDefaultTRFFlashesPerRead = 20;

        /// <summary>
        /// Luminescence Default Flashes per Read
        /// </summary>
        private const int constDefaultLumiFlashesPerRead = 30;

        /// <summary>
        /// Default Minimum PMT Voltage
        /// </summary>
        public const int ConstDefaultPmtVoltageMinimum = 0200;

        /// <summary>
        /// Default Maximum PMT Voltage
        /// </summary>
        public const int ConstDefaultPmtVoltageMaximum = 1000;

        /// <summary>
        /// Flashes per read value
        /// </summary>
        private int mFlashesPerRead;

        /// <summary>
        /// PMT Voltage value
        /// </summary>
        private int mPmtVoltage;

        /// <summary>
        /// PMT Gain value
        /// </summary>
        private PmtSettingType mPmtGainSetting;

        /// <summary>
        /// Legend format of the flashes per well
        /// </summary>
        private string mFlashesPerWellLegendFormat;
        #endregion

        #region Constructor

        /// <summary>
        /// The main constructor
        /// </summary>
        public MaxlineSensitivitySettings()
            : this(ReadMode.Absorbance)
        {
        }

        /// <summary>
        /// Constructor with ReadMode value
        /// </summary>
        /// <param name="readMode">The read Mode value</param>
        public MaxlineSensitivitySettings(ReadMode readMode)
        {
            // Absorbance is the default mode for the parameterless constructor. It picks the
            // flashes per read (6 here, versus 20 for TRF and 30 for luminescence) and the legend
            // format.
            InitializeSettings(readMode);
        }

        /// <summary>
        /// Constructor with MaxlineSensitivitySettings as input argument
        /// </summary>
        /// <param name="originalObject">MaxlineSensitivitySettings</param>
        public MaxlineSensitivitySettings(MaxlineSensitivitySettings originalObject)
        {
            // A null source leaves every field at its default CLR value: false, 0 or null.
            // InitializeSettings is not run in this case.
            if (originalObject != null)
            {
                // CopyEnablesAndLimits runs only here in the constructor; CopyFrom copies the
                // values but keeps this instance's own capabilities and limits.
                this.CopyEnablesAndLimits(originalObject);

                this.CopySettings(originalObject);
            }
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets or sets the flag which indicates the Auto PMT is supported
        /// </summary>
        public bool IsAutoPMTSupported { get; set; }

        /// <summary>
        /// Gets or sets the flag which indicates the PMT commands are supported
        /// </summary>
        public bool IsPMTCommandsSupported { get; set; }

        /// <summary>
        /// Gets or sets the pmt gain setting
        /// </summary>
        public PmtSettingType PmtGainSetting
        {
            get { return mPmtGainSetting; }
            set { mPmtGainSetting = value; }
        }

        /// <summary>
        /// Gets or sets the flashes per read or read per well title
        /// </summary>
        public string ReadTitle { get; set; }

        /// <summary>
        /// Gets the pmt voltage minimum
        /// </summary>
        public static int PmtVoltageMinimum
        {
            // This returns ConstDefaultPmtVoltage (200), not ConstDefaultPmtVoltageMinimum; both
            // constants currently hold 200.
            get { return ConstDefaultPmtVoltage; }
        }

        /// <summary>
        /// Gets the pmt voltage maximum
        /// </summary>
        public static int PmtVoltageMaximum
        {
            get { return ConstDefaultPmtVoltageMaximum; }
        }
        /// <summary>
        /// Gets or sets the PMT voltage
        /// </summary>
        public int PmtVoltage
        {
            get { return mPmtVoltage; }
            set { mPmtVoltage = value; }
        }

        /// <summary>
        /// Gets or sets the Maximum flashes per read value
        /// </summary>
        public int MaximumFlashesPerRead { get; set; }

        /// <summary>
        /// Gets or sets the Flashes per read value
        /// </summary>
        public int FlashesPerRead
        {
            get { return mFlashesPerRead; }
            set { mFlashesPerRead = value; }
        }

        /// <summary>
        /// Gets or sets if read from bottom is chosen
        /// </summary>
        public bool IsReadFromBottom { get; set; }

        /// <summary>
        /// Gets true if setting is TopRead only or AnyRead
        /// </summary>
        public bool IsReadFromTopSupported { get; set; }

        /// <summary>
        /// Gets true if setting is BottomRead only or AnyRead
        /// </summary>
        public bool IsReadFromBottomSupported { get; set; }

        /// <summary>
        /// Gets or sets if wash plate check box is enabled or disabled
        /// </summary>
        public bool IsClearBottomPlate { get; set; }

        /// <summary>
        /// Gets or sets integration time field for a WaveLength 400-700nm
        /// </summary>
        public int IntegrationTime { get; set; }

        /// <summary>
        /// Gets or sets the flag which indicates the Integration time is enabled or disabled
        /// </summary>
        public bool IsIntegrationTimeEnabled { get; set; }

        /// <summary>
        /// Gets or sets the flag which indicates Flashes per read field is enable or disable.
        /// </summary>
        public bool IsFlashesPerReadEnable { get; set; }
        #endregion Properties

        #region Functions

        /// <summary>
        /// Check if the input settings are compatible with this object
        /// </summary>
        /// <param name="inSettings">The object to check</param>
        /// <returns>true if compatible</returns>
        public bool IsCompatibleWith(object inSettings)
        {
            MaxlineSensitivitySettings settingsToCompare = inSettings as MaxlineSensitivitySettings;

            if (settingsToCompare == null)
            {
                return false;
            }

            // The integration time flag must match exactly in both directions, unlike the other
            // capabilities, which are checked one way only.
            if (settingsToCompare.IsIntegrationTimeEnabled != this.IsIntegrationTimeEnabled)
            {
                return false;
            }

            // A bottom read needs this instrument to support bottom reads and to have
            // IsClearBottomPlate set.
            if (settingsToCompare.IsReadFromBottom)
            {
                if (!this.IsClearBottomPlate || !this.IsReadFromBottomSupported)
                {
                    return false;
                }
            }

            if ((!settingsToCompare.IsReadFromBottom) && (!this.IsReadFromTopSupported))
            {
                return false;
            }

            // The flashes limit is inclusive. For example, with a maximum of 30, a value of 30
            // passes and 31 fails.
            if (settingsToCompare.FlashesPerRead > this.MaximumFlashesPerRead)
            {
                return false;
            }

            // The voltage range is checked only for Manual gain, since in other gain modes the
            // stored voltage is not applied. The valid range is 200 to 1000 inclusive.
            if (settingsToCompare.PmtGainSetting == PmtSettingType.Manual)
            {
                if (settingsToCompare.mPmtVoltage < PmtVoltageMinimum || settingsToCompare.mPmtVoltage > PmtVoltageMaximum)
                {
                    return false;
                }
            }

            // all of those tests yield false - The settings are compatible
            return true;
        }

        /// <summary>
        /// Copy the settings from the input object
        /// </summary>
        /// <param name="inSettings">Source settings</param>
        public void CopyFrom(object inSettings)
        {
            MaxlineSensitivitySettings settingsToCopy = inSettings as MaxlineSensitivitySettings;

            if (settingsToCopy == null)
            {
                return;
            }

            CopySettings(settingsToCopy);
        }

        /// <summary>
        /// Display title of the object
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.SensitivitySetting; }
        }

        /// <summary>
        /// Return the UI Class Type.
        /// </summary>
        /// <returns>Returns the UI Class Type</returns>
        public override System.Type GetUIClassType()
        {
            return typeof(SensitivitySettingsUI);
        }

        /// <summary>
        /// Gets the parameter summary for MaxlineSensitivitySettings
        /// </summary>
        public override GALRARIX.Utilities.IParameterBase ParameterSummary
        {
            get
            {
                GALRARIX.Utilities.ParameterSuite parameters = new GALRARIX.Utilities.ParameterSuite(Resources.SensitivitySettingsID);
                parameters.DisplayName = Resources.SensitivitySettingsDisplay;
                if (this.IsPMTCommandsSupported)
                {
                    // Manual gain shows its voltage after the mode name, for example "Manual 650".
                    // This text uses the current culture, while the XML form uses the invariant
                    // culture.
                    string displaySetting = this.mPmtGainSetting.ToString();
                    if (this.mPmtGainSetting == PmtSettingType.Manual)
                    {
                        displaySetting += string.Format(CultureInfo.CurrentCulture, " {0}", this.mPmtVoltage);
                    }
                    parameters.AddParameter(new GALRARIX.Utilities.ValueParameter(null, Resources.PMTGainID, displaySetting, string.Empty, string.Empty));
                }

                if (this.IsFlashesPerReadEnable)
                {
                    // mFlashesPerWellLegendFormat is set only by SetFlashesPerReadTitleAndLegend
                    // or by copying, so it can be null after deserializing or after the
                    // null-source constructor.
                    string displaySetting = string.Format(CultureInfo.CurrentCulture, mFlashesPerWellLegendFormat, this.mFlashesPerRead);
                    parameters.AddParameter(new GALRARIX.Utilities.ValueParameter(null, Resources.PMTFlashesPerWell, displaySetting, string.Empty, string.Empty));
                }

                if (this.IsIntegrationTimeEnabled)
                {
                    string displaySetting = this.IntegrationTime.ToString(CultureInfo.CurrentCulture);
                    parameters.AddParameter(new GALRARIX.Utilities.ValueParameter(null, Resources.IntegrationTimeID, Resources.IntegrationTime, displaySetting, string.Empty));
                }

                // The read-from row appears when bottom is selected, or when bottom is supported
                // but top is selected; otherwise it is left out.
                if (this.IsReadFromBottom)
                {
                    string displaySetting = Resources.ReadFromBottomValueSelectedValue;
                    parameters.AddParameter(new GALRARIX.Utilities.ValueParameter(null, Resources.ReadFromBottomID, displaySetting, string.Empty, string.Empty));
                }
                else if (this.IsReadFromBottomSupported)
                {
                    string displaySetting = Resources.ReadFromBottomValuenNotSelectedValue;
                    parameters.AddParameter(new GALRARIX.Utilities.ValueParameter(null, Resources.ReadFromBottomID, displaySetting, string.Empty, string.Empty));
                }
                return parameters;
            }
        }

        /// <summary>
        /// Clone the object
        /// </summary>
        /// <returns>The cloned object</returns>
        public object Clone()
        {
            // This uses the runtime type, so a subclass clone calls that subclass's copy
            // constructor; every subclass must therefore have a public constructor that takes its
            // own type.
            return System.Activator.CreateInstance(this.GetType(), new object[] { this });
        }

        /// <summary>
        /// Checks if two objects are equal
        /// </summary>
        /// <param name="obj">Object to compare</param>
        /// <returns>True if two objects are equal</returns>
        public override bool Equals(object obj)
        {
            var x = obj as MaxlineSensitivitySettings;
            if (x == null)
            {
                return false;
            }

            // Equality leaves out IsClearBottomPlate, IsFlashesPerReadEnable, ReadTitle and the
            // legend format.
            if ((this.IsAutoPMTSupported != x.IsAutoPMTSupported)
                || (this.mPmtGainSetting != x.mPmtGainSetting)
                || (this.mPmtVoltage != x.mPmtVoltage)
                || (this.MaximumFlashesPerRead != x.MaximumFlashesPerRead)
                || (this.mFlashesPerRead != x.mFlashesPerRead)
                || (this.IsReadFromBottom != x.IsReadFromBottom)
                || (this.IsReadFromBottomSupported != x.IsReadFromBottomSupported)
                || (this.IsReadFromTopSupported != x.IsReadFromTopSupported)
                || (this.IsIntegrationTimeEnabled != x.IsIntegrationTimeEnabled)
                || (this.IsPMTCommandsSupported != x.IsPMTCommandsSupported)
                || (this.IntegrationTime != x.IntegrationTime))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // This hash uses only fields that Equals also compares, so equal instances always hash
            // alike.
            return (int)mPmtGainSetting ^ mPmtVoltage ^ mFlashesPerRead;
        }

        /// <summary>
        /// Gets XML Element of MaxlineSensitivitySettings
        /// </summary>
        public XElement XElement
        {
            get
            {
                var sensitivityElement = new XElement("PMTAndOptics");

                if (this.IsPMTCommandsSupported)
                {
                    string displaySetting = this.mPmtGainSetting.ToString();
                    if (this.mPmtGainSetting == PmtSettingType.Manual)
                    {
                        // The XML uses the invariant culture so the number does not change with
                        // the user's locale.
                        displaySetting += string.Format(CultureInfo.InvariantCulture, " {0}", this.mPmtVoltage);
                    }
                    sensitivityElement.Add(new XElement("PMTGain", displaySetting));
                }

                // FlashesPerWell is always written, even when IsFlashesPerReadEnable is false,
                // unlike the summary.
                sensitivityElement.Add(new XElement("FlashesPerWell", this.mFlashesPerRead));

                if (this.IsIntegrationTimeEnabled)
                {
                    sensitivityElement.Add(new XElement("IntegrationTime", this.IntegrationTime));
                }

                // ReadFrom is written only when bottom reads are supported; otherwise a top read
                // is implied.
                if (this.IsReadFromBottomSupported)
                {
                    string readFromType = this.IsReadFromBottom ? "Bottom" : "Top";
                    sensitivityElement.Add(new XElement("ReadFrom", readFromType));
                }

                return sensitivityElement;
            }
        }

        /// <summary>
        /// Are the flashes per read, read from top\bottom at complete validation.
        /// </summary>
        /// <param name="originalObjectToCompare">MaxlineSensitivitySettings</param>
        /// <returns>Returns true if values are supported.</returns>
        public bool IsExistingReaderSettingsValuesCompatible(MaxlineSensitivitySettings originalObjectToCompare)
        {
            // Unlike IsCompatibleWith, this check ignores IsClearBottomPlate, the integration time
            // flag and the PMT voltage range.
            if (!IsReadFromBottomSupported && originalObjectToCompare.IsReadFromBottom)
            {
                return false;
            }

            if (!IsReadFromTopSupported && !originalObjectToCompare.IsReadFromBottom)
            {
                return false;
            }

            if (originalObjectToCompare.FlashesPerRead > this.MaximumFlashesPerRead)
            {
                return false;
            }

            return true;
        }
        #endregion Functions

        #region Private Functions

        /// <summary>
        /// Initializes the property values
        /// </summary>
        /// <param name="readMode">Measurement Type : Absorbance, Luminescence, TRF</param>
        private void InitializeSettings(ReadMode readMode)
        {
            MaximumFlashesPerRead = ConstDefaultMaximumFlashesPerRead;

            mPmtGainSetting = PmtSettingType.High;
            mPmtVoltage = ConstDefaultPmtVoltage;

            IsReadFromBottom = false;
            IntegrationTime = ConstDefaultIntegrationTime;
            IsReadFromTopSupported = true;
            IsReadFromBottomSupported = false;
            IsIntegrationTimeEnabled = false;
            IsAutoPMTSupported = true;
            IsFlashesPerReadEnable = true;
            IsPMTCommandsSupported = true;
            // This must come after the defaults above, because it also sets ReadTitle and the
            // legend format.
            InitializeFlashesPerRead(readMode);
        }

        /// <summary>
        /// Initializes the flashes per read depending on measurement type
        /// </summary>
        /// <param name="readMode">Measurement Type : Absorbance, Luminescence, TRF</param>
        private void InitializeFlashesPerRead(ReadMode readMode)
        {
            SetFlashesPerReadTitleAndLegend(readMode);
            if (readMode == ReadMode.TimeResolved)
            {
                mFlashesPerRead = constDefaultTRFFlashesPerRead;
            }
            else if (readMode == ReadMode.Luminescence)
            {
                mFlashesPerRead = constDefaultLumiFlashesPerRead;
            }
            else
            {
                mFlashesPerRead = constDefaultFlashesPerRead;
            }
        }

        /// <summary>
        /// Sets the FlashesPerRead Title and legend
        /// </summary>
        /// <param name="readMode">Measurement Type : Absorbance, Luminescence, TRF</param>
        internal void SetFlashesPerReadTitleAndLegend(ReadMode readMode)
        {
            if (readMode == ReadMode.Luminescence)
            {
                ReadTitle = Resources.NumberOfReads;
                // This legend is a fixed English string, whereas other modes take it from
                // resources.
                mFlashesPerWellLegendFormat = "{0} Reads";
            }
            else
            {
                ReadTitle = Resources.FlashesPerRead;
                mFlashesPerWellLegendFormat = Resources.FPWFormat;
            }
        }

        /// <summary>
        /// Initializes values copied from the actual object
        /// </summary>
        /// <param name="originalObject">MaxlineSensitivitySettings class</param>
        private void CopySettings(MaxlineSensitivitySettings originalObject)
        {
            // Only the user-chosen values are copied here; the support flags and limits stay with
            // the target instrument.
            PmtGainSetting = originalObject.mPmtGainSetting;
            this.PmtVoltage = originalObject.mPmtVoltage;
            this.FlashesPerRead = originalObject.mFlashesPerRead;
            IsClearBottomPlate = originalObject.IsClearBottomPlate;
            this.IsReadFromBottom = originalObject.IsReadFromBottom;
            this.IntegrationTime = originalObject.IntegrationTime;

            ReadTitle = originalObject.ReadTitle;
            mFlashesPerWellLegendFormat = originalObject.mFlashesPerWellLegendFormat;
        }

        /// <summary>
        /// Initializes values copied for the limits and supported features
        /// </summary>
        /// <param name="originalObject">MaxlineSensitivitySettings class</param>
        private void CopyEnablesAndLimits(MaxlineSensitivitySettings originalObject)
        {
            this.IsReadFromTopSupported = originalObject.IsReadFromTopSupported;
            this.IsReadFromBottomSupported = originalObject.IsReadFromBottomSupported;
            this.IsIntegrationTimeEnabled = originalObject.IsIntegrationTimeEnabled;
            this.IsAutoPMTSupported = originalObject.IsAutoPMTSupported;
            this.IsFlashesPerReadEnable = originalObject.IsFlashesPerReadEnable;
            this.IsPMTCommandsSupported = originalObject.IsPMTCommandsSupported;
            this.MaximumFlashesPerRead = originalObject.MaximumFlashesPerRead;
        }
        #endregion Private Functions

        #region ISerializable Implementation

        /// <summary>
        /// Writes the properties of the instance to an ISectionWriter object.
        /// </summary>
        /// <param name="sectionWriter">An ISectionWriter object that should be added to.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // Deserialize reads these items by position, so this order must match it exactly.
            // IsReadFromTopSupported was added last so older files can still be read.
            sectionWriter.WriteItem(IsAutoPMTSupported, "IsAutoPMTSupported");
            sectionWriter.WriteItem(IsPMTCommandsSupported, "IsPMTCommandsSupported");
            sectionWriter.WriteItem(PmtGainSetting, "PmtGainSetting");
            sectionWriter.WriteItem(ReadTitle, "ReadTitle");
            sectionWriter.WriteItem(PmtVoltage, "PmtVoltage");
            sectionWriter.WriteItem(MaximumFlashesPerRead, "MaximumFlashesPerRead");
            sectionWriter.WriteItem(FlashesPerRead, "FlashesPerRead");
            sectionWriter.WriteItem(IsReadFromBottom, "IsReadFromBottom");
            sectionWriter.WriteItem(IsReadFromBottomSupported, "IsReadFromBottomSupported");
            sectionWriter.WriteItem(IsClearBottomPlate, "IsClearBottomPlate");
            sectionWriter.WriteItem(IntegrationTime, "IntegrationTime");
            sectionWriter.WriteItem(IsIntegrationTimeEnabled, "IsIntegrationTimeEnabled");
            sectionWriter.WriteItem(IsFlashesPerReadEnable, "IsFlashesPerReadEnable");
            sectionWriter.WriteItem(IsReadFromTopSupported, "IsReadFromTopSupported");
            
        }

        /// <summary>
        /// Reads the properties from a ISectionReader
        /// </summary>
        /// <param name="sectionReader">The ISectionReader object to read the properties from.</param>
        /// <returns>Whether the instance was successfully deserialized.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            int versionNum = sectionReader.GetSectionObject().Version;
            IElement elementToDeserialize = (base.Deserialize(sectionReader)) ? sectionReader.GetNext() : sectionReader.GetFirst();
            
            IsAutoPMTSupported = elementToDeserialize.ReadItem<bool>();
            // Each item is read in sequence with GetNext, following the order Serialize used.
            IsPMTCommandsSupported = sectionReader.GetNext().ReadItem<bool>();
            PmtGainSetting = sectionReader.GetNext().ReadItem<PmtSettingType>();
            ReadTitle = sectionReader.GetNext().ReadItem<string>();
            PmtVoltage = sectionReader.GetNext().ReadItem<int>();
            MaximumFlashesPerRead = sectionReader.GetNext().ReadItem<int>();
            FlashesPerRead = sectionReader.GetNext().ReadItem<int>();
            IsReadFromBottom = sectionReader.GetNext().ReadItem<bool>();
            IsReadFromBottomSupported = sectionReader.GetNext().ReadItem<bool>();
            IsClearBottomPlate = sectionReader.GetNext().ReadItem<bool>();
            IntegrationTime = sectionReader.GetNext().ReadItem<int>();
            IsIntegrationTimeEnabled = sectionReader.GetNext().ReadItem<bool>();
            IsFlashesPerReadEnable = sectionReader.GetNext().ReadItem<bool>();

           
            long offset;
            // Files of version 60501 or older have no IsReadFromTopSupported item, so the value
            // from the constructor is kept. The item must be present and the version newer before
            // it is read.
            if (versionNum > 60501 && sectionReader.GetElement("IsReadFromTopSupported", 0, out offset) != null)
            {
                IsReadFromTopSupported = sectionReader.GetNext().ReadItem<bool>();
            }
           

            return true;
        }
        #endregion
    }
}
