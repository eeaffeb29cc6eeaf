using System;
using System.Globalization;
using System.Windows.Data;

namespace GALRARIX.Workflow.Presentation.Activities.Converters
{
    /// <summary>
    /// Convert from InArgument to string.
    /// </summary>
    public class InArgumentTimeSpanToFormatedStringConverter : InArgumentConverter<TimeSpan>
    {
        /// <summary>
        /// Convert InArgument(TimeSpan) to string.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// Formated string.
        /// </returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses TimeSpan's standard text form, so 90 seconds appears as "00:01:30". A missing
            // or non-literal argument shows "00:00:00".
            return base.Convert(value, targetType, parameter, culture).ToString();
        }

        /// <summary>
        /// Convert formated string back to InArgument(TimeSpan).
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// InArgument(TimeSpan).
        /// </returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TimeSpan resultTimeSpanValue;
            // Parsing uses the current culture; text that is not a string, or that fails to parse,
            // is not written back.
            if (!TimeSpan.TryParse(value as string, out resultTimeSpanValue))
            {
                // Bad input leaves the previous value in place.
                return Binding.DoNothing;
            }
            return base.ConvertBack(resultTimeSpanValue, targetType, parameter, culture);
        }
    }
}
