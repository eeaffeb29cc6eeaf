using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace BelleRo.Controls
{
	/// <summary>
	/// Opposite of EnumMatchToMultipleBooleanConverter, this IValueConverter allows for a bound enum property to return false if it matches any of the parameter values provided in a list (System.Array)
	/// </summary>
	public class InvertedMultipleEnumMatchToBooleanConverter : IValueConverter
	{
		/// <summary>
		/// The parameter is an array of enum member names; a match with any name yields false.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var arrayOfTypes = parameter as Array;
			if (arrayOfTypes == null)
			{
				return DependencyProperty.UnsetValue;
			}

			// Checking stops at the first match; an empty array returns true.
			foreach (var type in arrayOfTypes)
			{
				var enumString = type as string;
				// A non-string entry makes the whole result UnsetValue, even if an earlier entry
				// was checked.
				if (enumString == null)
				{
					return DependencyProperty.UnsetValue;
				}

				// value must not be null; an undefined enum value gives UnsetValue.
				if (!Enum.IsDefined(value.GetType(), value))
				{
					return DependencyProperty.UnsetValue;
				}

				// Throws if an entry is not a member of the bound enum type.
				var enumValue = Enum.Parse(value.GetType(), enumString);
				if (enumValue.Equals(value))
					return false;
			}

			return true;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
