using System;
using System.Activities;
using System.Activities.Expressions;
using System.Activities.Presentation.Model;
using System.Globalization;
using System.Windows.Data;

namespace GALRARIX.Workflow.Presentation.Activities.Converters
{
    /// <summary>
    /// Converts InArgument from xaml to desired type, for example from ModelItem to Int etc.
    /// </summary>
    /// <typeparam name="T">
    /// Type for conversion.
    /// </typeparam>
    public class InArgumentConverter<T> : IValueConverter
    {
        /// <summary>
        /// Convert InArgumenton to desired Type.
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
        /// Desired Type.
        /// </returns>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture and parameter are ignored; only the argument's literal value matters.
            return this.Convert(value);
        }

        /// <summary>
        /// Convert InArgumenton to desired Type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// Desired Type.
        /// </returns>
        protected virtual T Convert(object value)
        {
            // Accepts either a designer ModelItem wrapping the argument or the argument itself.
            var argument = (value as ModelItem)?.GetCurrentValue() as InArgument<T>;
            if (argument == null)
            {
                argument = value as InArgument<T>;
            }

            if (argument != null)
            {
                // Only literal expressions can be read at design time; any other expression gives
                // default(T).
                var literal = argument.Expression as Literal<T>;
                if (literal != null)
                {
                    return literal.Value;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Convert desired Type back to InArgumenton Type.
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
        /// InArgumenton Type.
        /// </returns>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.ConvertBack(value);
        }

        /// <summary>
        /// Convert desired Type back to InArgumenton Type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// InArgumenton Type.
        /// </returns>
        protected virtual InArgument<T> ConvertBack(object value)
        {
            // A value of the wrong type produces an argument with no expression and does not
            // throw.
            if (!(value is T) && (value != null))
            {
                return new InArgument<T>();
            }

            // Null becomes default(T). For int that is a literal 0, for string a null literal.
            T _value = value != null ? (T)value : default(T);
            return new InArgument<T>(new Literal<T>(_value));
        }
    }
}
