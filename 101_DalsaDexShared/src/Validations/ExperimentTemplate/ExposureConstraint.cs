using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Validations.ExperimentTemplate
{
    /// <summary>
    /// Exposure constraint validation attribute class
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal sealed class ExposureConstraint : DalsaDexValidationAttribute
    {
        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExposureConstraint"/> class.
        /// </summary>
        public ExposureConstraint(string memberName)
            : base(memberName)
        {
        }

        /// <summary>
        /// Format the error message to display.
        /// </summary>
        /// <param name="name">Name of the element being validated.</param>
        /// <returns>
        /// The user-supplied error message or an auto-generated error message in the form:
        /// <para>The &lt;field name&gt; field is invalid.</para>
        /// </returns>
        public override string FormatErrorMessage(string name)
        {
            return _errorMessage;
        }

        /// <summary>
        /// Validates exposures
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation result.</returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var template = (ExperimentTemplateRep)value;
            // .Value throws when ExposureDefault is null, so callers must set it before
            // validating.
            int exposureDefault = template.ExposureDefault.Value;
            // exposureMin and exposureMax must be in the context items as integer text or numbers;
            // missing or non-numeric entries throw instead of failing validation.
            var exposureMin = int.Parse(System.Convert.ToString(validationContext.Items["exposureMin"]));
            var exposureMax = int.Parse(System.Convert.ToString(validationContext.Items["exposureMax"]));
            // Both bounds are inclusive. A null channel list fails, while a channel with no
            // exposure is accepted. Example: with min 1 and max 1000, an exposure of 1000 passes
            // and 1001 fails.
            if (exposureDefault >= exposureMin
                && exposureDefault <= exposureMax
                && template.Channels != null
                && template.Channels.All(c => c.Exposure == null || (c.Exposure.Value >= exposureMin && c.Exposure.Value <= exposureMax)))
            {
                return ValidationResult.Success;
            }

            var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
            _errorMessage = UserMessagesEx.GetString("ExperimentTemplateExposureValidationError", culture);
            return GetValidationError(validationContext);
        }
    }
}
