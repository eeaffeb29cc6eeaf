using System.Diagnostics;
using System.Globalization;
using System.Windows.Controls;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// ValidationRule class to Excitation and Emission wavelength data
    /// </summary>
    public abstract class ExcitationEmissionValidator : ValidationRule
    {
        #region properties

        /// <summary>
        /// Gets or sets a value indicating whether validatezero
        /// </summary>
        public bool ValidateZero
        {
            get
            {
                return this.mValidateZero;
            }

            set
            {
                // When false, zero is accepted without a range check, as an "unset" or "all"
                // value; the default true makes zero obey the range.
                this.mValidateZero = value;
            }
        }

        #endregion

        /// <summary>
        /// Common validation method for Excitation and Emission wavelength data
        /// </summary>
        /// <param name="value">Data entered in the nano text box.</param>
        /// <param name="minValue">Minimum Wavelength in the drop down</param>
        /// <param name="maxValue">Maximum Wavelength in the drop down</param>
        /// <param name="errorCannotParse"> Error message for value not an integer</param>
        /// <param name="outOfRange">Error message for data out of range</param>
        /// <returns>Validation result</returns>
        protected ValidationResult DoValidate(object value, int minValue, int maxValue, string errorCannotParse, string outOfRange)
        {
            // A null value is reported as unparsable, not as out of range.
            if (value == null)
            {
                return new ValidationResult(false, errorCannotParse);
            }

            string valueString = value.ToString();
            int numValue = -1;

            // NumberStyles.Float still requires a whole-number result: "500" and "5e2" parse, but
            // "500.5" fails because TryParse for int rejects fractions.
            if (!int.TryParse(valueString, NumberStyles.Float, CultureInfo.CurrentCulture, out numValue))
            {
                return new ValidationResult(false, errorCannotParse);
            }

            // Zero skips the range check only when it is not being validated, so a zero sentinel
            // can pass even when min is above zero.
            if (!ValidateZero && numValue == 0)
            {
                // Stop further processing
                return new ValidationResult(true, null);
            }

            // Both bounds are inclusive: with 250..850, 250 and 850 pass and 851 fails.
            if (numValue < minValue || numValue > maxValue)
            {
                Trace.WriteLine(outOfRange);
                return new ValidationResult(false, outOfRange);
            }

            return new ValidationResult(true, null);
        }

        /// <summary>
        /// Field for <see cref="ValidateZero"/>.
        /// </summary>
        private bool mValidateZero = true;
    }
}
