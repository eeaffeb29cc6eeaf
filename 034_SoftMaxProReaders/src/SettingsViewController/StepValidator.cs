using System.Globalization;
using System.Windows.Controls;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// This class Provides functionality to validate input of Step element in Excitation and Emission
    /// Spectrum dialogs
    /// </summary>
    public class StepValidator : ExcitationEmissionValidator
    {
        #region Members

        private const int minStepRange = 1;

        #endregion

        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// Step minimum range
        /// </summary>
        public int MinStepRange { get; set; }

        /// <summary>
        /// Step maximum range
        /// </summary>
        public int MaxStepRange { get; set; }

        /// <summary>
        /// Gets ot sets the flag to determines if the start or stop conditions are in error
        /// </summary>
        public bool StartOrStopInErrorState { get; set; }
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
            // Step validation is skipped while start or stop is invalid, because the range depends
            // on both.
            if (this.StartOrStopInErrorState)
            {
                return new ValidationResult(false, ReadersCommon.Properties.Resources.StartOrStopInError);
            }

            // The upper limit is the span MaxStepRange minus MinStepRange. For example, 300 to 700
            // allows steps from 1 to 400.
            string rangeErrorMessage = string.Format(
                CultureInfo.CurrentCulture,
                ReadersCommon.Properties.Resources.StepOutOfRange,
                minStepRange,
                this.MaxStepRange - this.MinStepRange);

            // With a span of exactly 1, a dedicated message is used, because 1 is the only valid
            // step.
            if (this.MaxStepRange - this.MinStepRange == 1)
            {
                rangeErrorMessage = ReadersCommon.Properties.Resources.StepMustBeOne;
            }

            return DoValidate(value, StepValidator.minStepRange, this.MaxStepRange - this.MinStepRange, ReadersCommon.Properties.Resources.StepInteger, rangeErrorMessage);
        }

        #endregion
    }
}
