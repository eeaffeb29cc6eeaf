/*
 * Validates a folder path given as a string. Null or blank text gives the empty-name error, a
 * non-string value gives the setup error, and a path that is not an existing directory gives the
 * does-not-exist error.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    using System.IO;
    using System.Windows.Controls;

    public class FolderNameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                string error = XamlResourceHelper.GetString("FolderNameEmptyError");
                return new ValidationResult(false, error);
            }

            if (value.GetType() != typeof(string))
            {
                return new ValidationResult(false, XamlResourceHelper.GetString("ValidationSetupError"));
            }

            string filename = (value ?? string.Empty).ToString();

            if (string.IsNullOrEmpty(filename.Trim()))
            {
                string error = XamlResourceHelper.GetString("FolderNameEmptyError");
                return new ValidationResult(false, error);
            }

            // Checks the live file system each time validation runs, so creating or removing a
            // folder changes the result; a relative path resolves against the process's current
            // directory.
            if (!Directory.Exists(filename))
            {
                string error = XamlResourceHelper.GetString("FolderDoesNotExistError");
                return new ValidationResult(false, error);
            }

            return new ValidationResult(true, null);
        }
    }
}
