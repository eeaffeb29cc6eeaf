using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Validations.ExperimentTemplate
{
    /// <summary>
    /// Focus constraint validation attribute class
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal sealed class FocusConstraint : DalsaDexValidationAttribute
    {
        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="FocusConstraint"/> class.
        /// </summary>
        public FocusConstraint(string memberName)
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
        /// Validates focus
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation result.</returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var template = (ExperimentTemplateRep)value;
            // .Value throws when FocusDefault is null.
            int focusDefault = template.FocusDefault.Value;
            // focusMin and focusMax must be in the context items; missing or non-numeric values
            // throw instead of failing validation.
            var focusMin = int.Parse(System.Convert.ToString(validationContext.Items["focusMin"]));
            var focusMax = int.Parse(System.Convert.ToString(validationContext.Items["focusMax"]));
            // Both bounds are inclusive. A null channel list fails, and a channel without a focus
            // value is not checked.
            if (focusDefault >= focusMin
                && focusDefault <= focusMax
                && template.Channels != null
                && template.Channels.All(c => c.Focus == null || (c.Focus.Value >= focusMin && c.Focus.Value <= focusMax)))
            {
                return ValidationResult.Success;
            }

            var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
            _errorMessage = UserMessagesEx.GetString("ExperimentTemplateFocusValidationError", culture);
            return GetValidationError(validationContext);
        }
    }
}
