using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Validations.Labware
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal sealed class PlateWidthConstraint : DalsaDexValidationAttribute
    {
        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateWidthConstraint"/> class.
        /// </summary>
        public PlateWidthConstraint(string memberName)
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
        /// Validates total width is greater than or equal to sum of the first cavity width
        /// and (number of sections - 1) * (well distance width + well size width)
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
            var width = labwareModel.Width;
            var labwareType = (LabwareType)validationContext.Items[labwareModel.TypeId];

            // check against 24 URF
            if (width >= 085.23M && width <= 085.73M)
            {
                // As in the length check, the bound is the first offset, plus the distance for each
                // further section, plus half the cavity width; a missing distance counts as zero.
                if (width >= (labwareModel.CavityFirstWidth + ((labwareModel.CavityDistanceWidth ?? 0) * (labwareType.SectionY - 1))
                              + (labwareModel.CavitySizeWidth / 2)))
                {
                    return ValidationResult.Success;
                }
            }

            var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
            _errorMessage = UserMessagesEx.GetString("PlateWidthValidationError", culture);
            return GetValidationError(validationContext);
        }
    }
}
