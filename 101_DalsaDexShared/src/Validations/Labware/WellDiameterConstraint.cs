using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Validations.Labware
{
    /// <summary>
    /// Well diameter constraint validation attribute class
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal sealed class WellDiameterConstraint : DalsaDexValidationAttribute
    {
        private string _currentErrorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="WellDiameterConstraint"/> class.
        /// </summary>
        public WellDiameterConstraint(string memberName)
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
            return _currentErrorMessage;
        }

        /// <summary>
        /// Validates cavity size does not exceed the cavity distances
        /// and cavity distance between top and left upper corner
        /// of the cavity grid is greater than or equal to diameter divided by 2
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
            var widthForValidation = labwareModel.CavitySizeWidth;
            var halfWidthForValidation = widthForValidation / 2;

            // A missing length falls back to the width, which treats the cavity as square.
            var lengthForValidation = labwareModel.CavitySizeLength ?? labwareModel.CavitySizeWidth;
            var halfLengthForValidation = lengthForValidation / 2;

            // Both sizes must be positive and must fit within the centre-to-centre distances where
            // those are set. A null size makes the comparison false and fails. Example: size 6.4
            // with distance 9 passes.
            if (widthForValidation > 0 && lengthForValidation > 0
                && (!labwareModel.CavityDistanceLength.HasValue
                    || lengthForValidation <= labwareModel.CavityDistanceLength)
                && (!labwareModel.CavityDistanceWidth.HasValue
                    || widthForValidation <= labwareModel.CavityDistanceWidth))
            {
                // Half of each size must fit within the first-cavity offset, so the first well
                // stays on the plate. Example: width 6.4 needs CavityFirstWidth >= 3.2. A null
                // offset fails.
                if (halfLengthForValidation <= labwareModel.CavityFirstLength
                    && halfWidthForValidation <= labwareModel.CavityFirstWidth)
                {
                    return ValidationResult.Success;
                }
            }

            var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
            _currentErrorMessage = UserMessagesEx.GetString("WellDiameterValidationError", culture);
            return GetValidationError(validationContext);
        }
    }
}
