using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Validations.Labware
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal sealed class PlateLengthConstraint : DalsaDexValidationAttribute
    {
        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateLengthConstraint"/> class.
        /// </summary>
        public PlateLengthConstraint(string memberName)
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
        /// Validates total length is greater than or equal to sum of the first cavity length
        /// and (number of sections - 1) * (well distance length + well size length)
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation result.</returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Divisor applied below to the optical axis distance.
            int squareOpticalRadius = 2;

            if (value == null)
            {
                return ValidationResult.Success;
            }

            var labwareModel = (LabwareModel)value;
            var length = labwareModel.Length;

            var labwareType = (LabwareType)validationContext.Items[labwareModel.TypeId];
            // Plates use the cavity width for this distance, because plate cavities have equal
            // length and width; other categories use the cavity length, or the width without one.
            var distanceBetweenOpticalAxis = labwareType.Type == LabwareCategory.Plate
                ? labwareModel.CavitySizeWidth
                : labwareModel.CavitySizeLength ?? labwareModel.CavitySizeWidth;

            // check against 24 URF
            if (length >= 127.51M && length <= 128.01M)
            {
                // The bound is the first offset, plus the distance for each further section,
                // plus half the axis size; a missing distance counts as zero.
                var crossSectionSize = labwareModel.CavityFirstLength
                                       + ((labwareModel.CavityDistanceLength ?? 0) * (labwareType.SectionX - 1))
                                       + (distanceBetweenOpticalAxis / squareOpticalRadius);
                if (length >= crossSectionSize)
                {
                    return ValidationResult.Success;
                }
            }

            var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
            _errorMessage = UserMessagesEx.GetString("PlateLengthValidationError", culture);
            return GetValidationError(validationContext);
        }
    }
}
