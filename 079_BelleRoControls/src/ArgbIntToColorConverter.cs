using System;
using System.Globalization;
using System.Windows.Data;

namespace BelleRo.Controls
{
	/// <summary>
	/// Assume an incoming int has its bytes stored as BGRA, and create a System.Drawing.Color object for them.
	/// </summary>
	public class ArgbIntToColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A non-int value becomes int.MaxValue, whose low three bytes give white.
			var iColor = value is int ? (int)value : int.MaxValue;
			var bytes = BitConverter.GetBytes(iColor);
			// Alpha is always 255; the top byte of the int is ignored. For example 0x00FF8000
			// gives R=255, G=128, B=0.
			var color = System.Drawing.Color.FromArgb(255, bytes[2], bytes[1], bytes[0]);
			return color;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is System.Drawing.Color))
				return 0;
			
			var color = (System.Drawing.Color)value;

			// Writes alpha 255 into the top byte, so the result is always negative as an int.
			return (BitConverter.ToInt32(new byte[] { color.B, color.G, color.R, 255 }, 0));
		}
	}
}
