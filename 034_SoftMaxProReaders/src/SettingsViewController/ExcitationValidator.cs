using System.Globalization;
using System.Windows.Controls;

namespace SoftMaxPro.Readers.SettingsViewController
{
    using Properties = SoftMaxPro.ReadersCommon.Properties;

    /// <summary>
    /// ValidationRule class to Excitation wavelength data
    /// </summary>
    public class ExcitationValidator : ExcitationEmissionValidator
    {
        /// <summary>
        /// Gets or sets minimum excitation wavelength
        /// </summary>
        public int MinExcitationRange { get; set; }

        /// <summary>
        /// Gets or sets maximum excitation wavelength
        /// </summary>
        public int MaxExcitationRange { get; set; }

        /// <summary>
        /// Validate method for Excitation wavelength data
        /// </summary>
        /// <param name="value">Data entered in the nano text box.</param>
        /// <param name="cultureInfo"> Culture Information of the data.</param>
        /// <returns> Validation result</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Min and max are put into the message at validation time, so binding changes to the
            // range show up in the error text.
            string outOfRange = string.Format(CultureInfo.CurrentCulture, Properties.Resources.ExcitationOutOfRange, MinExcitationRange, MaxExcitationRange);

            // Excitation-specific messages are given to the shared check; all parsing and range
            // rules live in DoValidate.
            return DoValidate(value, MinExcitationRange, MaxExcitationRange, Properties.Resources.ExcitationInteger, outOfRange);
        }
    }
}
