/*
 * Lets the user edit the kinetic run time and read interval for a Paradigm reader, writing the
 * values into the time-based settings held by the view model's settings. The constructor loads the
 * stored values into the two time pickers through UpdateTimeSettings and then subscribes to the
 * Hour, Minute, Second, Millisecond and IsError changes of both pickers. Each such change runs
 * OnRunTimeChangedEvent, which writes the picker times back, caps them, recomputes the read count
 * and the min/max interval labels, and raises TimeChanged, whose handler validates and sets the
 * view model's error state. Picker subscriptions are removed around programmatic updates so that
 * loading values does not re-enter the change handler, and Dispose removes them for good.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.Properties;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// ParadigmKineticSettingsUI
    /// </summary>
    public sealed partial class ParadigmKineticSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region Fields

        /// <summary>
        /// ReaderSettings
        /// </summary>
        private IMaxlineSettings mReaderSettings;

        /// <summary>
        /// Caption exposed through TotalRunTimeText; UpdateTimeSettings replaces it with the well
        /// run time caption when the read order is WellKineticBatch.
        /// </summary>
        private string _totalRuntimeText = ReadersCommon.Properties.Resources.RunTime;
        /// <summary>
        /// NrOfR
        /// </summary>
        private int nrOfR = 1;
        /// <summary>
        /// MinInterval
        /// </summary>
        private string minInterval = "0";

        /// <summary>
        /// Maximum interval.
        /// </summary>
        private string mMaximumInterval = "";

        private string mMinimumIntervalCalibrateBeginning = "0";

        /// <summary>
        /// The parameter suite.
        /// </summary>
        private ParameterSuite mHelpInformationParameterSuite;

        /// <summary>
        /// View model
        /// </summary>
        private SettingsViewController.ParadigmSettingsPaneViewModel mViewModel;

        /// <summary>
        /// Registered with PropertyChangedCallback so that setting the property to true, from a
        /// binding or from code, configures a single point read; setting it to false does nothing
        /// here.
        /// </summary>
        public static readonly DependencyProperty IsSinglePointReadProperty =
       DependencyProperty.Register("IsSinglePointRead", typeof(bool), typeof(ParadigmKineticSettingsUI),
           new PropertyMetadata(false, PropertyChangedCallback));

        /// <summary>
        /// No change callback is registered; the default is true.
        /// </summary>
        public static readonly DependencyProperty IsMultiPointReadProperty =
            DependencyProperty.Register("IsMultiPointRead", typeof(bool), typeof(ParadigmKineticSettingsUI), new PropertyMetadata(true));
        #endregion //fields

        #region Constructor

        /// <summary>
        /// ParadigmKineticSettingsUI
        /// </summary>
        /// <param name="settingsModel">
        /// The settings Model.
        /// </param>
        public ParadigmKineticSettingsUI(SettingsViewController.ParadigmSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();
            // Both references must be stored before UpdateTimeSettings, which reads
            // mReaderSettings and mViewModel.
            this.mViewModel = settingsModel;
            this.mReaderSettings = settingsModel.Settings;
            // Runs before the picker subscriptions are added, so filling the pickers with stored
            // values does not trigger OnRunTimeChangedEvent.
            UpdateTimeSettings();

            // Routes this control's own TimeChanged event to the handler that pushes the error
            // state to the view model.
            this.TimeChanged += new RoutedEventHandler(mKineticSettingsUserControl_TimeChanged);
            this.AddValueChangedSubscriptions(this.runTimeControl);
            this.AddValueChangedSubscriptions(this.intervalControl);

            // The XAML binds to this control's own properties, such as LegendText,
            // TotalRunTimeText and IntervalControlMargin.
            this.DataContext = this;
            // The setter also hands the suite to the view model.
            this.HelpInformationParameterSuite = this.GetHelpInformation();
        }

        #endregion //Constructor

        #region Properties
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var us = (dependencyObject as ParadigmKineticSettingsUI);
            if (us != null)
            {
                // Only the change to true acts; the new value is read back from the property
                // rather than from the event args.
                if (us.IsSinglePointRead)
                {
                    us.ConfigureForSinglePointRead();
                }
            }
        }

        /// <summary>
        /// Sets run time and interval both to the calibrate-at-beginning minimum interval rounded
        /// up to whole seconds, with one read. For example, a minimum of 12.3 s gives a run time
        /// and interval of 13 s each.
        /// </summary>
        private void ConfigureForSinglePointRead()
        {
            if (this.mReaderSettings != null)
            {
                ParadigmKineticSettings settings = (ParadigmKineticSettings)this.mReaderSettings.TimeBasedSettings;
                double minInterval = 0;
                //get the last millisecond calibrate beginning
                var minCalBeginLastMS = Math.Ceiling((double)settings.GetMinimumIntervalCalibrateBeginning());
                //take the max to get the new minimum interval
                minInterval = Math.Max(minInterval, minCalBeginLastMS);
                
                settings.RunTimeInSeconds = minInterval;
                settings.TimeIntervalInSeconds = minInterval;
                NumberReads = 1;
                // Subscriptions are dropped while UpdateTimeSettings writes into the pickers;
                // otherwise each field write would run OnRunTimeChangedEvent and recompute the
                // settings from half-updated picker values.
                this.RemoveValueChangedSubscriptions(this.runTimeControl);
                this.RemoveValueChangedSubscriptions(this.intervalControl);
                UpdateTimeSettings();
                this.AddValueChangedSubscriptions(this.runTimeControl);
                this.AddValueChangedSubscriptions(this.intervalControl);
                // Needed because the change handler was muted during the update, so validation and
                // TimeChanged have not run yet.
                this.CheckTimeControlsAndUpdateError();
            }
        }

        public bool IsSinglePointRead
        {
            get { return (bool)GetValue(IsSinglePointReadProperty); }
            set { SetValue(IsSinglePointReadProperty, value); }
        }

        public bool IsMultiPointRead
        {
            get { return (bool)GetValue(IsMultiPointReadProperty); }
            set { SetValue(IsMultiPointReadProperty, value); }
        }

        /// <summary>
        /// Sets the help parameter suite.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            // Write-only; the suite is kept locally and pushed to the view model.
            set
            {
                this.mHelpInformationParameterSuite = value;
                this.mViewModel.HelpParameterSuite = this.mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Gets help information.
        /// </summary>
        /// <returns>
        /// The <see cref="ParameterSuite"/>.
        /// </returns>
        private ParameterSuite GetHelpInformation()
        {
            // Looks up the help suite for the kinetic settings tab through the resource key map
            // for that tab type.
            return this.mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(
                    Readers.ResourceHelper.SettingsTabTypeResourceKeyMap[Readers.ReaderSettingsTabType.KineticSettings],
                    this.mViewModel.Settings);
        }

        public string TotalRunTimeText
        {
            get
            {
                return _totalRuntimeText;
            }
        }
        private void OnRunTimeChangedEvent(object sender, EventArgs e)
        {
            // Fallback object built from the view model settings, used only when mReaderSettings
            // is null; otherwise it is replaced by the live time-based settings below.
            ParadigmKineticSettings settings = new ParadigmKineticSettings(this.mViewModel.Settings);
            TimeSpan runSpan = this.runTimeControl.GetTimeSpan();
            TimeSpan intervalSpan = this.intervalControl.GetTimeSpan();

            this.IsCalibration = true;
            if (this.mReaderSettings != null)
            {
                settings = (ParadigmKineticSettings)this.mReaderSettings.TimeBasedSettings;
                IMaxlineSettings readerSettings = this.mReaderSettings;
                if (readerSettings != null)
                {
                    this.IsCalibration = readerSettings.IsCalibrateBetweenReadsSupported();
                }
            }
                        
            // TotalSeconds keeps any fraction, so a picker value of 00:01:30 stores 90.
            settings.RunTimeInSeconds = runSpan.TotalSeconds;            
            // Both run time and interval are capped at this many seconds, and the matching picker
            // is reset to its own maximum.
            const double max = 362439;

            if (settings.RunTimeInSeconds > max)
            {
                settings.RunTimeInSeconds = max;
                this.runTimeControl.SetToMaximumValue();
            }

            // Derived from milliseconds so that an interval of 00:00:01.250 is stored as 1.25 s.
            settings.TimeIntervalInSeconds = intervalSpan.TotalMilliseconds / 1000;
            if (settings.TimeIntervalInSeconds > max)
            {
                settings.TimeIntervalInSeconds = max;
                this.intervalControl.SetToMaximumValue();
            }

            // The read count is computed from the picker spans, not from the capped values stored
            // above.
            this.NumberReads = settings.CalculateNumberOfReads(runSpan, intervalSpan);
            // Labels are refreshed before validation so they show the limits that match the new
            // values.
            this.SetMinIntervalTime(settings);
            this.SetMaxIntervalTime(settings);
            this.CheckTimeControlsAndUpdateError();
            // Runs last so the summary reflects the stored times, read count and error state.
            this.mViewModel.RefreshSettingsSummary();            
        }

        
        /// <summary>
        /// Raises TimeChanged synchronously, which the constructor hooked to
        /// mKineticSettingsUserControl_TimeChanged, so validation runs before this method returns.
        /// </summary>
        private void CheckTimeControlsAndUpdateError()
        {
            IsRunTimeInError = this.runTimeControl.IsError;
            IsIntervalInError = this.intervalControl.IsError;

            if (this.TimeChanged != null)
            {
                this.TimeChanged(this, new RoutedEventArgs());
            }
        }


        

        /// <summary>
        /// mKineticSettingsUserControl_TimeChanged
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Event args.
        /// </param>
        private void mKineticSettingsUserControl_TimeChanged(object sender, RoutedEventArgs e)
        {
            string str = string.Empty;

            // Names the kinetic settings tab as the place error navigation should lead to.
            this.mViewModel.ErrorNavigationObjectName = Readers.ReadersCommonResourceHelper.GetString("KineticSettings");
            // IsError also refreshes the min/max labels and writes the error text; the flag on the
            // view model follows its result.
            if (this.IsError(out str) || this.IsRunTimeInError || this.IsIntervalInError)
            {
                this.mViewModel.IsError = true;
            }
            else
            {
                this.mViewModel.IsError = false;
            }

            // Writes the message again from the local string, so it is hidden when validation
            // passes.
            SetErrorString(str);
        }

        
        private void SetMinIntervalTime(ParadigmKineticSettings ksettings)
        {
            // The int cast drops fractional milliseconds. For 1500 ms the span is 00:00:01.5, the
            // main label shows the formatted whole time prefixed with "~", and the milliseconds
            // label gets ".500".
            TimeSpan span = new TimeSpan(0, 0, 0, 0, (int)ksettings.GetMinimumIntervalInMilliseconds());
            this.MinimumInterval = "~" + GALRARIX.Utilities.StringFormatter.FormatDateTimeStringForDisplay(span.ToString());
            // Hidden rather than collapsed, so the layout keeps its space when milliseconds are
            // not used.
            lblMinimumIntervalMilliseconds.Visibility = (UseMilliseconds ? Visibility.Visible : Visibility.Hidden);
            lblMinimumIntervalMilliseconds.Text = span.ToString(@"\.fff");
        }

        private void SetMaxIntervalTime(ParadigmKineticSettings ksettings)
        {
            // Both spans are cut to whole seconds. The label shows the smaller of the two: with a
            // maximum interval of 3600 s and a run time of 600 s it shows 600 s, since the
            // interval cannot exceed the run time.
            TimeSpan maxInterval = new TimeSpan(0, 0, 0, (int)ksettings.GetMaximumInterval());
            TimeSpan runTime = new TimeSpan(0, 0, 0, (int)ksettings.RunTimeInSeconds); 

            if (maxInterval < runTime)
                MaximumInterval = GALRARIX.Utilities.StringFormatter.FormatDateTimeStringForDisplay(maxInterval.ToString());
            else
                MaximumInterval = GALRARIX.Utilities.StringFormatter.FormatDateTimeStringForDisplay(runTime.ToString());            

        }


        /// <summary>
        /// UpdateTimeSettings
        /// </summary>
        private void UpdateTimeSettings()
        {
            var settings = this.mReaderSettings.TimeBasedSettings as ParadigmKineticSettings;
            // When the automix settings are the Paradigm kinetic kind and mixing between reads is
            // selected, their duration is copied into the detect method's shaking duration.
            if (this.mViewModel.Settings.AutomixSettings is ParadigmKineticAutomixSettings)
            {
                if ((this.mViewModel.Settings.AutomixSettings as KineticAutomixSettings).BetweenReadsSelected == true)
                    ((ParadigmSettings)this.mViewModel.Settings).DetectMethod.Shaking.Duration.Value = (this.mViewModel.Settings.AutomixSettings as KineticAutomixSettings).BetweenReadsDuration;
            }

            SetMinIntervalTime(settings);
            SetMaxIntervalTime(settings);
            // Here the read count comes from the stored settings; OnRunTimeChangedEvent recomputes
            // it from the pickers instead.
            this.NumberReads = settings.NumberOfTimeSamples;

            string hour, minute, second;
            // The run time picker shows hours, minutes and seconds only; its millisecond field is
            // switched off.
            GALRARIX.SoftMaxPro.CommonWpfLibrary.TimePicker.ParseTimeString(settings.GetRunTimeString, out hour, out minute, out second);
            this.runTimeControl.Hour = hour;
            this.runTimeControl.Minute = minute;
            this.runTimeControl.Second = second;
            this.runTimeControl.UsingMilliseconds = false;

            string millisecond;
            // The interval string is split into four parts so milliseconds can be shown when
            // UseMilliseconds is true.
            GALRARIX.SoftMaxPro.CommonWpfLibrary.TimePicker.ParseTimeString(settings.GetTimeIntervalString, out hour, out minute, out second, out millisecond);
            this.intervalControl.Hour = hour;
            this.intervalControl.Minute = minute;
            this.intervalControl.Second = second;
            this.intervalControl.Millisecond = millisecond;
            this.intervalControl.UsingMilliseconds = UseMilliseconds;
            // Without milliseconds the field is zeroed and the stored interval is cut to whole
            // seconds, so 2.75 s becomes 2 s.
            if (this.intervalControl.UsingMilliseconds == false)
            {
                this.intervalControl.Millisecond = "0";
                settings.TimeIntervalInSeconds = (int)Math.Truncate(settings.TimeIntervalInSeconds);
            }

            this.mViewModel.ErrorNavigationObjectName = Readers.ReadersCommonResourceHelper.GetString("KineticSettings");
            string errorString;
            // Validates the picker values just loaded; on success the details are reset to the
            // "none" text.
            if (this.CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out errorString))
            {
                this.mViewModel.IsError = true;
            }
            else
            {
                //check if its a single point before unchecking it
                if (Math.Abs(settings.RunTimeInSeconds - settings.TimeIntervalInSeconds ) < 0)
                {
                    IsSinglePointRead = true;
                }
                this.mViewModel.IsError = false;
                this.mViewModel.ErrorDetails =Properties.Resources.ErrorNone;
            }
                       
            SetErrorString(errorString);
            this.mViewModel.RefreshSettingsSummary();

            try
            {
                // The nested casts assume Paradigm settings and more-settings; the caption changes
                // only for the WellKineticBatch read order.
                if (((ParadigmMoreSettings)((ParadigmSettings)this.mViewModel.Settings).MoreSettings).ReadOrder == Apex.Extensibility.Interfaces.ProcModes.WellKineticBatch)
                    _totalRuntimeText = Properties.Resources.ParadigmKineticSettingsUI_WeelRunTime;
            }
            catch { }
        }

        /// <summary>
        /// The is error.
        /// </summary>
        /// <param name="errorString">
        /// The error string.
        /// </param>
        /// <returns>
        /// The <see cref="bool">true</see> or <see cref="bool">false</see>
        /// </returns>
        private bool IsError(out string errorString)
        {
            // Defaults to empty, so read types other than Kinetic report no error and no message.
            errorString = string.Empty;

            if (this.mReaderSettings.ReadType == ReadType.Kinetic)
            {
                var settings = this.mReaderSettings.TimeBasedSettings as ParadigmKineticSettings;
                if (settings != null)
                {
                    // Labels are refreshed before validation so they match the settings being
                    // checked.
                    this.SetMinIntervalTime(settings);
                    this.SetMaxIntervalTime(settings);
                }

                bool isError = this.CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out errorString);
                this.SetErrorString(errorString);
                return isError;
            }

            return false; // the currect read type does not use time based settings, so is not in error
        }

        /// <summary>
        /// Explicit interface member; the host asks for the error state through this and gets
        /// IsError's result and message.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            return this.IsError(out errorString);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: run time shorter than interval, then
        /// interval above the maximum interval cut to whole seconds, then the shared validator. For
        /// example, a run of 00:01:00 with an interval of 00:02:00 fails the first check. Times
        /// come from the pickers, not from the stored settings.
        /// </summary>
        private bool CheckRunTimeAndIntervalTimeAgainstMinimumIntervals(out string errorString)
        {
            ParadigmKineticSettings ksettings = this.mReaderSettings.TimeBasedSettings as ParadigmKineticSettings;
         
            TimeSpan run = this.runTimeControl.GetTimeSpan();
            TimeSpan interval = this.intervalControl.GetTimeSpan();

            if (run.TotalSeconds < interval.TotalSeconds)
            {
                errorString = ReadersCommon.Properties.Resources.RunTimeLessThanInterval;
                return true;
            }

            TimeSpan MaxInterval = new TimeSpan(0, 0, 0, (int)ksettings.GetMaximumInterval());

            if (interval.TotalSeconds > MaxInterval.TotalSeconds) 
            {
                errorString = Properties.Resources.KineticIntervalGreaterThanMax;
                return true;
            }
            var isError = KineticSettingsValidator.Instance.IsTimingInError(
                ksettings, this.mReaderSettings, out errorString);
            return isError;
        }

        #endregion

        #region Public and Protected Methods
        /// <summary>
        /// Both accessors copy the value into lblNrOfReads, so even a read refreshes the label.
        /// </summary>
        public int NumberReads
        {
            get
            {
                this.lblNrOfReads.Text = this.nrOfR.ToString();
                return this.nrOfR;
            }

            set
            {
                this.nrOfR = value;
                this.lblNrOfReads.Text = this.nrOfR.ToString();
            }
        }

        /// <summary>
        /// Same pattern as NumberReads: the field and lblMinimumInterval are kept equal on every
        /// get and set.
        /// </summary>
        public string MinimumInterval
        {
            get
            {
                this.lblMinimumInterval.Text = this.minInterval;
                return this.minInterval;
            }

            set
            {
                this.minInterval = value;
                this.lblMinimumInterval.Text = this.minInterval;
            }
        }

        /// <summary>
        /// The setter assigns the field and lblMaximumInterval in one chained expression.
        /// </summary>
        private string MaximumInterval
        {
            get
            {
                this.lblMaximumInterval.Text = this.mMaximumInterval;
                return this.mMaximumInterval;
            }

            set
            {                
                this.lblMaximumInterval.Text = this.mMaximumInterval = value;
            }
        }

        /// <summary>
        /// Plain storage with no label or settings side effects.
        /// </summary>
        public string MinimumIntervalCalibrateBeginning
        {
            get
            {
                return this.mMinimumIntervalCalibrateBeginning;
            }

            set
            {
                this.mMinimumIntervalCalibrateBeginning = value;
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

        /// <summary>
        /// The legend and the limits text switch to include milliseconds under the same condition
        /// as the interval picker, UseMilliseconds.
        /// </summary>
        public string LegendText
        {
            get
            {
                return this.UseMilliseconds ? "hh : mm : ss . msec" : "hh : mm : ss";
            }
        }

        public string LegendLimitsText
        {
            get
            {
                return this.UseMilliseconds ? "hh:mm:ss.msec" : "hh:mm:ss";
            }
        }

        /// <summary>
        /// A wider left margin is returned when the interval picker shows milliseconds.
        /// </summary>
        public Thickness IntervalControlMargin
        {
            get
            {
                return this.UseMilliseconds ? new Thickness(8, 0, 0, 0) : new Thickness(4, 0, 0, 0);
            }
        }


        #region IDisposable Member

        private bool disposed = false;

        /// <summary>
        /// Standard dispose pattern; the disposing branch runs at most once because of the disposed
        /// flag.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Unsubscribes before disposing the pickers so no change notification reaches
                    // this control during their teardown.
                    this.RemoveValueChangedSubscriptions(this.runTimeControl);
                    this.RemoveValueChangedSubscriptions(this.intervalControl);
                    this.runTimeControl.Dispose();
                    this.intervalControl.Dispose();
                }
            }
            this.disposed = true;
        }

        #endregion

        /// <summary>
        /// TimeChanged
        /// </summary>
        public event RoutedEventHandler TimeChanged;

        #endregion

        #region Private Members

        /// <summary>
        /// Subscribe value changed on all time from sub controls.
        /// </summary>
        /// <param name="timePicker">
        /// The time picker.
        /// </param>
        private void AddValueChangedSubscriptions(GALRARIX.SoftMaxPro.CommonWpfLibrary.TimePicker timePicker)
        {
            // Each of these five picker properties is wired to the same handler,
            // OnRunTimeChangedEvent.
            this.AddValueChangedSubscription(timePicker, "Hour");
            this.AddValueChangedSubscription(timePicker, "Minute");
            this.AddValueChangedSubscription(timePicker, "Second");
            this.AddValueChangedSubscription(timePicker, "Millisecond");
            this.AddValueChangedSubscription(timePicker, "IsError");
        }

        private void AddValueChangedSubscription(GALRARIX.SoftMaxPro.CommonWpfLibrary.TimePicker timePicker, string propertyName)
        {
            // TypeDescriptor exposes the picker property by name so a change callback can be
            // attached without a dedicated event on the picker.
            System.ComponentModel.PropertyDescriptor timePickerPropertyDesc = System.ComponentModel.TypeDescriptor.GetProperties(timePicker)[propertyName];
            timePickerPropertyDesc.AddValueChanged(timePicker, new EventHandler(this.OnRunTimeChangedEvent));
        }

        /// <summary>
        /// Unsubscribe value changed on all time from sub controls.
        /// </summary>
        /// <param name="timePicker">
        /// The time picker.
        /// </param>
        private void RemoveValueChangedSubscriptions(GALRARIX.SoftMaxPro.CommonWpfLibrary.TimePicker timePicker)
        {
          this.RemoveValueChangedSubscription(timePicker, "Hour");
          this.RemoveValueChangedSubscription(timePicker, "Minute");
          this.RemoveValueChangedSubscription(timePicker, "Second");
          this.RemoveValueChangedSubscription(timePicker, "Millisecond");
          this.RemoveValueChangedSubscription(timePicker, "IsError");
        }

        private void RemoveValueChangedSubscription(GALRARIX.SoftMaxPro.CommonWpfLibrary.TimePicker timePicker, string propertyName)
        {
            System.ComponentModel.PropertyDescriptor timePickerPropertyDesc = System.ComponentModel.TypeDescriptor.GetProperties(timePicker)[propertyName];
            // A new delegate still matches the one added earlier, because delegate equality
            // compares the target and the method.
            timePickerPropertyDesc.RemoveValueChanged(timePicker, new EventHandler(this.OnRunTimeChangedEvent));
        }

        private void SetErrorString(string errorString)
        {
            this.errorMessageTextBlock.Text = errorString;
            // Null or empty text hides the block but keeps its layout space.
            this.errorMessageTextBlock.Visibility = string.IsNullOrEmpty(errorString) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// True only for Paradigm settings whose more-settings read order is WellKineticBatch; any
        /// other settings type gives false.
        /// </summary>
        public bool UseMilliseconds
        {
            get
            {
                ParadigmSettings pSettings = this.mReaderSettings as ParadigmSettings;
                if (pSettings != null)
                {
                    ParadigmMoreSettings moreSettings = pSettings.MoreSettings as ParadigmMoreSettings;
                    if (moreSettings != null)
                        return moreSettings.ReadOrder == Apex.Extensibility.Interfaces.ProcModes.WellKineticBatch;
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Calls the configuration directly, whatever the current value of IsSinglePointRead.
        /// </summary>
        private void SinglePointRead_Button_Click(object sender, RoutedEventArgs e)
        {
            ConfigureForSinglePointRead();
        }
    }
}
