using System;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersCommon.Interfaces;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.ReadersSpecLSettings.Properties;

namespace SoftMaxPro.ReadersSpecLSettings
{
    /// <summary>
    /// Class to hold SpecL More Settings
    /// </summary>
    public class SpectraMaxLMoreSettings : IDisplayableSetting, ICloneable, ISettingsCompatibility,IMoreSettings, IDarkAdaptSettings, IBarcodeAction
    {
        #region Constructors

        /// <summary>
        /// Default Constructor. 
        /// Initializes all the properties of the settings to their default values.
        /// </summary>
        public SpectraMaxLMoreSettings()
        {
            // Every property starts at its default, so a fresh instance has dark adapt off with a
            // one-minute delay, barcode options available and barcode appended to the file name.
            InitializeSettings();
        }

        /// <summary>
        /// Parametrized Constructor. 
        /// Allows the object of this class to initialize itself with the value of an object of an identical class.
        /// </summary>
        /// <param name="originalObject">Object of the same Class - of which the values are transfered to the members of the instantiated object</param>
        public SpectraMaxLMoreSettings(SpectraMaxLMoreSettings originalObject)
        {
            // Defaults are applied first so that a null source still leaves a fully initialised
            // object, because the copy returns without changing anything on null.
            InitializeSettings();
            CopySettings(originalObject);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lower and upper bounds for the dark adapt delay, fixed at 0 and 999; nothing in this
        /// class clamps the delay to them.
        /// </summary>
        public int MinimumDarkAdaptDelay
        {
            get { return 0; }
        }

        public int MaximumDarkAdaptDelay
        {
            get { return 999; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Aperture is available for the model or not.
        /// </summary>
        public bool IsApertureAvailable { get; set; }

        /// <summary>
        /// The Aperture Type.
        /// </summary>
        public ApertureType Aperture { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Dark Adapt On or Off.
        /// </summary>
        public bool DarkAdaptOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the Dark Adapt Delay in Seconds.
        /// </summary>
        public int DarkAdaptDelayInSeconds { get; set; }

        /// <summary>
        /// The minutes value is the stored one; the seconds value is derived from it whenever the
        /// minutes setter runs.
        /// </summary>
        double _darkAdaptDelayInMinutes;

        /// <summary>
        /// Gets or sets a value indicating the Dark Adapt Delay in Minutes.
        /// </summary>
        public double DarkAdaptDelayInMinutes
        {
            get { return _darkAdaptDelayInMinutes; }
            set
            {
                _darkAdaptDelayInMinutes = value;
                // The seconds are truncated, not rounded: 1.5 minutes gives 90 seconds, and 0.0125
                // minutes (0.75 s) gives 0. Setting the seconds directly does not update the
                // minutes.
                DarkAdaptDelayInSeconds = (int)(_darkAdaptDelayInMinutes*60);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Barcode is available for the model or not.
        /// </summary>
        public bool IsBarcodeAvailable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Barcode is to be appended to the section name or not.
        /// </summary>
        public bool AppendBarcodeToSectionName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the File Name Barcode Option is Selected or not.
        /// </summary>
        public bool BarcodeFileNameOptionSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Barcode is to be added to the Filename or not.
        /// </summary>
        public bool AppendBarcodeToFileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Filename is to be overwritten by the Barcode.
        /// </summary>
        public bool ReplaceFilenameWithBarcode { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Method to Initialize the Settings to their Default Values.
        /// </summary>
        private void InitializeSettings()
        {
            IsApertureAvailable = false;
            Aperture = ApertureType.Standard;
            DarkAdaptOn = false;
            DarkAdaptDelayInMinutes = 1;
            IsBarcodeAvailable = true;
            AppendBarcodeToSectionName = false;
            BarcodeFileNameOptionSelected = false;
            AppendBarcodeToFileName = true;
            ReplaceFilenameWithBarcode = false;
        }

        /// <summary>
        /// Equality compares only the settings that take effect. Aperture counts only when aperture
        /// is available, the delay only when dark adapt is on, and the file name options only when
        /// the file name option is selected. Every check reads this instance's flags, and the three
        /// availability flags are compared at the end, so two objects that differ only in an
        /// inactive option are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var objectToCompare = obj as SpectraMaxLMoreSettings;

            bool toReturn = objectToCompare != null;
            if (!toReturn) return false;

            if (IsApertureAvailable)
            {
                if (Aperture != objectToCompare.Aperture) return false;
            }
            if (DarkAdaptOn)
            {
                // The delay is compared in whole seconds, so delays that truncate to the same
                // second count as equal.
                if (DarkAdaptDelayInSeconds != objectToCompare.DarkAdaptDelayInSeconds) return false;
            }
            if (IsBarcodeAvailable)
            {
                if (AppendBarcodeToSectionName != objectToCompare.AppendBarcodeToSectionName) return false;
                if (BarcodeFileNameOptionSelected != objectToCompare.BarcodeFileNameOptionSelected) return false;
                if (BarcodeFileNameOptionSelected)
                {
                   if (AppendBarcodeToFileName != objectToCompare.AppendBarcodeToFileName) return false;
                   if (ReplaceFilenameWithBarcode != objectToCompare.ReplaceFilenameWithBarcode) return false; 
                }
            }

            // The gated checks above rely on this final comparison to reject objects whose
            // availability or on/off flags differ.
            return IsApertureAvailable == objectToCompare.IsApertureAvailable
                   && DarkAdaptOn == objectToCompare.DarkAdaptOn 
                   && IsBarcodeAvailable == objectToCompare.IsBarcodeAvailable;
        }

        /// <summary>
        /// The hash follows the same gating as Equals: only the fields that Equals compares for the
        /// current flags are mixed in, so equal objects get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int hashValue = IsApertureAvailable.GetHashCode();
                hashValue = (hashValue * 397) ^ DarkAdaptOn.GetHashCode();
                hashValue = (hashValue * 397) ^ IsBarcodeAvailable.GetHashCode();

            if (IsApertureAvailable)
            {
                hashValue = (hashValue * 397) ^ (int) Aperture;
            }
            if (DarkAdaptOn)
            {
                hashValue = (hashValue * 397) ^ DarkAdaptDelayInSeconds;
            }
            if (IsBarcodeAvailable)
            {
                hashValue = (hashValue * 397) ^ AppendBarcodeToSectionName.GetHashCode();
                hashValue = (hashValue * 397) ^ BarcodeFileNameOptionSelected.GetHashCode();
                if (BarcodeFileNameOptionSelected)
                {
                    hashValue = (hashValue * 397) ^ AppendBarcodeToFileName.GetHashCode();
                    hashValue = (hashValue * 397) ^ ReplaceFilenameWithBarcode.GetHashCode();
                }
            }
            return hashValue;
        }

        /// <summary>
        /// Method to check for the Compatibility of the settings when settings are transferred from State Document to Reading Definition and viceversa respectively.
        /// </summary>
        /// <param name="inSettings">Input Settings parameter</param>
        /// <returns>True if the settings are compatible else False</returns>
        public bool IsCompatibleWith(object inSettings)
        {
            // Compatibility depends only on the type; the values are not inspected.
            if (!(inSettings is SpectraMaxLMoreSettings))
                return false;

            return true;
        }

        /// <summary>
        /// Method to Copy from another object of the same type to the current object of the same type.
        /// </summary>
        /// <param name="inSettings">Source object of the same type whose values are to be copied from.</param>
        public void CopyFrom(object inSettings)
        {
            // A source of another type becomes null here, and the copy then leaves this object
            // unchanged without any error.
            var inputSettings = inSettings as SpectraMaxLMoreSettings;
            CopySettings(inputSettings);
        }

        /// <summary>
        /// Method to Copy from another object of the same Type to the current object.
        /// </summary>
        /// <param name="settingsToCopy">Source of the same Type from where the values are to be copied.</param>
        private void CopySettings(SpectraMaxLMoreSettings settingsToCopy)
        {
            if (settingsToCopy == null)
                return;

            IsApertureAvailable = settingsToCopy.IsApertureAvailable;
            Aperture = settingsToCopy.Aperture;
            DarkAdaptOn = settingsToCopy.DarkAdaptOn;
            // The minutes are copied through their setter, so the seconds are recomputed and not
            // copied.
            DarkAdaptDelayInMinutes = settingsToCopy.DarkAdaptDelayInMinutes;
            IsBarcodeAvailable = settingsToCopy.IsBarcodeAvailable;
            AppendBarcodeToSectionName = settingsToCopy.AppendBarcodeToSectionName;
            BarcodeFileNameOptionSelected = settingsToCopy.BarcodeFileNameOptionSelected;
            AppendBarcodeToFileName = settingsToCopy.AppendBarcodeToFileName;
            ReplaceFilenameWithBarcode = settingsToCopy.ReplaceFilenameWithBarcode;
        }

        /// <summary>
        /// Gets a string which summarize the setting
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.MoreSettings; }
        }

        /// <summary>
        /// The summary for the setting
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The suite is created hidden and then made visible at once, so this summary is
                // always shown.
                var parameter = new ParameterSuite("SpecLMoreSettingsParameterID")
                {
                    DisplayName = Resources.MoreSettings,
                    IsVisible = false
                };

                parameter.IsVisible = true;
                // With dark adapt on, the delay is shown in minutes followed by the minute label,
                // for example "1 " plus that label; otherwise the "off" text is shown.
                string darkAdaptValue = DarkAdaptOn ? String.Format("{0} ", DarkAdaptDelayInMinutes) + Resources.Min : Resources.Off;
     
                parameter.AddParameter(new ValueParameter(null, "DarkAdaptID",
                   Resources.LabelDarkAdapt, darkAdaptValue, ""));
                if (IsApertureAvailable)
                {
                    parameter.AddParameter(new ValueParameter(null, "ApertureID",
                        Resources.LabelAperture, String.Format("{0}", Aperture), ""));
                }
                if (IsBarcodeAvailable)
                {
                    if (AppendBarcodeToSectionName)
                    {
                        parameter.AddParameter(new ValueParameter(null, "AppendSectionID", 
                            Resources.AppendToSectionName, "" , ""));
                    }
                    if (BarcodeFileNameOptionSelected)
                    {
                        // Any state where append is false shows the overwrite text, including the
                        // case where the replace flag is also false.
                        string otherOptionParameter = AppendBarcodeToFileName
                            ? Resources.AppendToFileName
                            : Resources.OverwriteFileName;
                        
                        parameter.AddParameter(new ValueParameter(null, "OtherAppendOptionID", 
                           otherOptionParameter , "", ""));
                    }
                }
                return parameter;
            }
        }

        /// <summary>
        /// Method to Create a copy of the Instance
        /// </summary>
        /// <returns>A new instance which is a copy of the original </returns>
        public object Clone()
        {
            // This creates the runtime type through its copy constructor, so a subclass needs a
            // constructor taking this type or cloning throws.
            return Activator.CreateInstance(GetType(), this);
        }

        /// <summary>
        /// Method to serialize data to a file using the ISectionWriter 
        /// </summary>
        /// <param name="sectionWriter">The section writer</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Items are written in a fixed order, and Deserialize reads them back by position, not
            // by name. Both methods must change together.
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(IsApertureAvailable, "IsApertureAvailable");
            sectionWriter.WriteItem(Aperture, "Aperture");
            sectionWriter.WriteItem(DarkAdaptOn, "DarkAdaptOn");
            sectionWriter.WriteItem(DarkAdaptDelayInMinutes, "DarkAdaptDelayInMinutes");
            sectionWriter.WriteItem(IsBarcodeAvailable, "IsBarcodeAvailable");
            sectionWriter.WriteItem(AppendBarcodeToSectionName, "AppendBarcodeToSectionName");
            sectionWriter.WriteItem(BarcodeFileNameOptionSelected, "BarcodeFileNameOptionSelected");
            sectionWriter.WriteItem(AppendBarcodeToFileName, "AppendBarcodeToFileName");
            sectionWriter.WriteItem(ReplaceFilenameWithBarcode, "ReplaceFilenameWithBarcode");
        }

        /// <summary>
        /// Method to Deserialize data from a file using the ISectionReader 
        /// </summary>
        /// <param name="sectionReader">The section reader</param>
        /// <returns>Return's true if the deserialization was successful, else false</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base class consumed elements, reading continues with the next element;
            // otherwise it restarts at the first one.
            IElement element = (base.Deserialize(sectionReader)) ? sectionReader.GetNext() : sectionReader.GetFirst();

            IsApertureAvailable = element.ReadItem<bool>();
            Aperture = sectionReader.GetNext().ReadItem<ApertureType>();
            DarkAdaptOn = sectionReader.GetNext().ReadItem<bool>();
            IElement darkAdaptElement = sectionReader.GetNext();
            // Older documents may store the delay as whole seconds, an integer, rather than real
            // minutes; for example 90 becomes 1.5 minutes.
            if (darkAdaptElement.Type == DataTypes.TypeDouble)
            {
                DarkAdaptDelayInMinutes = darkAdaptElement.ReadItem<double>();
            }
            else
            {
                DarkAdaptDelayInMinutes = darkAdaptElement.ReadItem<int>()/60.0;
            }
            IsBarcodeAvailable = sectionReader.GetNext().ReadItem<bool>();
            AppendBarcodeToSectionName = sectionReader.GetNext().ReadItem<bool>();
            BarcodeFileNameOptionSelected = sectionReader.GetNext().ReadItem<bool>();
            AppendBarcodeToFileName = sectionReader.GetNext().ReadItem<bool>();
            ReplaceFilenameWithBarcode = sectionReader.GetNext().ReadItem<bool>();
         
            // Always reports success. A short or malformed section is not detected here and fails
            // inside the reader calls.
            return true;
        }
        #endregion
    }
}
