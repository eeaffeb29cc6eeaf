/*
 * Extends the integer range rule so that input exactly matching one of ValidFiltersWavelengths is
 * accepted, even when it would fail the range check.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;

    public class IntegerRangeValidationWithFiltersWavelengthsRule : IntegerRangeValidationRule
    {
        public Collection<double> ValidFiltersWavelengths { get; set; }

        private bool FilterWavelengthIsAllowed(string s)
        {
            if (this.ValidFiltersWavelengths == null)
            {
                return false;
            }
            // Formats each wavelength with the "0F" pattern in the current culture and compares it
            // to the input as exact text; a null list allows nothing.
            return this.ValidFiltersWavelengths.Any(dVal => (dVal.ToString("0F", CultureInfo.CurrentCulture)) == s);
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult rrResult = this.SetValue(value);
            // A setup failure or null input ends here with SetValue's result, so neither the list
            // nor the base range check is consulted.
            if (!rrResult.IsValid || value == null)
            {
                return rrResult;
            }
            if (this.FilterWavelengthIsAllowed(this.InputString))
            {
                return rrResult;
            }
            return base.Validate(value, cultureInfo);
        }
    }
}
