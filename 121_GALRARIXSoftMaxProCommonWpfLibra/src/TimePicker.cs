/*
 * Implements a WPF templated control for entering a duration as separate day, hour, minute, second
 * and millisecond text segments, each held in a string dependency property. OnApplyTemplate finds
 * the named template parts, optionally shows the day and millisecond editors and resizes the
 * border, and attaches one shared set of handlers to every editor in use. Focus handlers record
 * the active editor and zero-pad all segments. Arrow keys and the two repeat buttons step the
 * active segment, and TextChanged handlers clear a segment whose editor has a validation error,
 * then recompute IsError. GetTimeSpan combines the properties into a TimeSpan, the static
 * ParseTimeString overloads split colon and dot strings into padded segments, and Dispose detaches
 * the handlers that template application attached.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Names of the template elements the control expects. OnApplyTemplate fetches them with
    /// as-casts and then dereferences the hour, minute and second editors and both repeat buttons
    /// on every path, so a template must supply those parts.
    /// </summary>
    [TemplatePart(Name = "PART_Days", Type = typeof(TextBox)),
    TemplatePart(Name = "PART_Hours", Type = typeof(TextBox)),
    TemplatePart(Name = "PART_Minutes", Type = typeof(TextBox)),
    TemplatePart(Name = "PART_Seconds", Type = typeof(TextBox)),
    TemplatePart(Name = "PART_IncreaseTime", Type = typeof(RepeatButton)),
    TemplatePart(Name = "PART_DecrementTime", Type = typeof(RepeatButton)),
    TemplatePart(Name = "PART_msSeparator", Type = typeof(TextBlock)),
    TemplatePart(Name = "PART_Milliseconds", Type = typeof(TextBox)),
    TemplatePart(Name = "PART_DaySeparator", Type = typeof(TextBox)),
    TemplatePart(Name = "PART_HourSeparator", Type = typeof(TextBlock)),
    TemplatePart(Name = "PART_MinuteSeparator", Type = typeof(TextBlock)),
    TemplatePart(Name = "PART_Border", Type = typeof(Border)),
    TemplatePart(Name = "PART_msColumnDefinition", Type = typeof(ColumnDefinition)),
    TemplatePart(Name = "PART_msSepColumnDefinition", Type = typeof(ColumnDefinition)),
    TemplatePart(Name = "PART_DayColumnDefinition", Type = typeof(ColumnDefinition)),
    TemplatePart(Name = "PART_DaySepColumnDefinition", Type = typeof(ColumnDefinition))]
    public class TimePicker : Control, IDisposable
    {
        #region Constants

        /// <summary>
        /// Within this class MaxDayValue is read only by SetToMaximumValue. IncrementOrDecrement
        /// bounds the day segment by MaxHourValue, which has the same value of 99.
        /// </summary>
        public const int MaxDayValue = 99;
        public const int MaxHourValue = 99;
        public const int MaxMinuteAndSecondValue = 99;
        /// <summary>
        /// Milliseconds have three digits, so their stepping bound and their D3 formatting differ
        /// from the two-digit segments.
        /// </summary>
        public const int MaxMillisecondValue = 999;
        /// <summary>
        /// 99 hours, 99 minutes and 99 seconds in seconds: 99*3600 + 99*60 + 99 = 356400 + 5940 +
        /// 99 = 362439.
        /// </summary>
        public const double MaximumTimeValueInSeconds = 362439; // 99:99:99;

        /// <summary>
        /// Registered default for every segment property, Millisecond included. GetValueOrDefault
        /// returns it for an empty segment. PadZerosOnEditor writes it into an empty two-digit
        /// editor and also uses it as the two-zero prefix for a one-digit millisecond entry.
        /// </summary>
        public const string TimeSegmentDefaultValue = "00";

        /// <summary>
        /// Target width for non-millisecond segments in PadZerosOnEditor. Text of this length or
        /// longer is left as typed.
        /// </summary>
        private const int TwoDigit = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Up button reference.
        /// </summary>
        private RepeatButton upButton;

        /// <summary>
        /// Down button reference.
        /// </summary>
        private RepeatButton downButton;

        // Using a DependencyProperty as the backing store for Day.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DayProperty =
            DependencyProperty.Register("Day", typeof(string), typeof(TimePicker),
                new FrameworkPropertyMetadata(TimeSegmentDefaultValue));

        // Using a DependencyProperty as the backing store for Hour.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HourProperty =
            DependencyProperty.Register("Hour", typeof(string), typeof(TimePicker),
                new FrameworkPropertyMetadata(TimeSegmentDefaultValue));

        // Using a DependencyProperty as the backing store for Minute.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MinuteProperty =
            DependencyProperty.Register("Minute", typeof(string), typeof(TimePicker),
                new FrameworkPropertyMetadata(TimeSegmentDefaultValue));

        // Using a DependencyProperty as the backing store for Second.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SecondProperty =
            DependencyProperty.Register("Second", typeof(string), typeof(TimePicker),
                new FrameworkPropertyMetadata(TimeSegmentDefaultValue));

        // Using a DependencyProperty as the backing store for Millisecond. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MillisecondProperty =
            DependencyProperty.Register("Millisecond", typeof(string), typeof(TimePicker),
                new FrameworkPropertyMetadata(TimeSegmentDefaultValue));

        /// <summary>
        /// Read in OnApplyTemplate and in every CheckForError call. The metadata has no change
        /// callback, so setting the flag after the template is applied does not show the
        /// millisecond editor or attach its handlers.
        /// </summary>
        public static readonly DependencyProperty UsingMillisecondsProperty =
            DependencyProperty.Register("UsingMilliseconds", typeof(bool), typeof(TimePicker),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// When false at template time, the day editor and its separator are collapsed and the
        /// border is narrowed by 30. When true, only the day editor's handlers are attached, and
        /// its layout is left to the template.
        /// </summary>
        public static readonly DependencyProperty UsingDaysProperty =
           DependencyProperty.Register("UsingDays", typeof(bool), typeof(TimePicker),
               new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Editor references stay null until OnApplyTemplate runs. millisecondEditor stays null
        /// unless UsingMilliseconds was true at that moment, which is why PadZero and
        /// UnsubscribeEvents test it for null.
        /// </summary>
        private TextBox dayEditor;

        private TextBox hourEditor;

        private TextBox minuteEditor;

        private TextBox secondEditor;

        private TextBox millisecondEditor;

        /// <summary>
        /// Of these separators, only the day separator is used by the code, to collapse it when
        /// days are off.
        /// </summary>
        private TextBlock _sepHour;
        private TextBlock _minSeparator;
        private TextBlock _dayssSeparator;
        
        /// <summary>
        /// The editor that currently has (or last had) the focus.
        /// </summary>
        private TextBox currentlySelectedTextBox;

        /// <summary>
        /// Set by CheckForError to true while any editor in use reports a WPF validation error. It
        /// is refreshed after every text change and every focus loss.
        /// </summary>
        public bool IsError
        {
            get { return (bool)GetValue(IsErrorProperty); }
            set { SetValue(IsErrorProperty, value); }
        }

        /// <summary>
        /// Registered with empty metadata, so IsError starts as false.
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty =
            DependencyProperty.Register("IsError", typeof(bool), typeof(TimePicker),
            new FrameworkPropertyMetadata());

        #endregion

        #region Constructor
        /// <summary>
        /// Points the default style key at this type, so the style and template keyed on TimePicker
        /// are used instead of those for Control.
        /// </summary>
        static TimePicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimePicker),
                new FrameworkPropertyMetadata(typeof(TimePicker)));
        }
        #endregion

        #region Properties

        /// <summary>
        /// The Day Value of the TimePicker.
        /// </summary>
        /// <value>The day.</value>
        public string Day
        {
            get { return (string)GetValue(DayProperty); }
            set { SetValue(DayProperty, value); }
        }

        /// <summary>
        /// The Hour Value of the TimePicker.
        /// </summary>
        /// <value>The hour.</value>
        public string Hour
        {
            get { return (string)GetValue(HourProperty); }
            set { SetValue(HourProperty, value); }
        }

        /// <summary>
        /// The Minute Value of the TimePicker.
        /// </summary>
        /// <value>The minute.</value>
        public string Minute
        {
            get { return (string)GetValue(MinuteProperty); }
            set { SetValue(MinuteProperty, value); }
        }

        /// <summary>
        /// The Second Value of the TimePicker.
        /// </summary>
        /// <value>The second.</value>
        public string Second
        {
            get { return (string)GetValue(SecondProperty); }
            set { SetValue(SecondProperty, value); }
        }

        public string Millisecond
        {
            get { return (string)GetValue(MillisecondProperty); }
            set { SetValue(MillisecondProperty, value); }
        }

        public bool UsingMilliseconds
        {
            get { return (bool)GetValue(UsingMillisecondsProperty); }
            set { SetValue(UsingMillisecondsProperty, value); }
        }

        public bool UsingDays
        {
            get { return (bool)GetValue(UsingDaysProperty); }
            set { SetValue(UsingDaysProperty, value); }
        }

        #endregion
        #region Methods

        #region Overrides

        /// <summary>
        /// Gets the TimerPicker TextBoxes and assigns its values.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Parts are looked up by name in the applied template. The millisecond parts are
            // deferred to ConfigureForMillisecondUse and fetched only when that feature is on.
            upButton = Template.FindName("PART_IncreaseTime", this) as RepeatButton;
            downButton = Template.FindName("PART_DecrementTime", this) as RepeatButton;
            hourEditor = Template.FindName("PART_Hours", this) as TextBox;
            minuteEditor = Template.FindName("PART_Minutes", this) as TextBox;
            secondEditor = Template.FindName("PART_Seconds", this) as TextBox;
            _sepHour = Template.FindName("PART_HourSeparator", this) as TextBlock;
            _minSeparator = Template.FindName("PART_MinuteSeparator", this) as TextBlock;
            dayEditor = Template.FindName("PART_Days", this) as TextBox;
            _dayssSeparator = Template.FindName("PART_DaySeparator", this) as TextBlock;

            // The flag is read once here. The day editor is dereferenced in both branches, so
            // PART_Days must exist in the template either way.
            if (UsingDays)
            {
                ConfigureForDayUse();
            }
            else
            {
                Border border = Template.FindName("PART_Border", this) as Border;
                // Subtracts the room the day editor and separator would use. If the border's Width
                // is unset, it is NaN and stays NaN.
                border.Width = border.Width - 30;

                dayEditor.Visibility = Visibility.Collapsed;
                _dayssSeparator.Visibility = Visibility.Collapsed;
            }

            // Configured after the day branch. Both branches adjust the same border's Width, so
            // the two changes add up: with milliseconds on and days off, the net change is +35 −
            // 30 = +5.
            if (UsingMilliseconds)
            {
                ConfigureForMillisecondUse();
            }

            // The three always-present editors share one handler set: Loaded, focus tracking with
            // padding, arrow-key stepping, and validation checking on text change.
            hourEditor.Loaded += hourEditor_Loaded;
            minuteEditor.Loaded += minuteEditor_Loaded;
            secondEditor.Loaded += secondEditor_Loaded;

            hourEditor.GotFocus += TextGotFocus;
            minuteEditor.GotFocus += TextGotFocus;
            secondEditor.GotFocus += TextGotFocus;

            hourEditor.LostFocus += TextLostFocus;
            minuteEditor.LostFocus += TextLostFocus;
            secondEditor.LostFocus += TextLostFocus;



            hourEditor.KeyUp += UpDownKey;
            hourEditor.TextChanged += hourEditor_TextChanged;

            minuteEditor.KeyUp += UpDownKey;
            minuteEditor.TextChanged += minuteEditor_TextChanged;


            secondEditor.KeyUp += UpDownKey;
            secondEditor.TextChanged += secondEditor_TextChanged;

            // Both buttons share one Click handler that tells them apart by e.Source. Their
            // LostFocus also runs padding and the error check.
            upButton.Click += RepeatButton_Click;
            downButton.Click += RepeatButton_Click;

            upButton.LostFocus += TextLostFocus;
            downButton.LostFocus += TextLostFocus;
        }

        /// <summary>
        /// Attaches to the day editor the same handler set the hour, minute and second editors get.
        /// UnsubscribeEvents removes these handlers again.
        /// </summary>
        private void ConfigureForDayUse()
        {
            dayEditor.Loaded += dayEditor_Loaded;

            dayEditor.GotFocus += TextGotFocus;
            dayEditor.LostFocus += TextLostFocus;

            dayEditor.KeyUp += UpDownKey;
            dayEditor.TextChanged += dayEditor_TextChanged;

        }

        /// <summary>
        /// Widens the border by 35, which is the 5 given to the separator column plus the 30 given
        /// to the millisecond column. It then makes the separator and editor visible and attaches
        /// the shared handler set.
        /// </summary>
        private void ConfigureForMillisecondUse()
        {
            millisecondEditor = Template.FindName("PART_Milliseconds", this) as TextBox;
            Border border = Template.FindName("PART_Border", this) as Border;
            ColumnDefinition sepColumn = Template.FindName("PART_msSepColumnDefinition", this) as ColumnDefinition;
            ColumnDefinition msColumn = Template.FindName("PART_msColumnDefinition", this) as ColumnDefinition;
            TextBlock timeSeparator = Template.FindName("PART_msSeparator", this) as TextBlock;

            border.Width += 35;
            sepColumn.Width = new GridLength(5);
            msColumn.Width = new GridLength(30);

            millisecondEditor.Width = 30;

            timeSeparator.Visibility = Visibility.Visible;
            timeSeparator.Width = 5;
            millisecondEditor.Visibility = Visibility.Visible;

            millisecondEditor.Loaded += millisecondEditor_Loaded;
            millisecondEditor.GotFocus += TextGotFocus;
            millisecondEditor.KeyUp += UpDownKey;
            millisecondEditor.TextChanged += millisecondEditor_TextChanged;
            millisecondEditor.LostFocus += TextLostFocus;
        }

        #endregion // Overrides

        #region TextBox events
        /// <summary>
        /// Adds the initial value to TextBox.
        /// </summary>
        private void millisecondEditor_Loaded(object sender, RoutedEventArgs e)
        {
            millisecondEditor.Text = (sender as TextBox).Text;
        }

        /// <summary>
        /// Adds the initial value to TextBox.
        /// </summary>
        private void secondEditor_Loaded(object sender, RoutedEventArgs e)
        {
            secondEditor.Text = (sender as TextBox).Text;
        }

        /// <summary>
        /// Adds the initial value to TextBox.
        /// </summary>
        private void minuteEditor_Loaded(object sender, RoutedEventArgs e)
        {
            minuteEditor.Text = (sender as TextBox).Text;
        }

        /// <summary>
        /// Adds the initial value to TextBox.
        /// </summary>
        private void hourEditor_Loaded(object sender, RoutedEventArgs e)
        {
            hourEditor.Text = (sender as TextBox).Text;
        }

        private void dayEditor_Loaded(object sender, RoutedEventArgs e)
        {
            dayEditor.Text = (sender as TextBox).Text;
        }

        /// <summary>
        /// When the seconds editor reports a validation error, Second is cleared to an empty
        /// string. GetTimeSpan then reads that empty segment as 00, and arrow stepping leaves it
        /// alone because it cannot be parsed.
        /// </summary>
        private void secondEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Validation.GetHasError(secondEditor))
            {
                SetValue(SecondProperty, string.Empty);
            }
            CheckForError();
        }

        /// <summary>
        /// Same pattern as the seconds handler, applied to Millisecond.
        /// </summary>
        private void millisecondEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Validation.GetHasError(millisecondEditor))
            {
                SetValue(MillisecondProperty, string.Empty);
            }
            CheckForError();
        }

        /// <summary>
        /// Same pattern as the seconds handler, applied to Minute.
        /// </summary>
        private void minuteEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Validation.GetHasError(minuteEditor))
            {
                SetValue(MinuteProperty, string.Empty);
            }
            CheckForError();
        }

        /// <summary>
        /// Same pattern as the seconds handler, applied to Hour.
        /// </summary>
        private void hourEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Validation.GetHasError(hourEditor))
            {
                SetValue(HourProperty, string.Empty);
            }
            CheckForError();
        }

        /// <summary>
        /// Same pattern as the seconds handler, applied to Day.
        /// </summary>
        private void dayEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Validation.GetHasError(dayEditor))
            {
                SetValue(DayProperty, string.Empty);
            }
            CheckForError();
        }

        private void CheckForError()
        {
            // The hour, minute and second editors always count toward the error flag. The
            // millisecond and day editors are added only while their flags are true.
            bool hasError = Validation.GetHasError(hourEditor) ||
                Validation.GetHasError(minuteEditor) ||
                Validation.GetHasError(secondEditor);

            if (UsingMilliseconds)
            {
                hasError = hasError || Validation.GetHasError(millisecondEditor);
            }

            if (UsingDays)
            {
                hasError = hasError || Validation.GetHasError(dayEditor);
            }

            IsError = hasError;
        }
        #endregion

        /// <summary>
        /// Up and down key event handler.
        /// </summary>
        private void UpDownKey(object sender, KeyEventArgs e)
        {
            // Runs on KeyUp, so one step happens per key release. Holding a key repeats KeyDown,
            // not KeyUp. The step applies to currentlySelectedTextBox, which the editor's own
            // GotFocus has already set. Other keys are ignored.
            if (e.Key == Key.Up)
            {
                IncrementOrDecrement(true);
            }
            else if (e.Key == Key.Down)
            {
                IncrementOrDecrement(false);
            }
        }

        /// <summary>
        /// Increment or decrement the time component based on whether its increment or decrement operation.
        /// </summary>
        /// <param name="IsIncrement">A boolean indicating whether the control is Incremented or Decremented</param>
        private void IncrementOrDecrement(bool IsIncrement)
        {
            DependencyProperty targetDependencyProperty = null;

            // Defaults of bound 99 and step 1 apply to the minute and second segments. The checks
            // below run in order, and a later match overrides an earlier one.
            int maxValue = TimePicker.MaxMinuteAndSecondValue;
            int changeValue = 1;

            if (dayEditor == currentlySelectedTextBox)
            {
                targetDependencyProperty = TimePicker.DayProperty;
                // Days are bounded by the hour limit of 99.
                maxValue = TimePicker.MaxHourValue;
            }

            if (hourEditor == currentlySelectedTextBox)
            {
                targetDependencyProperty = TimePicker.HourProperty;
                maxValue = TimePicker.MaxHourValue;
            }

            if (minuteEditor == currentlySelectedTextBox)
            {
                targetDependencyProperty = TimePicker.MinuteProperty;
            }

            if (secondEditor == currentlySelectedTextBox)
            {
                targetDependencyProperty = TimePicker.SecondProperty;
            }

            if (millisecondEditor == currentlySelectedTextBox)
            {
                targetDependencyProperty = TimePicker.MillisecondProperty;
                maxValue = TimePicker.MaxMillisecondValue;
                changeValue = 1;
            }

            // Nothing happens when the selection matches no editor.
            if (targetDependencyProperty == null)
            {
                return;
            }

            int number;

            // Parsed with the invariant culture. An empty or invalid segment, such as one cleared
            // by a TextChanged handler after a validation error, makes the step a no-op.
            if (!int.TryParse((string)GetValue(targetDependencyProperty), NumberStyles.Integer,
                CultureInfo.InvariantCulture, out number))
            {
                return;
            }

            if (IsIncrement)
            {
                number = number + changeValue;
            }
            else
            {
                number = number - changeValue;
            }

            // Any out-of-range result becomes 0 in both directions. For example, 99 + 1 = 100
            // becomes 00, 00 − 1 = −1 also becomes 00 rather than 99, and for milliseconds 999 + 1
            // becomes 000.
            if (number < 0 || number > maxValue)
            {
                number = 0;
            }

            // Writes the value back as three digits for milliseconds (7 becomes "007") and as two
            // digits otherwise (7 becomes "07"). This keeps the same widths PadZerosOnEditor
            // produces.
            if (millisecondEditor == currentlySelectedTextBox)
            {
                SetValue(targetDependencyProperty, number.ToString("D3", CultureInfo.CurrentCulture));
            }
            else
            {
                SetValue(targetDependencyProperty, number.ToString("D2", CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Handles the Click event of the RepeatButton.  
        /// Adds or subtracts from the time depending on which button was clicked.
        /// </summary>
        private void RepeatButton_Click(object sender, RoutedEventArgs e)
        {
            //If no editor has been selected yet then modify the seconds
            if (currentlySelectedTextBox == null)
            {
                // With no editor focused yet, the buttons step the seconds segment. The assignment
                // persists, so later clicks keep targeting seconds until an editor gains focus.
                currentlySelectedTextBox = secondEditor;
            }

            // The clicked button is identified by event source. Any source other than upButton
            // decrements.
            if (e.Source == upButton)
            {
                IncrementOrDecrement(true);
            }
            else
            {
                IncrementOrDecrement(false);
            }
        }
        #endregion
        #region Helper Methods

        /// <summary>
        /// Focus gained event handler for all the editor (text boxes).
        /// </summary>
        private void TextGotFocus(object sender, RoutedEventArgs e)
        {
            // Records the focused editor. The buttons attach only LostFocus, never GotFocus, so
            // this reference survives a click on a repeat button and tells the button which
            // segment to step.
            currentlySelectedTextBox = (TextBox)sender;
            PadZero();
        }

        /// <summary>
        /// Pads the zeros when user adds only 1 number.
        /// </summary>
        private void PadZero()
        {
            // Pads every editor, not only the one gaining or losing focus. The millisecond and day
            // editors are skipped only when their references are null.
            PadZerosOnEditor(minuteEditor);
            PadZerosOnEditor(secondEditor);

            if (millisecondEditor != null)
            {
                PadZerosOnEditor(millisecondEditor);
            }

            PadZerosOnEditor(hourEditor);

            if (dayEditor != null)
            {
                PadZerosOnEditor(dayEditor);
            }
        }

        /// <summary>
        /// Pads the zeros based on the provided text box.
        /// </summary>
        private void PadZerosOnEditor(TextBox tb)
        {
            // An editor with a validation error is left unchanged, so its text is not altered
            // while invalid.
            if (!Validation.GetHasError(tb))
            {
                if (tb == millisecondEditor)
                {
                    // max length of milliseconds is 3

                    switch (tb.Text.Length)
                    {
                        // Milliseconds pad to three characters: "" becomes "000", "7" becomes
                        // "007", and "45" becomes "045". Three or more characters are kept.
                        case 0:
                            tb.Text = "000";
                            break;
                        case 1:
                            tb.Text = TimeSegmentDefaultValue + tb.Text;
                            break;
                        case 2:
                            tb.Text = "0" + tb.Text;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Other segments pad to two characters: "" becomes "00" and "7" becomes "07".
                    // Longer text is kept.
                    if (tb.Text.Length == 0)
                    {
                        tb.Text = TimeSegmentDefaultValue;
                    }
                    else if (tb.Text.Length < TwoDigit)
                    {
                        tb.Text = "0" + tb.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Text lost focus.
        /// </summary>
        private void TextLostFocus(object sender, RoutedEventArgs e)
        {
            // Runs on focus loss from any editor in use and from either repeat button. It pads
            // first and then recomputes IsError.
            PadZero();
            CheckForError();
        }

        /// <summary>
        /// Time converted to TimeSpan.
        /// </summary>
        public TimeSpan GetTimeSpan()
        {
            // Each segment passes through GetValueOrDefault, so an empty segment counts as 00.
            // Conversion uses the invariant culture, and non-numeric text throws FormatException.
            // The five-argument TimeSpan constructor adds oversized components together, so
            // 00:99:99.999 yields 1 h 40 min 39.999 s. The day segment is included even when
            // UsingDays is false.
            return new TimeSpan(Convert.ToInt32(GetValueOrDefault(DayProperty), CultureInfo.InvariantCulture), //Day
                Convert.ToInt32(GetValueOrDefault(HourProperty), CultureInfo.InvariantCulture),
                Convert.ToInt32(GetValueOrDefault(MinuteProperty), CultureInfo.InvariantCulture),
                Convert.ToInt32(GetValueOrDefault(SecondProperty), CultureInfo.InvariantCulture),
                Convert.ToInt32(GetValueOrDefault(MillisecondProperty), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// This Method is to get the value if it is not null or return that property default value.
        /// </summary>
        private string GetValueOrDefault(DependencyProperty property)
        {
            // Null, or text that is empty after ToString, returns the registered default, which is
            // "00" for all five segment properties.
            object value = GetValue(property);

            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return property.DefaultMetadata.DefaultValue.ToString();
            }
            else
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Sets every time segment to its maximum value.
        /// </summary>
        public void SetToMaximumValue()
        {
            // Writes 99 to day, hour, minute and second and 999 to millisecond through the
            // property setters. These already have two and three digits, so no padding format is
            // needed. GetTimeSpan reads the result as 99 days plus 99 h 99 min 99.999 s.
            Day = TimePicker.MaxDayValue.ToString(CultureInfo.CurrentCulture);
            Hour = TimePicker.MaxHourValue.ToString(CultureInfo.CurrentCulture);
            Minute = TimePicker.MaxMinuteAndSecondValue.ToString(CultureInfo.CurrentCulture);
            Second = TimePicker.MaxMinuteAndSecondValue.ToString(CultureInfo.CurrentCulture);
            Millisecond = TimePicker.MaxMillisecondValue.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Splits on colons only and fills segments from the right: "45" sets seconds, "12:45" sets
        /// minutes and seconds, and "1:12:45" sets all three. Four or more parts leave all three at
        /// "0". value must be non-null. Split on a non-null string always returns at least one
        /// element, so the Length check always passes.
        /// </summary>
        public static void ParseTimeString(string value, out string hour, out string minutes, out string seconds)
        {
            hour = "0";
            minutes = "0";
            seconds = "0";

            string[] temp = (value).Split(':');

            if (temp.Length != 0)
            {
                if (temp.Length == 1)
                {
                    seconds = temp[0];
                }
                else if (temp.Length == 2)
                {
                    minutes = temp[0];
                    seconds = temp[1];
                }
                else if (temp.Length == 3)
                {
                    hour = temp[0];
                    minutes = temp[1];
                    seconds = temp[2];
                }

                // Parsed with the current culture. An empty or non-numeric part, as from "" or
                // "1::2", throws FormatException.
                int h = Convert.ToInt32(hour, CultureInfo.CurrentCulture);
                int m = Convert.ToInt32(minutes, CultureInfo.CurrentCulture);
                int s = Convert.ToInt32(seconds, CultureInfo.CurrentCulture);

                //make sure we don't set the hours, minutes or seconds to out of range values
                if (h > 99)
                {
                    // Excess is carried downward, at 60 per unit. For "120:00:00": extraH is 21,
                    // so m becomes 1260 and h becomes 99. Then extraM is 1161, so s becomes 69660
                    // and m becomes 99. Finally s is capped at 99, giving 99:99:99.
                    int extraH = h - 99;
                    m += 60 * extraH;
                    h = 99;
                }
                if (m > 99)
                {
                    int extraM = m - 99;
                    s += 60 * extraM;
                    m = 99;
                }
                if (s > 99)
                {
                    s = 99;
                }

                // Two-digit output, so "1:2:3" gives "01", "02" and "03".
                hour = h.ToString("D2", CultureInfo.CurrentCulture);
                minutes = m.ToString("D2", CultureInfo.CurrentCulture);
                seconds = s.ToString("D2", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Splits on both ':' and '.' and fills from the right, starting at milliseconds: "500"
        /// sets milliseconds only, "12.500" sets seconds and milliseconds, "3:12.500" adds minutes,
        /// and "1:03:12.500" sets all four. Five or more parts keep every output at "0". Unlike the
        /// three-output overload, no value is clamped, so 150 minutes stays "150".
        /// </summary>
        public static void ParseTimeString(string value, out string hour, out string minutes, out string seconds, out string milliseconds)
        {
            hour = "0";
            minutes = "0";
            seconds = "0";
            milliseconds = "0";

            string[] temp = value.Split(new char[] { ':', '.' });

            if (temp.Length != 0)
            {
                if (temp.Length == 1)
                {
                    milliseconds = temp[0];
                }
                else if (temp.Length == 2)
                {
                    seconds = temp[0];
                    milliseconds = temp[1];
                }
                else if (temp.Length == 3)
                {
                    minutes = temp[0];
                    seconds = temp[1];
                    milliseconds = temp[2];
                }
                else if (temp.Length == 4)
                {
                    hour = temp[0];
                    minutes = temp[1];
                    seconds = temp[2];
                    milliseconds = temp[3];
                }
            }
            // Each part is parsed as an integer, so the millisecond part is not a decimal
            // fraction: "12.5" yields seconds "12" and milliseconds "005", not "500". Empty or
            // non-numeric parts throw FormatException.
            int hourInt = Convert.ToInt32(hour, CultureInfo.CurrentCulture);
            int minutesInt = Convert.ToInt32(minutes, CultureInfo.CurrentCulture);
            int secondsInt = Convert.ToInt32(seconds, CultureInfo.CurrentCulture);
            int millisecondsInt = Convert.ToInt32(milliseconds, CultureInfo.CurrentCulture);

            hour = hourInt.ToString("D2", CultureInfo.CurrentCulture);
            minutes = minutesInt.ToString("D2", CultureInfo.CurrentCulture);
            seconds = secondsInt.ToString("D2", CultureInfo.CurrentCulture);
            milliseconds = millisecondsInt.ToString("D3", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Same rules as the four-output overload, plus a leading day field when there are exactly
        /// five parts. For example, "2:01:03:12.500" gives day "02", hour "01", minutes "03",
        /// seconds "12" and milliseconds "500". Six or more parts keep every output at "0".
        /// </summary>
        public static void ParseTimeString(string value, out string day, out string hour, out string minutes, out string seconds, out string milliseconds)
        {
            day = "0";
            hour = "0";
            minutes = "0";
            seconds = "0";
            milliseconds = "0";

            string[] temp = value.Split(new char[] { ':', '.' });

            if (temp.Length != 0)
            {
                if (temp.Length == 1)
                {
                    milliseconds = temp[0];
                }
                else if (temp.Length == 2)
                {
                    seconds = temp[0];
                    milliseconds = temp[1];
                }
                else if (temp.Length == 3)
                {
                    minutes = temp[0];
                    seconds = temp[1];
                    milliseconds = temp[2];
                }
                else if (temp.Length == 4)
                {
                    hour = temp[0];
                    minutes = temp[1];
                    seconds = temp[2];
                    milliseconds = temp[3];
                }
                else if (temp.Length == 5)
                {
                    day = temp[0];
                    hour = temp[1];
                    minutes = temp[2];
                    seconds = temp[3];
                    milliseconds = temp[4];
                }
            }
            int dayInt = Convert.ToInt32(day, CultureInfo.CurrentCulture);
            int hourInt = Convert.ToInt32(hour, CultureInfo.CurrentCulture);
            int minutesInt = Convert.ToInt32(minutes, CultureInfo.CurrentCulture);
            int secondsInt = Convert.ToInt32(seconds, CultureInfo.CurrentCulture);
            int millisecondsInt = Convert.ToInt32(milliseconds, CultureInfo.CurrentCulture);

            // The day is padded to two digits and milliseconds to three, matching the widths the
            // editors are padded to.
            day = dayInt.ToString("D2", CultureInfo.CurrentCulture);
            hour = hourInt.ToString("D2", CultureInfo.CurrentCulture);
            minutes = minutesInt.ToString("D2", CultureInfo.CurrentCulture);
            seconds = secondsInt.ToString("D2", CultureInfo.CurrentCulture);
            milliseconds = millisecondsInt.ToString("D3", CultureInfo.CurrentCulture);
        }

        #endregion

        #region IDisposable Interface

        /// <summary>
        /// Set on the first Dispose call, so handlers are detached at most once.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Detaches the handlers attached during template application. The element references
        /// themselves are not cleared.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handlers are removed only when disposing is true, but the flag is set on every call.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Each block is null-checked because the parts are assigned only in OnApplyTemplate, and
        /// the millisecond editor only when UsingMilliseconds was set. Removing a handler that was
        /// never added, such as the day editor's handlers when UsingDays was false, has no effect.
        /// </summary>
        private void UnsubscribeEvents()
        {
            if (dayEditor != null)
            {
                dayEditor.Loaded -= dayEditor_Loaded;

                dayEditor.GotFocus -= TextGotFocus;
                dayEditor.LostFocus -= TextLostFocus;

                dayEditor.KeyUp -= UpDownKey;
                dayEditor.TextChanged -= dayEditor_TextChanged;
            }

            if (hourEditor != null)
            {
                hourEditor.Loaded -= hourEditor_Loaded;

                hourEditor.GotFocus -= TextGotFocus;
                hourEditor.LostFocus -= TextLostFocus;

                hourEditor.KeyUp -= UpDownKey;
                hourEditor.TextChanged -= hourEditor_TextChanged;
            }

            if (minuteEditor != null)
            {
                minuteEditor.Loaded -= minuteEditor_Loaded;

                minuteEditor.GotFocus -= TextGotFocus;
                minuteEditor.LostFocus -= TextLostFocus;

                minuteEditor.KeyUp -= UpDownKey;
                minuteEditor.TextChanged -= minuteEditor_TextChanged;
            }

            if (secondEditor != null)
            {
                secondEditor.Loaded -= secondEditor_Loaded;

                secondEditor.GotFocus -= TextGotFocus;
                secondEditor.LostFocus -= TextLostFocus;

                secondEditor.KeyUp -= UpDownKey;
                secondEditor.TextChanged -= secondEditor_TextChanged;
            }

            if (millisecondEditor != null)
            {
                millisecondEditor.Loaded -= millisecondEditor_Loaded;
                millisecondEditor.GotFocus -= TextGotFocus;
                millisecondEditor.LostFocus -= TextLostFocus;
                millisecondEditor.KeyUp -= UpDownKey;
                millisecondEditor.TextChanged -= millisecondEditor_TextChanged;
            }

            // Removes the Click and LostFocus handlers OnApplyTemplate attached to both repeat
            // buttons.
            if (upButton != null)
            {
                upButton.Click -= RepeatButton_Click;
                upButton.LostFocus -= TextLostFocus;
            }

            if (downButton != null)
            {
                downButton.Click -= RepeatButton_Click;
                downButton.LostFocus -= TextLostFocus;
            }
        }
        #endregion
    }// END OF TIMEPICKER CLASS
}
