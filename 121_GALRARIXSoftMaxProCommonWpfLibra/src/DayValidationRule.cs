/*
 * Validates a day value by calling the shared TimeValidationRule check with an upper bound of 99
 * and the day-specific localized error messages.
 */
using System.Windows.Controls;
using System.Globalization;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
	public class DayValidationRule : TimeValidationRule
	{
        const int MaxDayValue = 99;
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
            return DoValidate(value, MaxDayValue, 
                XamlResourceHelper.GetString("DayInteger"), XamlResourceHelper.GetString("DayRange"));
        }
    }
}
