using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Resources.UI;

namespace DalsaDex.Shared.Validations
{
    /// <summary>
    /// Database dictionary validation additional attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class PossibleValuesAttribute : DalsaDexValidationAttribute
    {
        private readonly string memberName;

        private readonly string dictionaryName;

        /// <summary>
        /// Shared across all attribute instances and threads; keyed by dictionary name, filled
        /// through AddValidator.
        /// </summary>
        private static ConcurrentDictionary<string, ICollection<string>> possibleValues = new ConcurrentDictionary<string, ICollection<string>>();

        private string _errorMessage;

        /// <summary>
        /// Add validation attribute
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="values">Possible values</param>
        public static void AddValidator(string name, ICollection<string> values)
        {
            // Replaces any collection already registered under the same name rather than merging,
            // so the last registration wins.
            possibleValues[name] = values;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleValuesAttribute"/> class.
        /// </summary>
        public PossibleValuesAttribute(string dictionaryName)
        {
            this.dictionaryName = dictionaryName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleValuesAttribute"/> class.
        /// </summary>
        public PossibleValuesAttribute(string memberName, string dictionaryName)
        {
            this.memberName = memberName;
            this.dictionaryName = dictionaryName;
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
        /// Validates value against specific dictionary values
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation result.</returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // The explicit member name, when given, overrides the member name supplied by the
            // validation context.
            var memberNames = new[] { string.IsNullOrEmpty(memberName) ? validationContext.MemberName : memberName };

            // A null value is treated as valid; pair with a required-value check if the property
            // must be set.
            if (value == null)
            {
                return ValidationResult.Success;
            }

            // For the Languages dictionary the value itself is a culture name, so the message is
            // produced in that culture. GetCultureInfo throws when the value is not a string,
            // before the membership check runs; an unknown culture name uses the default message.
            if (dictionaryName == "Languages")
            {
                try
                {
                    var culture = CultureInfo.GetCultureInfo(value as string);
                    _errorMessage = UserMessagesEx.GetString("PossibleValuesValidationError", culture);
                }
                catch (CultureNotFoundException)
                {
                    _errorMessage = UserMessages.PossibleValuesValidationError;
                }
            }
            else
            {
                _errorMessage = UserMessages.PossibleValuesValidationError;
            }

            // Fails when no collection has been registered under this dictionary name. Matching
            // uses the collection's own Contains on the string form of the value.
            if (possibleValues.ContainsKey(dictionaryName)
                && possibleValues[dictionaryName].Contains(Convert.ToString(value)))
            {
                return ValidationResult.Success;
            }

            // The result text is empty; the displayed text comes from FormatErrorMessage, which
            // returns the field set above.
            return new ValidationResult(string.Empty, memberNames);
        }
    }
}
