/*
 * Validates a text field as a double within string-held bounds, layered on the base numeric range
 * rule. The result of the base SetValue call gates everything that follows. Next the bound strings
 * are checked with invariant rules and parsed, and the input is checked character by character and
 * parsed in the current culture. Finally either the range or non-emptiness is enforced, depending
 * on ApplyMinMaxRange.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class DoubleRangeValidationRule : NumericRangeValidationRule
    {

        /// <summary>
        /// Passed negated to every NumericValidator call in Validate.
        /// </summary>
        public bool AllowScientificNotation { get; set; }

        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
           ValidationResult result =SetValue(value);
           // A failed base result, or a null value, is returned as it is.
           if (!result.IsValid || value==null)
           {
               return result;
           }

            // The minimum string is checked only when the input is non-empty, while the maximum
            // string is checked every time.
            if ((InputString.Length > 0 &&
                 !NumericValidator.AreAllValidNumericCharsInvariant(MinimumValue, false, !AllowScientificNotation, false)) ||
                !NumericValidator.AreAllValidNumericCharsInvariant(MaximumValue, false, !AllowScientificNotation, false))
            {
                string message = String.Format(CultureInfo.CurrentCulture,
                                                XamlResourceHelper.GetString("DoubleValidationMinMaxValueError"),
                                                MinimumValue);
                return new ValidationResult(false, message);
            }

            double minimum = Double.Parse(MinimumValue, System.Globalization.CultureInfo.InvariantCulture);
            double maximum = Double.Parse(MaximumValue, System.Globalization.CultureInfo.InvariantCulture);
            string message2 = String.Format(CultureInfo.CurrentCulture,
                                              XamlResourceHelper.GetString("OnlyNumbers"),
                                              MinimumValue);

            if (!NumericValidator.AreAllValidNumericChars(InputString, false, !AllowScientificNotation, false))
            {
                return new ValidationResult(false, message2);
            }

            double inputDoubleValue = 0;

            if (InputString.Length > 0)
            {
                // The bounds use the invariant culture but the input uses the current culture, so
                // a decimal separator in the input follows the user's culture.
                bool parseResult = Double.TryParse(InputString,NumberStyles.Float,CultureInfo.CurrentCulture, out inputDoubleValue);

                if (!parseResult)
                {
                    return new ValidationResult(false, message2);
                }
            }

            if (ApplyMinMaxRange)
            {
                // Empty input keeps the value 0 but is still rejected here by the length test.
                // With bounds "0" and "10", input "12" fails because 12 > 10, while "10" passes
                // because both ends are inclusive.
                if (inputDoubleValue < minimum || inputDoubleValue > maximum || InputString.Length == 0)
                {
                    string message = String.Format(CultureInfo.CurrentCulture,
                                                  XamlResourceHelper.GetString("ValidationRangeError"),
                                                  MinimumValue,
                                                  MaximumValue);
                    return new ValidationResult(false, message);
                }
            }
            else
            {
                if (InputString.Length == 0)
                {
                    string message = String.Format(CultureInfo.CurrentCulture,
                                                   XamlResourceHelper.GetString("FieldCannotBeEmpty"),
                                                   MinimumValue);
                    return new ValidationResult(false, message);
                }
            }

            // Returns the base rule's successful result.
            return result;
        }
    }
}
