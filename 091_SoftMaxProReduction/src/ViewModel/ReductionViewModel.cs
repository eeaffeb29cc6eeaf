/*
 * Backs a WPF dialog for editing one DataReductionSettings object, which the constructor receives
 * and exposes as EditedReductionSettings. Most bindable properties read or write that object
 * directly, so edits land in the model as they are made. Numeric text fields keep their own string
 * copy so that partial or unparsable input can stay on screen while the model keeps its last good
 * value. Construction runs InitializeView first: combo items, string fields, the current reduction
 * option, then validation ranges. Only after that are the baseline, smoothing and interpolation
 * sub-view-models built. Validation is reported per property through the IDataErrorInfo indexer,
 * and several visibility flags are derived from the read type and from flags looked up in the
 * ReaderDictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.FormulaEditor.ViewModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Reduction.Properties;
using DataPresentationLogics = DocumentModelWrapper.DataPresentationLogics;
using GroupBlankModes = DocumentModelWrapper.GroupBlankModes;
using IReferable = DocumentModelWrapper.IReferable;
using ReductionOptions = DocumentModelWrapper.ReductionOptions;

namespace SoftMaxPro.Reduction.ViewModel
{
    // The sample model declares a ValueKind of its own in the global namespace, which would hide the formula editor's.
    using ValueKind = SoftMaxPro.FormulaEditor.ViewModel.ValueKind;

    public class ReductionViewModel : NotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Default and validation bounds. The "Valid" pairs bound what GetMinimumAndMaximumLimits
        /// and GetOnsetRange report for absorbance readers. The "Default" values are written back
        /// when the display mode switches between optical density and percent transmittance.
        /// </summary>
        public const double cMaxRFUDefault = 100000000000;
        public const int cMinODDefault = 0;
        public const int cMaxODDefault = 4;
        public const int cMinValidOD = -4;
        public const int cMaxValidOD = 4;
        public const int cMinPercentTDefault = 0;
        public const int cMaxPercentTDefault = 100;
        public const int cMinValidPercentT = 0;
        public const int cMaxValidPercentT = 1000000;
        public const double cOnsetODDefault = 0.1;
        public const double cOnsetPercentTDefault = 79;
        /// <summary>
        /// Plate background constants typed LM1 to LM6 must lie in 0..4, and
        /// IsPlateBackgroundValueNotValid also rejects exactly 0 (cDefaultLmValue), so "0" is what
        /// an invalid entry is reset to.
        /// </summary>
        public const double cMinBackgroundValue = 0;
        public const double cMaxBackgroundValue = 4;
        public const int cMaxmPDefault = 500;
        public const double cDefaultLmValue = 0;
        public const double cDefaultGFactor = 1;

        /// <summary>
        /// Created in the constructor after InitializeView, so it is still null while
        /// InitializeView runs; nothing reached from InitializeView may read
        /// IsBaselineOptionSelected.
        /// </summary>
        public ReductionBaselineOptionsViewModel BaselineOptions
        {
            get;
            private set;
        }

        public ReductionDataSmoothingOptionsViewModel DataSmoothingOptions
        {
            get;
            private set;
        }

        public ReductionInterpolateRawDataOptionsViewModel InterpolateRawDataOptions
        {
            get;
            private set;
        }

        public const string PathlengthString = "!Pathlength";
        public const string CustomString = "Custom";

        /// <summary>
        /// Source of read type, wavelength count, run time, spectrum bounds and blank availability;
        /// most visibility and label getters are computed from it on each call rather than cached.
        /// </summary>
        private readonly ReductionViewModelInitializationParameters mInitializationParameters;

        /// <summary>
        /// These visibility flags start Collapsed and are set by SetReductionUIAndModel whenever a
        /// reduction option is selected, including the one chosen during construction.
        /// </summary>
        private System.Windows.Visibility mIsVMaxStringVmaxValueAndNumberOfReadsVisible = System.Windows.Visibility.Collapsed;

        private System.Windows.Visibility mIsVmaxValueVisible = System.Windows.Visibility.Collapsed;

        private System.Windows.Visibility mIsOnsetValueVisible = System.Windows.Visibility.Collapsed;

        private System.Windows.Visibility mIsNumberOfKineticReadsVisible = System.Windows.Visibility.Collapsed;

        private System.Windows.Visibility mIsCustomReductionVisible = System.Windows.Visibility.Collapsed;

        private string mVMaxPointsOrOnsetODLabelText = string.Empty;

        /// <summary>
        /// Raw text last typed into the lag/start and end fields, kept even when it does not parse;
        /// the indexer validates these strings while the matching getters format the model value
        /// instead.
        /// </summary>
        private string mLagTimeOrStartWavelength = string.Empty;

        private string mEndTimeOrEndWavelength = string.Empty;

        #region Constructors

        /// <summary>
        /// The settings object is stored as-is and edited in place, so the caller's instance
        /// changes as the user edits; IsOkClicked starts false and is left for the dialog owner to
        /// set.
        /// </summary>
        public ReductionViewModel(ReductionViewModelInitializationParameters parameters, DocumentModelWrapper.DataReductionSettings dataReductionSettings, ReaderDictionary readerDictionary)
        {
            mReaderDictionary = readerDictionary;
            EditedReductionSettings = dataReductionSettings;

            this.mInitializationParameters = parameters;

            // Must run before the option sub-view-models exist and before the group blank block,
            // because it fills the combo items, the string fields and the selected reduction
            // option from the model.
            this.InitializeView();
            BaselineOptions = new ReductionBaselineOptionsViewModel(parameters, dataReductionSettings);
            DataSmoothingOptions = new ReductionDataSmoothingOptionsViewModel(parameters, dataReductionSettings);
            InterpolateRawDataOptions = new ReductionInterpolateRawDataOptionsViewModel(parameters, dataReductionSettings);
            IsOkClicked = false;
            // Group blank controls are only initialised when the plate has a group blank; the
            // IsAfterReductionChecked setter writes GroupBlankMode back from its own test, so a
            // PostReduction model stays PostReduction and any other mode becomes Raw.
            if (IsUseGroupBlankVisible == System.Windows.Visibility.Visible)
            {
                IsAfterReductionChecked = EditedReductionSettings.GroupBlankMode == GroupBlankModes.PostReduction;
                SelectedGroupBlankMode = EditedReductionSettings.GroupBlankMode;
                IsGroupBlankSubtractedGridVisible = IsAfterReductionChecked ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
            else
            {
                IsGroupBlankSubtractedGridVisible = System.Windows.Visibility.Collapsed;
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Order matters: combo items must exist before SelectReductionOption searches them, and
        /// the string fields must be filled from the model before any validation range is computed
        /// from PresentationLogic.
        /// </summary>
        private void InitializeView()
        {
            this.InitializeWavelengthCombinations();
            this.InitializeReductionOptions();
            this.SetViewModelValuesFromModel();
            this.SelectReductionOption();
            double minLimitMinimum, minLimitMaximum, maxLimitMinimum, maxLimitMaximum;
            GetMinimumAndMaximumLimits(out minLimitMinimum, out minLimitMaximum, out maxLimitMinimum, out maxLimitMaximum);
            ValidationLimits = new LimitsPair
            {
                MinValueMin = minLimitMinimum,
                MinValueMax = minLimitMaximum,
                MaxValueMin = maxLimitMinimum,
                MaxValueMax = maxLimitMaximum,
            };

            ValidationOnset = GetOnsetRange();
        }

        public string WavelengthCombinationLabelText
        {
            get
            {
                // A non-null ExternalMeasurementAccessors switches the group caption to the label
                // supplied by the initialization parameters instead of the fixed
                // wavelength-options resource.
                return mInitializationParameters.ExternalMeasurementAccessors != null ? mInitializationParameters.ExternalMeasurementsLabelText : Resources.WavelengthOptions;
            }
        }

        public DocumentModelWrapper.DataReductionSettings EditedReductionSettings
        {
            get;
            private set;
        }

        public bool IsOkClicked { get; set; }
        
        /// <summary>
        /// Returns the shared static list, so every instance binds to the same two entries: index 0
        /// is raw values and index 1 is post reduction.
        /// </summary>
        public Collection<string> GroupBlankCombinations
        {
            get
            {
                return GetGroupBlankComboCombinations();
            }
        }

        #endregion
        #region Parameters

        private Collection<ReductionOptionComboItem> mReductionComboItems;

        /// <summary>
        /// Static cache built on first use from the current resource strings and then reused by all
        /// instances for the life of the process.
        /// </summary>
        private static Collection<string> mGroupBlankComboCombinations = null;

        private string mSelectedGroupBlankComboItem;

        private string lm1Value;

        private string lm2Value;

        private string lm3Value;

        private string lm4Value;

        private string lm5Value;

        private string lm6Value;

        private string mMaxMeasurementString;

        private string mMinMeasurementString;

        private string mOnsetValueString;

        private List<DataSourceItem> mWavelengthCombinations;

        private bool mIsAfterReductionChecked;

        private readonly ReaderDictionary mReaderDictionary;

        private ReductionOptionComboItem mSelectedReductionOption;

        private string mGFactor = string.Empty;

        public List<DataSourceItem> WavelengthCombinations
        {
            get
            {
                return mWavelengthCombinations;
            }
        }

        public string WavelengthCombinationCustomFormula
        {
            get
            {
                return EditedReductionSettings.CustomWavelengthCombinationFormula;
            }

            protected set
            {
                EditedReductionSettings.CustomWavelengthCombinationFormula = value;
                this.OnPropertyChanged("WavelengthCombinationCustomFormula");
            }
        }

        public string ReductionCustomFormula
        {
            get
            {
                return EditedReductionSettings.CustomReductionFormula;
            }

            protected set
            {
                EditedReductionSettings.CustomReductionFormula = value;
                this.OnPropertyChanged("ReductionCustomFormula");
            }
        }

        public string SelectedWavelengthCombination
        {
            get
            {
                return EditedReductionSettings.WavelengthCombination;
            }

            // Raises only the custom-formula visibility change; WPF bindings on this property are
            // not notified by this setter.
            set
            {
                EditedReductionSettings.WavelengthCombination = value;
                this.OnPropertyChanged("IsCustomWavelengthCombinationVisible");

            }
        }

        public DocumentModelWrapper.GroupBlankModes SelectedGroupBlankMode
        {
            get
            {
                return EditedReductionSettings.GroupBlankMode;
            }

            // Keeps the combo text in step with the mode: Raw maps to entry 0 and every other mode
            // maps to entry 1. The field is written directly, so no change notification is raised.
            set
            {
                EditedReductionSettings.GroupBlankMode = value;
                mSelectedGroupBlankComboItem = value == GroupBlankModes.Raw ? GetGroupBlankComboCombinations()[0] : GetGroupBlankComboCombinations()[1];
            }
        }

        public string SelectedGroupBlankComboItem
        {
            get
            {
                return mSelectedGroupBlankComboItem;
            }

            // Any text other than entry 0 maps to PostReduction, so an unknown or null value also
            // selects PostReduction.
            set
            {
                mSelectedGroupBlankComboItem = value;
                if (value == GetGroupBlankComboCombinations()[0])
                {
                    EditedReductionSettings.GroupBlankMode = GroupBlankModes.Raw;
                }
                else
                {
                    EditedReductionSettings.GroupBlankMode = GroupBlankModes.PostReduction;
                }
            }
        }

        public int NumberOfWavelengthSelected
        {
            get
            {
                return mInitializationParameters.NumberOfWavelengths;
            }
        }

        public System.Windows.Visibility ArePathCheckOptionsVisible
        {
            get
            {
                return mInitializationParameters.UsePathCheckIsSelected ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        public bool IsApplyPathCheckSelected
        {
            get
            {
                return EditedReductionSettings.IsPathCheckApplied;
            }

            // Turning path check off also turns the plate background option off through its
            // setter, which resets invalid LM values before the model flag is cleared.
            set
            {
                EditedReductionSettings.IsPathCheckApplied = value;
                if (!value)
                {
                    this.IsApplyPlateBackgroundODSelected = false;
                }

                this.OnPropertyChanged("IsApplyPathCheckSelected");
            }
        }

        public bool IsApplyPlateBackgroundODSelected
        {
            get
            {
                return EditedReductionSettings.IsPathBackgroundApplied;
            }

            // On uncheck, invalid LM texts are replaced first so the model never keeps an
            // out-of-range constant once the option is off. For example "5" or "abc" becomes "0",
            // while "2.5" stays.
            set
            {
                if (!value)
                {
                    this.SetCorrectBackgroundValues();
                }

                EditedReductionSettings.IsPathBackgroundApplied = value;
                this.OnPropertyChanged("IsApplyPlateBackgroundODSelected");
            }
        }

        /// <summary>
        /// A new range is built on each read, spanning 0 to 4.
        /// </summary>
        protected static ValueRange BackgroundODRange
        {
            get
            {
                return new ValueRange
                {
                    Min = cMinBackgroundValue,
                    Max = cMaxBackgroundValue,
                };
            }
        }

        public string LM1Value
        {
            get
            {
                return this.lm1Value;
            }

            // The text is always kept for display and validation, but the model constant changes
            // only when the text parses in the current culture; "1,5" therefore means 1.5 only
            // where comma is the decimal separator. LM2 to LM6 follow the same pattern.
            set
            {
                lm1Value = value;
                double lm1Constant;
                if (double.TryParse(lm1Value, NumberStyles.Float, CultureInfo.CurrentCulture, out lm1Constant))
                {
                    EditedReductionSettings.Lm1BackgroundConstant = lm1Constant;
                }
                this.OnPropertyChanged("LM1Value");
            }
        }

        public string LM2Value
        {
            get
            {
                return this.lm2Value;
            }

            set
            {
                lm2Value = value;
                double lm2Constant;
                if (double.TryParse(lm2Value, NumberStyles.Float, CultureInfo.CurrentCulture, out lm2Constant))
                {
                    EditedReductionSettings.Lm2BackgroundConstant = lm2Constant;
                }
                this.OnPropertyChanged("LM2Value");
            }
        }

        public string LM3Value
        {
            get
            {
                return this.lm3Value;
            }

            set
            {
                lm3Value = value;
                double lm3Constant;
                if (double.TryParse(lm3Value, NumberStyles.Float, CultureInfo.CurrentCulture, out lm3Constant))
                {
                    EditedReductionSettings.Lm3BackgroundConstant = lm3Constant;
                }
                this.OnPropertyChanged("LM3Value");
            }
        }

        public string LM4Value
        {
            get
            {
                return this.lm4Value;
            }

            set
            {
                lm4Value = value;
                double lm4Constant;
                if (double.TryParse(lm4Value, NumberStyles.Float, CultureInfo.CurrentCulture, out lm4Constant))
                {
                    EditedReductionSettings.Lm4BackgroundConstant = lm4Constant;
                }
                this.OnPropertyChanged("LM4Value");
            }
        }

        public string LM5Value
        {
            get
            {
                return this.lm5Value;
            }

            set
            {
                lm5Value = value;
                double lm5Constant;
                if (double.TryParse(lm5Value, NumberStyles.Float, CultureInfo.CurrentCulture, out lm5Constant))
                {
                    EditedReductionSettings.Lm5BackgroundConstant = lm5Constant;
                }
                this.OnPropertyChanged("LM5Value");
            }
        }

        public string LM6Value
        {
            get
            {
                return this.lm6Value;
            }

            set
            {
                lm6Value = value;
                double lm6Constant;
                if (double.TryParse(lm6Value, NumberStyles.Float, CultureInfo.CurrentCulture, out lm6Constant))
                {
                    EditedReductionSettings.Lm6BackgroundConstant = lm6Constant;
                }
                this.OnPropertyChanged("LM6Value");
            }
        }

        /// <summary>
        /// Each LMn field is shown only when at least n wavelengths are read; with
        /// NumberOfWavelengths 2, LM1 and LM2 are visible and LM3 to LM6 are collapsed.
        /// </summary>
        public System.Windows.Visibility LM1Visible
        {
            get
            {
                return IsPlateBackgroundVisible(1);
            }
        }

        public System.Windows.Visibility LM2Visible
        {
            get
            {
                return IsPlateBackgroundVisible(2);
            }
        }

        public System.Windows.Visibility LM3Visible
        {
            get
            {
                return IsPlateBackgroundVisible(3);
            }
        }

        public System.Windows.Visibility LM4Visible
        {
            get
            {
                return IsPlateBackgroundVisible(4);
            }
        }

        public System.Windows.Visibility LM5Visible
        {
            get
            {
                return IsPlateBackgroundVisible(5);
            }
        }

        public System.Windows.Visibility LM6Visible
        {
            get
            {
                return IsPlateBackgroundVisible(6);
            }
        }

        public System.Windows.Visibility IsReductionPaneVisible
        {
            get
            {
                // Everything except Endpoint reads (kinetic, spectrum, well scan) shows the
                // reduction pane.
                return this.mInitializationParameters.ReadType != ReadType.Endpoint
                           ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Null for Endpoint reads, since InitializeReductionOptions assigns a list only for
        /// Spectrum, WellScan and Kinetic.
        /// </summary>
        public Collection<ReductionOptionComboItem> KineticReductionComboItems
        {
            get
            {
                return mReductionComboItems;
            }
        }
        public System.Windows.Visibility IsVmaxValueVisible
        {
            get
            {
                return mIsVmaxValueVisible;
            }

            set
            {
                mIsVmaxValueVisible = value;
                OnPropertyChanged("IsVmaxValueVisible");
            }
        }

        public System.Windows.Visibility IsOnsetValueVisible
        {
            get
            {
                return mIsOnsetValueVisible;
            }

            set
            {
                mIsOnsetValueVisible = value;
                OnPropertyChanged("IsOnsetValueVisible");
            }
        }

        public System.Windows.Visibility IsVMaxStringVmaxValueAndNumberOfReadsVisible
        {
            get
            {
                return mIsVMaxStringVmaxValueAndNumberOfReadsVisible;
            }

            set
            {
                mIsVMaxStringVmaxValueAndNumberOfReadsVisible = value;
                OnPropertyChanged("IsVMaxStringVmaxValueAndNumberOfReadsVisible");
            }
        }

        public System.Windows.Visibility IsNumberOfKineticReadsVisible
        {
            get
            {
                return mIsNumberOfKineticReadsVisible;
            }

            set
            {
                mIsNumberOfKineticReadsVisible = value;
                OnPropertyChanged("IsNumberOfKineticReadsVisible");
            }
        }

        public string VMaxPointsOrOnsetODLabelText
        {
            get
            {
                return mVMaxPointsOrOnsetODLabelText;
            }

            set
            {
                mVMaxPointsOrOnsetODLabelText = value;
                OnPropertyChanged("VMaxPointsOrOnsetODLabelText");
            }
        }

        public string ReductionSettingsGroupLabelText
        {
            get
            {
                // Kinetic, Spectrum and WellScan each get their own caption; any other read type
                // yields an empty string.
                return this.mInitializationParameters.ReadType == ReadType.Kinetic
                           ? Resources.KineticReduction
                           : ((this.mInitializationParameters.ReadType == ReadType.Spectrum) ? Resources.SpectrumReduction : (this.mInitializationParameters.ReadType == ReadType.WellScan ? Resources.WellScanReduction : string.Empty));
            }
        }

        public System.Windows.Visibility IsSettingVariableRangeVisible
        {
            get
            {
                return this.mInitializationParameters.ReadType == ReadType.Kinetic || this.mInitializationParameters.ReadType == ReadType.Spectrum
                           ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        public string MinMaxMeasurementUnit
        {
            get
            {
                // The unit text depends on PresentationLogic, so display-mode setters raise a
                // change for this property and rebuild the onset label with it.
                return this.mInitializationParameters.GetReducedMeasurementLabel(EditedReductionSettings.PresentationLogic);
            }
        }

        public string NumberOfKineticReads
        {
            get
            {
                // Builds a suffix such as " <OutOf> 61" for 61 kinetic reads, with a leading space
                // so it can follow the Vmax points box directly.
                return string.Concat(" ", Resources.OutOf, " ", this.mInitializationParameters.NumberOfKineticReads);
            }
        }

        public int TotalNumberOfKineticReads
        {
            get
            {
                return this.mInitializationParameters.NumberOfKineticReads;
            }
        }

        public string LagTimeOrStartWavelengthLabelText
        {
            get
            {
                if (this.mInitializationParameters.ReadType == ReadType.Kinetic)
                {
                    return Resources.LagTime;
                }
                return this.mInitializationParameters.ReadType == ReadType.Spectrum ? Resources.Start : string.Empty;
            }
        }

        public string EndTimeOrEndWavelengthLabelText
        {
            get
            {
                if (this.mInitializationParameters.ReadType == ReadType.Kinetic)
                {
                    return Resources.EndTime;
                }
                return this.mInitializationParameters.ReadType == ReadType.Spectrum ? Resources.End : string.Empty;
            }
        }

        public int VMaxValue
        {
            get
            {
                return EditedReductionSettings.VMaxPoints;
            }

            // The int is turned into text and reparsed as ushort, so only 0..65535 reaches the
            // model; 70000 or -1 fails to parse and VMaxPoints keeps its old value, yet the change
            // notification is still raised.
            set
            {
                ushort vmax;
                if (ushort.TryParse(value.ToString(CultureInfo.CurrentCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out vmax))
                {
                    EditedReductionSettings.VMaxPoints = vmax;
                }
                this.OnPropertyChanged("VMaxValue");
            }
        }

        public string OnsetValue
        {
            get
            {
                return mOnsetValueString;
            }

            // Unlike the LM fields, the string is stored only when it parses, so unparsable input
            // leaves both the displayed string and the model unchanged. MinMeasurement and
            // MaxMeasurement behave the same way.
            set
            {
                double onsetValue;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out onsetValue))
                {
                    mOnsetValueString = value;
                    EditedReductionSettings.OnsetValue = onsetValue;
                }
                this.OnPropertyChanged("OnsetValue");
            }
        }

        protected ValueRange OnsetValueRange
        {
            get
            {
                // Percent transmittance allows 0..1000000; every other presentation logic uses the
                // OD bounds -4..4. GetOnsetRange builds the same range for ValidationOnset.
                return EditedReductionSettings.PresentationLogic == DataPresentationLogics.Transmittance
                           ? new ValueRange
                           {
                               Min = cMinValidPercentT,
                               Max = cMaxValidPercentT
                           }
                           : new ValueRange
                           {
                               Min = cMinValidOD,
                               Max = cMaxValidOD
                           };
            }
        }

        public string MinMeasurement
        {
            get
            {
                return mMinMeasurementString;
            }

            set
            {
                double minMeasurement;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out minMeasurement))
                {
                    mMinMeasurementString = value;
                    EditedReductionSettings.MinMeasurement = minMeasurement;
                }
                this.OnPropertyChanged("MinMeasurement");
            }
        }

        public string MaxMeasurement
        {
            get
            {
                return mMaxMeasurementString;
            }

            set
            {
                double maxMeasurement;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out maxMeasurement))
                {
                    mMaxMeasurementString = value;
                    EditedReductionSettings.MaxMeasurement = maxMeasurement;
                }
                this.OnPropertyChanged("MaxMeasurement");
            }
        }

        public string LagTimeOrStartWavelength
        {
            get
            {
                // Reads back the model value, not the raw text, so after an unparsable entry the
                // getter still shows the last good number while the stored raw string is what gets
                // validated.
                return EditedReductionSettings.LagTimeOrStartWavelength.ToString(CultureInfo.CurrentCulture);
            }

            // The raw text is always kept; the model changes only on a successful parse.
            // EndTimeOrEndWavelength works the same way on the other bound.
            set
            {
                mLagTimeOrStartWavelength = value;
                double lagTimeOrStartWavelength;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out lagTimeOrStartWavelength))
                {
                    EditedReductionSettings.LagTimeOrStartWavelength = lagTimeOrStartWavelength;
                }

                OnPropertyChanged("LagTimeOrStartWavelength");
            }
        }

        public string EndTimeOrEndWavelength
        {
            get
            {
                return EditedReductionSettings.EndTimeOrEndWavelength.ToString(CultureInfo.CurrentCulture);
            }

            set
            {
                mEndTimeOrEndWavelength = value;
                double endTimeOrEndWavelength;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out endTimeOrEndWavelength))
                {
                    EditedReductionSettings.EndTimeOrEndWavelength = endTimeOrEndWavelength;
                }

                OnPropertyChanged("EndTimeOrEndWavelength");
            }
        }

        protected ValueRange LagTimeOrStartWavelengthRange
        {
            get
            {
                // Spectrum reads allow the configured spectrum start..end, kinetic reads allow
                // 0..run time in seconds, and other read types get a default ValueRange.
                ValueRange validationRange = new ValueRange();
                if (mInitializationParameters.ReadType == ReadType.Spectrum)
                {
                    validationRange.Min = mInitializationParameters.SpectrumStart;
                    validationRange.Max = mInitializationParameters.SpectrumEnd;
                }
                else if (mInitializationParameters.ReadType == ReadType.Kinetic)
                {
                    validationRange.Min = 0;
                    validationRange.Max = mInitializationParameters.RunTimeInSeconds;
                }
                return validationRange;
            }
        }

        protected ValueRange EndTimeOrEndWavelengthRange
        {
            get
            {
                ValueRange validationRange = new ValueRange();
                if (mInitializationParameters.ReadType == ReadType.Spectrum)
                {
                    validationRange.Min = mInitializationParameters.SpectrumStart;
                    validationRange.Max = mInitializationParameters.SpectrumEnd;
                }
                else if (mInitializationParameters.ReadType == ReadType.Kinetic)
                {
                    validationRange.Min = 0;
                    validationRange.Max = mInitializationParameters.RunTimeInSeconds;
                }
                return validationRange;
            }
        }
        public IReferable DocumentModelReference
        {
            get
            {
                return this.mInitializationParameters.DocumentModelReference;
            }
        }

        #region Spectrum fields

        public ReductionOptionComboItem SelectedReductionOption
        {
            get
            {
                return this.mSelectedReductionOption;
            }

            set
            {
                // Assigning an item both stores it and reconfigures the onset/Vmax controls, then
                // writes the option to the model through SetReductionUIAndModel.
                this.mSelectedReductionOption = value;
                this.OnPropertyChanged("SelectedReductionOption");
                SetReductionUIAndModel(mSelectedReductionOption);
            }
        }

        public System.Windows.Visibility IsCustomWavelengthCombinationVisible
        {
            get
            {
                // Compared ordinally against "Custom". Hidden, rather than Collapsed, keeps the
                // button's layout space when another combination is chosen.
                return string.CompareOrdinal(this.SelectedWavelengthCombination, CustomString) == 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }
        }

        #endregion

        public System.Windows.Visibility IsCustomReductionVisible
        {
            get
            {
                return mIsCustomReductionVisible;
            }

            set
            {
                mIsCustomReductionVisible = value;
                OnPropertyChanged("IsCustomReductionVisible");
            }
        }

        public System.Windows.Visibility IsOtherOptionsSectionVisible
        {
            get
            {
                // Visible when at least one of the six optional controls is visible; collapsed
                // only when all of them are collapsed.
                return !(this.IsUsePlateBlankVisible == System.Windows.Visibility.Visible || IsPreReadOptionsVisible == System.Windows.Visibility.Visible ||
                         IsUseGroupBlankVisible == System.Windows.Visibility.Visible || IsRawDataDisplayModeVisible == System.Windows.Visibility.Visible ||
                         IsFPDisplayModesVisible == System.Windows.Visibility.Visible || IsSetFirstDataPointToZeroVisible == System.Windows.Visibility.Visible)
                           ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }

        public System.Windows.Visibility IsUsePlateBlankVisible
        {
            get
            {
                return mInitializationParameters.DoesPlateBlankExist ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        public System.Windows.Visibility IsRawDataDisplayModeVisible
        {
            get
            {
                return mReaderDictionary.FindBoolItem("IsAbsorbance") ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        public System.Windows.Visibility IsSetFirstDataPointToZeroVisible
        {
            get
            {
                // Shown only for kinetic reads that are not fluorescence polarization and have no
                // baseline option selected; the baseline check reads BaselineOptions, which must
                // already exist.
                return (mInitializationParameters.ReadType != ReadType.Kinetic || mReaderDictionary.FindBoolItem("IsFluorescencePolarization") ||
                        IsBaselineOptionSelected)
                           ? System.Windows.Visibility.Collapsed
                           : System.Windows.Visibility.Visible;
            }
        }

        public System.Windows.Visibility IsFPDisplayModesVisible
        {
            get
            {
                return mReaderDictionary.FindBoolItem("IsFluorescencePolarization") ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        public System.Windows.Visibility IsUseGroupBlankVisible
        {
            get
            {
                return this.mInitializationParameters.DoesGroupBlankExist ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        public bool IsPlateBlankChecked
        {
            get
            {
                return this.EditedReductionSettings.IsPlateBlankApplied;
            }

            set
            {
                EditedReductionSettings.IsPlateBlankApplied = value;
            }
        }

        public bool IsSwitchPreReadAndNormalChecked
        {
            get
            {
                return EditedReductionSettings.IsSwitchPreReadAndNormal;
            }

            set
            {
                EditedReductionSettings.IsSwitchPreReadAndNormal = value;
            }
        }

        public bool IsPreReadChecked
        {
            get
            {
                return EditedReductionSettings.IsPreReadApplied;
            }

            set
            {
                EditedReductionSettings.IsPreReadApplied = value;
            }
        }

        public System.Windows.Visibility IsPreReadOptionsVisible
        {
            get
            {
                // Shown only for Endpoint or Spectrum reads on an absorbance reader where a
                // pre-read is in use; any other combination collapses it.
                return  (this.mInitializationParameters.ReadType != ReadType.Endpoint && this.mInitializationParameters.ReadType != ReadType.Spectrum) ||
                        !mReaderDictionary.FindBoolItem("IsAbsorbance") || !mInitializationParameters.IsPreReadUsed
                        ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }

        public bool IsSetFirstDataPointToZeroChecked
        {
            get
            {
                return EditedReductionSettings.IsSetFirstPointToZero;
            }

            set
            {
                EditedReductionSettings.IsSetFirstPointToZero = value;
            }
        }
        public bool IsOpticalDensitySelected
        {
            get
            {
                return this.EditedReductionSettings.PresentationLogic == DataPresentationLogics.OpticalDensity;
            }

            set
            {
                // Only a true value acts, so the false sent to a radio button that is being
                // deselected is ignored.
                if (value)
                {
                    // Limits and onset are reset only on a real switch into optical density;
                    // reselecting the current mode just re-raises notifications. For example,
                    // switching from %T sets min "0", max "4" and onset 0.1.
                    if (EditedReductionSettings.PresentationLogic != DataPresentationLogics.OpticalDensity)
                    {
                        this.EditedReductionSettings.PresentationLogic = DataPresentationLogics.OpticalDensity;
                        ResetAbsorbanceLimitsToDefaults(EditedReductionSettings);
                        if (EditedReductionSettings.ReductionOption == ReductionOptions.OnsetTime)
                        {
                            // The onset label carries the unit, so it is rebuilt after
                            // PresentationLogic changes; the other display-mode setters do the
                            // same for onset time.
                            VMaxPointsOrOnsetODLabelText = Resources.OnsetLabel + MinMaxMeasurementUnit;
                        }

                        ResetOnsetValueToDefaults(EditedReductionSettings);
                    }

                    RaisePropertyChangedOnDisplayModesSelectedProperties();
                }
            }
        }

        public bool IsTransmittanceSelected
        {
            get
            {
                return this.EditedReductionSettings.PresentationLogic == DataPresentationLogics.Transmittance;
            }

            set
            {
                if (value)
                {
                    if (EditedReductionSettings.PresentationLogic != DataPresentationLogics.Transmittance)
                    {
                        EditedReductionSettings.PresentationLogic = DataPresentationLogics.Transmittance;
                        // Switching into transmittance resets min and max to 0 and 100 and the
                        // onset value to 79 through their setters, so both the display strings and
                        // the model change.
                        ResetAbsorbanceLimitsToDefaults(EditedReductionSettings);
                        if (EditedReductionSettings.ReductionOption == ReductionOptions.OnsetTime)
                        {
                            VMaxPointsOrOnsetODLabelText = Resources.OnsetLabel + MinMaxMeasurementUnit;
                        }

                        ResetOnsetValueToDefaults(EditedReductionSettings);
                    }

                    RaisePropertyChangedOnDisplayModesSelectedProperties();
                }
            }
        }

        public bool IsPolarizationSelected
        {
            get
            {
                return this.EditedReductionSettings.PresentationLogic == DataPresentationLogics.Polarization;
            }

            set
            {
                if (value)
                {
                    // Polarization and anisotropy do not reset limits or onset values, and they
                    // assign PresentationLogic even when it is already the current mode.
                    EditedReductionSettings.PresentationLogic = DataPresentationLogics.Polarization;
                    if (EditedReductionSettings.ReductionOption == ReductionOptions.OnsetTime)
                    {
                        VMaxPointsOrOnsetODLabelText = Resources.OnsetLabel + MinMaxMeasurementUnit;
                    }

                    RaisePropertyChangedOnDisplayModesSelectedProperties();
                }
            }
        }

        public bool IsAnisotropySelected
        {
            get
            {
                return this.EditedReductionSettings.PresentationLogic == DataPresentationLogics.Anisotropy;
            }

            set
            {
                if (value)
                {
                    EditedReductionSettings.PresentationLogic = DataPresentationLogics.Anisotropy;
                    if (EditedReductionSettings.ReductionOption == ReductionOptions.OnsetTime)
                    {
                        VMaxPointsOrOnsetODLabelText = Resources.OnsetLabel + MinMaxMeasurementUnit;
                    }

                    RaisePropertyChangedOnDisplayModesSelectedProperties();
                }
            }
        }

        public string GFactor
        {
            get
            {
                return mGFactor;
            }

            set
            {
                // Like the LM fields, the text is kept even when it fails to parse, and the model
                // G factor changes only on success.
                mGFactor = value;
                double gFactor;
                if (double.TryParse(mGFactor, NumberStyles.Float, CultureInfo.CurrentCulture, out gFactor))
                {
                    EditedReductionSettings.GFactor = gFactor;
                }

                this.OnPropertyChanged("GFactor");
            }
        }

        public string UsePlateBlankOrUseBlank
        {
            get
            {
                return mInitializationParameters.IsReductionFromPlateSection ? Resources.UsePlateBlank : Resources.UseBlank;
            }
        }

        #endregion

        public FormulaEditorViewModel EditCustomWavelength()
        {
            // Endpoint formulas must yield a single number; every other read type expects an array
            // of numbers from the custom wavelength combination.
            ValueKind requireType = ValueKind.kNumKind;
            if (mInitializationParameters.ReadType != ReadType.Endpoint)
            {
                requireType = ValueKind.kNumArrayKind;
            }

            return CreateCustomFormulaEditorViewModel(WavelengthCombinationCustomFormula, requireType);
        }

        public FormulaEditorViewModel EditCustomReductionFormula()
        {
            return CreateCustomFormulaEditorViewModel(ReductionCustomFormula, ValueKind.kNumKind);
        }

        private FormulaEditorViewModel CreateCustomFormulaEditorViewModel(string formulaString, ValueKind requireType)
        {
            // The editor receives the formula text and the document reference for name lookup;
            // nothing is written back to the settings until a Commit method is called with the
            // edited view model.
            FormulaEditorViewModel formulaEditorViewModel = new FormulaEditorViewModel(string.Empty, formulaString, false, requireType, null)
            {
                EnableIntellisense = true,
                IsFormulaEditable = true,
                IsDescriptionEditable = false,
                IsCommentsEditable = true,
                IsNameEditable = false,
                IsDataDisplayVisible = false,
                Description = string.Empty,
                Comments = string.Empty,
                Referable = DocumentModelReference
            };

            return formulaEditorViewModel;
        }

        /// <summary>
        /// Copies the edited formula into the model through the property, which raises its change
        /// notification.
        /// </summary>
        public void CommitCustomWavelengthChanges(FormulaEditorViewModel formulaEditorViewModel)
        {
            WavelengthCombinationCustomFormula = formulaEditorViewModel.Formula;
        }

        public void CommitCustomReductionChanges(FormulaEditorViewModel formulaEditorViewModel)
        {
            ReductionCustomFormula = formulaEditorViewModel.Formula;
            // A new combo item with only Option set is selected, not one from
            // KineticReductionComboItems; the setter still runs SetReductionUIAndModel, which
            // shows the custom controls and writes ReductionOption = Custom.
            this.SelectedReductionOption = new ReductionOptionComboItem
                                               {
                                                   Option = ReductionOptions.Custom
                                               };
            EditedReductionSettings.CustomReductionFormula = ReductionCustomFormula;
        }

        public LimitsPair ValidationLimits
        {
            get
            {
                return mValidationLimits;
            }

            set
            {
                mValidationLimits = value;
                OnPropertyChanged("ValidationLimits");
            }
        }

        private LimitsPair mValidationLimits = new LimitsPair();

        /// <summary>
        /// The setters are used rather than the model fields, so the text boxes and the model both
        /// receive the defaults. The validation limits are then rebuilt for the new
        /// PresentationLogic.
        /// </summary>
        private void ResetAbsorbanceLimitsToDefaults(DocumentModelWrapper.DataReductionSettings reductionSettings)
        {
            if (reductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
            {
                MinMeasurement = cMinPercentTDefault.ToString(CultureInfo.CurrentCulture);
                MaxMeasurement = cMaxPercentTDefault.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                MinMeasurement = cMinODDefault.ToString(CultureInfo.CurrentCulture);
                MaxMeasurement = cMaxODDefault.ToString(CultureInfo.CurrentCulture);
            }

            double minLimitMinimum, minLimitMaximum, maxLimitMinimum, maxLimitMaximum;
            GetMinimumAndMaximumLimits(out minLimitMinimum, out minLimitMaximum, out maxLimitMinimum, out maxLimitMaximum);
            ValidationLimits = new LimitsPair
            {
                MinValueMin = minLimitMinimum,
                MinValueMax = minLimitMaximum,
                MaxValueMin = maxLimitMinimum,
                MaxValueMax = maxLimitMaximum,
            };
        }

        public ValueRange ValidationOnset
        {
            get
            {
                return mValidationOnset;
            }

            set
            {
                mValidationOnset = value;
                OnPropertyChanged("ValidationOnset");
            }
        }

        /// <summary>
        /// Transmittance gives 0..1000000 and every other logic gives -4..4, matching
        /// OnsetValueRange.
        /// </summary>
        private ValueRange GetOnsetRange()
        {
            double min;
            double max;
            if (EditedReductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
            {
                min = cMinValidPercentT;
                max = cMaxValidPercentT;
            }
            else
            {
                min = cMinValidOD;
                max = cMaxValidOD;
            }

            return new ValueRange
            {
                Min = min,
                Max = max
            };
        }

        /// <summary>
        /// Must run after PresentationLogic is set, because both the default chosen (79 for %T, 0.1
        /// otherwise) and the range come from it.
        /// </summary>
        private void ResetOnsetValueToDefaults(DocumentModelWrapper.DataReductionSettings reductionSettings)
        {
            if (reductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
            {
                OnsetValue = cOnsetPercentTDefault.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                OnsetValue = cOnsetODDefault.ToString(CultureInfo.CurrentCulture);
            }

            ValidationOnset = GetOnsetRange();
        }

        private ValueRange mValidationOnset;

        #region Initialize

        private void InitializeWavelengthCombinations()
        {
            // Called once during construction, so the list is not refreshed if the initialization
            // parameters change later.
            mWavelengthCombinations = mInitializationParameters.GetWavelengthCombinations();
        }

        private static Collection<string> GetGroupBlankComboCombinations()
        {
            // Filled on first call and reused afterwards, so the resource text captured at that
            // moment is shared by all instances.
            if (mGroupBlankComboCombinations == null)
            {
                mGroupBlankComboCombinations = new Collection<string>();
                mGroupBlankComboCombinations.Add(Resources.RawValues);
                mGroupBlankComboCombinations.Add(Resources.PostReduction);
            }

            return mGroupBlankComboCombinations;
        }

        /// <summary>
        /// Writes the backing fields directly, bypassing the setters, so no notifications are
        /// raised and no parse round trip happens during construction.
        /// </summary>
        private void SetViewModelValuesFromModel()
        {
            lm1Value = EditedReductionSettings.Lm1BackgroundConstant.ToString(CultureInfo.CurrentCulture);
            lm2Value = EditedReductionSettings.Lm2BackgroundConstant.ToString(CultureInfo.CurrentCulture);
            lm3Value = EditedReductionSettings.Lm3BackgroundConstant.ToString(CultureInfo.CurrentCulture);
            lm4Value = EditedReductionSettings.Lm4BackgroundConstant.ToString(CultureInfo.CurrentCulture);
            lm5Value = EditedReductionSettings.Lm5BackgroundConstant.ToString(CultureInfo.CurrentCulture);
            lm6Value = EditedReductionSettings.Lm6BackgroundConstant.ToString(CultureInfo.CurrentCulture);
            mGFactor = EditedReductionSettings.GFactor.ToString(CultureInfo.CurrentCulture);

            // For kinetic reads a negative bound is replaced: a lag of -1 becomes 0 and an end of
            // -1 becomes the run time in seconds. This keeps the pair valid before the raw strings
            // are taken.
            if (mInitializationParameters.ReadType == ReadType.Kinetic)
            {
                if (EditedReductionSettings.LagTimeOrStartWavelength < 0)
                {
                    EditedReductionSettings.LagTimeOrStartWavelength = 0;
                }
                if (EditedReductionSettings.EndTimeOrEndWavelength < 0)
                {
                    EditedReductionSettings.EndTimeOrEndWavelength = mInitializationParameters.RunTimeInSeconds;
                }
            }

            mLagTimeOrStartWavelength = EditedReductionSettings.LagTimeOrStartWavelength.ToString(CultureInfo.CurrentCulture);
            mEndTimeOrEndWavelength = EditedReductionSettings.EndTimeOrEndWavelength.ToString(CultureInfo.CurrentCulture);
            // Min, max and onset strings go through NumericFormatter, unlike the lag/end and LM
            // strings, which use plain culture formatting.
            mMinMeasurementString = NumericFormatter.FormatNumberToScientificNotation(EditedReductionSettings.MinMeasurement);
            mMaxMeasurementString = NumericFormatter.FormatNumberToScientificNotation(EditedReductionSettings.MaxMeasurement);
            mOnsetValueString = NumericFormatter.FormatNumberToScientificNotation(EditedReductionSettings.OnsetValue);
        }

        private System.Windows.Visibility IsPlateBackgroundVisible(int wavelengthNumber)
        {
            return this.mInitializationParameters.NumberOfWavelengths >= wavelengthNumber
                     ? System.Windows.Visibility.Visible
                     : System.Windows.Visibility.Collapsed;
        }

        private void SetCorrectBackgroundValues()
        {
            // Each LM text is replaced through its setter, so a reset "0" is parsed and also
            // written to the matching model constant.
            this.LM1Value = GetValidBackgroundValue(LM1Value);
            this.LM2Value = GetValidBackgroundValue(LM2Value);
            this.LM3Value = GetValidBackgroundValue(LM3Value);
            this.LM4Value = GetValidBackgroundValue(LM4Value);
            this.LM5Value = GetValidBackgroundValue(LM5Value);
            this.LM6Value = GetValidBackgroundValue(LM6Value);
        }

        private static string GetValidBackgroundValue(string value)
        {
            double backgroundValue;
            // Returns "0" for null, empty, unparsable, out-of-range or zero input and the original
            // text otherwise; for example "-1" gives "0" and "3" stays "3".
            return string.IsNullOrEmpty(value) || !double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out backgroundValue) ||
                   IsPlateBackgroundValueNotValid(backgroundValue)
                     ? "0"
                     : value;
        }

        private static bool IsPlateBackgroundValueNotValid(double value)
        {
            // True below 0, above 4, or exactly 0.
            return value < cMinBackgroundValue || value > cMaxBackgroundValue || value == cDefaultLmValue;
        }

        private void InitializeReductionOptions()
        {
            // Only Spectrum, WellScan and Kinetic get a list. The Spectrum branch is separate from
            // the WellScan/Kinetic chain, but the read type can match only one of them.
            if (mInitializationParameters.ReadType == ReadType.Spectrum)
            {
                mReductionComboItems = ReductionViewModelInitializationParameters.GetSpectrumReductionComboOptions();
            }
            if (mInitializationParameters.ReadType == ReadType.WellScan)
            {
                mReductionComboItems = ReductionViewModelInitializationParameters.GetWellScanReductionComboOptions();
            }
            else if (mInitializationParameters.ReadType == ReadType.Kinetic)
            {
                mReductionComboItems = ReductionViewModelInitializationParameters.GetKineticReductionComboOptions();
            }
        }

        private void SelectReductionOption()
        {
            if (mInitializationParameters.ReadType != ReadType.Endpoint)
            {
                // Every item is checked without stopping, so if two items share an option the last
                // match is selected; with no match, SelectedReductionOption stays null and the
                // onset/Vmax visibilities stay at their Collapsed defaults.
                foreach (ReductionOptionComboItem item in mReductionComboItems)
                {
                    if (item.Option == EditedReductionSettings.ReductionOption)
                    {
                        SelectedReductionOption = item;
                    }
                }
            }
        }
        internal bool IsBaselineOptionSelected
        {
            get
            {
                return !BaselineOptions.IsBaselineNotApplicable;
            }
        }

        protected virtual void SetReductionUIAndModel(ReductionOptionComboItem reductionOptionComboItem)
        {
            // Vmax options show the Vmax points box and the "out of N reads" text; onset time
            // shows the onset box with a unit label instead. Custom shows the custom-formula
            // button, and any other option collapses the shared row.
            switch (reductionOptionComboItem.Option)
            {
                case ReductionOptions.VmaxMilliUnitsPerMin:
                case ReductionOptions.VmaxUnitsPerSec:
                case ReductionOptions.TimeToVmax:

                    IsNumberOfKineticReadsVisible = System.Windows.Visibility.Visible;
                    IsVMaxStringVmaxValueAndNumberOfReadsVisible = System.Windows.Visibility.Visible;
                    VMaxPointsOrOnsetODLabelText = Resources.VmaxPoints;
                    IsOnsetValueVisible = System.Windows.Visibility.Collapsed;
                    IsVmaxValueVisible = System.Windows.Visibility.Visible;
                    IsCustomReductionVisible = System.Windows.Visibility.Collapsed;
                    break;
                case ReductionOptions.OnsetTime:

                    IsNumberOfKineticReadsVisible = System.Windows.Visibility.Collapsed;
                    IsVMaxStringVmaxValueAndNumberOfReadsVisible = System.Windows.Visibility.Visible;
                    VMaxPointsOrOnsetODLabelText = Resources.OnsetLabel + MinMaxMeasurementUnit;
                    IsVmaxValueVisible = System.Windows.Visibility.Collapsed;
                    IsOnsetValueVisible = System.Windows.Visibility.Visible;
                    IsCustomReductionVisible = System.Windows.Visibility.Collapsed;
                    break;
                case ReductionOptions.Custom:

                    IsCustomReductionVisible = System.Windows.Visibility.Visible;
                    IsNumberOfKineticReadsVisible = System.Windows.Visibility.Collapsed;
                    IsVMaxStringVmaxValueAndNumberOfReadsVisible = System.Windows.Visibility.Collapsed;
                    VMaxPointsOrOnsetODLabelText = string.Empty;
                    break;
                default:
                    IsNumberOfKineticReadsVisible = System.Windows.Visibility.Collapsed;
                    IsCustomReductionVisible = System.Windows.Visibility.Collapsed;
                    IsVMaxStringVmaxValueAndNumberOfReadsVisible = System.Windows.Visibility.Collapsed;
                    VMaxPointsOrOnsetODLabelText = string.Empty;
                    break;
            }

            // The model option is written after the UI flags for every branch, including default,
            // so the selection always reaches the settings.
            EditedReductionSettings.ReductionOption = reductionOptionComboItem.Option;
        }

        public void GetMinimumAndMaximumLimits(out double minLimitMinimum, out double minLimitMaximum, out double maxLimitMinimum, out double maxLimitMaximum)
        {
            // Only absorbance readers get the narrow %T or OD bounds; other readers are limited to
            // ±10,000,000 for both the minimum and the maximum.
            if (mReaderDictionary.FindBoolItem("IsAbsorbance"))
            {
                if (EditedReductionSettings.PresentationLogic == DataPresentationLogics.Transmittance)
                {
                    minLimitMinimum = cMinValidPercentT;
                    minLimitMaximum = cMaxValidPercentT;
                    maxLimitMinimum = cMinValidPercentT;
                    maxLimitMaximum = cMaxValidPercentT;
                }
                else
                {
                    minLimitMinimum = cMinValidOD;
                    minLimitMaximum = cMaxValidOD;
                    maxLimitMinimum = cMinValidOD;
                    maxLimitMaximum = cMaxValidOD;
                }
            }
            else
            {
                minLimitMinimum = -10000000;
                minLimitMaximum = 10000000;
                maxLimitMinimum = -10000000;
                maxLimitMaximum = 10000000;
            }
        }

        /// <summary>
        /// Compares model values, so it checks the last successfully parsed numbers; for kinetic
        /// lag 30 and end 10 it returns the lag-after-end message, and for spectrum start 600 and
        /// end 400 the start-after-end message.
        /// </summary>
        public string ValidateStartAndEndTime()
        {
            if (mInitializationParameters.ReadType == ReadType.Kinetic)
            {
                if (EditedReductionSettings.LagTimeOrStartWavelength > EditedReductionSettings.EndTimeOrEndWavelength)
                {
                    return Resources.LagTimeGreaterThanEndTime;
                }
            }
            else if (mInitializationParameters.ReadType == ReadType.Spectrum)
            {
                if (EditedReductionSettings.LagTimeOrStartWavelength > EditedReductionSettings.EndTimeOrEndWavelength)
                {
                    return Resources.StartGreaterThanEnd;
                }
            }

            // Endpoint and WellScan reads, and pairs in order, yield an empty string, which the
            // indexer treats as valid.
            return string.Empty;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raises all four radio-button properties so the deselected mode refreshes too, plus the
        /// unit text that depends on the chosen mode.
        /// </summary>
        private void RaisePropertyChangedOnDisplayModesSelectedProperties()
        {
            OnPropertyChanged("IsOpticalDensitySelected");
            OnPropertyChanged("IsTransmittanceSelected");
            OnPropertyChanged("IsPolarizationSelected");
            OnPropertyChanged("IsAnisotropySelected");
            OnPropertyChanged("MinMaxMeasurementUnit");
        }

        #endregion

        public bool Equals(ReductionViewModel reductionViewModel)
        {
            // Compares PresentationLogic, the blank flags, formulas, Vmax points, onset and option
            // directly; the four numeric bounds are compared as this model's culture-formatted
            // value against the other view model's string getters.
            if (EditedReductionSettings.PresentationLogic == reductionViewModel.EditedReductionSettings.PresentationLogic &&
                EditedReductionSettings.IsSetFirstPointToZero == reductionViewModel.EditedReductionSettings.IsSetFirstPointToZero &&
                EditedReductionSettings.IsGroupBlankApplied == reductionViewModel.EditedReductionSettings.IsGroupBlankApplied &&
                EditedReductionSettings.IsPlateBlankApplied == reductionViewModel.EditedReductionSettings.IsPlateBlankApplied &&
                string.CompareOrdinal(EditedReductionSettings.CustomWavelengthCombinationFormula, reductionViewModel.EditedReductionSettings.CustomWavelengthCombinationFormula) == 0 &&
                string.CompareOrdinal(EditedReductionSettings.WavelengthCombination, reductionViewModel.EditedReductionSettings.WavelengthCombination) == 0 &&
                EditedReductionSettings.VMaxPoints == reductionViewModel.EditedReductionSettings.VMaxPoints &&
                EditedReductionSettings.OnsetValue == reductionViewModel.EditedReductionSettings.OnsetValue &&
                EditedReductionSettings.ReductionOption == reductionViewModel.EditedReductionSettings.ReductionOption &&
                EditedReductionSettings.EndTimeOrEndWavelength.ToString(CultureInfo.CurrentCulture).Equals(reductionViewModel.EndTimeOrEndWavelength) &&
                EditedReductionSettings.LagTimeOrStartWavelength.ToString(CultureInfo.CurrentCulture).Equals(reductionViewModel.LagTimeOrStartWavelength) &&
                EditedReductionSettings.MinMeasurement.ToString(CultureInfo.CurrentCulture).Equals(reductionViewModel.MinMeasurement) &&
                EditedReductionSettings.MaxMeasurement.ToString(CultureInfo.CurrentCulture).Equals(reductionViewModel.MaxMeasurement))
            {
                return false;
            }
            return true;
        }

        #region Implementation of IDataErrorInfo

        /// <summary>
        /// do not use
        /// </summary>
        public string Error
        {
            get
            {
                // Per-field messages come from the indexer; this whole-object message is always
                // empty.
                return string.Empty;
            }
        }

        public string this[string columnName]
        {
            get
            {
                // WPF asks for one property name at a time; an empty string means valid, and names
                // not listed in the switch are always reported valid.
                var result = string.Empty;
                switch (columnName)
                {
                    case "LM1Value":
                        // LM fields are checked only for being non-empty and parsable as double;
                        // the 0..4 range is not checked here.
                        result = GetDoubleRangeValidationMessage(lm1Value);
                        break;
                    case "LM2Value":
                        result = GetDoubleRangeValidationMessage(lm2Value);
                        break;
                    case "LM3Value":
                        result = GetDoubleRangeValidationMessage(lm3Value);
                        break;
                    case "LM4Value":
                        result = GetDoubleRangeValidationMessage(lm4Value);
                        break;
                    case "LM5Value":
                        result = GetDoubleRangeValidationMessage(lm5Value);
                        break;
                    case "LM6Value":
                        result = GetDoubleRangeValidationMessage(lm6Value);
                        break;
                    case "MinMeasurement":
                        // Both MinMeasurement and MaxMeasurement get the same cross-field check,
                        // so the error appears on both boxes.
                        result = GetMinMeasurementValidationMessage();
                        break;
                    case "MaxMeasurement":
                        result = GetMinMeasurementValidationMessage();
                        break;
                    case "LagTimeOrStartWavelength":
                        // Both lag/start and end text are validated by one method, which falls
                        // back to the start-versus-end order check once the text itself is
                        // acceptable.
                        result = GetLagTimeOrStartWavelengthValidationMessage(mLagTimeOrStartWavelength);
                        break;
                    case "EndTimeOrEndWavelength":
                        result = GetLagTimeOrStartWavelengthValidationMessage(mEndTimeOrEndWavelength);
                        break;
                }

                return result;
            }
        }

        private string GetMinMeasurementValidationMessage()
        {
            double minAsDouble, maxAsDouble;
            // Reports an error when min is greater than or equal to max; min "4" and max "4"
            // fails, min "0" and max "4" passes. Unparsable strings give no message here.
            return double.TryParse(MinMeasurement, NumberStyles.Float, CultureInfo.CurrentCulture, out minAsDouble) && double.TryParse(MaxMeasurement, NumberStyles.Float, CultureInfo.CurrentCulture, out maxAsDouble)
                && minAsDouble >= maxAsDouble
                ? string.Format(CultureInfo.CurrentCulture, Resources.MinimumGreaterThanMaximum, MinMeasurement) : string.Empty;
        }

        private string GetLagTimeOrStartWavelengthValidationMessage(string value)
        {
            // The order check runs only when the raw text passes, so a format message takes
            // priority over the order message.
            string result = GetIntegerRangeValidationMessage(value);
            if (string.IsNullOrEmpty(result))
            {
                result = ValidateStartAndEndTime();
            }

            return result;
        }

        private static string GetIntegerRangeValidationMessage(string value)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                int integerValue;
                // Only whole numbers pass this check, so "12.5" is reported as invalid characters
                // even though the setter accepted it into the model as 12.5.
                if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out integerValue))
                {
                    result = Resources.InvalidCharacters;
                }
            }
            else
            {
                // Empty or null text gets the field-cannot-be-empty message rather than being
                // parsed.
                result = Resources.FieldCannotBeEmpty;
            }

            return result;
        }

        private static string GetDoubleRangeValidationMessage(string value)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                double doubleValue;
                if (!double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out doubleValue))
                {
                    result = Resources.InvalidCharacters;
                }
            }
            else
            {
                result = Resources.FieldCannotBeEmpty;
            }

            return result;
        }

        #endregion

        public bool IsRawDataStepsGridVisible
        {
            get
            {
                // True only when none of the raw-data-step controls is visible, including the
                // three sub-view-model flags, so the grid holding them can be hidden as a whole.
                return !(ArePathCheckOptionsVisible == System.Windows.Visibility.Visible || IsUsePlateBlankVisible == System.Windows.Visibility.Visible ||
                         IsUseGroupBlankVisible == System.Windows.Visibility.Visible || IsFPDisplayModesVisible == System.Windows.Visibility.Visible ||
                         IsSetFirstDataPointToZeroVisible == System.Windows.Visibility.Visible || IsRawDataDisplayModeVisible == System.Windows.Visibility.Visible ||
                         BaselineOptions.IsBaselineOptionsVisible || DataSmoothingOptions.IsDataSmoothingVisible ||
                         InterpolateRawDataOptions.IsInterpolateRawDataVisible)
                           ? false
                           : true;
            }
        }

        /// <summary>
        /// Plain auto-property with no notification of its own; the IsAfterReductionChecked setter
        /// raises the change for it.
        /// </summary>
        public System.Windows.Visibility IsGroupBlankSubtractedGridVisible { get; set; }

        public bool IsAfterReductionChecked
        {
            get
            {
                return mIsAfterReductionChecked;
            }
            set
            {
                // Drives three things from one checkbox: the subtracted-grid visibility, the model
                // GroupBlankMode (PostReduction when checked, Raw otherwise) and that grid's
                // change notification.
                mIsAfterReductionChecked = value;
                IsGroupBlankSubtractedGridVisible = mIsAfterReductionChecked ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                EditedReductionSettings.GroupBlankMode = mIsAfterReductionChecked ? GroupBlankModes.PostReduction : GroupBlankModes.Raw;
                this.OnPropertyChanged("IsGroupBlankSubtractedGridVisible");
            }
        }
    }
}
