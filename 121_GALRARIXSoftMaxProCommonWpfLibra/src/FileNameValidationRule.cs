/*
 * Validates a file name given as a string. Null or blank text gives the empty-name error, a
 * non-string value gives the setup error, and any character from the fixed invalid list gives the
 * invalid-characters error; all messages come from XamlResourceHelper.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    using System;
    using System.Windows.Controls;

    public class FileNameValidationRule : ValidationRule
    {
        /// <summary>
        /// Checked with IndexOfAny, so a single occurrence anywhere fails; for example, "a:b" is
        /// rejected.
        /// </summary>
        private readonly char[] InvalidFileNameChars = new char[]
        {
            '*',
            '|',
            '<',
            '>',
            '?',
            '/',
            '\\',
            ':',
            '\"'
        };

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                string error = XamlResourceHelper.GetString("FileNameEmptyError");
                return new ValidationResult(false, error);
            }

            if (value.GetType() != typeof(string))
            {
                return new ValidationResult(false, XamlResourceHelper.GetString("ValidationSetupError"));
            }

            string filename = (value ?? string.Empty).ToString();

            // Trim serves only this emptiness test; the untrimmed name is what the character check
            // sees, so leading and trailing spaces pass.
            if (string.IsNullOrEmpty(filename.Trim()))
            {
                string error = XamlResourceHelper.GetString("FileNameEmptyError");
                return new ValidationResult(false, error);
            }

            if (filename.IndexOfAny(this.InvalidFileNameChars) != -1)
            {
                string error = XamlResourceHelper.GetString("FileNameInvalidCharsError");
                return new ValidationResult(false, error);
            }

            return new ValidationResult(true, null);
        }
    }
}
