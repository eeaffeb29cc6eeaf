using System.Windows;
using GALRARIX.Utilities;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.SettingsModel;
using Resources = SoftMaxPro.ReadersCommon.Properties.Resources;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// View model for the <see cref="AutomixSettingsPane"/>.
    /// </summary>
    public class AutomixSettingsViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Local reference to Global AutomixSettings object
        /// </summary>
        private readonly AutomixSettings mSettings;

        /// <summary>
        /// Automix Help Information
        /// </summary>
        private ParameterSuite mHelpInformationParameterSuite;

        /// <summary>
        /// Is in error
        /// </summary>
        private bool mIsError;

        /// <summary>
        /// Maxline Settings view model
        /// </summary>
        private MaxlineSettingsPaneViewModel mViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomixSettingsViewModel"/> class.
        /// </summary>
        /// <param name="settingsModel">
        /// Maxline Settings viewmodel instance
        /// </param>
        public AutomixSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;
            // AutomixSettings is captured once, so if the pane later replaces
            // Settings.AutomixSettings, this view model keeps the old object.
            mSettings = settingsModel.Settings.AutomixSettings;
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Sets the automix suite
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                // Pushing the help suite to the parent pane makes this tab's help the help on show
                // when the view model is created.
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is in error.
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

                // Error navigation name is set because while navigating for timing textbox Name display as Automix instead of Timing. 
                this.mViewModel.ErrorNavigationObjectName = Resources.AutomixSettings;
                this.mViewModel.IsError = mIsError;
            }
        }

        /// <summary>
        /// Gets a value indicating whether visibility of Between reads related UI elements
        /// </summary>
        public Visibility BetweenReadsVisibility
        {
            get
            {
                // Hidden, not Collapsed, keeps the layout space, so controls do not move between
                // kinetic and non-kinetic reads.
                return (this.mSettings is KineticAutomixSettings ? Visibility.Visible : Visibility.Hidden);
            }
        }

        #region properties

        /// <summary>
        /// Gets global iBeforeFirstReadMinimum
        /// </summary>
        public static int BeforeFirstReadMinimum
        {
            get
            {
                return AutomixSettings.BeforeFirstReadMinimum;
            }
        }

        /// <summary>
        /// Gets global iBeforeFirstReadMaximum
        /// </summary>
        public static int BeforeFirstReadMaximum
        {
            get
            {
                return AutomixSettings.BeforeFirstReadMaximum;
            }
        }

        /// <summary>
        /// Gets global iBetweenReadsMinimum
        /// </summary>
        public static int BetweenReadsMinimum
        {
            get
            {
                return KineticAutomixSettings.BetweenReadsMinimum;
            }
        }

        /// <summary>
        /// Gets global iBetweenReadsMaximum
        /// </summary>
        public static int BetweenReadsMaximum
        {
            get
            {
                return KineticAutomixSettings.BetweenReadsMaximum;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating Global BeforeFirstReadSelected
        /// </summary>
        public bool BeforeFirstReadChecked
        {
            get
            {
                return mSettings.BeforeFirstReadSelected;
            }

            set
            {
                // The value is written straight to the model with no range check; limits are
                // enforced only by the UI bound to the min/max properties.
                mSettings.BeforeFirstReadSelected = value;
                mViewModel.RefreshSettingsSummary();

                OnPropertyChanged("BeforeFirstReadChecked");
            }
        }

        /// <summary>
        /// Gets or sets Global BeforeFirstReadDuration  
        /// </summary>
        public int BeforeFirstReadValue
        {
            get
            {
                return mSettings.BeforeFirstReadDuration;
            }

            set
            {
                // Unlike the other setters, this one does not refresh the summary or re-check
                // timing errors.
                mSettings.BeforeFirstReadDuration = value;
                OnPropertyChanged("BeforeFirstReadValue");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating Global BetweenReadsSelected
        /// </summary>
        public bool BetweenReadsChecked
        {
            get
            {
                KineticAutomixSettings settings = mSettings as KineticAutomixSettings;
                return (settings != null && settings.BetweenReadsSelected);
            }

            set
            {
                KineticAutomixSettings settings = mSettings as KineticAutomixSettings;
                if (settings != null)
                {
                    // For non-kinetic settings the value is dropped silently, but the summary
                    // refresh and property-changed notice still happen.
                    settings.BetweenReadsSelected = value;
                }

                mViewModel.RefreshSettingsSummary();
                // Between-reads mixing affects kinetic timing, so every change re-runs the
                // parent's timing error check.
                mViewModel.CheckTimingIsInError();

                OnPropertyChanged("BetweenReadsChecked");
            }
        }

        /// <summary>
        /// Gets or sets Global BetweenReadsDuration
        /// </summary>
        public int BetweenReadsValue
        {
            get
            {
                KineticAutomixSettings settings = mSettings as KineticAutomixSettings;
                if (settings != null)
                {
                    return settings.BetweenReadsDuration;
                }
                else
                {
                    // Zero is returned for non-kinetic settings, where between-reads mixing does
                    // not apply.
                    return 0;
                }
            }

            set
            {
                KineticAutomixSettings settings = mSettings as KineticAutomixSettings;
                if (settings != null)
                {
                    settings.BetweenReadsDuration = value;
                }

                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckTimingIsInError();

                OnPropertyChanged("BetweenReadsValue");
            }
        }

        #endregion

        /// <summary>
        /// Reset Before first read value to Default
        /// </summary>
        public void ResetBeforeFirstReadValueToDefault()
        {
            // Assigning through the property, not the field, makes bindings see the reset through
            // property-changed.
            BeforeFirstReadValue = 5;
        }

        /// <summary>
        /// Reset Between Reads value to Default
        /// </summary>
        public void ResetBetweenReadsValueToDefault()
        {
            // Goes through the setter, so this reset also refreshes the summary and re-checks
            // timing.
            BetweenReadsValue = 3;
        }

        /// <summary>
        /// Get Real Time help information
        /// </summary>
        /// <returns>Parameter Suite help information for Real time tab</returns>
        private ParameterSuite GetHelpInformation()
        {
            // Throws KeyNotFoundException if the resource map has no Automix entry.
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Automix], mViewModel.Settings);
        }
    }
}
