/*
 * Turns an int into its text for display, and parses text back to an int. Non-string or unparsable
 * input gives 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Controls
{
	[ValueConversion(typeof(int), typeof(string))]
	public class IntToStringConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			return value.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			var dValue = 0;
			
			var str = value as string;
			if (str != null) {
				try {
					// Parsing as double with the current culture accepts "3.7", and the cast
					// truncates toward zero: 3.7 gives 3, -3.7 gives -3.
					var newValue = double.Parse(str, CultureInfo.CurrentCulture);
					dValue = (int)newValue;
				}
				catch (FormatException exception) {
					ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Warning);
				}
			}
			return dValue;
		}
	}
}
