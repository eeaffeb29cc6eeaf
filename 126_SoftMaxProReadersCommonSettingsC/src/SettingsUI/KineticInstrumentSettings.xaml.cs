using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

using GALRARIX.Utilities;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;


namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    /// <summary>
    /// Interaction logic for KineticInstrumentSettings.xaml
    /// </summary>
    public partial class KineticInstrumentSettings : UserControl, IDisposable
    {
        /// <summary>
        /// Upper cap, in seconds, applied to both run time and read interval before the number of
        /// reads is computed.
        /// </summary>
        private const double MaximumTimeInSeconds = 362439d; // 100.7 hours

        private ISettingsWithPlate mReaderSettings;
        private bool disposed;

        #region Dependency Property/s

        public static readonly DependencyProperty MinimumRunTimeProperty = DependencyProperty.Register(
            "MinimumRuntime", typeof(string), typeof(KineticInstrumentSettings),
            new PropertyMetadata(null, MinimumReadTime_PropertyChangedCallback));

        public static readonly DependencyProperty NumberOfReadsProperty =
            DependencyProperty.Register("NumberOfReads", typeof(int), typeof(KineticInstrumentSettings),
                new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty MinimumIntervalProperty =
            DependencyProperty.Register("MinimumInterval", typeof(string), typeof(KineticInstrumentSettings),
                new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Both error flags default to true, so the panel reports an error until the first value
        /// change recomputes them from the time pickers.
        /// </summary>
        public static readonly DependencyProperty IsRunTimeInErrorProperty =
            DependencyProperty.Register("IsRunTimeInError", typeof(bool), typeof(KineticInstrumentSettings),
                new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty IsIntervalInErrorProperty =
            DependencyProperty.Register("IsIntervalInError", typeof(bool), typeof(KineticInstrumentSettings),
                new FrameworkPropertyMetadata(true));

        #endregion

        #region Events

        /// <summary>
        /// Raised after every run-time or interval change once the error flags are refreshed,
        /// letting the host re-check whether settings can be saved.
        /// </summary>
        public event RoutedEventHandler TimeChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="KineticInstrumentSettings"/> class.
        /// </summary>
        public KineticInstrumentSettings()
        {
            InitializeComponent();
            // Every picker field, including IsError, routes to the same handler, so any edit
            // recomputes the settings, reads count and error state.
            AddValueChangedSubscriptions(runTimeControl);
            AddValueChangedSubscriptions(intervalControl);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the kinetic reader settings.
        /// </summary>
        public ISettingsWithPlate KineticReaderSettings
        {
            get { return mReaderSettings; }

            set { mReaderSettings = value; }
        }

        #endregion

        /// <summary>
        /// Fills both pickers from the stored settings; does nothing when the time-based settings
        /// are not kinetic. mReaderSettings must be set first or this throws.
        /// </summary>
        public void UpdateTimeSettings()
        {
            // Cast to kinetic settings, so we can obtain the properties specific to kinetics.   
            IKineticSettings kineticSetup = mReaderSettings.TimeBasedSettings as IKineticSettings;
            if (kineticSetup == null)
            {
                return;
            }

            // Set before the interval fields are filled so the picker knows whether the
            // millisecond part is meaningful.
            intervalControl.UsingMilliseconds = kineticSetup.AllowMilliSecondsInterval;

            MinimumRuntime = GetMinimumRunTimeString(kineticSetup);

            MinimumInterval = GetSecondsDisplayText(kineticSetup.GetMinimumInterval());

            TimeSpan runTime;

            // Run time is cut to whole seconds here; any fractional part is not shown in the
            // run-time picker.
            TimePicker.ParseTimeString(GetRunTimeString((int)kineticSetup.RunTimeInSeconds), out string hour, out string minute,
                out string second);

            // Despite its name this span holds the interval, split into whole seconds and
            // milliseconds, e.g. 2.5 s becomes 2 s and 500 ms.
            runTime = new TimeSpan(0, 0, 0, (int)Math.Truncate(kineticSetup.TimeIntervalInSeconds),
                GetMillisecondsPart(kineticSetup.TimeIntervalInSeconds));

            runTimeControl.Hour = hour;
            runTimeControl.Minute = minute;
            runTimeControl.Second = second;

            // Days are folded into hours so intervals of 24 hours or more still display, e.g. 1
            // day 3 hours shows as 27.
            int hourWithDays = (runTime.Days * 24) + runTime.Hours;
            intervalControl.Hour = hourWithDays.ToString("D2", CultureInfo.InvariantCulture);
            intervalControl.Minute = runTime.Minutes.ToString("D2", CultureInfo.InvariantCulture);
            intervalControl.Second = runTime.Seconds.ToString("D2", CultureInfo.InvariantCulture);
            intervalControl.Millisecond = runTime.Milliseconds.ToString("D3", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Updates the integration time controls.
        /// </summary>
        public void IntegrationTimeChanged()
        {
            // Only the minimum interval depends on integration time, so nothing else is
            // recalculated here.
            if (mReaderSettings.TimeBasedSettings is IKineticSettings kineticSetup)
            {
                MinimumInterval = GetSecondsDisplayText(kineticSetup.GetMinimumInterval());
            }
        }

        private static int GetMillisecondsPart(double fractionalSeconds)
        {
            double whichSecond = Math.Truncate(fractionalSeconds);
            // The decimal subtraction avoids binary rounding loss, e.g. 1.234 gives 234 ms instead
            // of possibly 233; the result is truncated, never rounded.
            return (int)Math.Truncate(((decimal)fractionalSeconds - (decimal)whichSecond) * 1000);
        }

        /// <summary>
        /// Gets the seconds display text. Note that most Kinetic schemes do not use milliseconds, however this needs to
        /// be defined for the Time control which shows milliseconds.
        /// </summary>
        /// <param name="fractionalSeconds">
        /// The fractional seconds of the minimum interval. The integer portion represents seconds.
        /// Milliseconds will be calculated and the text formatted as minutes, seconds and milliseconds.
        /// </param>
        private static string GetSecondsDisplayText(double fractionalSeconds)
        {
            // Milliseconds come from the fractional part, e.g. 0.75 s shows as 0 s and 750 ms.
            int seconds = (int)Math.Truncate(fractionalSeconds);
            TimeSpan _timeSpan = new TimeSpan(0, 0, 0, seconds, GetMillisecondsPart(fractionalSeconds));

            return StringFormatter.FormatDateTimeStringForDisplay(_timeSpan.ToString(), false);
        }

        /// <summary>
        /// Gets the run time and returns the string formated in 00:00:00 format
        /// </summary>
        /// <param name="runTimeInSeconds"> The run time in seconds </param>
        /// <returns>Returns the string formated in 00:00:00 format</returns>
        private string GetRunTimeString(int runTimeInSeconds)
        {
            TimeSpan _timeSpan = new TimeSpan(0, 0, runTimeInSeconds);
            return StringFormatter.FormatDateTimeStringForDisplay(_timeSpan);
        }

        private void OnRunTimeChangedEvent(object sender, EventArgs e)
        {
            // The null-conditional guards against value-change events that fire before
            // KineticReaderSettings is assigned, such as while the pickers are first filled.
            IKineticSettings kineticSetup = mReaderSettings?.TimeBasedSettings as IKineticSettings;
            if (kineticSetup == null)
            {
                return;
            }

            TimeSpan runtime = runTimeControl.GetTimeSpan();
            TimeSpan timeInterval = intervalControl.GetTimeSpan();

            // Run time is written before the interval and both before NumberOfTimeSamples is read,
            // so the reads count uses the capped values.
            kineticSetup.RunTimeInSeconds = runtime.TotalSeconds;

            if (kineticSetup.RunTimeInSeconds > MaximumTimeInSeconds)
            {
                kineticSetup.RunTimeInSeconds = MaximumTimeInSeconds; // 100.7 hours
                // Resetting the picker raises further value-change events that re-enter this
                // handler; by then the value is within the cap, so it settles.
                runTimeControl.SetToMaximumValue();
            }

            // Going through milliseconds keeps the fractional part, e.g. 1500 ms stores 1.5 s.
            kineticSetup.TimeIntervalInSeconds = timeInterval.TotalMilliseconds / 1000;
            if (kineticSetup.TimeIntervalInSeconds > MaximumTimeInSeconds)
            {
                kineticSetup.TimeIntervalInSeconds = MaximumTimeInSeconds;  // 100.7 hours
                intervalControl.SetToMaximumValue();
            }

            NumberOfReads = kineticSetup.NumberOfTimeSamples;
            MinimumInterval = GetSecondsDisplayText(kineticSetup.GetMinimumInterval());
            MinimumRuntime = GetMinimumRunTimeString(kineticSetup);

            // Check to see whether any control is in error.
            CheckTimeControlsAndUpdateErrror();
        }

        private string GetMinimumRunTimeString(IKineticSettings kineticSettings)
        {
            double runTime = kineticSettings.MinimumKineticRunTimeInSeconds;
            // Zero means no minimum applies; an empty string collapses the minimum run time labels
            // through the property callback.
            if (Math.Abs(runTime) > 0)
            {
                // Fractional seconds of the minimum run time are truncated for display.
                TimeSpan _rTimeSpan = new TimeSpan(0, 0, 0, (int)runTime);
                return StringFormatter.FormatDateTimeStringForDisplay(_rTimeSpan.ToString());
            }

            return string.Empty;
        }

        private void CheckTimeControlsAndUpdateErrror()
        {
            IsRunTimeInError = runTimeControl.IsError;
            IsIntervalInError = intervalControl.IsError;

            // Fired even when nothing is in error, so listeners always see the latest state.
            TimeChanged?.Invoke(this, new RoutedEventArgs());
        }

        private static void MinimumReadTime_PropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            KineticInstrumentSettings kineticInstrumentSettings = dependencyObject as KineticInstrumentSettings;
            if (kineticInstrumentSettings != null)
            {
                // Label and value are hidden together so a blank minimum does not leave a dangling
                // caption.
                Visibility _visibility = string.IsNullOrEmpty(kineticInstrumentSettings.MinimumRuntime)
                    ? Visibility.Collapsed
                    : Visibility.Visible;
                kineticInstrumentSettings.minimumRuntimeLabelTextblock.Visibility = _visibility;
                kineticInstrumentSettings.minimumRuntimeValueTextblock.Visibility = _visibility;
            }
        }

        /// <summary>
        /// Gets or sets the minimum run time.
        /// </summary>
        public string MinimumRuntime
        {
            get { return (string)GetValue(MinimumRunTimeProperty); }
            set { SetValue(MinimumRunTimeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the number of reads.
        /// </summary>
        public int NumberOfReads
        {
            get { return (int)GetValue(NumberOfReadsProperty); }
            set { SetValue(NumberOfReadsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the minimum interval.
        /// </summary>
        public string MinimumInterval
        {
            get { return (string)GetValue(MinimumIntervalProperty); }
            set { SetValue(MinimumIntervalProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is run time in error property.
        /// </summary>
        public bool IsRunTimeInError
        {
            get { return (bool)GetValue(IsRunTimeInErrorProperty); }
            set { SetValue(IsRunTimeInErrorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is interval in error property.
        /// </summary>
        public bool IsIntervalInError
        {
            get { return (bool)GetValue(IsIntervalInErrorProperty); }
            set { SetValue(IsIntervalInErrorProperty, value); }
        }

        #region Dispose Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless; subscriptions are removed before
            // the pickers are disposed so no handler runs on a disposed picker.
            if (!disposed)
            {
                if (disposing)
                {
                    // Remove value changed subscriptions.
                    RemoveValueChangedSubscriptions(runTimeControl);
                    RemoveValueChangedSubscriptions(intervalControl);

                    // Release managed resources.
                    runTimeControl.Dispose();
                    intervalControl.Dispose();
                }
            }

            disposed = true;
        }

        /// <summary>
        /// Adds the value changed subscriptions for changes in time units
        /// </summary>
        /// <param name="timePicker">The time picker to monitor</param>
        private void AddValueChangedSubscriptions(TimePicker timePicker)
        {
            AddValueChangedSubscription(timePicker, "Hour");
            AddValueChangedSubscription(timePicker, "Minute");
            AddValueChangedSubscription(timePicker, "Second");
            AddValueChangedSubscription(timePicker, "Millisecond");
            AddValueChangedSubscription(timePicker, "IsError");
        }

        /// <summary>
        /// Adds the value changed subscription.
        /// </summary>
        /// <param name="timePicker">The time picker.</param>
        /// <param name="propertyName">Name of the property.</param>
        private void AddValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            var dpd = TypeDescriptor.GetProperties(timePicker)[propertyName];
            // Property descriptors hold strong references to the handler, so every subscription
            // here must be removed in Dispose to let this control be collected.
            dpd.AddValueChanged(timePicker, OnRunTimeChangedEvent);
        }

        /// <summary>
        /// Removes the value changed subscriptions for TimePicker.
        /// </summary>
        /// <param name="timePicker">The time picker to remove the events from.</param>
        private void RemoveValueChangedSubscriptions(TimePicker timePicker)
        {
            RemoveValueChangedSubscription(timePicker, "Hour");
            RemoveValueChangedSubscription(timePicker, "Minute");
            RemoveValueChangedSubscription(timePicker, "Second");
            RemoveValueChangedSubscription(timePicker, "Millisecond");
            RemoveValueChangedSubscription(timePicker, "IsError");
        }

        /// <summary>
        /// Removes the value changed subscription.
        /// </summary>
        /// <param name="timePicker">The time picker.</param>
        /// <param name="propertyName">Name of the property.</param>
        private void RemoveValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            // Names must match those in AddValueChangedSubscriptions exactly, or the subscription
            // is left in place.
            var dpd = TypeDescriptor.GetProperties(timePicker)[propertyName];
            dpd.RemoveValueChanged(timePicker, OnRunTimeChangedEvent);
        }

        #endregion
    }
}
