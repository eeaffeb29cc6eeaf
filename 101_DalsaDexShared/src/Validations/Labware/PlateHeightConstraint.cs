using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Validations.Labware
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal sealed class PlateHeightConstraint : DalsaDexValidationAttribute
    {
        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateHeightConstraint"/> class.
        /// </summary>
        public PlateHeightConstraint(string memberName)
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
        /// Validates total height is greater than or equal to sum of the cavity bottom thickness and cavity depth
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
            // If either bottom thickness or depth is null the sum becomes null and the ?? makes
            // the required minimum 0, so only Height > 0 is checked. Example: thickness 1 and
            // depth 10 need Height >= 11.
            if (labwareModel.Height > 0
                && labwareModel.Height >= (labwareModel.CavityBottomThickness + labwareModel.CavityDepth ?? 0))
            {
                return ValidationResult.Success;
            }

            var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
            _errorMessage = UserMessagesEx.GetString("PlateHeightValidationError", culture);
            return GetValidationError(validationContext);
        }
    }
}
