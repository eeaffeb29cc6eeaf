/*
 * Validates an hour value by calling the shared TimeValidationRule check with an upper bound of 99
 * and the hour-specific localized error messages.
 */
using System.Windows.Controls;
using System.Globalization;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class HourValidationRule : TimeValidationRule
    {
        const int MaxHourValue = 99;
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return DoValidate(value, MaxHourValue,
                XamlResourceHelper.GetString("HourInteger"), XamlResourceHelper.GetString("HourRange"));
        }
    }
}
