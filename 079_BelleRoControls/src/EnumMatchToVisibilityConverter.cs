using System;
using System.Windows;
using System.Globalization;

namespace BelleRo.Controls
{
	/// <summary>
	/// Match enum values defined in a UI with the data model using a binding. If the bound enum value is the same as the
	/// parameter's enum value, the output visibility is Visibility.Visible. Otherwise, the output visibility is Visibility.Collapsed.
	/// </summary>
	public class EnumMatchToVisibilityConverter : EnumMatchToBooleanConverter {
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var isMatch = base.Convert(value, targetType, parameter, culture);
			// An UnsetValue from the boolean match is passed on.
			if (!(isMatch is bool))
				return isMatch;
			return (bool)isMatch ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
