/*
 * Validates a second value by calling the shared TimeValidationRule check with an upper bound of
 * 99 and the second-specific localized error messages.
 */
using System.Windows.Controls;
using System.Globalization;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
	public class SecondValidationRule : TimeValidationRule
	{
        const int MaxMinuteAnsSecondValue = 99;
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
            return DoValidate(value, MaxMinuteAnsSecondValue, 
                XamlResourceHelper.GetString("SecondInteger"), XamlResourceHelper.GetString("SecondRange"));
		}
	}
}
