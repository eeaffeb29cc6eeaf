/*
 * Editor for the cycle loop activity, with two time pickers: one for the interval per cycle and
 * one for the total run time. Three dependency properties are bound two-way to the activity's
 * Cycles, Interval and TotalRunTime. When the data context changes, the pickers are filled from
 * the activity. Any edit to a picker's Day, Hour, Minute, Second or IsError value runs
 * OnRunTimeChangedEvent. That handler pushes both spans back through the bindings and recomputes
 * the cycle count. Dispose removes those value-changed hooks.
 */
namespace GALRARIX.Workflow.SoftMaxPro.Activities.CycleLoop
{
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.Workflow.Presentation.Activities;
    using GALRARIX.Workflow.Presentation.Activities.Converters;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Interaction logic for CycleLoopDesigner.xaml.
    /// </summary>
    public partial class CycleLoopDesigner
        : ThemedLoopDesigner
    {
        #region Public properties/event/Dependency Property

        /// <summary>
        /// Bound two-way to ModelItem.Cycles through IntegerInArgumentConverter, so assigning
        /// CalculatedCycles is what updates the activity's Cycles argument.
        /// </summary>
        public static readonly DependencyProperty CalculatedCyclesProperty =
            DependencyProperty.Register("CalculatedCycles",
                typeof(int),
                typeof(CycleLoopDesigner),
                new PropertyMetadata(default(int)));

        public int CalculatedCycles
        {
            get { return (int)this.GetValue(CalculatedCyclesProperty); }
            set { this.SetValue(CalculatedCyclesProperty, value); }
        }

        /// <summary>
        /// Bound two-way to ModelItem.Interval with no converter, since both sides are TimeSpan;
        /// OnRunTimeChangedEvent writes the interval picker's value here.
        /// </summary>
        public static readonly DependencyProperty IntervalPerCycleProperty =
            DependencyProperty.Register("IntervalPerCycle",
                typeof(TimeSpan),
                typeof(CycleLoopDesigner),
                new PropertyMetadata(default(TimeSpan)));

        public TimeSpan IntervalPerCycle
        {
            get { return (TimeSpan)this.GetValue(IntervalPerCycleProperty); }
            set { this.SetValue(IntervalPerCycleProperty, value); }
        }

        /// <summary>
        /// Bound two-way to ModelItem.TotalRunTime; OnRunTimeChangedEvent writes the total-time
        /// picker's value here.
        /// </summary>
        public static readonly DependencyProperty TotalRunTimeProperty =
            DependencyProperty.Register("TotalRunTime",
                typeof(TimeSpan),
                typeof(CycleLoopDesigner),
                new PropertyMetadata(default(TimeSpan)));

        public TimeSpan TotalRunTime
        {
            get { return (TimeSpan)this.GetValue(TotalRunTimeProperty); }
            set { this.SetValue(TotalRunTimeProperty, value); }
        }

        /// <summary>
        /// Raised at the end of every picker change, even when the model item is not a
        /// CycleLoopActivity, with the picker's sender passed through.
        /// </summary>
        public event RoutedEventHandler TimeChanged;

        #endregion Public properties/event/Dependency Property

        #region Public methods

        public CycleLoopDesigner()
        {
            // Must run first, because the named pickers and CycleTitle used below are created
            // here.
            this.InitializeComponent();

            // You cannot easily bind ValueInArg to an InArgument so instead we convert the value.
            this.SetBinding(CalculatedCyclesProperty, new Binding("ModelItem.Cycles")
            {
                Converter = new IntegerInArgumentConverter(),
                Mode = BindingMode.TwoWay
            });

            this.SetBinding(IntervalPerCycleProperty, new Binding("ModelItem.Interval")
            {
                Mode = BindingMode.TwoWay
            });

            this.SetBinding(TotalRunTimeProperty, new Binding("ModelItem.TotalRunTime")
            {
                Mode = BindingMode.TwoWay
            });

            this.LoopStartDisplayName = GALRARIX.Workflow.SoftMaxPro.Properties.Resources.CycleActivity_DisplayName;
            this.ToolTip = GALRARIX.Workflow.SoftMaxPro.Properties.Resources.CycleActivity_ToolTip;
            this.CycleTitle.Text = GALRARIX.Workflow.SoftMaxPro.Properties.Resources.CycleActivity_DisplayName;

            this.CycleTimeSpanUpDown.ToolTip = GALRARIX.Workflow.SoftMaxPro.Properties.Resources.DelayTimeSpanUpDown_ToolTip;
            this.CycleTotalTimeTimespan.ToolTip = GALRARIX.Workflow.SoftMaxPro.Properties.Resources.DelayTotalRunTimeTimeSpan_ToolTip;

            // Hooked after the bindings exist, so the first picker edit already reaches the model
            // item through them.
            AddValueChangedSubscriptions(this.CycleTimeSpanUpDown);
            AddValueChangedSubscriptions(this.CycleTotalTimeTimespan);

            // The pickers are only filled here, once a data context with a model item is
            // available.
            this.DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Updates the time controls from the interval and total run time of the activity.
        /// </summary>
        /// <param name="sender">The control object sending the event notification.</param>
        /// <param name="args">The event data for the property change.</param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Anything other than a CycleLoopActivity leaves the pickers untouched.
            CycleLoopActivity activity = ModelItem.GetCurrentValue() as CycleLoopActivity;

            // Return immediately if the data cannot be converted to the correct
            // activity type.
            if (activity == null)
            {
                return;
            }

            TimeSpan cycleTime = activity.Interval;
            // Both times are read before any field is set, because setting each field raises
            // OnRunTimeChangedEvent, which writes both pickers' current values to the activity.
            TimeSpan totalRunTime = activity.TotalRunTime;
            // Each component is formatted with at least two digits, for example 1 day 2:03:04
            // gives "01", "02", "03", "04"; milliseconds are not shown.
            this.CycleTimeSpanUpDown.Day = cycleTime.Days.ToString("00");
            this.CycleTimeSpanUpDown.Hour = cycleTime.Hours.ToString("00");
            this.CycleTimeSpanUpDown.Minute = cycleTime.Minutes.ToString("00");
            this.CycleTimeSpanUpDown.Second = cycleTime.Seconds.ToString("00");

            this.CycleTotalTimeTimespan.Day = totalRunTime.Days.ToString("00");
            this.CycleTotalTimeTimespan.Hour = totalRunTime.Hours.ToString("00");
            this.CycleTotalTimeTimespan.Minute = totalRunTime.Minutes.ToString("00");
            this.CycleTotalTimeTimespan.Second = totalRunTime.Seconds.ToString("00");
        }

        /// <summary>
        /// IsError is watched too, so a change in a picker's error state also triggers a
        /// recalculation.
        /// </summary>
        private void AddValueChangedSubscriptions(TimePicker timePicker)
        {
            AddValueChangedSubscription(timePicker, "Day");
            AddValueChangedSubscription(timePicker, "Hour");
            AddValueChangedSubscription(timePicker, "Minute");
            AddValueChangedSubscription(timePicker, "Second");
            AddValueChangedSubscription(timePicker, "IsError");
        }

        private void AddValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            // The picker must expose a property with this exact name, otherwise the descriptor
            // lookup yields null and the call throws.
            TypeDescriptor.GetProperties(timePicker)[propertyName].AddValueChanged(timePicker, OnRunTimeChangedEvent);
        }

        private void OnRunTimeChangedEvent(object sender, EventArgs e)
        {
            // Both pickers are read on every change, so editing either one recomputes from the
            // pair.
            TimeSpan cycleInterval = CycleTimeSpanUpDown.GetTimeSpan();
            TimeSpan TotalRunTime = CycleTotalTimeTimespan.GetTimeSpan();

            if (ModelItem.GetCurrentValue() is CycleLoopActivity)
            {
                // Respond to the value change here
                IntervalPerCycle = cycleInterval;
                // The "this." qualifier is required because the local TotalRunTime hides the
                // property.
                this.TotalRunTime = TotalRunTime;
                long timeSpanValue = TotalRunTime.Ticks;
                long cycleTimeValue = cycleInterval.Ticks;
                int cycleCount = 1;
                // The count is total divided by interval with integer division, plus one. For
                // example, 10 minutes total and 3 minutes interval gives 600/180 = 3, plus 1 = 4.
                // A zero interval keeps the count at 1. CycleLoopActivity.CacheMetadata uses the
                // same formula.
                if (cycleTimeValue > 0)
                {
                    cycleCount = (int)(timeSpanValue / cycleTimeValue + 1);
                }

                // Through the converter binding, this assignment becomes the activity's Cycles
                // argument.
                CalculatedCycles = cycleCount;
            }

            this.TimeChanged?.Invoke(sender, new RoutedEventArgs());
        }

        #endregion Public methods

        #region Private members

        /// <summary>
        /// Unhooks the same five property names that AddValueChangedSubscriptions hooked; called
        /// from Dispose.
        /// </summary>
        private void RemoveValueChangedSubscriptions(TimePicker timePicker)
        {
            RemoveValueChangedSubscription(timePicker, "Day");
            RemoveValueChangedSubscription(timePicker, "Hour");
            RemoveValueChangedSubscription(timePicker, "Minute");
            RemoveValueChangedSubscription(timePicker, "Second");
            RemoveValueChangedSubscription(timePicker, "IsError");
        }

        private void RemoveValueChangedSubscription(TimePicker timePicker, string propertyName)
        {
            TypeDescriptor.GetProperties(timePicker)[propertyName].RemoveValueChanged(timePicker, OnRunTimeChangedEvent);
        }

        /// <summary>
        /// Reflects only the interval picker, not the total-time picker.
        /// </summary>
        public bool UsingDays
        {
            get
            {
                if (this.CycleTimeSpanUpDown.UsingDays == true)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gives "hh:mm:ss" without days, or "dd  :  hh  :  mm  :  ss" with spaced separators when
        /// days are shown.
        /// </summary>
        public string LegendText
        {
            get
            {
                if (UsingDays == false)
                {
                    return "hh" + ":" + "mm" + ":" + "ss";
                }
                return "dd" + "  :  " + "hh" + "  :  " + "mm" + "  :  " + "ss";
            }
        }

        private static bool IsTextNumeric(string str)
        {
            var reg = new System.Text.RegularExpressions.Regex("[^0-9]");
            return reg.IsMatch(str);
        }

        /// <summary>
        /// The left margin grows from 4 to 8 when the day field is shown.
        /// </summary>
        public Thickness IntervalControlMargin
        {
            get
            {
                if (UsingDays == false)
                {
                    return new Thickness(4, 0, 0, 0);
                }
                return new Thickness(8, 0, 0, 0);
            }
        }

        #endregion Private members

        #region IDisposable

        /// <summary>
        /// Set on the first Dispose call; later calls skip the cleanup.
        /// </summary>
        private bool _disposed = false;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subscriptions are removed before CycleTimeSpanUpDown is disposed; when disposing is
        /// false, only the flag is set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    RemoveValueChangedSubscriptions(this.CycleTimeSpanUpDown);
                    RemoveValueChangedSubscriptions(this.CycleTotalTimeTimespan);

                    this.CycleTimeSpanUpDown.Dispose();
                }
            }
            _disposed = true;
        }

        #endregion IDisposable
    }
}
