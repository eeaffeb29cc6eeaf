/*
 * Validates a bound value as a whole number with no sign, optionally inside a minimum and maximum
 * range. It starts from the result of SetValue. It then checks the limit strings and the input
 * text with NumericValidator using digits only, so any '+' or '-' is refused. Finally it parses
 * the input with Int32.TryParse and compares it with the parsed limits. Each failure returns a
 * ValidationResult with a formatted resource message; success returns the SetValue result
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Create a rule that checks that an integer has a valid minimum value (could be zero).
    /// </summary>
    public class IntegerRangeValidationRule : NumericRangeValidationRule
    {
        #region override
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A failed base result, or a null value, ends validation here before any numeric
            // check.
            ValidationResult baseResult = SetValue(value);
            if ((!baseResult.IsValid) || (value == null))
                return baseResult;

            int minValue, maxValue, val;
            if (InputString.Length > 0)
            {
                // The limits are vetted only when there is input text, and an empty limit string
                // passes this check because NumericValidator reports empty text as valid.
                if (!(NumericValidator.AreAllValidNumericChars(MinimumValue, true, false, false) && (NumericValidator.AreAllValidNumericChars(MaximumValue, true, false, false))))
                {
                    string errorMsg1 = String.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("IntegerValidationPropertyError"), MinimumValue);
                    return new ValidationResult(false, errorMsg1);
                }
            }

            minValue = Int32.Parse(MinimumValue, CultureInfo.CurrentCulture);
            maxValue = Int32.Parse(MaximumValue, CultureInfo.CurrentCulture);

            // Check that it is a valid integer.
            if (!(NumericValidator.AreAllValidNumericChars(InputString, true, false, false)))
            {
                string errorMsg2 = String.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("OnlyIntegers"), MinimumValue);
                return new ValidationResult(false, errorMsg2);
            }
            // Check that it can be converted.
            val = 0;
            // Text made only of digits can still overflow Int32: "99999999999" passes the
            // character check, TryParse fails, and the range message is returned.
            if ((InputString.Length > 0) && (!Int32.TryParse(InputString, out val)))
            {
                string errorMsg3 = String.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("ValidationRangeError"), MinimumValue, MaximumValue);
                return new ValidationResult(false, errorMsg3);
            }
            // If applying minimum and maximum range then check the value is inside the range.
            if (ApplyMinMaxRange)
            {
                // Empty input leaves val at 0, so the length test is what rejects it here.
                // Example: with limits "1" and "10", input "12" gives val 12 > 10 and a range
                // error.
                if ((val < minValue) || (val > maxValue) || (InputString.Length == 0))
                {
                    string errorMsg4 = String.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("ValidationRangeError"), MinimumValue, MaximumValue);
                    return new ValidationResult(false, errorMsg4);
                }
            }
            // Otherwise just check that the field is not empty.
            else if (InputString.Length == 0)
            {
                string errorMsg5 = String.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("FieldCannotBeEmpty"), MinimumValue);
                return new ValidationResult(false, errorMsg5);
            }
            return baseResult;
        }
        #endregion

    }
}
