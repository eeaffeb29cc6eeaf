/*
 * Checks that text bound to a WPF control parses as a double in the current culture, and returns a
 * resource message when it doesn't. Null and blank input pass as valid.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// This class provides the description of the DoubleValidationRule.
    /// </summary>    
    public class DoubleValidationRule : ValidationRule
    {
        /// <summary>
        /// Validate the input whether it is a double or not.
        /// </summary>        
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult cValidationResult = null;

            if (value != null)
            {

                // Text made only of whitespace counts as empty and passes.
                if (value.ToString().Trim().Length > 0)
                {
                    string mValue = value.ToString();
                    double mTmpValue = 0;
                    // Parsing uses the thread's current culture rather than the cultureInfo
                    // argument. A successful parse is rewritten in invariant form, so its only
                    // separator is '.'.
                    if (double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out mTmpValue))
                    {
                        mValue = mTmpValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    // Only text that failed to parse can reach the else branch. In an en-US
                    // culture, "1.2.3" keeps its three parts and gets the extra-decimal-points
                    // message. "12a" splits into one part and then fails the second parse below.
                    if (mValue.Split('.').Length <= 2)
                    {
                        double mResult;
                        if (double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out mResult))
                            cValidationResult = new ValidationResult(true, String.Empty);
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
