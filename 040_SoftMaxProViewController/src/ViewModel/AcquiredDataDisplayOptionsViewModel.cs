/*
 * Backs the dialog that chooses how acquired data is shown: whether raw and reduced values appear,
 * the raw units label, the reduced display mode, the limits, the external measurement and the
 * number formats. The constructor builds the two formatter view models, fills the mode list and
 * picks the stored mode, then copies the stored flags through the property setters, so each step
 * sees the results of the earlier ones. Most setters write straight into the shared DisplayOptions
 * object, while AcceptChanges only marks acceptance and copies the chosen number formats back.
 * Several flags come from the plate size, the read type and the selected mode, so setters raise
 * notifications for these derived properties by hand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentModelWrapper;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Reduction.ViewModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities.NumberFormatting;
using SoftMaxPro.ViewController.DisplayModel;
using SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// The AcquiredDataDisplayOptionsViewModel is a member of the MVVM pattern group for
    /// the AcquiredDataDisplayOptionsDialog.
    /// </summary>
    public class AcquiredDataDisplayOptionsViewModel : NotifyPropertyChanged
    {
        #region Private Member Variables
        /// <summary>
        /// Supplies the read type, plate rows and columns and the reader dictionary that decide
        /// units, offered display modes and the rows-times-columns check.
        /// </summary>
        private readonly ReaderSettingsBase mCurrentReaderSettings;
        /// <summary>
        /// Shared with the caller and edited in place by the setters; it is never replaced, and it
        /// must not be null because the constructor reads it right away.
        /// </summary>
        private readonly DisplayOptions mCurrentDisplayOptions;
        /// <summary>
        /// Only read, for ReductionOption and for the absorbance units.
        /// </summary>
        private readonly DataReductionSettings mCurrentReductionSettings;

        private bool mIsRawDataSelected;
        private string mRawDataUnits;
        private bool mIsReducedDataSelected;
        /// <summary>
        /// Built once in InitializeUiParametersForReducedData; its order must match the index
        /// offsets used there to pick the stored mode.
        /// </summary>
        private List<ReducedDisplayModeComboItem> mReducedDisplayModeOptions;
        /// <summary>
        /// Null until the end of the constructor, which is why SelectedMeasurement checks for null;
        /// afterwards it is replaced only by SetExternalMeasurementDatatypes.
        /// </summary>
        private IEnumerable<IReaderAccessor> mAvailableMeasurements;
        private ReducedDisplayModeComboItem mSelectedReducedDisplayMode;
        private bool mIsRangeItemsVisible = true;
        private bool mIsWithReducedNumberForReducedDataVisible = true;
        /// <summary>
        /// Overwritten from the plate size by InitializeValuesFromDisplayOptions.
        /// </summary>
        private bool mIsRawDataOptionEnable = true;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Constructor that creates a new AcquiredDataDisplayOptionsViewModel using the provided display options.
        /// </summary>
        /// <param name="settings">reader settings</param>
        /// <param name="currentDisplayOptions">current display options</param>
        /// <param name="isPlate">whether the data is a plate</param>
        public AcquiredDataDisplayOptionsViewModel(ReaderSettingsBase settings, DisplayOptions currentDisplayOptions, DataReductionSettings currentReductionSettings, bool isPlate, INumberToStringConverterFactory converterFactory)
        {
            // Null settings or converterFactory throw ArgumentNullException before any state is
            // set.
            if (settings == null) throw new ArgumentNullException("settings");
            if (converterFactory == null) throw new ArgumentNullException("converterFactory");

            mCurrentReaderSettings = settings;
            mCurrentDisplayOptions = currentDisplayOptions;
            mCurrentReductionSettings = currentReductionSettings;
            // The formatters must exist before the Initialize calls, because the IsRawDataSelected
            // and IsReducedDataSelected setters enable or disable them.
            RawFormatter = BuildNumberFormatterViewModel(converterFactory, CurrentDisplayOptions.RawDataOptions);
            ReductionFormatter = BuildNumberFormatterViewModel(converterFactory, CurrentDisplayOptions.ReducedDataOptions);

            // Raw units first, then the mode list and selected mode, then the stored flags; the
            // last step relies on the visibility flags that selecting the mode has already set.
            InitializeUiParametersForRawData();
            InitializeUiParametersForReducedData(isPlate);
            InitializeValuesFromDisplayOptions();
            // Assigned last, so during the Initialize calls SelectedMeasurement sees a null list
            // and returns null, which gives empty units for readers with a measurement list.
            mAvailableMeasurements = new List<IReaderAccessor>();
        }
        #endregion

        #region other methods
        private NumberToStringConverterSetupViewModel BuildNumberFormatterViewModel(INumberToStringConverterFactory converterFactory, INumberToStringConfigurationContainer configContainer)
        {
            // Seeds the formatter view model with the format name and configuration already stored
            // in the options container.
            return new NumberToStringConverterSetupViewModel(converterFactory, configContainer.FormatingName, configContainer.FormatingConfiguration);
        }

        /// <summary>
        /// Copies the stored flags and limits into the view model through the setters. A stored
        /// false for either selected flag matches the field default, so those setters skip their
        /// side effects. The limits pass back through the setters, which round them to two
        /// decimals. The notifications at the end cover a computed property and setters that stay
        /// silent when the value is unchanged.
        /// </summary>
        private void InitializeValuesFromDisplayOptions()
        {
            IsReducedDataSelected = mCurrentDisplayOptions.IsReducedDataSelected;
            IsRawDataSelected = mCurrentDisplayOptions.IsRawDataSelected;
            // These setters compare against the same options object they write to, so assigning
            // the stored value changes nothing and raises no event; hence the explicit
            // notifications below.
            IsWithReducedNumberForRawData = mCurrentDisplayOptions.RawDataOptions.IsWithReducedNumberSelected;
            IsWithReducedNumberForReducedData = mCurrentDisplayOptions.ReducedDataOptions.IsWithReducedNumberSelected;
            ReducedDataOptionsHighLimit = mCurrentDisplayOptions.ReducedDataOptions.HighLimit;
            ReducedDataOptionsLowLimit = mCurrentDisplayOptions.ReducedDataOptions.LowLimit;
            // Raw data is disabled when rows times columns is 1536, for example 32 by 48; an 8 by
            // 12 plate gives 96 and leaves it enabled.
            IsRawDataOptionEnable = !(mCurrentReaderSettings.PlateNumberOfRows * mCurrentReaderSettings.PlateNumberOfColumns).Equals(1536);
            OnPropertyChanged("IsReducedNumberEnable");
            OnPropertyChanged("IsWithReducedNumberForReducedData");
            OnPropertyChanged("IsWithReducedNumberForRawData");
        }

        /// <summary>
        /// Formatter for raw values; it follows the raw data checkbox, and AcceptChanges writes its
        /// selection back.
        /// </summary>
        public NumberToStringConverterSetupViewModel RawFormatter
        {
            get;
            private set;
        }
        /// <summary>
        /// Formatter for reduced values; switched by IsReducedDataSelected and by
        /// EnableReductionFormatter.
        /// </summary>
        public NumberToStringConverterSetupViewModel ReductionFormatter
        {
            get;
            private set;
        }

        /// <summary>
        /// Replaces the measurement list with a copy of the given sequence; null keeps the current
        /// list. No change notification is raised here.
        /// </summary>
        public void SetExternalMeasurementDatatypes(IEnumerable<IReaderAccessor> externalMeasurements)
        {
            if (externalMeasurements == null) return;
            mAvailableMeasurements = new List<IReaderAccessor>(externalMeasurements);
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Whether raw data is selected for display by the user.
        /// </summary>
        public bool IsRawDataSelected
        {
            get
            {
                return mIsRawDataSelected;
            }
            set
            {
                // Side effects run only on a real change, so a stored false copied in by
                // InitializeValuesFromDisplayOptions triggers none of them.
                if (mIsRawDataSelected != value)
                {
                    mIsRawDataSelected = value;
                    mCurrentDisplayOptions.IsRawDataSelected = mIsRawDataSelected;
                    // The raw formatter follows the checkbox, while the reduction formatter stays
                    // on as long as raw data with reduced numbers or reduced data is selected.
                    RawFormatter.IsEnabled = value;
                    EnableReductionFormatter();

                    //If the measurement list changes then the label needs to change accordingly.
                    InitializeUiParametersForRawData();
                    OnPropertyChanged("IsRawDataSelected");
                    OnPropertyChanged("RawDataUnits");
                    // IsMeasurementListEnabled is computed from this flag, so its change is raised
                    // here.
                    OnPropertyChanged("IsMeasurementListEnabled");
                }
            }
        }


        /// <summary>
        /// Whether reduced data is selected for display by the user.
        /// </summary>
        public bool IsReducedDataSelected
        {
            get
            {
                return mIsReducedDataSelected;
            }
            set
            {
                if (mIsReducedDataSelected != value)
                {
                    mIsReducedDataSelected = value;
                    ReductionFormatter.IsEnabled = value;
                    mCurrentDisplayOptions.IsReducedDataSelected = mIsReducedDataSelected;
                    if (mIsReducedDataSelected)
                    {
                        // Reduced data should be selected before changing selected reduced data mode.
                        if (!IsWithReducedNumberForReducedDataVisible)
                        {
                            IsWithReducedNumberForReducedData = false;
                        }
                    }

                    //Other settings depend on whether or not reduced data is selected so
                    //we need to update those accordingly.
                    InitializeUiParametersForRawData();
                    OnPropertyChanged("IsReducedDataSelected");
                    // IsReducedNumberEnable depends on this flag and has no setter, so its change
                    // is raised here.
                    OnPropertyChanged("IsReducedNumberEnable");
                }
            }
        }

        public bool IsMeasurementListEnabled
        {
            get
            {
                // True only when raw data is shown and at least one external measurement was
                // supplied; an empty list disables the list.
                return IsRawDataSelected && mAvailableMeasurements.Any();
            }
        }

        /// <summary>
        /// The whole assigned display options that was accepted by the dialog.
        /// Note that user can cancel the editing after change of the settings
        /// and after that properties in this structure will already be changed.
        /// </summary>
        public DisplayOptions CurrentDisplayOptions
        {
            get
            {
                return mCurrentDisplayOptions;
            }
        }

        /// <summary>
        /// The label for raw data units.
        /// </summary>
        public string RawDataUnits
        {
            get { return mRawDataUnits; }
        }

        public bool IsWithReducedNumberForRawData
        {
            get
            {
                // Kept only in the options object, so the view model and DisplayOptions cannot
                // disagree.
                return mCurrentDisplayOptions.RawDataOptions.IsWithReducedNumberSelected;
            }
            set
            {
                if (mCurrentDisplayOptions.RawDataOptions.IsWithReducedNumberSelected != value)
                {
                    mCurrentDisplayOptions.RawDataOptions.IsWithReducedNumberSelected = value;
                    OnPropertyChanged("IsWithReducedNumberForRawData");
                }
                // Runs even when the value is unchanged, so setting the current value still
                // refreshes whether the reduction formatter is enabled.
                EnableReductionFormatter();
            }
        }

        public bool IsWithReducedNumberForReducedData
        {
            get
            {
                return mCurrentDisplayOptions.ReducedDataOptions.IsWithReducedNumberSelected;
            }
            set
            {
                if (mCurrentDisplayOptions.ReducedDataOptions.IsWithReducedNumberSelected != value)
                {
                    mCurrentDisplayOptions.ReducedDataOptions.IsWithReducedNumberSelected = value;
                    OnPropertyChanged("IsWithReducedNumberForReducedData");
                }
            }
        }

        /// <summary>
        /// Text for the reduction in use: the wavelength combination when external measurements are
        /// configured, empty for line reads, otherwise the display string of the reduction option.
        /// The external check comes first, so it wins even for a line read.
        /// </summary>
        public string ReductionOption
        {
            get
            {
                if (ReaderSettingsHelper.IsConfiguredForExternalMeasurements(mCurrentReaderSettings))
                {
                    return mCurrentReductionSettings.WavelengthCombination;
                }
                else if (mCurrentReaderSettings.ReadType == ReadType.Line)
                {
                    return string.Empty;
                }
                else
                {
                    return ReductionOptionComboItem.GetDisplayStringForReductionOption(mCurrentReductionSettings.ReductionOption);
                }
            }
        }

        /// <summary>
        /// Set from GetRangeItemsVisiblity whenever the display mode changes; the setter notifies
        /// even when the value is the same.
        /// </summary>
        public bool IsRangeItemsVisible
        {
            get
            {
                return mIsRangeItemsVisible;
            }
            set
            {
                mIsRangeItemsVisible = value;
                OnPropertyChanged("IsRangeItemsVisible");
            }
        }

        public bool IsRawDataOptionEnable
        {
            get
            {
                return mIsRawDataOptionEnable;
            }
            set
            {
                mIsRawDataOptionEnable = value;
                OnPropertyChanged("IsRawDataOptionEnable");
            }
        }

        public bool IsReducedNumberEnable
        {
            get
            {
                // False when rows times columns is 1536 or when reduced data is not selected; with
                // 8 rows and 12 columns it simply follows IsReducedDataSelected.
                return !(mCurrentReaderSettings.PlateNumberOfRows * mCurrentReaderSettings.PlateNumberOfColumns).Equals(1536) && IsReducedDataSelected;
            }
        }

        public bool IsWithReducedNumberForReducedDataVisible
        {
            get
            {
                return mIsWithReducedNumberForReducedDataVisible;
            }
            set
            {
                // Hiding the checkbox clears its option, so a hidden control cannot leave reduced
                // numbers switched on; showing it leaves the option as it was.
                mIsWithReducedNumberForReducedDataVisible = value;

                if (!mIsWithReducedNumberForReducedDataVisible)
                {
                    IsWithReducedNumberForReducedData = false;
                }

                OnPropertyChanged("IsWithReducedNumberForReducedDataVisible");
            }
        }

        public IEnumerable<ReducedDisplayModeComboItem> ReducedDisplayModeOptions
        {
            get
            {
                return mReducedDisplayModeOptions;
            }
        }

        public ReducedDisplayModeComboItem SelectedReducedDisplayMode
        {
            get
            {
                return mSelectedReducedDisplayMode;
            }
            // Expects a non-null item, since its ReducedDisplayMode is read. The field is stored
            // first because both visibility helpers read it back. Number hides the
            // with-reduced-number option and the range limits, Plot hides only the range limits,
            // and Grayscale and ColorMap show both. The chosen mode is then written into the
            // options object.
            set
            {
                mSelectedReducedDisplayMode = value;
                IsWithReducedNumberForReducedDataVisible = GetWithReducedNumberVisibility();
                IsWithReducedNumberForReducedData = mCurrentDisplayOptions.ReducedDataOptions.IsWithReducedNumberSelected;
                IsRangeItemsVisible = GetRangeItemsVisiblity();
                mCurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode = mSelectedReducedDisplayMode.ReducedDisplayMode;

                OnPropertyChanged("IsReducedNumberEnable");
                OnPropertyChanged("SelectedReducedDisplayMode");
            }
        }

        /// <summary>
        /// Whether the user accepted the changes or not.
        /// </summary>
        public bool AcceptResults
        {
            get;
            private set;
        }

        /// <summary>
        /// Writes the customer's changes to the display options being mutated.
        /// </summary>
        public void AcceptChanges()
        {
            // Only the formatter choices are copied here; every other option was already written
            // into the options object by the setters.
            AcceptResults = true;
            SyncNumberToStringConverter(CurrentDisplayOptions.RawDataOptions, RawFormatter.SelectedConverter);
            SyncNumberToStringConverter(CurrentDisplayOptions.ReducedDataOptions, ReductionFormatter.SelectedConverter);
        }

        /// <summary>
        /// Copies the converter's name and configuration into the container, the same two values
        /// the constructor used to seed the formatter.
        /// </summary>
        private static void SyncNumberToStringConverter(INumberToStringConfigurationContainer dataOptions, GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting.INumberToStringConverter numberToStringConverter)
        {
            dataOptions.FormatingName = numberToStringConverter.Name;
            dataOptions.FormatingConfiguration = numberToStringConverter.Configuration;
        }

        public double ReducedDataOptionsHighLimit
        {
            get
            {
                return mCurrentDisplayOptions.ReducedDataOptions.HighLimit;
            }
            set
            {
                // Rounded to two decimals before storing, so 1.2345 is kept as 1.23 and the getter
                // returns the rounded value.
                mCurrentDisplayOptions.ReducedDataOptions.HighLimit = Math.Round(value, 2);
                OnPropertyChanged("ReducedDataOptionsHighLimit");
            }
        }
        public double ReducedDataOptionsLowLimit
        {
            get
            {
                return mCurrentDisplayOptions.ReducedDataOptions.LowLimit;
            }
            set
            {
                // Rounded the same way as the high limit, so -0.456 is stored as -0.46.
                mCurrentDisplayOptions.ReducedDataOptions.LowLimit = Math.Round(value, 2);
                OnPropertyChanged("ReducedDataOptionsLowLimit");
            }
        }
        #endregion

        public bool IsMeasurementListVisible
        {
            get
            {
                // Shown only when the reader settings are configured for external measurements,
                // the same test ReductionOption checks first.
                return ReaderSettingsHelper.IsConfiguredForExternalMeasurements(mCurrentReaderSettings);
            }
        }

        public IEnumerable<IReaderAccessor> AvailableMeasurements
        {
            get { return mAvailableMeasurements; }
        }

        /// <summary>
        /// The accessor for the currently selected external measurement.
        /// </summary>
        public IReaderAccessor SelectedMeasurement
        {
            get
            {
                // Returns null when no accessor name is stored or the list is null. Otherwise the
                // stored name is matched ignoring case, so "Abs" finds "ABS"; SingleOrDefault
                // gives null on no match and throws if two accessors share the name.
                if (string.IsNullOrEmpty(mCurrentDisplayOptions.SelectedExternalMeasurementAccessor) || mAvailableMeasurements == null) return null;
                return mAvailableMeasurements.SingleOrDefault(
                    measurement => measurement.AccessorName.Equals(mCurrentDisplayOptions.SelectedExternalMeasurementAccessor, StringComparison.OrdinalIgnoreCase));
            }
            set
            {
                // Expects a non-null accessor; its name goes into the options object and the units
                // label follows its unit.
                mCurrentDisplayOptions.SelectedExternalMeasurementAccessor = value.AccessorName;
                mRawDataUnits = value.Unit;
                OnPropertyChanged("RawDataUnits");
            }
        }

        public string RawDataInUnitsLabel
        {
            get
            {
                // Readers with a measurement list put their label name into the units format
                // string; all others use the fixed raw units text.
                IReaderSettingBaseVersion2 enhancedReaderSettings = mCurrentReaderSettings as IReaderSettingBaseVersion2;
                if (enhancedReaderSettings != null && enhancedReaderSettings.IsMeasurementListAvailable())
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ExternalMeasurementUnitsLabel, enhancedReaderSettings.MeasurementChoiceLabelName());
                }
                return Resources.RawDataInUnits;
            }
        }

        public string RawDataCheckBoxLabel
        {
            get
            {
                var enhancedReaderSettings = mCurrentReaderSettings as IReaderSettingBaseVersion2;
                if (enhancedReaderSettings != null && enhancedReaderSettings.IsMeasurementListAvailable())
                {
                    // Readers with a measurement list use their measurement label as the checkbox
                    // text.
                    return enhancedReaderSettings.MeasurementChoiceLabelName();
                }
                return Resources.RawDataCheckBoxLabel;
            }
        }

        #region Helper Functions
        /// <summary>
        /// Initializes raw data parameters.
        /// </summary>
        private void InitializeUiParametersForRawData()
        {
            if (mCurrentReaderSettings.ReadType == ReadType.Plate ||
                mCurrentReaderSettings.ReadType == ReadType.Imaging ||
                mCurrentReaderSettings.ReadType == ReadType.AbsoluteQuantitation ||
                mCurrentReaderSettings.ReadType == ReadType.PlateVisionMiniPlateImaging ||
                mCurrentReaderSettings.ReadType == ReadType.Line)
            {
                var readerSettings = mCurrentReaderSettings as IReaderSettingBaseVersion2;
                if (readerSettings != null && readerSettings.IsMeasurementListAvailable())
                {
                    mRawDataUnits = (SelectedMeasurement == null ? string.Empty : SelectedMeasurement.Unit) ?? string.Empty;
                }
                else
                {
                    var dictionary = mCurrentReaderSettings.GetReaderDictionary();
                    // Fluorescence, polarization and time-resolved flags are checked before
                    // luminescence, so a dictionary with both kinds set gives RFU; with none set
                    // the absorbance units apply.
                    if (dictionary.FindBoolItem("IsFluorescence") ||
                        dictionary.FindBoolItem("IsFluorescencePolarization") ||
                        dictionary.FindBoolItem("IsTimeResolved"))
                        mRawDataUnits = Resources.RFU;
                    else if (dictionary.FindBoolItem("IsLuminescence"))
                        mRawDataUnits = Resources.RLU;
                    else
                        mRawDataUnits = GetAbsorbanceRawDataUnits();
                }
            }
        }

        /// <summary>
        /// Maps the presentation logic to OD or transmittance units; any other logic yields an
        /// empty string.
        /// </summary>
        private string GetAbsorbanceRawDataUnits()
        {
            string units = string.Empty;
            if (mCurrentReductionSettings.PresentationLogic == DataPresentationLogics.OpticalDensity)
            {
                units = Resources.OD;
            }
            else if (mCurrentReductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
            {
                units = Resources.Transmittance;
            }
            return units;
        }

        /// <summary>
        /// Initializes reduced data parameters.
        /// </summary>
        private void InitializeUiParametersForReducedData(bool isPlate)
        {
            mReducedDisplayModeOptions = new List<ReducedDisplayModeComboItem>();
            if ((mCurrentReaderSettings.PlateNumberOfRows * mCurrentReaderSettings.PlateNumberOfColumns).Equals(1536))
            {
                mReducedDisplayModeOptions.Add(new ReducedDisplayModeComboItem(ReducedDisplayMode.Grayscale));
                mReducedDisplayModeOptions.Add(new ReducedDisplayModeComboItem(ReducedDisplayMode.ColorMap));
                SelectedReducedDisplayMode = mReducedDisplayModeOptions[(int)mCurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode - 2];
            }
            else
            {
                mReducedDisplayModeOptions.Add(new ReducedDisplayModeComboItem(ReducedDisplayMode.Number));
                if (mCurrentReaderSettings.ReadType != ReadType.Line
                    && mCurrentReaderSettings.ReadType != ReadType.AbsoluteQuantitation
                    )
                {
                    mReducedDisplayModeOptions.Add(new ReducedDisplayModeComboItem(ReducedDisplayMode.Plot));
                }
                if (isPlate)
                {
                    mReducedDisplayModeOptions.Add(new ReducedDisplayModeComboItem(ReducedDisplayMode.Grayscale));
                    mReducedDisplayModeOptions.Add(new ReducedDisplayModeComboItem(ReducedDisplayMode.ColorMap));
                }

                // With all modes present the stored value is the index unchanged. For line or
                // absolute quantitation reads Plot is absent, so modes after it are shifted down
                // by one, while Number is taken at its own value.
                if ((mCurrentReaderSettings.ReadType != ReadType.Line && mCurrentReaderSettings.ReadType != ReadType.AbsoluteQuantitation)
                    || mCurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode == ReducedDisplayMode.Number)
                    SelectedReducedDisplayMode = mReducedDisplayModeOptions[(int)mCurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode];
                else
                    SelectedReducedDisplayMode = mReducedDisplayModeOptions[(int)mCurrentDisplayOptions.ReducedDataOptions.SelectedDisplayMode - 1];
            }
        }

        /// <summary>
        /// Number mode hides the with-reduced-number checkbox; every other mode shows it.
        /// </summary>
        private bool GetWithReducedNumberVisibility()
        {
            return SelectedReducedDisplayMode.ReducedDisplayMode != ReducedDisplayMode.Number;
        }

        /// <summary>
        /// Range limits show only for modes other than Number and Plot, which among the offered
        /// modes leaves Grayscale and ColorMap.
        /// </summary>
        private bool GetRangeItemsVisiblity()
        {
            return SelectedReducedDisplayMode.ReducedDisplayMode != ReducedDisplayMode.Number && 
                SelectedReducedDisplayMode.ReducedDisplayMode != ReducedDisplayMode.Plot;
        }

        private void EnableReductionFormatter()
        {
            // Both flags are read from the options object, so the result matches whatever the
            // setters last stored.
            ReductionFormatter.IsEnabled = (mCurrentDisplayOptions.RawDataOptions.IsWithReducedNumberSelected || mCurrentDisplayOptions.IsReducedDataSelected);
        }

        #endregion
    }
}
