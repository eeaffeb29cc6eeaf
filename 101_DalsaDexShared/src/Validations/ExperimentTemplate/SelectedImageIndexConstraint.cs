using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Validations.ExperimentTemplate
{
    /// <summary>
    /// Selected image index constraint validation attribute class
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal sealed class SelectedImageIndexConstraint : DalsaDexValidationAttribute
    {
        private string _errorMeassage;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedImageIndexConstraint"/> class.
        /// </summary>
        public SelectedImageIndexConstraint(string memberName)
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
            return _errorMeassage;
        }

        /// <summary>
        /// Validates selected image index
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation result.</returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var acquisition = (AcquisitionRep)value;

            // A null image list skips the check. Index must be below Count, so 3 fails with
            // three images; an empty list still accepts the default index 0.
            if (acquisition.AcquisitionCapture.Images != null
                && (acquisition.AcquisitionCapture.SelectedImageIndex < 0
                || acquisition.AcquisitionCapture.SelectedImageIndex >= System.Math.Max(1, acquisition.AcquisitionCapture.Images.Count)))
            {
                // The message is localized per call into instance state and read back by
                // FormatErrorMessage.
                var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
                _errorMeassage = UserMessagesEx.GetString("ExperimentTemplateSelectedImageValidationError", culture);
                return GetValidationError(validationContext);
            }

            return ValidationResult.Success;
        }
    }
}
