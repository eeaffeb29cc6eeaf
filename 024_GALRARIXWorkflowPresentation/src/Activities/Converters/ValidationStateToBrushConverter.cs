using System;
using System.Activities.Presentation.Validation;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace GALRARIX.Workflow.Presentation.Activities.Converters
{
    /// <summary>
    /// Changes color of text if activity is not valid.
    /// </summary>
    internal class ValidationStateToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Converts value to brush.
        /// </summary>
        /// <param name="value">
        /// Validation state.
        /// </param>
        /// <param name="targetType">
        /// Type to convert to.
        /// </param>
        /// <param name="parameter">
        /// The parameter can be a brush that will be used in case of Valid validation state.
        /// If no value is provided, Transparent brush used.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// Brush.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a ValidationState, including null, is treated as the default
            // enum value.
            var valueState = (value as ValidationState?) ?? default(ValidationState);
            // The brush passed as the parameter, or Transparent when there is none, is kept for
            // any state not matched below.
            Brush result = parameter as Brush ?? new SolidColorBrush(Colors.Transparent);

            switch (valueState)
            {
                case ValidationState.Error:
                // A parent with an invalid child is coloured like an error, so the problem can be
                // seen from above.
                case ValidationState.ChildInvalid:
                    result = new SolidColorBrush(Colors.Red);
                    break;
                case ValidationState.Warning:
                    result = new SolidColorBrush(Colors.Orange);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Is not supported.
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
        /// Nothing.
        /// </returns>
        /// <exception cref="NotImplementedException">
        /// Is not supported.
        /// </exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
