/*
 * Backs the sensitivity settings: PMT mode, one target wavelength out of four, and a choice
 * between no correction and custom correction with a calibration number. All of these are stored
 * on an ISensitivitySettings object taken from the editor's settings. The wavelength and
 * correction choices are radio-style bool properties whose setters, when set true, write the
 * matching index or flag to the settings and ask the editor to refresh its summary. Visibility
 * properties follow the stored values: time-resolved mode hides the wavelengths and shows the
 * correction options, and custom correction shows the calibration selector. The constructor seeds
 * all of these from the stored settings, then sets the editor's help.
 */
using System.Collections.Generic;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.ReadersSpecLSettings.Interface;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public class SensitivitySettingsViewModel : NotifyPropertyChanged
    {
        #region Mixed States

        /// <summary>
        /// Owning editor; receives help content, error state and summary refresh requests from this
        /// class.
        /// </summary>
        private readonly ISettingsEditorViewModel _mViewModel;
        /// <summary>
        /// Backing settings object that the mode, index and correction properties read and write
        /// directly.
        /// </summary>
        private readonly ISensitivitySettings _mSettings;
        /// <summary>
        /// Local view state, not stored in the settings; derived from them in the constructor and
        /// updated by the setters.
        /// </summary>
        private Visibility _mTargetWavelengthsVisibility;
        private bool _mTargetWavelength1Selected;
        private bool _mTargetWavelength2Selected;
        private bool _mTargetWavelength3Selected;
        private bool _mTargetWavelength4Selected;
        private bool _mNoCorrectionSelected;
        private bool _mUseCustomCalibrationSelected;
        private Visibility _mCorrectionOptionVisibility;
        private Visibility _mCustomCorrectionVisibility;
        #endregion

        private bool mIsError;
        
        public SensitivitySettingsViewModel(ISettingsEditorViewModel model)
        {
            _mViewModel = model;
            _mSettings = model.Settings.GetSensitivitySettings();
            CreatePmtModesItems();
            // Seeding through the setters means the flag that matches the stored index writes that
            // index back and refreshes the summary; index 2, for example, sets only
            // TargetWavelength3Selected and stores 2 again. An index outside 0 to 3 leaves all
            // four flags false and the stored index unchanged.
            TargetWavelength1Selected = _mSettings.RluCalWaveIndex == 0;
            TargetWavelength2Selected = _mSettings.RluCalWaveIndex == 1;
            TargetWavelength3Selected = _mSettings.RluCalWaveIndex == 2;
            TargetWavelength4Selected = _mSettings.RluCalWaveIndex == 3;
            // Sets visibility from the stored mode, because the PmtModeSelectedItem setter does
            // not run during construction.
            UpdatePmtModeVisibility();
            CreateCustomCalibrationItems();
            // Exactly one of these two is true, and its setter runs UpdateUseCustomCorrection, so
            // CustomCorrectionVisibility is set from the stored flag either way.
            NoCorrectionSelected = !_mSettings.UseCustomCorrection;
            UseCustomCalibrationSelected = _mSettings.UseCustomCorrection;
            _mViewModel.HelpParameterSuite = GetHelpInformation();
        }


        #region Properties


        #region Mixed
 
        /// <summary>
        /// Keyed by enum name for display; the same instance is returned on every get.
        /// </summary>
        public Dictionary<string, PmtModes> PmtModesItems
        {
            get { return _mPmtModesItems; }
        }

        public Dictionary<string, int> CustomCalibrationItems
        {
            get { return _mCustomCalibrationItems; }
        }

        /// <summary>
        /// Descriptions come from the settings by fixed index 0 to 3, the same values the four
        /// Selected setters write to RluCalWaveIndex.
        /// </summary>
        public string TargetWavelength1Description
        {
            get
            {
                return _mSettings.GetTargetWaveDescription(0);
            }
        }

        public string TargetWavelength2Description
        {
            get
            {
                return _mSettings.GetTargetWaveDescription(1);
            }
        }

        public string TargetWavelength3Description
        {
            get
            {
                return _mSettings.GetTargetWaveDescription(2);
            }
        }

        public string TargetWavelength4Description
        {
            get
            {
                return _mSettings.GetTargetWaveDescription(3);
            }
        }

        /// <summary>
        /// Same rule as UpdatePmtModeVisibility: TimeResolved hides the target wavelengths and
        /// shows the correction options, and any other mode does the reverse. The summary is
        /// refreshed afterwards.
        /// </summary>
        public PmtModes PmtModeSelectedItem
        {
            get
            {
                return _mSettings.PmtMode;
            }
            set
            {
                _mSettings.PmtMode = value;
                OnPropertyChanged("PmtModeSelectedItem");
                TargetWavelengthsVisibility = value == PmtModes.TimeResolved ? Visibility.Collapsed : Visibility.Visible;
                CorrectionOptionVisibility = value == PmtModes.TimeResolved ? Visibility.Visible : Visibility.Collapsed;
                RefreshSettingsLegend();
            }
        }

        /// <summary>
        /// Holds the calibration number, 1 or 2, as offered by CustomCalibrationItems.
        /// </summary>
        public int CustomCalibrationSelectedItem
        {
            get
            {
                return _mSettings.CustomCalibrationToUse;
            }
            set
            {
                _mSettings.CustomCalibrationToUse = value;
                OnPropertyChanged("CustomCalibrationSelectedItem");
                RefreshSettingsLegend();
            }
        }

        public Visibility TargetWavelengthsVisibility
        {
            get
            {
                return _mTargetWavelengthsVisibility;
            }
            set
            {
                _mTargetWavelengthsVisibility = value;
                OnPropertyChanged("TargetWavelengthsVisibility");
            }
        }

        /// <summary>
        /// Setting false only stores the flag. The stored index changes only when some option is
        /// set true, and nothing here clears the other three flags.
        /// </summary>
        public bool TargetWavelength1Selected
        {
            get
            {
                return _mTargetWavelength1Selected;
            }
            set
            {
                _mTargetWavelength1Selected = value;
                OnPropertyChanged("TargetWavelength1Selected");
                if (value)
                {
                    UpdateRluCalWaveIndex(0);
                }
            }
        }

        public bool TargetWavelength2Selected
        {
            get
            {
                return _mTargetWavelength2Selected;
            }
            set
            {
                _mTargetWavelength2Selected = value;
                OnPropertyChanged("TargetWavelength2Selected");
                if (value)
                {
                    UpdateRluCalWaveIndex(1);
                }

            }
        }

        public bool TargetWavelength3Selected
        {
            get
            {
                return _mTargetWavelength3Selected;
            }
            set
            {
                _mTargetWavelength3Selected = value;
                OnPropertyChanged("TargetWavelength3Selected");
                if (value)
                {
                    UpdateRluCalWaveIndex(2);
                }
            }
        }

        public bool TargetWavelength4Selected
        {
            get
            {
                return _mTargetWavelength4Selected;
            }
            set
            {
                _mTargetWavelength4Selected = value;
                OnPropertyChanged("TargetWavelength4Selected");
                if (value)
                {
                    UpdateRluCalWaveIndex(3);
                }
            }
        }

        public Visibility CorrectionOptionVisibility
        {
            get 
            { 
                return _mCorrectionOptionVisibility; 
            }
            set
            {
                _mCorrectionOptionVisibility = value;
                OnPropertyChanged("CorrectionOptionVisibility");
            }
        }

        public Visibility CustomCorrectionVisibility
        {
            get 
            { 
                return _mCustomCorrectionVisibility; 
            }
            set
            {
                _mCustomCorrectionVisibility = value;
                OnPropertyChanged("CustomCorrectionVisibility");
            }
        }

        /// <summary>
        /// As with the wavelength flags, only a true value writes to the settings. Setting this
        /// true stores UseCustomCorrection as false, which collapses the custom calibration
        /// selector.
        /// </summary>
        public bool NoCorrectionSelected
        {
            get 
            { 
                return _mNoCorrectionSelected; 
            }
            set
            {
                _mNoCorrectionSelected = value;
                OnPropertyChanged("NoCorrectionSelected");
                if (value)
                {
                    UpdateUseCustomCorrection(false);
                }
            }
        }

        /// <summary>
        /// Setting this true stores UseCustomCorrection as true, which shows the calibration
        /// selector and refreshes the summary.
        /// </summary>
        public bool UseCustomCalibrationSelected
        {
            get 
            { 
                return _mUseCustomCalibrationSelected; 
            }
            set
            {
                _mUseCustomCalibrationSelected = value;
                OnPropertyChanged("CustomCalibrationSelected");
                if (value)
                {
                    UpdateUseCustomCorrection(true);
                }
            }
        }



        #region Mixed State Members
        private Dictionary<string, PmtModes> _mPmtModesItems;
        private Dictionary<string, int> _mCustomCalibrationItems;
        #endregion

        #endregion

        /// <summary>
        /// Returns false with an empty message in every case; there are no range checks on this
        /// tab.
        /// </summary>
        public bool IsSettingValuesInError(out string errorString)
        {
            errorString = "";
            return false;
        }

        /// <summary>
        /// Every set overwrites the editor's ErrorNavigationObjectName with this tab's name and
        /// copies the flag to the editor's IsError.
        /// </summary>
        public bool IsError
        {
            get
            {
                return this.mIsError;
            }

            set
            {
                this.mIsError = value;
                this._mViewModel.ErrorNavigationObjectName = SensitivitySettingsUI.NavigationName;
                this._mViewModel.IsError = this.mIsError;
            }
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Display keys are the enum names; each of the four values appears once, so Add never
        /// meets a duplicate key here.
        /// </summary>
        private void CreatePmtModesItems()
        {
            _mPmtModesItems = new Dictionary<string, PmtModes>();
            _mPmtModesItems.Add(PmtModes.Integrated.ToString(), PmtModes.Integrated);
            _mPmtModesItems.Add(PmtModes.Optimized.ToString(), PmtModes.Optimized);
            _mPmtModesItems.Add(PmtModes.TimeResolved.ToString(), PmtModes.TimeResolved);
            _mPmtModesItems.Add(PmtModes.ExtraSensitive.ToString(), PmtModes.ExtraSensitive);
        }
        private void CreateCustomCalibrationItems()
        {
            // Keys are the strings "1" and "2", mapped to the same integers.
            _mCustomCalibrationItems = new Dictionary<string, int>{ { 1.ToString(), 1 }, { 2.ToString(), 2 }};
        }

        /// <summary>
        /// Stores the index and refreshes the summary together, so the summary keeps pace with each
        /// wavelength pick.
        /// </summary>
        private void UpdateRluCalWaveIndex(int index)
        {
            _mSettings.RluCalWaveIndex = index;
            RefreshSettingsLegend();
        }

        /// <summary>
        /// The flag is stored before visibility is recomputed, because
        /// UpdateCustomCorrectionVisibility reads the settings, not this argument.
        /// </summary>
        private void UpdateUseCustomCorrection(bool useCustomCorr)
        {
            _mSettings.UseCustomCorrection = useCustomCorr;
            UpdateCustomCorrectionVisibility();
            RefreshSettingsLegend();
        }

        private void UpdateCustomCorrectionVisibility()
        {
            CustomCorrectionVisibility = _mSettings.UseCustomCorrection 
                                            ? Visibility.Visible : Visibility.Collapsed;
        }

        private void UpdatePmtModeVisibility()
        {
            TargetWavelengthsVisibility = _mSettings.PmtMode == PmtModes.TimeResolved 
                                            ? Visibility.Collapsed : Visibility.Visible;

            CorrectionOptionVisibility = _mSettings.PmtMode == PmtModes.TimeResolved 
                                            ? Visibility.Visible : Visibility.Collapsed;

        }

        #endregion
        /// <summary>
        /// Asks the editor to rebuild its settings summary; called after every stored change made
        /// by this class.
        /// </summary>
        public void RefreshSettingsLegend()
        {
            _mViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Help content for the sensitivity tab; fetched once in the constructor.
        /// </summary>
        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("SensitivityTab", "_Sensitivity");
        }
    }
}
