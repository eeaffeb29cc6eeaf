using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace BelleRo.Controls
{
	/// <summary>
	/// Convert a boolean "needScrollBar" to a ScrollBarVisibility.
	/// </summary>
	[ValueConversion(typeof(Boolean), typeof(ScrollBarVisibility))]
	public class BooleanToScrollBarVisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Converts a boolean to a ScrollBarVisibility, where true is visible and false is hidden.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Anything that is not a boolean, including null, is treated as false.
			var needScrollBar = false;
			if (value is Boolean)
			{
				needScrollBar = (Boolean)value;
			}
			// Hidden rather than Disabled keeps the content scrollable without showing the bar.
			var scrollBarVisibility = ScrollBarVisibility.Hidden;
			if (needScrollBar)
			{
				scrollBarVisibility = ScrollBarVisibility.Visible;
			}
			return scrollBarVisibility;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only Visible maps back to true; Auto, Hidden and Disabled all give false.
			return (value is ScrollBarVisibility && (ScrollBarVisibility)value == ScrollBarVisibility.Visible);
		}
	}
}
