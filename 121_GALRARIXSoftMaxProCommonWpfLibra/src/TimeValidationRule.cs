/*
 * Shared check for the time-field rules: the value's text is parsed as a current-culture integer,
 * then tested against 0 to maxValue inclusive. A parse failure or an out-of-range value returns a
 * failing result carrying the caller's message.
 */
using System;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public abstract class TimeValidationRule : ValidationRule
    {
        protected ValidationResult DoValidate(object value, int maxValue, 
            string errorCannotParse, string outOfRange)
        {
            string stringValue= value.ToString();
            int intValue = -1;
            if (!Int32.TryParse(stringValue, System.Globalization.NumberStyles.Float, 
                System.Globalization.CultureInfo.CurrentCulture, out intValue))
            {
                return new ValidationResult(false, errorCannotParse);
            }
            // Both ends are inclusive: with maxValue 99, "0" and "99" pass, while "-1" and "100"
            // fail.
            if ((intValue < 0) || (intValue > maxValue))
            {
                return new ValidationResult(false, outOfRange);
            }
            return new ValidationResult(true, null);
        }
    }
}
