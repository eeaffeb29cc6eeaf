using System.Globalization;
using System.Windows.Controls;

namespace SoftMaxPro.Readers.SettingsViewController
{
    using Properties = SoftMaxPro.ReadersCommon.Properties;

    /// <summary>
    /// ValidationRule class to wavelength data
    /// </summary>
    public class WavelengthValidator : ExcitationEmissionValidator
    {
        /// <summary>
        /// Gets or sets minimum wavelength
        /// </summary>
        public int MinWavelengthRange { get; set; }

        /// <summary>
        /// Gets or sets maximum wavelength
        /// </summary>
        public int MaxWavelengthRange { get; set; }

        /// <summary>
        /// Validate method for wavelength data
        /// </summary>
        /// <param name="value">Data entered in the nano text box.</param>
        /// <param name="cultureInfo"> Culture Information of the data.</param>
        /// <returns> Validation result</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Resources are formatted with the min then the max, in that order; the resource
            // placeholders must match.
            string outOfRange = string.Format(CultureInfo.CurrentCulture, Properties.Resources.WavelengthOutOfRange, MinWavelengthRange, MaxWavelengthRange);

            // Generic wavelength messages; behaviour is the same as the excitation and emission
            // validators apart from the text.
            return DoValidate(value, MinWavelengthRange, MaxWavelengthRange, Properties.Resources.WavelengthInteger, outOfRange);
        }
    }
}
