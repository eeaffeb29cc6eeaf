/*
 * Wraps a shared kinetic time control and validates its run time and interval against the limits
 * in the reader's kinetic settings. The constructor hands the settings to the control, updates its
 * times, runs a limit check, shows any message, and then listens for TimeChanged. Each time change
 * recomputes the view model's error flag from the control's own error flags and the limit checks,
 * shows the message under the control, and refreshes the settings summary. The last step of the
 * limit check hands the times to MaxlineSettings, which decides the final result and message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using AutoError = SoftMaxPro.ReadersCommon.Properties.Resources;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for MaxlineKineticSettingsUI.xaml
    /// </summary>
    public sealed partial class MaxlineKineticSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private IMaxlineSettings mReaderSettings;
        private ParameterSuite mHelpInformationParameterSuite;
        private MaxlineSettingsPaneViewModel mViewModel;
        
        public MaxlineKineticSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();

            mViewModel = settingsModel;
            mReaderSettings = settingsModel.Settings;
            // Settings are handed to the control before UpdateTimeSettings, and the first limit
            // check runs only after that.
            mKineticSettingsUserControl.KineticReaderSettings = mReaderSettings;
            mKineticSettingsUserControl.UpdateTimeSettings();
            CheckAndUpdateErrorStatus();
            HelpInformationParameterSuite = GetHelpInformation();
            // Subscribed last, so the initial check above does not go through the TimeChanged
            // handler.
            mKineticSettingsUserControl.TimeChanged += new RoutedEventHandler(mKineticSettingsUserControl_TimeChanged);

        }

        /// <summary>
        /// The error flag is set when either the full check or the control's own run-time or
        /// interval flags report a problem. The message, however, comes only from IsError, which
        /// leaves it empty unless the read type is kinetic.
        /// </summary>
        private void mKineticSettingsUserControl_TimeChanged(object sender, RoutedEventArgs e)
        {
            string errorString = string.Empty;
            mViewModel.ErrorNavigationObjectName = AutoError.KineticSettings;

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

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;

                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Initial check at construction: it runs only the limit checks, regardless of read type,
        /// and ignores the control's own error flags.
        /// </summary>
        private void CheckAndUpdateErrorStatus()
        {
            mViewModel.ErrorNavigationObjectName = AutoError.KineticSettings;
            string errorString;
            
            if (CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out errorString))
            {
                mViewModel.IsError = true;
            }
            else
            {
                mViewModel.IsError = false;
            }
            SetErrorString(errorString);
        }

        private void SetErrorString(string errorString)
        {
            mKineticSettingsUserControl.errorMessageTextBlock.Text = errorString;
            mKineticSettingsUserControl.errorMessageTextBlock.Visibility = String.IsNullOrEmpty(errorString) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Non-kinetic reads are never in error here. The || short-circuits, so the limit checks
        /// run only when the control's own flags are clear, and the message comes from whichever
        /// check ran last.
        /// </summary>
        private bool IsError(out string errorString)
        {
            errorString = string.Empty;

            return mReaderSettings.ReadType == ReadType.Kinetic && 
                  (CheckKineticSettingsUserControlIsInError(out errorString) || 
                   CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out errorString));
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an ISettingsUserControl
        /// reference.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {            
            return IsError(out errorString);
        }

        /// <summary>
        /// When both flags are set, the run-time message takes precedence.
        /// </summary>
        private bool CheckKineticSettingsUserControlIsInError(out string errorString)
        {
            errorString = string.Empty;

            if (mKineticSettingsUserControl.IsIntervalInError || mKineticSettingsUserControl.IsRunTimeInError)
            {
                if (mKineticSettingsUserControl.IsRunTimeInError)
                {
                    errorString = AutoError.RunTimeError;
                }
                else if (mKineticSettingsUserControl.IsIntervalInError)
                {
                    errorString = AutoError.IntervalTimeError;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks in a fixed order and returns at the first failure with a formatted message. The
        /// order is: run time below the minimum, run time above the maximum, interval above the
        /// maximum interval, then run time shorter than the interval. Limits are cast to whole
        /// seconds before the spans are built, so a limit of 59.9 seconds becomes 59. If every
        /// check passes, MaxlineSettings decides the result from the run time, the interval in
        /// seconds, the minimum interval and the calibrate-at-beginning minimum.
        /// </summary>
        private bool CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out string errorString)
        {
            double minimumKineticIntervalBufferInSeconds = 0.0, minimumIntervalInSeconds = Convert.ToDouble((mReaderSettings.TimeBasedSettings as MaxlineKineticSettings).GetMinimumInterval());
            errorString = string.Empty;

            var kineticSettings = mReaderSettings.TimeBasedSettings as MaxlineKineticSettings;
            minimumKineticIntervalBufferInSeconds = Convert.ToDouble(kineticSettings.GetMinimumIntervalCalibrateBeginning());
            TimeSpan totalRunTimeSpan = mKineticSettingsUserControl.runTimeControl.GetTimeSpan();
            TimeSpan maximumKineticRunTimeSpan = new TimeSpan(0, 0, (int)kineticSettings.MaximumKineticRunTimeInSeconds);
            TimeSpan minimumKineticRunTimeSpan = new TimeSpan(0, 0, (int)kineticSettings.MinimumKineticRunTimeInSeconds);

            if (totalRunTimeSpan < minimumKineticRunTimeSpan)
            {
                string runTimeLessThanMinimumTotalRetained = AutoError.TotalRunTimeLessThanMinimumRequired;
                errorString = string.Format(CultureInfo.CurrentCulture, runTimeLessThanMinimumTotalRetained, TimeSpanToString(minimumKineticRunTimeSpan));
                return true;
            }
            else if (totalRunTimeSpan > maximumKineticRunTimeSpan)
            {
                string maxTotalRunTimeExceeded = AutoError.MaximumTotalRunTimeExceeded;
                errorString = string.Format(CultureInfo.CurrentCulture, maxTotalRunTimeExceeded, TimeSpanToString(maximumKineticRunTimeSpan));            
                return true;
            }
                        
            TimeSpan intervalTimeSpan = mKineticSettingsUserControl.intervalControl.GetTimeSpan();
            // From here on this variable holds the maximum interval rather than the maximum run
            // time.
            maximumKineticRunTimeSpan = new TimeSpan(0, 0, (int)kineticSettings.MaximumKineticIntervalInSeconds);
            
            if (intervalTimeSpan > maximumKineticRunTimeSpan)
            {
                string maxIntervalTimeExceeded = AutoError.MaximumIntervalTimeExceeded;
                errorString = string.Format(CultureInfo.CurrentCulture, maxIntervalTimeExceeded, TimeSpanToString(maximumKineticRunTimeSpan));
                return true;
            }

            // Both sides are compared in seconds, with the interval converted from milliseconds.
            if (totalRunTimeSpan.TotalSeconds < (intervalTimeSpan.TotalMilliseconds / Constants.NumberOfmsInaSecond))
            {
                errorString = AutoError.RunTimeLessThanInterval;
                return true;
            }
            return ((MaxlineSettings)mReaderSettings).UpdateCalibrateIntervalBasedOnKineticIntervals(out errorString, totalRunTimeSpan.TotalSeconds,
            intervalTimeSpan.TotalMilliseconds / Constants.NumberOfmsInaSecond, minimumIntervalInSeconds, minimumKineticIntervalBufferInSeconds);
        }

        /// <summary>
        /// Formats from the hours, minutes and seconds components, leaving seconds out when they
        /// are zero. For example, 90 minutes gives "1hr 30min" and 125 seconds gives "0hr 2min 5s".
        /// </summary>
        private static string TimeSpanToString(TimeSpan tspan)
        {
            if (tspan.Seconds == 0)
                return string.Format(CultureInfo.CurrentCulture, "{0}hr {1}min", tspan.Hours, tspan.Minutes);
            else
                return string.Format(CultureInfo.CurrentCulture, "{0}hr {1}min {2}s", tspan.Hours, tspan.Minutes, tspan.Seconds);
        }

        private ParameterSuite GetHelpInformation()
        {
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Timing], mViewModel.Settings);
        }

        #region --- Methods
        /// <summary>
        /// Losing focus refreshes the summary even when no time change was reported.
        /// </summary>
        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            mViewModel.RefreshSettingsSummary();
        }
        #endregion
        #region IDisposable Members
        bool disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the inner kinetic control only on the explicit Dispose path, and the flag makes
        /// later calls do nothing further.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    mKineticSettingsUserControl.Dispose();                   
                }
            }
            disposed = true;
        }
        #endregion IDisposable Members
    }
}
