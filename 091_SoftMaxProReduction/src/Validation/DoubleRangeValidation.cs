/*
 * Accepts text only when it is non-empty and parses as a floating-point number in the current
 * culture. Empty text, unparsable text and a null value each give a failed result with a resource
 * message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using SoftMaxPro.Reduction.Properties;

namespace SoftMaxPro.Reduction.Validation
{
	/// <summary>
	/// Validates whether the input text is empty or not a double type.
	/// </summary>
	public class DoubleRangeValidation : ValidationRule
	{
		public double MinimumValue { get; set; }
		public double MaximumValue { get; set; }

		public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
		{
			try
			{
				if (value.ToString().Length > 0)
				{
					if (!String.IsNullOrEmpty(value.ToString()))
					{
						double testDouble = 0.0;
						// NumberStyles.Float accepts signs, decimals and exponents such as "1e3"
						// but not thousands separators. In en-US, "1,000" is rejected while
						// "1000.5" passes.
						if (Double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out testDouble))
						{
							return new ValidationResult(true, null);
						}
						else
						{
							return new ValidationResult(false, Resources.InvalidCharacters);
						}
					}
				}
				else if(value.ToString().Length <= 0)
				{
					return new ValidationResult(false, Resources.FieldCannotBeEmpty);
				}
			}
			catch (Exception)
			{
				// A null value throws on ToString and ends up here, reported as invalid
				// characters.
				return new ValidationResult(false, Resources.InvalidCharacters);
			}

			return new ValidationResult(true, null);
		}
	}
}
