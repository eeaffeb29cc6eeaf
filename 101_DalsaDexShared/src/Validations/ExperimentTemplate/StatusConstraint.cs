/*
 * Class-level validation that checks an experiment template's status against its access type and
 * reports a localized message when they do not match.
 */
namespace DalsaDex.Shared.Validations.ExperimentTemplate
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Globalization;
    using Models.ExperimentTemplate;
    using Resources.UI;

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class StatusConstraint : DalsaDexValidationAttribute
    {
        /// <summary>
        /// Filled by IsValid only on failure and returned by FormatErrorMessage.
        /// </summary>
        private string _errorMessage;
        
        public StatusConstraint(string memberName)
            : base(memberName)
        {
        }

        public override string FormatErrorMessage(string name)
        {
            return _errorMessage;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, exactly two combinations pass: Protocol with
        /// non-public access, or Template with public access. For example, Template with non-public
        /// access fails, and any other status fails whatever its access.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var expBase = (ExperimentTemplateRep) value;
            if (expBase.Status == ExperimentStatus.Protocol &&
                expBase.AccessType != AccessType.Public ||
                expBase.Status == ExperimentStatus.Template &&
                expBase.AccessType == AccessType.Public)
            {
                return ValidationResult.Success;
            }
            // The culture is looked up only on failure; a userCulture value that is not a
            // CultureInfo gives a null culture.
            var culture = validationContext.Items["userCulture"] as CultureInfo;
            _errorMessage = UserMessagesEx.GetString("ExperimentTemplateStatusValidationError", culture);
            return GetValidationError(validationContext);
        }
    }
}
