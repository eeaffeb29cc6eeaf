/*
 * Validates a text value as a double between configurable bounds, and also rejects every value
 * while UserMinimumValue is not below UserMaximumValue. Each Validate call first copies the
 * default bound strings and the default range flag into the public MinimumValue, MaximumValue and
 * ApplyMinMaxRange. Whenever both defaults are non-empty, those public settings therefore last
 * only until the next call. Bounds are parsed with the invariant culture and the input with the
 * current culture.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class DualDoubleRangeValidationRule : ValidationRule
    {
        /// <summary>
        /// Start as the invariant-culture text of the constructor's two literals and change only
        /// through SetDefaultMinimumMaximumString.
        /// </summary>
        private string DefaultMinimumValue { get; set; }
        private string DefaultMaximumValue { get; set; }

        public bool ApplyDefaultMinMaxRange { get; set; }
        public bool UserCompareMinMaxValues { get; set; }
        public double UserMinimumValue { get; set; }
        public double UserMaximumValue { get; set; }

        public String MinimumValue { get; set; }
        public String MaximumValue { get; set; }
        public bool ApplyMinMaxRange { get; set; }

        public DualDoubleRangeValidationRule()
        {
            SetDefaultMinimumMaximumString((-1.7958954417274534e+308).ToString(CultureInfo.InvariantCulture), (1.7958954417274534e+308).ToString(CultureInfo.InvariantCulture));
            UserCompareMinMaxValues = true;
        }

        /// <summary>
        /// A null argument keeps the previous default for that side. Every call switches
        /// ApplyDefaultMinMaxRange on, and Validate copies that flag into ApplyMinMaxRange.
        /// </summary>
        public void SetDefaultMinimumMaximumString(string minimum, string maximum)
        {
            if (maximum != null)
            {
                DefaultMaximumValue = maximum;
            }

            if (minimum != null)
            {
                DefaultMinimumValue = minimum;
            }
            this.ApplyDefaultMinMaxRange = true;
        }
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            // A null value counts as valid before any bound is examined.
            if (value==null)
            {
                return new ValidationResult(true, null);
            }

            // Only actual strings are validated; any other type, for example a boxed double,
            // yields the setup error.
            if (value.GetType() != typeof(String))
            {
                return new ValidationResult(false, XamlResourceHelper.GetString("ValidationSetupError"));
            }

            // If either default is empty, whatever was assigned to MinimumValue and MaximumValue
            // is used instead.
            if (DefaultMinimumValue.Length > 0 && DefaultMaximumValue.Length > 0)
            {
                MinimumValue = DefaultMinimumValue;
                MaximumValue = DefaultMaximumValue;
            }

            // Overwrites any value set directly on ApplyMinMaxRange. The constructor sets the
            // default flag to true, so the range applies unless ApplyDefaultMinMaxRange is
            // cleared.
            ApplyMinMaxRange = ApplyDefaultMinMaxRange;
            ValidationResult result =
                new ValidationResult(true, null);

            if (!NumericValidator.AreAllValidNumericCharsInvariant(MinimumValue,false,false,false) ||
                !NumericValidator.AreAllValidNumericCharsInvariant(MaximumValue, false, false, false))
            {
                string message2 = String.Format(CultureInfo.CurrentCulture,
                                                XamlResourceHelper.GetString("DoubleValidationPropertyError"),
                                                MinimumValue);
                return new ValidationResult(false, message2);
            }

            string strValue = (value ?? string.Empty).ToString();
            if (strValue.Length > 0)
            {
                if (!NumericValidator.AreAllValidNumericChars(strValue,false,false,false))
                {
                    string message3 = String.Format(CultureInfo.CurrentCulture,
                                                    XamlResourceHelper.GetString("OnlyNumbers"),
                                                    MinimumValue);
                    return new ValidationResult(false, message3);
                }
            }

            double minimum = Double.Parse(MinimumValue, System.Globalization.CultureInfo.InvariantCulture);
            double maximum = Double.Parse(MaximumValue, System.Globalization.CultureInfo.InvariantCulture);
            double inputDoubleValue = 0;

            if (UserCompareMinMaxValues)
            {
                // Checked regardless of the input: with UserMinimumValue 5 and UserMaximumValue 5,
                // every non-null string is rejected, including one inside the bounds.
                if (UserMinimumValue >= UserMaximumValue)
                {
                    string message4 = String.Format(CultureInfo.CurrentCulture,
                                                    XamlResourceHelper.GetString("MinimumGreaterThanMaximum"),
                                                    MinimumValue);
                    return new ValidationResult(false, message4);
                }
            }
            
            try
            {
                if (strValue.Length > 0)
                {
                    // Empty input is not parsed and keeps the value 0.
                    inputDoubleValue = Double.Parse(strValue, CultureInfo.CurrentCulture);
                }
            }
            catch (Exception e)
            {
                // The parse exception's own message becomes the format string, with the bounds as
                // its arguments.
                string message = String.Format(CultureInfo.CurrentCulture,
                                               e.Message,
                                               MinimumValue,
                                               MaximumValue);
                return new ValidationResult(false, message);
            }


            if (ApplyMinMaxRange)
            {
                // Both ends are inclusive, and empty input fails here even though its value 0 may
                // lie in range.
                if (inputDoubleValue < minimum || inputDoubleValue > maximum || strValue.Length==0)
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
                // Without a range, only empty input is rejected.
                if (strValue.Length == 0)
                {
                    string message = String.Format(CultureInfo.CurrentCulture,
                                                   XamlResourceHelper.GetString("FieldCannotBeEmpty"),
                                                   MinimumValue);
                    return new ValidationResult(false, message);
                }
            }

            return result;
        }
    }
}
