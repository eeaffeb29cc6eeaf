using System.Globalization;
using System.Windows.Controls;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// This class Provides functionality to validate input of Start element in Excitation and Emission
    /// Spectrum dialogs
    /// </summary>
    public class StartValidator : ExcitationEmissionValidator
    {
        #region Members

        private const int minStartRange = 200;
        private const int maxStartRange = 1000;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for StartValidator
        /// </summary>
        public StartValidator()
        {
            // The default range is 200 to 1000. Callers may narrow it through the properties, and
            // the message uses the same values.
            this.MinStartRange = minStartRange;
            this.MaxStartRange = maxStartRange;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Start minimum range
        /// </summary>
        public int MinStartRange { get; set; }

        /// <summary>
        /// Start maximum range
        /// </summary>
        public int MaxStartRange { get; set; }
        #endregion

        #region IValidationRule members

        /// <summary>
        /// This method validates the given string value to see if it is in proper
        /// ensemble format. 
        /// </summary>
        /// <param name="value">object value</param>
        /// <param name="cultureInfo">CultureInfo </param>
        /// <returns>ValidationResult - indicates if the validation succeeded</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The message is filled with the current range so it matches the bounds checked below.
            string rangeErrorMessage = string.Format(
                CultureInfo.CurrentCulture,
                ReadersCommon.Properties.Resources.StartOutOfRange,
                this.MinStartRange,
                this.MaxStartRange);

            return DoValidate(value, this.MinStartRange, this.MaxStartRange, ReadersCommon.Properties.Resources.StartInteger, rangeErrorMessage);
        }
        #endregion
    }
}
