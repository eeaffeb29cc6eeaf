using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
// using GALRARIX.ErrorHandling; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.ReaderInterface;
using System.Security;
using System.Windows;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// View model for the sensitivity tab. It writes every change straight into the shared
    /// sensitivity settings and then asks the owning pane to refresh its summary and error state.
    /// </summary>
    public class MaxlineSensitivitySettingsViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="settingsModel"></param>
        public MaxlineSensitivitySettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            mSensitivitySettings = settingsModel.Settings.SensitivitySettings;
            // The clear-bottom flag is copied from the plate specification only here, so a later
            // plate change is not seen until a new view model is built.
            mSensitivitySettings.IsClearBottomPlate = settingsModel.Settings.Plate.Microplate.PlateSpecification.IsClearBottom;
            // The dictionary is keyed by the localized label. If two labels translate to the same
            // text, Add throws.
            mPMTGainItems = new Dictionary<string, PmtSettingType>();

            if (mSensitivitySettings.IsAutoPMTSupported)
            {
                // Auto is added first when supported, so it appears ahead of the fixed gains in
                // list order.
                mPMTGainItems.Add(GetStringValue(PmtSettingType.Auto), PmtSettingType.Auto);
            }
            // This relies on High through Manual being consecutive enum values. Any value added
            // between them is also listed, and GetStringValue throws for it unless it is handled
            // there.
            for (PmtSettingType type = PmtSettingType.High; type <= PmtSettingType.Manual; type++)
            {
                mPMTGainItems.Add(GetStringValue(type), type);
            }

            mIntegrationTimeItems = GetIntegrationValues();

            // This must be set before the help suite is assigned below, because both
            // GetHelpInformation and the HelpInformationParameterSuite setter go through
            // mViewModel.
            mViewModel = settingsModel;
            //holding the help information of this tab
            HelpInformationParameterSuite = GetHelpInformation();
        }

        #region Property

        /// <summary>
        /// An enum value represent the type of the PMT gain setting
        /// </summary>
        public virtual PmtSettingType PMTGainSelectedItem
        {
            get { return mSensitivitySettings.PmtGainSetting; }
            set
            {
                mSensitivitySettings.PmtGainSetting = value;

                mViewModel.RefreshSettingsSummary();

                OnPropertyChanged("PMTGainSelectedItem");
                // Manual-value visibility depends on the gain type, so it is re-raised here.
                OnPropertyChanged("VisibilityPMTGainManual");
            }
        }

        /// <summary>
        /// Flag to indicate whether the error is show in this tab.
        /// </summary>
        public bool IsError
        {
            get { return mIsError; }
            set
            {
                // The early return keeps the pane's error state and navigation target untouched
                // when the value does not change.
                if (mIsError == value)
                {
                    return;
                }

                mIsError = value;

                // The navigation target is set before the pane's error flag, so any reaction to
                // IsError already points at this tab.
                mViewModel.ErrorNavigationObjectName = Resources.SensitivitySetting;
                mViewModel.IsError = mIsError;
            }
        }

        /// <summary>
        /// Specify the visibility of the PMT Gain manual values group control.
        /// </summary>
        public Visibility VisibilityPMTGainManual
        {
            get
            {
                // The manual group shows only when PMT commands are supported and Manual is the
                // selected gain.
                if ((IsPMTGainVisible != Visibility.Visible) ||
                    (mSensitivitySettings.PmtGainSetting != PmtSettingType.Manual))
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// An dictionary stores a list of PMT gain values and the corresponding tag.
        /// </summary>
        public virtual Dictionary<string, PmtSettingType> PMTGainItems
        {
            get { return mPMTGainItems; }
        }

        /// <summary>
        /// Specify the visibility of the integration time control.
        /// </summary>
        public Visibility IsIntegrationTimeVisible
        {
            get
            {
                if (!mSensitivitySettings.IsIntegrationTimeEnabled)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// A collection of values to set for intergration time.
        /// </summary>
        public Collection<int> IntegrationTimeItems
        {
            get { return mIntegrationTimeItems; }
        }

        /// <summary>
        /// Gets and sets IntegrationTimeSelectedItem.
        /// </summary>
        public int IntegrationTimeSelectedItem
        {
            get { return mSensitivitySettings.IntegrationTime; }
            set
            {
                mSensitivitySettings.IntegrationTime = value;
                mViewModel.RefreshSettingsSummary();
                // A new integration time or flash count can change the read timing, so the pane
                // re-checks it after every change.
                mViewModel.CheckTimingIsInError();
                OnPropertyChanged("IntegrationTimeSelectedItem");
            }
        }

        /// <summary>
        /// Gets and sets FlashesPerRead.
        /// </summary>
        public int FlashesPerRead
        {
            get { return mSensitivitySettings.FlashesPerRead; }
            set
            {
                mSensitivitySettings.FlashesPerRead = value;
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckTimingIsInError();
                OnPropertyChanged("FlashesPerRead");
            }
        }

        /// <summary>
        /// Gets and sets ReadTitle.
        /// </summary>
        public string ReadTitle
        {
            get { return mSensitivitySettings.ReadTitle; }
            set
            {
                mSensitivitySettings.ReadTitle = value;
                OnPropertyChanged("ReadTitle");
            }
        }

        /// <summary>
        /// Get and set whether Flashes per read is enable
        /// </summary>
        public bool IsFlashesPerReadEnable
        {
            get { return mSensitivitySettings.IsFlashesPerReadEnable; }
            set
            {
                mSensitivitySettings.IsFlashesPerReadEnable = value;

                OnPropertyChanged("IsFlashesPerReadEnable");
            }
        }

        /// <summary>
        /// Get flashes per read maximum value
        /// </summary>
        public int MaximumFlashesPerRead
        {
            get { return mSensitivitySettings.MaximumFlashesPerRead; }
        }

        /// <summary>
        /// Gets PMT voltage minimum.
        /// </summary>
        public static int PmtVoltageMinimum
        {
            get
            {
                return MaxlineSensitivitySettings.PmtVoltageMinimum;
            }
        }

        /// <summary>
        /// Gets PMT voltage maximum.
        /// </summary>
        public static int PmtVoltageMaximum
        {
            get { return MaxlineSensitivitySettings.PmtVoltageMaximum; }
        }

        /// <summary>
        /// Gets and sets PMT manual gain value.
        /// </summary>
        public int ManualPMTGain
        {
            get
            {
                return mSensitivitySettings.PmtVoltage;
            }
            set
            {
                mSensitivitySettings.PmtVoltage = value;
                mViewModel.RefreshSettingsSummary();

                OnPropertyChanged("ManualPMTGain");
            }
        }

        /// <summary>
        /// Is read from bottom of the plate?
        /// </summary>
        public bool IsReadFromBottom
        {
            get { return mSensitivitySettings.IsReadFromBottom; }
            set
            {
                mSensitivitySettings.IsReadFromBottom = value;
                mViewModel.RefreshSettingsSummary();

                // The error is set when reading from the bottom of a plate that is not
                // clear-bottom, or when bottom reading is not supported. Switching back to top
                // clears it.
                IsError = IsClearBottomPlateForBottomRead();

                OnPropertyChanged("IsReadFromBottom");
            }
        }

        /// <summary>
        /// whether is a clear bottom plate or not
        /// </summary>
        public bool IsClearBottomPlate
        {
            get { return mSensitivitySettings.IsClearBottomPlate; }
        }

        /// <summary>
        /// Indicates the visibility of the control of read from bottom
        /// </summary>
        public virtual Visibility IsReadFromBottomVisible
        {
            get
            {
                // The top/bottom choice is offered only when both directions are supported.
                // Otherwise there is nothing to choose.
                if (mSensitivitySettings.IsReadFromBottomSupported && mSensitivitySettings.IsReadFromTopSupported)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;

            }
        }

        /// <summary>
        /// Indicates the visibility of the control of the PMT gain combobox
        /// </summary>
        public Visibility IsPMTGainVisible
        {
            get
            {
                if (mSensitivitySettings.IsPMTCommandsSupported)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;

            }
        }

        /// <summary>
        /// Reset PMT voltage to default when select a new gain option
        /// </summary>
        public void ResetPMTGainToDefault()
        {
            // This writes the model directly rather than going through ManualPMTGain, but it still
            // refreshes the summary and notifies the binding.
            mSensitivitySettings.PmtVoltage = 200;

            mViewModel.RefreshSettingsSummary();

            OnPropertyChanged("ManualPMTGain");
        }

        /// <summary>
        /// set Help Parameter Suite for the relevant Tab
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Whether or not there are any settings values are in error.
        /// </summary>
        /// <param name="errorString"></param>
        /// <returns></returns>
        public bool IsSettingValuesInError(out string errorString)
        {
            bool hasError = false;

            errorString = "";

            // The plate error is reported only when top reading is supported, so the user can
            // resolve it by switching to top.
            if (IsClearBottomPlateForBottomRead() &&
                mSensitivitySettings.IsReadFromTopSupported)
            {
                errorString = Resources.WrongPlateForBottomRead;
                hasError = true;
            }

            if (mSensitivitySettings != null)
            {
                if (mSensitivitySettings.FlashesPerRead > mSensitivitySettings.MaximumFlashesPerRead)
                {
                    // Messages are joined with CRLF. For example, with both errors the result is
                    // the plate message, a line break, then the flashes message.
                    errorString += (hasError ? ("\r\n") : "") + Resources.FlashesPerReadError;
                    hasError = true;
                }
            }

            return hasError;
        }

        /// <summary>
        /// judge Is Clear Bottom Plate For Bottom Read
        /// </summary>
        /// <returns></returns>
        private bool IsClearBottomPlateForBottomRead()
        {
            bool iserror = false;

            if (mSensitivitySettings != null)
            {
                iserror = mSensitivitySettings.IsReadFromBottom &&
                    (!IsClearBottomPlate || !mSensitivitySettings.IsReadFromBottomSupported);
            }

            return iserror;
        }

        /// <summary>
        /// correct the wrong settings and return the corrected infomation
        /// </summary>
        /// <returns></returns>
        public string CorrectTheIncorrectSettings()
        {
            string correctedInfo = string.Empty;

            if ((IsReadFromBottom && !mSensitivitySettings.IsReadFromBottomSupported) ||
                    (!IsReadFromBottom && !mSensitivitySettings.IsReadFromTopSupported))
            {
                //switches to the supported direction, defaults to read from top.
                IsReadFromBottom = !IsReadFromBottom && mSensitivitySettings.IsReadFromBottomSupported;

                correctedInfo = Resources.IsReadFromBottom;
            }

            // Clamping through the property also triggers the summary refresh and the timing
            // check.
            if (FlashesPerRead > MaximumFlashesPerRead)
            {
                FlashesPerRead = MaximumFlashesPerRead;

                // Names of corrected settings are joined with ", ". For example, both corrections
                // give the read-direction label, ", ", then the flashes label. The result is empty
                // when nothing was changed.
                correctedInfo += (string.IsNullOrEmpty(correctedInfo) ? string.Empty : ", ") + Resources.FlashesPerRead;
            }

            return correctedInfo;
        }

        /// <summary>
        /// Tooltip showing the allowed range of flashes per read
        /// </summary>
        public string MaximumFlashesPerReadToolTip
        {
            // For example, a maximum of 16 gives "1 - 16".
            get { return "1 - " + MaximumFlashesPerRead; }
        }

        #endregion

        #region private method

        /// <summary>
        /// Gets the string value of the enum type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected static string GetStringValue(PmtSettingType type)
        {
            switch (type)
            {
                case PmtSettingType.Auto:
                    return Resources.Automatic;
                case PmtSettingType.High:
                    return Resources.High;
                case PmtSettingType.Medium:
                    return Resources.Medium;
                case PmtSettingType.Low:
                    return Resources.Low;
                case PmtSettingType.Manual:
                    return Resources.Manual;
                default:
                    // Any enum value other than these five has no label and throws.
                    throw new System.InvalidOperationException("Unable to convert enum to string");
            }
        }

        /// <summary>
        /// Return a collection of values to set for intergration time.
        /// </summary>
        /// <returns></returns>
        private static Collection<int> GetIntegrationValues()
        {
            // These are the only integration times offered, in ascending order.
            Collection<int> integrationValues = new Collection<int>() { 1, 25, 50, 75, 100, 150, 200, 250, 500, 750, 1000, 1250, 1500 };

            return integrationValues;
        }

        /// <summary>
        /// get the help Parameter Suite
        /// </summary>
        /// <returns></returns>
        private ParameterSuite GetHelpInformation()
        {
            // The help suite comes from the PmtOptics tab key, using the pane's current settings.
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.PmtOptics], mViewModel.Settings);
        }

        #endregion

        #region private field

        /// <summary>
        /// A boject of MaxlineSensitivitySettings.
        /// </summary>
        private MaxlineSensitivitySettings mSensitivitySettings;

        /// <summary>
        /// A list of PMT gain value and the correspoding enum tag
        /// </summary>
        private Dictionary<string, PmtSettingType> mPMTGainItems;

        /// <summary>
        /// A collection of values to set for intergration time.
        /// </summary>
        private Collection<int> mIntegrationTimeItems;

        /// <summary>
        /// Parameter suite to link for more information about this tab.
        /// </summary>
        private ParameterSuite mHelpInformationParameterSuite;

        //This page's viewModel
        private MaxlineSettingsPaneViewModel mViewModel;

        //Flag to indicate whether the error is show in this tab.
        private bool mIsError;
        #endregion
    }
}
