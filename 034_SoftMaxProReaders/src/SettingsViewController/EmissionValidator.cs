using System.Globalization;
using System.Windows.Controls;

namespace SoftMaxPro.Readers.SettingsViewController
{
    using Properties = SoftMaxPro.ReadersCommon.Properties;

    /// <summary>
    /// ValidationRule class to Emission wavelength data
    /// </summary>
    public class EmissionValidator : ExcitationEmissionValidator
    {
        /// <summary>
        /// Gets or sets minimum emission wavelength
        /// </summary>
        public int MinEmissionRange { get; set; }

        /// <summary>
        /// Gets or sets maximum emission wavelength
        /// </summary>
        public int MaxEmissionRange { get; set; }

        /// <summary>
        /// Validate method for Emission wavelength data
        /// </summary>
        /// <param name="value">Data entered in the nano text box.</param>
        /// <param name="cultureInfo"> Culture Information of the data.</param>
        /// <returns> Validation result</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The range is formatted with the current UI culture so the message matches the user's
            // number format.
            string outOfRange = string.Format(CultureInfo.CurrentCulture, Properties.Resources.EmissionOutOfRange, MinEmissionRange, MaxEmissionRange);

            // Emission text goes to the same shared check, so zero handling follows ValidateZero
            // as set on this instance.
            return DoValidate(value, MinEmissionRange, MaxEmissionRange, Properties.Resources.EmissionInteger, outOfRange);
        }
    }
}
