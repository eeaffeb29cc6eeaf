/*
 * Class-level validation that rejects an acquisition whose capturing mode is above 2 and reports a
 * localized message for the user's culture. IsValid stores the message and FormatErrorMessage
 * returns it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Resources.UI;

namespace DalsaDex.Shared.Validations.ExperimentTemplate
{
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CapturingModeConstraint : DalsaDexValidationAttribute
    {
        /// <summary>
        /// Written by IsValid only on failure and returned by FormatErrorMessage, so IsValid must
        /// run first; before any failure it is null.
        /// </summary>
        private string _currentErrorMessage;

        public CapturingModeConstraint(string memberName) : base(memberName)
        {
        }

        public override string FormatErrorMessage(string name)
        {
            return _currentErrorMessage;
        }

        /// <summary>
        /// Casts value to AcquisitionRep and reads AcquisitionCapture.CapturingMode. Values up to 2
        /// pass, while 3 or more fail. If the userCulture item is not a CultureInfo, culture is
        /// null.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var exp = (AcquisitionRep)value;
            var capturingMode = exp.AcquisitionCapture.CapturingMode;
            if (capturingMode > 2)
            {
                var culture = validationContext.Items["userCulture"] as CultureInfo;
                _currentErrorMessage = UserMessagesEx.GetString("CapturingModeValidationError", culture);
                return GetValidationError(validationContext);
            }

            return ValidationResult.Success;
        }
    }
}
