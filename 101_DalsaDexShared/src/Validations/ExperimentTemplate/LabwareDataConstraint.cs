using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Validations.ExperimentTemplate
{
    /// <summary>
    /// Labware data constraint validation attribute class
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal class LabwareDataConstraint : DalsaDexValidationAttribute
    {
        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="LabwareDataConstraint"/> class.
        /// </summary>
        public LabwareDataConstraint(string memberName)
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
        /// Validates if selected labware data is valid for specific experimental template.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation result.</returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // LabwareData must be non-null; the lambdas below dereference it.
            var template = (ExperimentTemplateRep)value;
            var labwareData = template.LabwareData;
            // The RelatedLabwareTypes context entry is required; this key string equals
            // Consts.RelatedLabwareTypesKey.
            var labwareTypes = (ICollection<LabwareType>)validationContext.Items["RelatedLabwareTypes"];
            LabwareType labwareType = null;

            // Without a model type, any labware type matching the section counts and category is
            // accepted.
            if (template.LabwareModel == null || template.LabwareModel.TypeId == null)
            {
                labwareType =
                    labwareTypes.FirstOrDefault(
                        o => labwareData.SectionsX == o.SectionX && labwareData.SectionsY == o.SectionY && labwareData.Type == o.Type);
            }
            else
            {
                // With a model type, the match must also have the model's TypeId.
                labwareType = labwareTypes.FirstOrDefault(
                    o => template.LabwareModel.TypeId == o.Id && labwareData.SectionsX == o.SectionX && labwareData.SectionsY == o.SectionY && labwareData.Type == o.Type);
            }

            // This passes when there is no model, or when the model has an Id and its TypeId
            // equals the matched type.
            var labwareModelIsNull = template.LabwareModel == null || (template.LabwareModel.Id != null && labwareType != null && template.LabwareModel.TypeId == labwareType.Id);
            // Fails when no labware type matches, or when a present model lacks an Id or points at
            // a different type.
            if (labwareType == null || !labwareModelIsNull)
            {
                var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
                _errorMessage = UserMessagesEx.GetString("ExperimentTemplateLabwareDataValidationError", culture);
                return GetValidationError(validationContext);
            }

            return ValidationResult.Success;
        }
    }
}
