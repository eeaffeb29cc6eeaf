using System;
using System.Windows;
using System.Globalization;

namespace BelleRo.Controls
{
	/// <summary>
	/// This is the inverse of <see cref="EnumMatchToVisibilityConverter"/>. If the bound enum value is the same as the parameter's enum value, the output visibility
	/// is Visibility.Collapsed. Otherwise, the output visibility is Visibility.Visible.
	/// </summary>
	public class InvertedEnumMatchToVisibilityConverter : EnumMatchToVisibilityConverter {
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var toVisibility = base.Convert(value,targetType,parameter,culture);
			// Any non-Visible result from the base converter becomes Visible.
			if (toVisibility is Visibility && ((Visibility)toVisibility != Visibility.Visible))
				return Visibility.Visible;
			// A match, or an UnsetValue from the base converter, both give Collapsed.
			return Visibility.Collapsed;
		}
		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			return DependencyProperty.UnsetValue;
		}
	}
}
