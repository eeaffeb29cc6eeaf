/*
 * Validates a millisecond value by calling the shared TimeValidationRule check with an upper bound
 * of 999 and the millisecond-specific localized error messages.
 */
using System.Windows.Controls;
using System.Globalization;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class MillisecondValidationRule : TimeValidationRule
    {
        const int MaxValue = 999;
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return DoValidate(value, MaxValue,
                XamlResourceHelper.GetString("MillisecondInteger"), XamlResourceHelper.GetString("MillisecondRange"));
        }
    }
}
