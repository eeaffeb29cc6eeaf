using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Resources.UI;

namespace DalsaDex.Shared.Validations
{
    /// <summary>
    /// Validation attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    internal sealed class PositiveNumberAttribute : DalsaDexValidationAttribute
    {
        private readonly bool _couldBeEqualToZero;

        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="PositiveNumberAttribute"/> class.
        /// </summary>
        public PositiveNumberAttribute(string memberName, bool couldBeEqualToZero = false)
            : base(memberName)
        {
            _couldBeEqualToZero = couldBeEqualToZero;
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
        /// Validates value is positive number
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation result.</returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            decimal number;
            // The TryParse result is ignored: null, non-numeric or unparsable text leaves number
            // at 0, so it fails unless zero is allowed. Parsing uses the current culture, so "1,5"
            // may read differently across cultures.
            decimal.TryParse(Convert.ToString(value), out number);
            // With couldBeEqualToZero false the range is number > 0; with true it is number >= 0.
            if (number < 0 || (!_couldBeEqualToZero && number == 0))
            {
                // The user culture must be placed in the context items by the caller; if it is
                // missing the indexer throws, and a non-CultureInfo value becomes null.
                var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
                _errorMessage = UserMessagesEx.GetString("SizeValidationError", culture);
                return GetValidationError(validationContext);
            }

            return ValidationResult.Success;
        }
    }
}
