using System;
using System.Globalization;

namespace GALRARIX.Workflow.Presentation.Activities.Converters
{
    /// <summary>
    /// Convert from InArgument to string.
    /// </summary>
    public class InargumentBoolToStringConverter : InArgumentConverter<bool>
    {
        /// <summary>
        /// Convert InArgument(bool) to string.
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
        /// On or Off as string.
        /// </returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Compares text, so any literal true gives "On". False, a non-literal expression or a
            // missing argument gives "Off".
            if (base.Convert(value, targetType, parameter, culture).ToString() == "True")
            {
                return "On";
            }

            return "Off";
        }
    }
}
