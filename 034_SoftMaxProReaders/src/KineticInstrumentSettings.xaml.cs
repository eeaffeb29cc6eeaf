/*
 * Code-behind for a WPF control that edits a kinetic read's total run time and interval with two
 * TimePicker controls. It also shows derived values: number of reads, minimum interval, minimum
 * interval with calibration and minimum run time. KineticReaderSettings must be set before
 * UpdateTimeSettings, which copies the settings into the pickers. Edits in either picker reach
 * OnRunTimeChangedEvent through TypeDescriptor value-changed subscriptions; that handler writes
 * the times back into the kinetic settings, recomputes the derived values and raises TimeChanged.
 * The single-point-read button overwrites both times and drops the subscriptions while refreshing,
 * and Dispose removes them for good.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Interaction logic for KineticInstrumentSettings.xaml
    /// </summary>
    public partial class KineticInstrumentSettings : IDisposable
    {
        #region fields

        /// <summary>
        /// NumberOfReads starts at 0 and the minimum-interval texts start empty; all of them change
        /// only when settings are loaded or a picker is edited.
        /// </summary>
        public static readonly DependencyProperty NumberOfReadsProperty =
            DependencyProperty.Register("NumberOfReads", typeof(int), typeof(KineticInstrumentSettings),
                                        new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty MinimumIntervalProperty =
            DependencyProperty.Register("MinimumInterval", typeof(string), typeof(KineticInstrumentSettings),
                                        new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty MinimumIntervalCalibrateBeginningProperty =
            DependencyProperty.Register("MinimumIntervalCalibrateBeginning", typeof(string), typeof(KineticInstrumentSettings),
                                        new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsCalibrationProperty =
            DependencyProperty.Register("IsCalibration", typeof(bool), typeof(KineticInstrumentSettings),
                                        new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Both error flags start true and keep that value until CheckTimeControlsAndUpdateErrror
        /// copies the pickers' IsError state.
        /// </summary>
        public static readonly DependencyProperty IsRunTimeInErrorProperty =
            DependencyProperty.Register("IsRunTimeInError", typeof(bool), typeof(KineticInstrumentSettings),
                                        new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty IsIntervalInErrorProperty =
            DependencyProperty.Register("IsIntervalInError", typeof(bool), typeof(KineticInstrumentSettings),
                                        new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Registered under the name MinimumRuntime, the same name the CLR wrapper below uses, with
        /// a null default. Its callback shows or collapses the minimum run time labels whenever the
        /// value changes.
        /// </summary>
        public static readonly DependencyProperty MinimumRunTimeProperty =
            DependencyProperty.Register("MinimumRuntime", typeof (string), typeof (KineticInstrumentSettings),
                                        new PropertyMetadata(null, MinimumReadTime_PropertyChangedCallback));

        /// <summary>
        /// Source of the TimeBasedSettings that both handlers read and write; when it is null, or
        /// its time settings are not MaxlineKineticSettings, the handlers return without changing
        /// anything.
        /// </summary>
        private IMaxlineSettings mReaderSettings;

        private bool disposed;

        #endregion

        #region events

        public event RoutedEventHandler TimeChanged;

        #endregion

        #region construction

        /// <summary>
        /// Subscriptions are added after InitializeComponent, which creates the pickers. They stay
        /// until ConfigureForSinglePointRead briefly removes them or Dispose removes them.
        /// </summary>
        public KineticInstrumentSettings()
        {
            InitializeComponent();
            AddValueChangedSubscriptions(runTimeControl);
            AddValueChangedSubscriptions(intervalControl);
        }

        #endregion

        #region properties

        public IMaxlineSettings KineticReaderSettings
        {
            get { return mReaderSettings; }
            set { mReaderSettings = value; }
        }

        /// <summary>
        /// Pushes the current kinetic settings into the pickers and display properties.
        /// TimeBasedSettings must be a MaxlineKineticSettings, because the result of the as-cast is
        /// used without a null check. Setting picker fields here can trigger OnRunTimeChangedEvent
        /// through the subscriptions unless the caller removed them first.
        /// </summary>
        public void UpdateTimeSettings()
        {
            var settings = mReaderSettings.TimeBasedSettings as MaxlineKineticSettings;
            // Only switches milliseconds on; when the setting is false, the picker keeps whatever
            // mode it already had.
            if (settings.AllowMilliSecondsInterval)
            {
                intervalControl.UsingMilliseconds = true;
            }

            if(Math.Abs(settings.MinimumKineticRunTimeInSeconds) > 0)
            {
                // The int cast drops fractional seconds: 125.7 becomes 00:02:05, whose text is
                // then formatted for display. A zero minimum gives an empty string instead, which
                // the property callback turns into hidden labels.
                var minimumTimeSpan = new TimeSpan(0, 0, 0, (int)settings.MinimumKineticRunTimeInSeconds);
                MinimumRuntime = StringFormatter.FormatDateTimeStringForDisplay(minimumTimeSpan.ToString());
            }
            else
            {
                MinimumRuntime = String.Empty;
            }

            // Attached before the minimum intervals are requested, in the same order that
            // OnRunTimeChangedEvent uses.
            settings.KineticReaderSettings = mReaderSettings;
            MinimumInterval = MaxlineKineticSettings.GetSecondsDisplayText(settings.GetMinimumInterval());
            MinimumIntervalCalibrateBeginning =
                    MaxlineKineticSettings.GetSecondsDisplayText(settings.GetMinimumIntervalCalibrateBeginning());
            string hourValue;
            string minuteValue;
            string secondValue;
            TimePicker.ParseTimeString(settings.GetRunTimeString,
                                                               out hourValue, out minuteValue, out secondValue);
            // Whole seconds come from truncation and the millisecond part from
            // GetMillisecondsPart, so a fractional interval survives into the Millisecond field.
            var intervalTimeSpan =
                    new TimeSpan(0, 0, 0, (int)Math.Truncate(settings.TimeIntervalInSeconds),
                                 MaxlineKineticSettings.GetMillisecondsPart(
                                         settings.TimeIntervalInSeconds));

            runTimeControl.Hour = hourValue;
            runTimeControl.Minute = minuteValue;
            runTimeControl.Second = secondValue;

            // TotalHours rather than Hours keeps intervals of a day or more: 93600 seconds shows
            // hour 26. A span of 90 seconds plus 250 milliseconds gives the fields 00, 01, 30 and
            // 250.
            intervalControl.Hour = ((int)intervalTimeSpan.TotalHours).ToString("D2", CultureInfo.InvariantCulture);
            intervalControl.Minute = intervalTimeSpan.Minutes.ToString("D2", CultureInfo.InvariantCulture);
            intervalControl.Second = intervalTimeSpan.Seconds.ToString("D2", CultureInfo.InvariantCulture);
            intervalControl.Millisecond = intervalTimeSpan.Milliseconds.ToString("D3", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Use when the task "Single Point Read" button has been pressed.  This changes the min kinetic times
        /// to the larger of the calibrate between reads time and the computed min kinetic time.
        /// This also changes the Number of Reads to 1.
        /// </summary>
        private void ConfigureForSinglePointRead()
        {
            // Returns with nothing changed when no settings are set or their time settings are not
            // kinetic.
            if (!(((ISMPReaderSettings)mReaderSettings)?.TimeBasedSettings is MaxlineKineticSettings timeBasedSettings))
            {
                return;
            }
            // Both minimums are rounded up to whole seconds and the larger becomes both the run
            // time and the interval: minimums of 12.3 and 15.1 seconds give 13 and 16, so both
            // times become 16.
            double minKineticInSeconds = Math.Ceiling(timeBasedSettings.MinimumKineticRunTimeInSeconds);
            double minKineticCalInSeconds = Math.Ceiling(timeBasedSettings.GetMinimumIntervalCalibrateBeginning());
            double runTimeAndInterval = Math.Max(minKineticInSeconds, minKineticCalInSeconds);

            {
                // Note that both RunTimeInSeconds and TimeIntervalInSeconds need to be set because this is directly updating the 
                // min kinetic times (from MinimumIntervalCalibrateBeginning).
                timeBasedSettings.RunTimeInSeconds = runTimeAndInterval;
                timeBasedSettings.TimeIntervalInSeconds = runTimeAndInterval;
                NumberOfReads = 1;

                // The subscriptions are dropped while the pickers are refreshed. Otherwise each
                // field update would reach OnRunTimeChangedEvent, which recomputes NumberOfReads
                // from the pickers and would overwrite the 1 set above; they are restored
                // afterwards.
                RemoveValueChangedSubscriptions(runTimeControl);
                RemoveValueChangedSubscriptions(intervalControl);
                UpdateTimeSettings();
                AddValueChangedSubscriptions(runTimeControl);
                AddValueChangedSubscriptions(intervalControl);
            }

            // Called directly because the suppressed handler did not refresh the error flags or
            // raise TimeChanged.
            CheckTimeControlsAndUpdateErrror();
        }

        /// <summary>
        /// Handles the event where someone has change a value in the RunTime based on the 
        /// controls that are provided. Updates the TimeInSeconds based on the 
        /// TimePicker controls.
        /// </summary>
        /// <param name="sender">the object that sends and receives the event.</param>
        /// <param name="e">the event arguments of the event.</param>
        private void OnRunTimeChangedEvent(Object sender, EventArgs e)
        {
            // Runs for each change of Hour, Minute, Second, Millisecond or IsError on either
            // picker, so a single edit may run it several times.
            var timeBasedSettings = ((ISMPReaderSettings)mReaderSettings)?.TimeBasedSettings as MaxlineKineticSettings;
            if (timeBasedSettings == null)
            {
                return;
            }

            var runTimeSpan = runTimeControl.GetTimeSpan();
            var intervalTimeSpan = intervalControl.GetTimeSpan();
            // The calibration display defaults to true and changes only when the settings are a
            // concrete MaxlineSettings reporting whether calibrate-between-reads is supported.
            IsCalibration = true;

            {
                var settings = mReaderSettings as MaxlineSettings;
                if (settings != null)
                {
                    IsCalibration = settings.IsCalibrateBetweenReadsSupported();
                }
            }
            timeBasedSettings.RunTimeInSeconds = runTimeSpan.TotalSeconds;
            // Run time is capped at 362439 seconds, and the picker is moved to its maximum so the
            // display and the stored value agree.
            if (timeBasedSettings.RunTimeInSeconds > 362439d)
            {
                timeBasedSettings.RunTimeInSeconds = 362439d;
                runTimeControl.SetToMaximumValue();
            }
            // Dividing milliseconds by 1000 keeps the fraction, so 1500 ms is stored as 1.5
            // seconds; the same 362439-second cap follows.
            timeBasedSettings.TimeIntervalInSeconds = intervalTimeSpan.TotalMilliseconds / 1000;
            if (timeBasedSettings.TimeIntervalInSeconds >
                362439d)
            {
                timeBasedSettings.TimeIntervalInSeconds =
                        362439d;
                intervalControl.SetToMaximumValue();
            }
            NumberOfReads = timeBasedSettings.CalculateNumberOfReads(runTimeSpan, intervalTimeSpan);
            timeBasedSettings.KineticReaderSettings = mReaderSettings;
            MinimumInterval = MaxlineKineticSettings.GetSecondsDisplayText(timeBasedSettings.GetMinimumInterval());
            MinimumIntervalCalibrateBeginning =
                    MaxlineKineticSettings.GetSecondsDisplayText(timeBasedSettings.GetMinimumIntervalCalibrateBeginning());

            CheckTimeControlsAndUpdateErrror();
        }

        /// <summary>
        /// Copies each picker's IsError into the bound error flags, then notifies TimeChanged
        /// subscribers; both time handlers end here.
        /// </summary>
        private void CheckTimeControlsAndUpdateErrror()
        {
            IsRunTimeInError = runTimeControl.IsError;
            IsIntervalInError = intervalControl.IsError;

            //call user defined event
            if (TimeChanged != null)
            {
                TimeChanged(this, new RoutedEventArgs());
            }

        }

        /// <summary>
        /// Shows the two minimum run time text blocks only when MinimumRuntime is non-empty; null
        /// and empty both collapse them.
        /// </summary>
        private static void MinimumReadTime_PropertyChangedCallback(DependencyObject dependencyObject,
                                                                    DependencyPropertyChangedEventArgs
                                                                            dependencyPropertyChangedEventArgs)
        {
            var kineticInstrumentSettings = dependencyObject as KineticInstrumentSettings;
            if (kineticInstrumentSettings != null)
            {
                //check for minimum run time based on empty or null string.
                Visibility minimumTimeVisibility =
                        String.IsNullOrEmpty(kineticInstrumentSettings.MinimumRuntime)
                                ? Visibility.Collapsed
                                : Visibility.Visible;

                {
                    kineticInstrumentSettings.minimumRuntimeLabelTextblock.Visibility = minimumTimeVisibility;
                    kineticInstrumentSettings.minimumRuntimeValueTextblock.Visibility = minimumTimeVisibility;
                }
            }

        }

        #endregion

        #region dependency properties

        /// <summary>
        /// Gets or sets the value of the minimum run time for a Maximal.
        /// </summary>
        public string MinimumRuntime
        {
            get { return (String) GetValue(MinimumRunTimeProperty); }
            set { SetValue(MinimumRunTimeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value maximal number of reads value in the NumberOfReads text block.
        /// </summary>
        public int NumberOfReads
        {
            get { return (int)GetValue(NumberOfReadsProperty); }
            set { SetValue(NumberOfReadsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value maximal minimumInterval value in the minimumIntervalValueTextblock.
        /// </summary>
        public string MinimumInterval
        {
            get { return (string)GetValue(MinimumIntervalProperty); }
            set { SetValue(MinimumIntervalProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value calibrate beginning value in the Minimum Interval (with Calibrate Between Reads) value in the minimumIntervalCalValueTextblock.
        /// </summary>
        public string MinimumIntervalCalibrateBeginning
        {
            get { return (string)GetValue(MinimumIntervalCalibrateBeginningProperty); }
            set { SetValue(MinimumIntervalCalibrateBeginningProperty, value); }
        }
 
        public bool IsCalibration
        {
            get { return (bool)GetValue(IsCalibrationProperty); }
            set { SetValue(IsCalibrationProperty, value); }
        }

        public bool IsRunTimeInError
        {
            get { return (bool)GetValue(IsRunTimeInErrorProperty); }
            set { SetValue(IsRunTimeInErrorProperty, value); }
        }

        public bool IsIntervalInError
        {
            get { return (bool)GetValue(IsIntervalInErrorProperty); }
            set { SetValue(IsIntervalInErrorProperty, value); }
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Only the explicit call path releases anything, and a second call does nothing because of
        /// the disposed flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Resources are released here.
        /// </summary>
        /// <param name="disposing">Resources are ready to free!</param>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Subscriptions are removed before the pickers are disposed, releasing the
                    // handler that AddValueChanged keeps registered for each picker.
                    RemoveValueChangedSubscriptions(runTimeControl);
                    RemoveValueChangedSubscriptions(intervalControl);

                    runTimeControl.Dispose();
                    intervalControl.Dispose();
                }
            }
            disposed = true;
        }
        #endregion

        /// <summary>
        /// Subscribes OnRunTimeChangedEvent to five picker properties. Each call must be matched by
        /// RemoveValueChangedSubscriptions, or the handler runs once per extra subscription.
        /// </summary>
        private void AddValueChangedSubscriptions(TimePicker timePicker)
        {
            AddValueChangedSubscription(timePicker, "Hour");
            AddValueChangedSubscription(timePicker, "Minute");
            AddValueChangedSubscription(timePicker, "Second");
            AddValueChangedSubscription(timePicker, "Millisecond");
            AddValueChangedSubscription(timePicker, "IsError");
        }

        private void AddValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            // The property is looked up by name at run time; a name that TimePicker does not
            // expose makes the indexer return null, and this line then throws.
            TypeDescriptor.GetProperties(timePicker)[propertyName].AddValueChanged(timePicker, OnRunTimeChangedEvent);
        }

        private void RemoveValueChangedSubscriptions(TimePicker timePicker)
        {
            RemoveValueChangedSubscription(timePicker, "Hour");
            RemoveValueChangedSubscription(timePicker, "Minute");
            RemoveValueChangedSubscription(timePicker, "Second");
            RemoveValueChangedSubscription(timePicker, "Millisecond");
            RemoveValueChangedSubscription(timePicker, "IsError");
        }

        private void RemoveValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            TypeDescriptor.GetProperties(timePicker)[propertyName].RemoveValueChanged(timePicker, OnRunTimeChangedEvent);
        }

        private void SinglePointRead_Button_Click(object sender, RoutedEventArgs e)
        {
            ConfigureForSinglePointRead();
        }
    }
}
