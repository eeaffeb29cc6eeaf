using System;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Validations
{
    /// <summary>
    /// Base validation attribute class
    /// </summary>
    public abstract class DalsaDexValidationAttribute : ValidationAttribute
    {
        private readonly string _memberName;

        /// <summary>
        /// Initializes a new instance of the <see cref="DalsaDexValidationAttribute"/> class.
        /// </summary>
        protected DalsaDexValidationAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DalsaDexValidationAttribute"/> class.
        /// </summary>
        protected DalsaDexValidationAttribute(string memberName)
        {
            // An empty or null member name is rejected here, so GetValidationError's fallback to
            // the context member name only applies to the parameterless constructor.
            if (string.IsNullOrEmpty(memberName))
            {
                throw new ArgumentException("memberName");
            }

            _memberName = memberName;
        }

        /// <summary>
        /// Returns validation error
        /// </summary>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation error</returns>
        protected ValidationResult GetValidationError(ValidationContext validationContext)
        {
            // The message is left empty on purpose; each derived attribute supplies its text
            // through FormatErrorMessage.
            return new ValidationResult(string.Empty, new[] { string.IsNullOrEmpty(_memberName) ? validationContext.MemberName : _memberName });
        }
    }
}
