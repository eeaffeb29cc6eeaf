using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace BelleRo.Controls
{
	/// <summary>
	/// Wpf colors are defined as System.Windows.Media.Color, whereas our ColorPicker uses System.Drawing.Color.  This converter allows for their respective goals within a Binding.
	/// </summary>
	public class DrawingColorToMediaColorConverter : IValueConverter {
		/// <summary>
		/// Channels are copied one to one, alpha included.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (!(value is System.Drawing.Color))
				return DependencyProperty.UnsetValue;
			
			var color = (System.Drawing.Color)value;
				
			return (System.Windows.Media.Color.FromArgb(color.A,color.R,color.G,color.B));
		}
		public object ConvertBack(object value, Type targetType, object parameter,CultureInfo culture) {
			// Here Color is System.Windows.Media.Color from the using directives.
			if (!(value is Color))
				return DependencyProperty.UnsetValue;
			
			var color = (Color)value;
			return (System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
		}
	}
}
