/*
 * Designer surface for a Delay activity. It keeps a time picker and the activity's Duration
 * argument in step. A two-way binding maps the DelayDuration dependency property onto
 * ModelItem.Duration. When the data context changes, the picker's day, hour, minute and second
 * fields are filled from the current Duration. Any change to five picker properties reads the
 * whole span back into DelayDuration and raises TimeChanged. Dispose removes those same five
 * subscriptions and disposes the picker.
 */
using GALRARIX.Workflow.Presentation.Activities;
using GALRARIX.Workflow.Presentation.Activities.Converters;
using GALRARIX.Workflow.SoftMaxPro.Activities.Delay;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System.Activities.Statements;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.Delay
{
    public partial class DelayDesigner : ThemedActivityDesigner
    {
        /// <summary>
        /// Guards Dispose, so the subscriptions are removed and the picker is disposed at most
        /// once.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Raised after every watched picker change, with the picker as sender, even when the model
        /// is not a Delay.
        /// </summary>
        public event RoutedEventHandler TimeChanged;
        /// <summary>
        /// Writing this property pushes the value through the two-way binding into the Delay's
        /// Duration argument.
        /// </summary>
        public static readonly DependencyProperty DelayDurationProperty =
            DependencyProperty.Register("DelayDuration", typeof(System.TimeSpan), typeof(DelayDesigner), new PropertyMetadata(default(System.TimeSpan)));

        public DelayDesigner()
        {
            InitializeComponent();
            // The converter wraps a TimeSpan in an InArgument and unwraps it, so Duration is
            // stored as an argument, not a bare TimeSpan.
            SetBinding(DelayDurationProperty, new Binding("ModelItem.Duration")
            {
                Converter = new TimeSpanInArgumentConverter(),
                Mode = BindingMode.TwoWay
            });
            ToolTip = SoftMaxPro.Properties.Resources.DelayActivity_ToolTip;
            DelayTitle.Text = SoftMaxPro.Properties.Resources.DelayActivity_DisplayName;
            DelayTimeSpanUpDown.ToolTip = SoftMaxPro.Properties.Resources.DelayTimeSpanUpDown_ToolTip;
            // These five value-changed subscriptions are the ones Dispose removes again.
            AddValueChangedSubscriptions(DelayTimeSpanUpDown);
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Method that is called when the DataContext of the designerchanged.
        /// </summary>
        /// <param name="sender">generating event source.</param>
        /// <param name="args">Information about DependencyProperty changed.</param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // When the model item holds anything other than a Delay, the picker is left untouched.
            if (!(ModelItem.GetCurrentValue() is System.Activities.Statements.Delay delayActivity))
            {
                return;
            }

            // If the converter yields null, the picker shows zero.
            var delatyActivityTimeSpan = ((System.TimeSpan?)new InArgumentConverter<System.TimeSpan>().Convert(
                                              delayActivity.Duration,
                                              null,
                                              null,
                                              null)) ?? System.TimeSpan.Zero;
            // Each part is formatted with at least two digits. For example, 1 day 2 h 3 min 4 s
            // gives "01", "02", "03" and "04", while 123 days gives "123".
            DelayTimeSpanUpDown.Day = delatyActivityTimeSpan.Days.ToString("00");
            DelayTimeSpanUpDown.Hour = delatyActivityTimeSpan.Hours.ToString("00");
            DelayTimeSpanUpDown.Minute = delatyActivityTimeSpan.Minutes.ToString("00");
            DelayTimeSpanUpDown.Second = delatyActivityTimeSpan.Seconds.ToString("00");
        }

        /// <summary>
        /// One handler serves all five properties, including IsError, so any of them triggers a
        /// full re-read of the span.
        /// </summary>
        private void AddValueChangedSubscriptions(TimePicker timePicker)
        {

            AddValueChangedSubscription(timePicker, "Hour");
            AddValueChangedSubscription(timePicker, "Minute");
            AddValueChangedSubscription(timePicker, "Second");
            AddValueChangedSubscription(timePicker, "Day");
            AddValueChangedSubscription(timePicker, "IsError");
        }

        /// <summary>
        /// Properties are looked up by name through TypeDescriptor. A name that is not a TimePicker
        /// property yields a null descriptor, and the next call then throws.
        /// </summary>
        private void AddValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            var hourPropertyDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(timePicker)[propertyName];
            hourPropertyDescriptor.AddValueChanged(timePicker, OnDelayDurationTimeChangedEvent);
        }

        /// <summary>
        /// The picker's full span is taken in one read, so a change to any single field produces
        /// the combined value.
        /// </summary>
        private void OnDelayDurationTimeChangedEvent(object sender, System.EventArgs e)
        {
            var currentDelayDurationTime = DelayTimeSpanUpDown.GetTimeSpan();
            // DelayDuration is only written while the model holds a Delay. TimeChanged below is
            // raised in either case.
            if ((ModelItem.GetCurrentValue() as System.Activities.Statements.Delay) != null)
            {
                DelayDuration = currentDelayDurationTime;
            }

            TimeChanged?.Invoke(sender, new RoutedEventArgs());
        }

        private void RemoveValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            var hourPropertyDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(timePicker)[propertyName];
            hourPropertyDescriptor.RemoveValueChanged(timePicker, OnDelayDurationTimeChangedEvent);
        }

        private void RemoveValueChangedSubscriptions(TimePicker timePicker)
        {
            RemoveValueChangedSubscription(timePicker, "Hour");
            RemoveValueChangedSubscription(timePicker, "Minute");
            RemoveValueChangedSubscription(timePicker, "Second");
            RemoveValueChangedSubscription(timePicker, "Day");
            RemoveValueChangedSubscription(timePicker, "IsError");
        }

        /// <summary>
        /// Reading this property always gives false.
        /// </summary>
        public bool IsRunTimeInError
        {
            get
            {
                return false;
            }

            set { _disposed = value; }
        }

        /// <summary>
        /// Mirrors the picker's own UsingDays flag.
        /// </summary>
        public bool UsingDays
        {
            get
            {
                if (DelayTimeSpanUpDown.UsingDays)
                {
                    return true;
                }
                return false;
            }
        }

        public System.TimeSpan DelayDuration
        {
            get { return (System.TimeSpan)GetValue(DelayDurationProperty); }
            set { SetValue(DelayDurationProperty, value); }
        }

        /// <summary>
        /// The legend follows the picker's mode. With days in use it shows four fields, otherwise
        /// three.
        /// </summary>
        public string LegendText
        {
            get
            {
                if (UsingDays)
                {
                    return "dd :  hh  :  mm  :  ss";
                }
                else
                {
                    return "hh:mm:ss";
                }
            }
        }

        /// <summary>
        /// Cleanup runs only on the first call, and only when disposing is true. Because the flag
        /// is set on every call, a first call with false skips cleanup for good.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    RemoveValueChangedSubscriptions(DelayTimeSpanUpDown);
                    DelayTimeSpanUpDown.Dispose();
                }
            }
            _disposed = true;
        }
    }
}
