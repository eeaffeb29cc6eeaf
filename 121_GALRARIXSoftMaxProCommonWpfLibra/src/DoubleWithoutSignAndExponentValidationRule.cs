/*
 * Validates text as a non-negative double parsed in the current culture. It returns a resource
 * message for text that doesn't parse, has more than one decimal point or is negative. Null and
 * blank input are treated as valid, and parsing follows the same two steps as
 * DoubleValidationRule.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// This class provides the description of the <see cref="DoubleWithoutSignAndExponentValidationRule"/>.
    /// </summary>    
    public class DoubleWithoutSignAndExponentValidationRule : ValidationRule
    {
        /// <summary>
        /// Validate the input whether it is a valid double number or not.
        /// </summary>        
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult cValidationResult = null;

            if (value != null)
            {

                // Text made only of whitespace passes as valid.
                if (value.ToString().Trim().Length > 0)
                {
                    string mValue = value.ToString();
                    double mTmpValue = 0;
                    // A successful parse is turned into invariant text, so a valid number never
                    // has more than one '.'. For example, "1,5" parsed in a comma-decimal culture
                    // becomes "1.5", which splits into two parts.
                    if (double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out mTmpValue))
                    {
                        mValue = mTmpValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    // Text that didn't parse keeps its raw form here, so "3.4.5" splits into three
                    // parts and takes the extra-decimal-points branch.
                    if (mValue.Split('.').Length <= 2)
                    {
                        double mResult;
                        if (double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out mResult))
                        {
                            // The sign is judged on the parsed value. "-0.5" gives -0.5 and fails,
                            // while "0" and "-0" pass because -0.0 is not less than zero.
                            if (mResult < 0)
                            {
                                value = string.Empty;
                                cValidationResult = new ValidationResult(false, Resources.Negative_Number);
                                
                            }
                            else
                            {
                                cValidationResult = new ValidationResult(true, String.Empty);
                            }
                        }
                        else
                            cValidationResult = new ValidationResult(false, Resources.Invalid_Characters);
                    }
                    else
                        cValidationResult = new ValidationResult(false, Resources.Extra_decimal_points);

                }
                else
                    cValidationResult = new ValidationResult(true, String.Empty);
            }
            else
                cValidationResult = new ValidationResult(true, Resources.Invalid_Characters);

            return cValidationResult;
        }
    }
}
