namespace GALRARIX.PlateMap.Converters
{
    using System;
    using GALRARIX.PlateMapModel;
    using System.Windows.Data;

    /// <summary>
    /// Handles converting Direction objects to bool for the Directions settings in the Template Editor.
    /// 
    /// Apologies for the length of this; but for this particular control, most of the converters were similar,
    /// but the values don't map 1 to 1; it's easier to just handle it all in 1 class than try to make 4
    /// converters which have most of the logic in common.
    /// </summary>
    [ValueConversion(typeof(AssignSeriesDirection), typeof(bool))]
    public class DirectionsSettingsEnumToBool : IValueConverter
    {
        /// <summary>
        /// Convert.
        /// </summary>
        /// <param name="value">The value<see cref="object"/>.</param>
        /// <param name="targetType">The targetType<see cref="Type"/>.</param>
        /// <param name="parameter">The parameter<see cref="object"/>.</param>
        /// <param name="culture">The culture<see cref="System.Globalization.CultureInfo"/>.</param>
        /// <returns>The <see cref="object"/>.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter is the option button's index as a string, "0" to "3"; a non-string
            // parameter throws here rather than returning false.
            var parameterString = (string)parameter;
            // An unboxing cast, so a null or non-direction value throws instead of clearing every
            // button.
            var directionValue = (AssignSeriesDirection)value;

            if (directionValue == AssignSeriesDirection.Top && parameterString == "0")
            {
                return true;
            }

            if (directionValue == AssignSeriesDirection.Bottom && parameterString == "1")
            {
                return true;
            }

            if (directionValue == AssignSeriesDirection.Left && parameterString == "2")
            {
                return true;
            }

            if (directionValue == AssignSeriesDirection.Right && parameterString == "3")
            {
                return true;
            }

            // Each button is checked only for its own direction, so exactly one of the four option
            // buttons matches any of the four directions.
            return false;
        }

        /// <summary>
        /// Maps a checked option button back to its direction; the parameter is the same "0" to "3"
        /// index used by Convert.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parameterString = (string)parameter;
            var isSelected = (bool)value;

            // Non-short-circuit &, so the string compare runs even when the button is unchecked;
            // the result is the same as with &&.
            if (parameterString == "0" & isSelected)
            {
                return AssignSeriesDirection.Top;
            }

            if (parameterString == "1" & isSelected)
            {
                return AssignSeriesDirection.Bottom;
            }

            if (parameterString == "2" & isSelected)
            {
                return AssignSeriesDirection.Left;
            }

            if (parameterString == "3" & isSelected)
            {
                return AssignSeriesDirection.Right;
            }

            // An unchecked button leaves the source as it is, so the button just chosen keeps its
            // direction; a checked button with an index outside "0" to "3" yields this direction.
            return isSelected ? (object)AssignSeriesDirection.Top : Binding.DoNothing; // Default Direction
        }
    }
}
