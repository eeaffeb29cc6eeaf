using System;
using System.Globalization;
using System.Windows.Controls;
using Properties = GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// This class is derived from the GenericNameValidator. It checks the square brackets of the name,
    /// forbids the characters @ { and }, and can run a custom validation method.
    /// Note that the name is permitted to have blank space.
    /// </summary>

    public class NameValidator : GenericNameValidator
    {
        #region property
        /// <summary>
        /// Is Name Valid handler. Property that contains a reference to a custom validation method. Default none
        /// </summary>
        public IsNameValid IsNameValidHandler { get; set; }
        #endregion

        #region override
        /// <summary>
        ///  Description of the function. This function is inherited from ValidationRule.
        /// </summary>
        public override ValidationResult Validate(
            Object value,
            CultureInfo cultureInfo)
        {
           

            // Check that the name is valid within itself.
            InvalidFileNameChars = new char[]{ '@', '{', '}'};
            // Always asks the base validator to check square brackets, and keeps its result so
            // that its message can be placed in front of the custom message.
            ValidationResult intialValidation = Validate(value, cultureInfo, true);

            // Check that the name is valid against other SMP objects.
            if (IsNameValidHandler != null)
            {
                string customMessage;
                // Null is passed to the handler as an empty string.
                string name = value != null ? value.ToString() : string.Empty;
                if (!IsNameValidHandler(name, out customMessage))
                {
                    string errorMessage = string.Empty;

                    // Add original error message if there is one.
                    if (!intialValidation.IsValid)
                    {
                        // Builds a combined message, base error first, then a newline, then the
                        // custom text. A valid base result adds nothing.
                        errorMessage = intialValidation.ErrorContent + "\n";
                    }                   

                    // Add custom error message.
                    errorMessage += customMessage;
                    return new ValidationResult(false, errorMessage);
                }
            }
            return intialValidation;
        }
        #endregion
    }
}
