using System;
using System.Linq;
using System.Windows.Data;

namespace BelleRo.Controls
{
	/// <summary>
	/// Returns true only when every bound value is true; with no values it returns true.
	/// </summary>
	public class BooleanAndMultipleBindingConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// evaluates Boolean.And function outside of a XAML - used for multiple binding of Button.IsEnabled. Found originally at http://wpftutorial.net/HowTo.html

			return values.Select(v => v is bool && (bool)v).Aggregate(true, (current, b) => current && b);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
