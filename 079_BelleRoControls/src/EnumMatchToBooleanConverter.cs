using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace BelleRo.Controls
{
	/// <summary>
	/// Match enum values defined in a UI with the data model using a binding.
	/// </summary>
	public class EnumMatchToBooleanConverter : IValueConverter
	{
		/// <summary>
		/// The converter parameter names the enum member to compare against, such as "Red".
		/// </summary>
		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var enumString = parameter as string;
			if (enumString == null)
			{
				return DependencyProperty.UnsetValue;
			}

			// value must not be null; GetType would throw. A value outside the enum's defined
			// members gives UnsetValue.
			if (!Enum.IsDefined(value.GetType(), value))
			{
				return DependencyProperty.UnsetValue;
			}

			// Throws if the parameter is not a name or number for that enum type.
			var enumValue = Enum.Parse(value.GetType(), enumString);

			return enumValue.Equals(value);
		}

		public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var enumString = parameter as string;
			if (enumString == null)
			{
				return DependencyProperty.UnsetValue;
			}

			// Only the checked control writes its member back; an unchecked one leaves the source as it is.
			if (value is bool && !(bool)value)
			{
				return Binding.DoNothing;
			}

			return Enum.Parse(targetType, enumString);
		}
	}
}
