using System.Globalization;
using System.Windows.Controls;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// This class Provides functionality to validate input of Stop element in Excitation and Emission
    /// Spectrum dialogs
    /// </summary>
    public class StopValidator : ExcitationEmissionValidator
    {
        #region Members

        private const int minStopRange = 200;
        private const int maxStopRange = 1000;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for StopValidator
        /// </summary>
        public StopValidator()
        {
            this.MinStopRange = minStopRange;
            this.MaxStopRange = maxStopRange;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Stop minimum range
        /// </summary>
        public int MinStopRange { get; set; }

        /// <summary>
        /// Stop maximum range
        /// </summary>
        public int MaxStopRange { get; set; }
        
        /// <summary>
        /// Start value
        /// </summary>
        public int StartValue { get; set; }

        /// <summary>
        /// Indicates if the start value is in error
        /// </summary>
        public bool StartInErrorState { get; set; }

        /// <summary>
        /// Gets or sets the override message to show if stop is less than start
        /// </summary>
        public string OverrideTooltipMessage { get; set; }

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
            string rangeErrorMessage = string.Format(
                CultureInfo.CurrentCulture,
                ReadersCommon.Properties.Resources.StopOutOfRange,
                this.MinStopRange,
                this.MaxStopRange);

            // An invalid start blocks stop validation, since the order check compares against
            // StartValue.
            if (this.StartInErrorState)
            {
                return new ValidationResult(false, ReadersCommon.Properties.Resources.StartError);
            }

            //do normal Validation for RegularExpr, Inputvalue, InputWithinRange
            ValidationResult result = DoValidate(value, this.MinStopRange, this.MaxStopRange, ReadersCommon.Properties.Resources.StopInteger, rangeErrorMessage);

            if (result.IsValid)
            {
                // The stop must be strictly greater than the start; equal values fail. For
                // example, start 500 allows stops from 501.
                if (System.Convert.ToInt32(value, CultureInfo.CurrentCulture) <= this.StartValue)
                {
                    // The override message, when set, replaces the default wording only for this
                    // order error.
                    string message = string.IsNullOrEmpty(this.OverrideTooltipMessage) ? ReadersCommon.Properties.Resources.StopLessThanStart : this.OverrideTooltipMessage;
                    return new ValidationResult(false, message);
                }
            }
            else
            {
                return result;
            }
            return new ValidationResult(true, null);
        }

        #endregion
    }
}
