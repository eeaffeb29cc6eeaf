/*
 * Code-behind for the kinetic timing page of the settings editor. The constructor hands the shared
 * settings to the embedded time control, sets a KineticSettingsViewModel as the data context,
 * computes the first error state and publishes help topics, then subscribes to the control's
 * TimeChanged event. IsError is the one validation path, used on time changes, on integration-time
 * text edits and by the editor through ISettingsUserControl. Results go to the editor view model
 * (IsError plus this page's navigation name) and to the time control's error text block, and time
 * changes also refresh the settings summary.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    public sealed partial class KineticSettingsUI : UserControl, ISettingsUserControl
    {
        private ISettingsWithPlate mReaderSettings;
        private ParameterSuite mHelpInformationParameterSuite;
        private ISettingsEditorViewModel mViewModel;
        private readonly KineticSettingsViewModel mKineticViewModel;
        private bool disposed;

        public static string NavigationName => Properties.Resources.NavigationTimeBasedName;

        public KineticSettingsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();
            mViewModel = settingsModel;

            mReaderSettings = settingsModel.Settings;
            mKineticViewModel = new KineticSettingsViewModel(settingsModel);
            DataContext = mKineticViewModel;
            // Settings are assigned before UpdateTimeSettings, and both happen before
            // CheckAndUpdateErrorStatus, which reads the run time and interval back from this
            // control.
            mKineticSettingsUserControl.KineticReaderSettings = mReaderSettings;
            mKineticSettingsUserControl.UpdateTimeSettings();

            // Set error status
            CheckAndUpdateErrorStatus();

            // Set up help topics
            HelpInformationParameterSuite = GetHelpInformation();
            mKineticSettingsUserControl.TimeChanged += mKineticSettingsUserControl_TimeChanged;
        }

        /// <summary>
        /// The navigation name is set before IsError so the error is tagged with this page. The
        /// control's run-time and interval flags are tested again even though IsError already
        /// consults them, but the message shown is always the one IsError produced, and the summary
        /// is refreshed on every time change.
        /// </summary>
        private void mKineticSettingsUserControl_TimeChanged(object sender, RoutedEventArgs e)
        {
            string errorString = string.Empty;

            mViewModel.ErrorNavigationObjectName = NavigationName;
            if (IsError(out errorString) || mKineticSettingsUserControl.IsRunTimeInError || mKineticSettingsUserControl.IsIntervalInError)
            {
                mViewModel.IsError = true;               
            }
            else
            {
                mViewModel.IsError = false;
            }
            SetErrorString(errorString);
            mViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Write-only: storing the suite also pushes it to the editor view model's
        /// HelpParameterSuite.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private void CheckAndUpdateErrorStatus()
        {
            mViewModel.ErrorNavigationObjectName = NavigationName;
            string errorMessage;
            mViewModel.IsError = IsError(out errorMessage);
            SetErrorString(errorMessage);
        }

        private void SetErrorString(string errorString)
        {
            this.mKineticSettingsUserControl.errorMessageTextBlock.Text = errorString;
            // A null or empty message collapses the text block, so clearing an error also hides
            // it.
            this.mKineticSettingsUserControl.errorMessageTextBlock.Visibility = string.IsNullOrEmpty(errorString) ? Visibility.Collapsed : Visibility.Visible;
        }

        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            return IsError(out errorString);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: the integration-time text
        /// binding error, then the time control's own flags, then the run-time and interval limits,
        /// then the kinetic view model's value checks. When none fails, errorString holds whatever
        /// the last check wrote out.
        /// </summary>
        private bool IsError(out string errorString)
        {
            if (TextInputHasError())
            {
                errorString = Properties.Resources.IntegrationTimeError;
                return true;
            }
            return CheckKineticSettingsUserControlIsInError(out errorString) 
                || CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out errorString) 
                || mKineticViewModel.IsSettingValuesInError(out errorString);
        }

        private bool TextInputHasError()
        {
            return Validation.GetHasError(mTextIntegrationTime);
        }

        private bool CheckKineticSettingsUserControlIsInError(out string errorString)
        {
            errorString = string.Empty;
            // When both flags are set, the run-time message is reported rather than the interval
            // message.
            if (mKineticSettingsUserControl.IsIntervalInError || mKineticSettingsUserControl.IsRunTimeInError)
            {
                if (mKineticSettingsUserControl.IsRunTimeInError)
                {
                    errorString = Properties.Resources.RunTimeError;
                }
                else if (mKineticSettingsUserControl.IsIntervalInError)
                {
                    errorString = Properties.Resources.IntervalTimeError;
                }
                return true;
            }
            return false;
        }

        private bool CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out string errorString)
        {
            errorString = string.Empty;

            var kineticSettings = mReaderSettings.TimeBasedSettings as IKineticSettings;

            var minimumIntervalValueInMilliseconds = kineticSettings.GetMinimumInterval();
            var runTimeTS = mKineticSettingsUserControl.runTimeControl.GetTimeSpan();
            var minimumRunTimeTS = new TimeSpan(0, 0, (int)kineticSettings.MinimumKineticRunTimeInSeconds);

            // The interval's upper bound comes from the run time stored in the settings, truncated
            // to whole seconds, whereas runTimeTS is read from the control.
            var maximunRunTimeInSeconds = (int)kineticSettings.RunTimeInSeconds;
            var intervalTime = mKineticSettingsUserControl.intervalControl.GetTimeSpan();
            var maximumIntervalTime = new TimeSpan(0, 0, maximunRunTimeInSeconds);

            minimumRunTimeTS = new TimeSpan(0, 0, (int)minimumIntervalValueInMilliseconds); // Bug 77091: Not Acceptable Run Length Warning - May be less than minimum run length
            // Example: with a stored run time of 3600 s and an interval of 1 h 0 min 5 s, this
            // branch fires, and the message shows the limit formatted as "1hr 0min".
            if (intervalTime > maximumIntervalTime)
            {
                string errorMessage = Properties.Resources.MaximumIntervalTimeExceeded;
                errorString = string.Format(CultureInfo.CurrentCulture, errorMessage, TimeSpanToString(maximumIntervalTime));
                return true;
            }
            else if (intervalTime < minimumRunTimeTS)
            {
                errorString = Properties.Resources.KineticIntervalLessThanMinimumInterval;
                return true;
            }
            else if (runTimeTS.TotalSeconds < (intervalTime.TotalMilliseconds / 1000))
            {
                errorString = Properties.Resources.RunTimeLessThanInterval;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses only the Hours, Minutes and Seconds components and drops seconds when they are
        /// zero. For example, 1 h 30 min gives "1hr 30min" and 2 min 5 s gives "0hr 2min 5s".
        /// </summary>
        private static string TimeSpanToString(TimeSpan tspan)
        {
            if (tspan.Seconds == 0)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}hr {1}min", tspan.Hours, tspan.Minutes);
            }
            else
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}hr {1}min {2}s", tspan.Hours, tspan.Minutes, tspan.Seconds);
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            // Help comes from the static ReadersSpecLResourceHelper.ResourceHelper with fixed keys
            // for this tab, not from the editor's IResourceHelper.
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("KineticTimingTab", "_Timing");
        }

        /// <summary>
        /// LostFocus bubbles, so focus leaving any child control also refreshes the editor's
        /// settings summary.
        /// </summary>
        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            mViewModel.RefreshSettingsSummary();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the embedded time control only on the first explicit call; later calls just
        /// leave the flag set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed && disposing)
            {
                mKineticSettingsUserControl.Dispose();
            }
            disposed = true;
        }

        /// <summary>
        /// The time control is told about the new integration time first. The result then goes to
        /// the kinetic view model's IsError only; the error text block and the editor view model
        /// are not updated on this path.
        /// </summary>
        private void mTextIntegrationTime_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            mKineticSettingsUserControl.IntegrationTimeChanged();
            string errorString;
            mKineticViewModel.IsError = IsError(out errorString);
        }
    }
}
