using System;
using System.Globalization;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Create a rule that checks that a signed integer has a valid minimum and maximum value.
    /// </summary>
    public class SignedIntegerRangeValidationRule : NumericRangeValidationRule
    {
        #region override
        /// <summary>
        /// Same flow as the unsigned rule, except that the last NumericValidator flag allows the
        /// current culture's plus and minus signs anywhere in the bounds and the input.
        /// </summary>
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            ValidationResult baseResult = SetValue(value);
            if ((!baseResult.IsValid) || (value == null))
                return baseResult;

            int minValue, maxValue, val;
            if (InputString.Length > 0)
            {
                // Sign characters are only filtered as characters here. A misplaced sign such as
                // "5-" passes this check and is left for Int32.Parse to reject.
                if (!(NumericValidator.AreAllValidNumericChars(MinimumValue, true, false, true) && (NumericValidator.AreAllValidNumericChars(MaximumValue, true, false, true))))
                {
                    string errorMsg1 = String.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("IntegerValidationPropertyError"), MinimumValue);
                    return new ValidationResult(false, errorMsg1);
                }
            }

            minValue = Int32.Parse(MinimumValue, CultureInfo.CurrentCulture);
            maxValue = Int32.Parse(MaximumValue, CultureInfo.CurrentCulture);

            // Check that it is a valid integer.
            if (!(NumericValidator.AreAllValidNumericChars(InputString, true, false, true)))
            {
                string errorMsg2 = String.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("OnlyIntegers"), MinimumValue);
                return new ValidationResult(false, errorMsg2);
            }
            // Check that it can be converted.
            val = 0;
            // Signed text that passes the character filter, for example "--3" or "3+", fails
            // TryParse and is reported as out of range.
            if ((InputString.Length > 0) && (!Int32.TryParse(InputString, out val)))
            {
                string errorMsg3 = String.Format(CultureInfo.CurrentCulture, XamlResourceHelper.GetString("ValidationRangeError"), MinimumValue, MaximumValue);
                return new ValidationResult(false, errorMsg3);
            }
            // If applying minimum and maximum range then check the value is inside the range.
            if (ApplyMinMaxRange)
            {
                // val stays 0 when the input is empty, so the explicit length test is what rejects
                // an empty field.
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
