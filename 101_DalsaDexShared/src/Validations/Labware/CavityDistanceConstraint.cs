using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Validations.Labware
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class CavityDistanceConstraint : DalsaDexValidationAttribute
    {
        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="CavityDistanceConstraint"/> class.
        /// </summary>
        public CavityDistanceConstraint(string memberName)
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
        /// Validates cavity distances are set for plates and slides
        /// that have more than one section in the corresponding direction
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
            // The context items must hold the LabwareType keyed by this model's TypeId; otherwise
            // the lookup throws or the cast fails.
            var labwareType = (LabwareType)validationContext.Items[labwareModel.TypeId];

            var labwareCategory = labwareType.Type;

            // Only plates and slides are checked; every other category passes.
            switch (labwareCategory)
            {
                case LabwareCategory.Plate:
                case LabwareCategory.Slide:
                    // A distance is required only in a direction with more than one section, for
                    // example SectionX = 12 needs CavityDistanceLength, while SectionX = 1 does
                    // not.
                    if ((labwareType.SectionX != 1 && !labwareModel.CavityDistanceLength.HasValue)
                        || (labwareType.SectionY != 1 && !labwareModel.CavityDistanceWidth.HasValue))
                    {
                        var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
                        _errorMessage = UserMessagesEx.GetString("CavityDistanceValidationError", culture);
                        return GetValidationError(validationContext);
                    }

                    break;
            }

            return ValidationResult.Success;
        }
    }
}
