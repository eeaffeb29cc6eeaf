/*
 * A WPF value converter that maps an enum value to true when its text matches the converter
 * parameter, and maps true back to the enum member named by the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing value or parameter gives false rather than an exception.
            if (value == null || parameter == null)
            {
                return false;
            }

            var valueText = value.ToString();
            var parameterText = parameter.ToString();
            // The comparison is by name and ignores case. For example, the value Square and the
            // parameter "square" give true.
            return valueText.Equals(parameterText, StringComparison.OrdinalIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return null;
            }

            var isMatched = (bool)value;
            var parameterText = parameter.ToString();
            // Only true converts back. A false or unchecked state yields null, which leaves no
            // enum value chosen.
            if (isMatched)
            {
                // Enum.Parse throws when the parameter text is not a member name of targetType.
                return Enum.Parse(targetType, parameterText);
            }
            return null;
        }
    }
}
