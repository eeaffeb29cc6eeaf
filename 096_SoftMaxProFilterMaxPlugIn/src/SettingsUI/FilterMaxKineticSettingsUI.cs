using ResourceHelper = SoftMaxPro.FilterMaxPlugIn.Utilities.ResourceHelper;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.FilterMaxPlugIn.SettingsViewController;
using SoftMaxPro.FilterMaxPlugIn.Utilities;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon;
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    public sealed partial class FilterMaxKineticSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        /// <summary>
        /// Run time and interval are both clamped to this many seconds when a picker value exceeds
        /// it.
        /// </summary>
        private const double MaximumTimeInSeconds = 362439d;

        private IMaxlineSettings mReaderSettings;
        public event RoutedEventHandler TimeChanged;
        private string _totalRuntimeText = SoftMaxPro.ReadersCommon.Properties.Resources.RunTime;
        private int nrOfR = 1;
        private string minInterval = "0";
        private string mMaximumInterval = "";
        private string mMinimumIntervalCalibrateBeginning = "0";
        // parameter suite for help information
        private ParameterSuite mHelpInformationParameterSuite;

        // indicates whether the object has been disposed or not
        private bool disposed = false;

        private FilterMaxSettingsPaneViewModel mViewModel;

        public FilterMaxKineticSettingsUI(FilterMaxSettingsPaneViewModel settingsModel)
        {
            // Pickers are filled before subscribing, so populating them here does not run
            // OnRunTimeChangedEvent.
            InitializeComponent();
            mViewModel = settingsModel;
            mReaderSettings = settingsModel.Settings;
            UpdateTimeSettings();
            TimeChanged += new RoutedEventHandler(mKineticSettingsUserControl_TimeChanged);
            AddValueChangedSubscriptions(runTimeControl);
            AddValueChangedSubscriptions(intervalControl);
            // Bindings such as TotalRunTimeText resolve against this control, not the view model.
            DataContext = this;
            // This also pushes the suite into the shared pane view model, so it needs mViewModel
            // assigned first.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Set the ParameterSuite used in the help system. This is provided as the Enable window event command
        /// parameter for path based data on help enabled controls.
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
        ///  Returns the ParameterSuite used in the Reader preview help system. This test object simulates the information populated by the named experiment. By using this test parameter suite, the path based data is available in the design time mode.
        /// </summary>
        /// <returns></returns>
        private ParameterSuite GetHelpInformation()
        {

            return ResourceHelper.GetHelpParameterSuiteForSettingsTab(ReaderSettingsTabType.KineticSettings, mViewModel.Settings);
        }

        public string TotalRunTimeText { get { return _totalRuntimeText; } }

        private void ConfigureForSinglePointRead()
        {
            // Required for Calibrate between Read support
            if (mReaderSettings != null)
            {
                ParadigmKineticSettings mKineticSettings = (ParadigmKineticSettings)mReaderSettings.TimeBasedSettings;
                int minimumRunTime = 0;
                // Rounded up to whole seconds, e.g. 12.3 s becomes 13 s. Run time and interval
                // both take this value, so exactly one read results.
                double kineticMinimum = Math.Ceiling((double)mKineticSettings.GetMinimumIntervalCalibrateBeginning());  //Round value to next sec
                double recommendedKineticRuntime = Math.Max(minimumRunTime, kineticMinimum);
                mKineticSettings.RunTimeInSeconds = recommendedKineticRuntime;
                mKineticSettings.TimeIntervalInSeconds = recommendedKineticRuntime;
                NumberReads = 1;
                // Writing the pickers with handlers attached would recalculate once per changed
                // field, from partly updated values. The error check then runs once, after the
                // handlers are back.
                RemoveValueChangedSubscriptions(runTimeControl);
                RemoveValueChangedSubscriptions(intervalControl);
                UpdateTimeSettings();
                AddValueChangedSubscriptions(runTimeControl);
                AddValueChangedSubscriptions(intervalControl);
                CheckTimeControlsAndUpdateError();
            }
        }

        /// <summary>
        /// This subroutine is executed on changes to the runTimeControl
        /// </summary>
        private void OnRunTimeChangedEvent(object sender, EventArgs e)
        {
            // Used only when mReaderSettings is null. Otherwise the live settings object replaces
            // it, so the writes below reach the real settings.
            var kineticSettings = new ParadigmKineticSettings(mViewModel.Settings);
            TimeSpan runTimeSpan = runTimeControl.GetTimeSpan();
            TimeSpan intervalTimeSpan = intervalControl.GetTimeSpan();

            // IsCalibration is used to determine if there is an interval between reads >= minimum interval required for the filter optical cal.
            // Provide default value for IsCalibration before checking for null.
            IsCalibration = true;

            if (mReaderSettings != null)
            {
                kineticSettings = (ParadigmKineticSettings)mReaderSettings.TimeBasedSettings;
                var maxLineSettings = mReaderSettings as MaxlineSettings;
                if (maxLineSettings != null)
                {
                    // Required for Calibrate between Reads support 
                    IsCalibration = maxLineSettings.IsCalibrateBetweenReadsSupported();
                }
            }

            kineticSettings.RunTimeInSeconds = runTimeSpan.TotalSeconds;
            // Clamps the stored value and the picker together, so the next change event reads an
            // in-range value.
            if (kineticSettings.RunTimeInSeconds > MaximumTimeInSeconds) // SPS-50608 exceeding the maximum value
            {
                kineticSettings.RunTimeInSeconds = MaximumTimeInSeconds; // Set back last value within the range
                runTimeControl.SetToMaximumValue(); // Set TimeControl to last value within the range
            }
            // Keeps fractional seconds, e.g. 1500 ms becomes 1.5 s.
            kineticSettings.TimeIntervalInSeconds = intervalTimeSpan.TotalMilliseconds / 1000; // Converting to seconds
            if (kineticSettings.TimeIntervalInSeconds > MaximumTimeInSeconds) // SPS-50608 exceeding the maximum value
            {
                kineticSettings.TimeIntervalInSeconds = MaximumTimeInSeconds; // Set back last value within the range
                intervalControl.SetToMaximumValue(); // Set TimeControl to last value within the range
            }
            NumberReads = kineticSettings.CalculateNumberOfReads(runTimeSpan, intervalTimeSpan);
            // The maximum interval depends on RunTimeInSeconds, so these must follow the run time
            // assignment.
            SetMinIntervalTime(kineticSettings);
            SetMaxIntervalTime(kineticSettings);

            CheckTimeControlsAndUpdateError();

            mViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// The error flags are refreshed before the event fires because the handler reads them.
        /// </summary>
        private void CheckTimeControlsAndUpdateError()
        {
            IsRunTimeInError = runTimeControl.IsError;
            IsIntervalInError = intervalControl.IsError;

            // fire time changed event
            if (TimeChanged != null)
            {
                TimeChanged(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        ///  This event fires off when the RunTime changed.  Sets the error state for the time controls (which according to Design
        ///  Specs will also set the error state for the IMaxLineSettings
        /// </summary>
        private void mKineticSettingsUserControl_TimeChanged(object sender, RoutedEventArgs e)
        {
            var errorString = string.Empty;
            mViewModel.ErrorNavigationObjectName = ReadersCommonResourceHelper.GetString("KineticSettings");
            // IsError sits first in the condition so it always runs and always fills errorString,
            // even when a picker flag is also set.
            if (IsError(out errorString) || IsRunTimeInError || IsIntervalInError)
            {
                mViewModel.IsError = true;
            }
            else
            {
                mViewModel.IsError = false;
            }
            SetErrorString(errorString);
        }

        private void SetMinIntervalTime(ParadigmKineticSettings ksettings)
        {
            // The cast truncates, e.g. a 12.7 s minimum displays as 00:00:12.
            TimeSpan minInterval = new TimeSpan(0, 0, 0, (int)ksettings.GetMinimumInterval());
            MinimumInterval = StringFormatter.FormatDateTimeStringForDisplay(minInterval.ToString());
        }

        private void SetMaxIntervalTime(ParadigmKineticSettings ksettings)
        {
            // Determine the Maximum Time Interval: If Max Interval of the Filter is >= the currently specified Run
            // Time, the the Maximum Interval cannot exceed the currently specified Run Time
            TimeSpan maxInterval = new TimeSpan(0, 0, 0, (int)ksettings.GetMaximumInterval());
            // Shows the smaller of the filter maximum and the run time, e.g. a 3600 s maximum with
            // a 600 s run time displays 00:10:00.
            TimeSpan currentRunTime = new TimeSpan(0, 0, 0, (int)ksettings.RunTimeInSeconds);
            if (maxInterval < currentRunTime)
                MaximumInterval = StringFormatter.FormatDateTimeStringForDisplay(maxInterval.ToString());
            else
                MaximumInterval = StringFormatter.FormatDateTimeStringForDisplay(currentRunTime.ToString());
        }

        private void UpdateTimeSettings()
        {
            // TimeBasedSettings must be a ParadigmKineticSettings. A null result here throws in
            // SetMinIntervalTime.
            var kineticSettings = mReaderSettings.TimeBasedSettings as ParadigmKineticSettings;

            if (mViewModel.Settings.AutomixSettings is ParadigmKineticAutomixSettings)
            {
                // Copies the between-reads mixing duration into the shaking duration, but only
                // when between-reads mixing is selected.
                if((mViewModel.Settings.AutomixSettings as KineticAutomixSettings).BetweenReadsSelected)
                ((FilterMaxSettings)mViewModel.Settings).DetectMethod.Shaking.Duration.Value=(mViewModel.Settings.AutomixSettings as KineticAutomixSettings).BetweenReadsDuration;
            }
            SetMinIntervalTime(kineticSettings);
            SetMaxIntervalTime(kineticSettings);
            // Set the number of reads; to provide to validation service.
            NumberReads = kineticSettings.NumberOfTimeSamples;
            string hour, min, sec;

            TimePicker.ParseTimeString(kineticSettings.GetRunTimeString, out hour, out min, out sec);
            runTimeControl.Hour = hour;
            runTimeControl.Minute = min;
            runTimeControl.Second = sec;

            string msec;
            TimePicker.ParseTimeString(kineticSettings.GetTimeIntervalString, out hour, out min, out sec, out msec);
            intervalControl.Hour = hour;
            intervalControl.Minute = min;
            intervalControl.Second = sec;

            mViewModel.ErrorNavigationObjectName = ReadersCommonResourceHelper.GetString("KineticSettings");
            //// Checking again: to display error messages, if any.
            var errorString = string.Empty;
            // Unlike IsError, this validates whatever the read type is.
            if (CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out errorString))
            {
                mViewModel.IsError = true;
            }
            else
            {
                mViewModel.IsError = false;
            }

            SetErrorString(errorString);
            mViewModel.RefreshSettingsSummary();
            // If the settings or their MoreSettings are not the expected types, the cast throws
            // and the default run time label stays.
            try
            {
                if (((ParadigmMoreSettings)((FilterMaxSettings)mViewModel.Settings).MoreSettings).ReadOrder == ProcModes.Column)
                    _totalRuntimeText = Properties.Resources.FiltermaxKineticSettingsUI_WellRuntime;
            }
            catch
            {
            }
        }

        private bool IsError(out string errorString)
        {
            errorString = string.Empty;

            // Only kinetic reads are validated. Every other read type reports no error and an
            // empty string.
            if (mReaderSettings.ReadType == ReadType.Kinetic)
                return CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out errorString);

            return false;
        }

        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            return IsError(out errorString);
        }

        // Check RunTime against Interval time and validate against minimum intervals
        private bool CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out string errorString)
        {
            TimeSpan runTimeSpan = runTimeControl.GetTimeSpan();
            TimeSpan intervalTimeSpan = intervalControl.GetTimeSpan();

            // run time cannot be smaller than interval time
            if (runTimeSpan.TotalSeconds < intervalTimeSpan.TotalSeconds)
            {
                errorString = ReadersCommonResourceHelper.GetString("RunTimeLessThanInterval");
                return true;
            }

            // if the user is attempting to adjust the run time, check it against the current interval time
            // during a calibrate beginning, regardless of whether or not the run time matches the interval time
            // indicating a calibrateBeginning, the minimum runtime will always be set to the minimum interval specified by the fluor optics.
            var kineticSettings = mReaderSettings.TimeBasedSettings as ParadigmKineticSettings;
            return KineticSettingsValidator.Instance.IsTimingInError(kineticSettings, mReaderSettings, out errorString);
        }

        public ParameterSuite KineticParameterSuite { get; set; }

        /// <summary>
        /// The getter also rewrites the label, so reading the value keeps the display in step with
        /// the field.
        /// </summary>
        public int NumberReads
        {
            get
            {
                lblNrOfReads.Text = nrOfR.ToString();
                return nrOfR;
            }
            set
            {
                nrOfR = value;
                lblNrOfReads.Text = nrOfR.ToString();
            }
        }

        public string MinimumInterval
        {
            get
            {
                lblMinimumInterval.Text = minInterval;
                return minInterval;
            }
            set
            {
                minInterval = value;
                lblMinimumInterval.Text = minInterval;
            }
        }

        private string MaximumInterval
        {
            get
            {
                lblMaximumInterval.Text = mMaximumInterval;
                // Every change to the maximum interval is written to trace output.
                Trace.WriteLine("lblMaximumInterval: " + lblMaximumInterval.Text);
                return mMaximumInterval;
            }
            set
            {
                mMaximumInterval = value;
                lblMaximumInterval.Text = value;
                Trace.WriteLine("lblMaximumInterval: " + lblMaximumInterval.Text);
            }
        }

        public string MinimumIntervalCalibrateBeginning
        {
            get
            {
                return mMinimumIntervalCalibrateBeginning;
            }
            set
            {
                mMinimumIntervalCalibrateBeginning = value;
            }
        }

        public bool IsCalibration
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool IsRunTimeInError
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool IsIntervalInError
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call does nothing, because disposed is set on every call.
        /// </summary>
        private void Dispose(bool disposing)
        {
            //Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                //If disposing equals true, dispose all managed
                //and unmanaged resources.
                if (disposing)
                {
                    // Handlers are detached before the pickers are disposed. Until then the
                    // property descriptors keep this control reachable through the handler.
                    RemoveValueChangedSubscriptions(runTimeControl);
                    RemoveValueChangedSubscriptions(intervalControl);

                    runTimeControl.Dispose();
                    intervalControl.Dispose();
                }
            }
            disposed = true;
        }

        #endregion IDisposable Members

        private void AddValueChangedSubscriptions(TimePicker timePicker)
        {
            AddValueChangedSubscription(timePicker, "Hour");
            AddValueChangedSubscription(timePicker, "Minute");
            AddValueChangedSubscription(timePicker, "Second");
            AddValueChangedSubscription(timePicker, "IsError");
        }

        /// <summary>
        /// The picker must expose a property with this name. Otherwise the descriptor is null and
        /// AddValueChanged throws.
        /// </summary>
        private void AddValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(timePicker)[propertyName];
            descriptor.AddValueChanged(timePicker, new EventHandler(OnRunTimeChangedEvent));
        }

        private void RemoveValueChangedSubscriptions(TimePicker timePicker)
        {
            RemoveValueChangedSubscription(timePicker, "Hour");
            RemoveValueChangedSubscription(timePicker, "Minute");
            RemoveValueChangedSubscription(timePicker, "Second");
            RemoveValueChangedSubscription(timePicker, "IsError");
        }

        private void RemoveValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(timePicker)[propertyName];
            // A new delegate for the same method and target compares equal to the one added, so it
            // removes that registration.
            descriptor.RemoveValueChanged(timePicker, new EventHandler(OnRunTimeChangedEvent));
        }

        private void SetErrorString(string errorString)
        {
            errorMessageTextBlock.Text = errorString;
            // Null or empty text hides the block and frees its layout space.
            errorMessageTextBlock.Visibility = string.IsNullOrEmpty(errorString) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void SinglePointRead_Button_Click(object sender, RoutedEventArgs e)
        {
            ConfigureForSinglePointRead();
        }
    }
}
