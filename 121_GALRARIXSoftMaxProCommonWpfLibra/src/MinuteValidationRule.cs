/*
 * Validates a minute value by calling the shared TimeValidationRule check with an upper bound of
 * 99 and the minute-specific localized error messages.
 */
using System.Windows.Controls;
using System.Globalization;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
	public class MinuteValidationRule : TimeValidationRule
	{
        const int MaxMinuteAnsSecondValue = 99;
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
            return DoValidate(value, MaxMinuteAnsSecondValue, 
                XamlResourceHelper.GetString("MinuteInteger"), XamlResourceHelper.GetString("MinuteRange"));
		}
	}
}
