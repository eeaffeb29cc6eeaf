using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Validations.Labware
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class CavitySizeLengthConstraint : DalsaDexValidationAttribute
    {
        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="CavitySizeLengthConstraint"/> class.
        /// </summary>
        public CavitySizeLengthConstraint(string memberName)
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
        /// Validates cavity size length, when set, is equal to cavity size width
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation result.</returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value == null)
            {
                return ValidationResult.Success;
            }

            var labwareModel = (LabwareModel)value;
            // The LabwareType for the model's TypeId must be in the context items before
            // validation.
            var labwareType = (LabwareType)validationContext.Items[labwareModel.TypeId];
            // Only plates must have equal cavity length and width; other categories pass.
            if (labwareType.Type != LabwareCategory.Plate)
            {
                return ValidationResult.Success;
            }

            // A missing length counts as valid because elsewhere length falls back to the width. A
            // length of 6.4 with a width of 6.4 passes, and 6.4 with 6.0 fails.
            if (!labwareModel.CavitySizeLength.HasValue
                || labwareModel.CavitySizeLength == labwareModel.CavitySizeWidth)
            {
                return ValidationResult.Success;
            }

            var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
            _errorMessage = UserMessagesEx.GetString("CavitySizeLengthValidationError", culture);
            return GetValidationError(validationContext);
        }
    }
}
