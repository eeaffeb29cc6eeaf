/*
 * Turns a bound string into an array by splitting it at carriage returns and trimming each piece.
 * A null or empty string gives an empty array.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GALRARIX.SoftMaxProGxP.Converters
{
    [ValueConversion(typeof(string), typeof(string[]))]
    public class StringToStringListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = (string) value;

            if (string.IsNullOrEmpty(str))
                return new string[0];

            // With "\r\n" line breaks, the "\n" stays at the start of the next piece and Trim
            // removes it, so "a\r\n b" gives "a" and "b".
            var subStrings = str.Split('\r');
            var result = new string[subStrings.Length];
            for (int i = 0; i < subStrings.Length; ++i)
            {
                result[i] = subStrings[i].Trim();
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
