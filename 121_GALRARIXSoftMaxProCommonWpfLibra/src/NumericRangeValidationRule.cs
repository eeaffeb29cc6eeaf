/*
 * Abstract base for numeric range rules; SetValue checks the bound value's type and stores its
 * text in InputString for the derived rules.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
	using System.Windows.Controls;

	public abstract class NumericRangeValidationRule : ValidationRule
	{
		public string MinimumValue { get; set; }

		public string MaximumValue { get; set; }

		public bool ApplyMinMaxRange { get; set; }

		public string InputString { get; set; }

		protected ValidationResult SetValue(object value)
		{
			// Null returns valid without updating InputString, so the last text is kept; any value
			// that is not a string is reported as a setup error.
			if (value == null)
			{
				return new ValidationResult(true, null);
			}

			if (value.GetType() != typeof(string))
			{
				return new ValidationResult(false, XamlResourceHelper.GetString("ValidationSetupError"));
			}

			ValidationResult iResult = new ValidationResult(true, null);
			InputString = (value ?? string.Empty).ToString();
			return iResult;
		}
	}
}
