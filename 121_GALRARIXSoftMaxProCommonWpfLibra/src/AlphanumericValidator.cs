/*
 * Checks text box input as a name, once the base rule's check has passed: the text may be at most
 * MaximumCharacters long, must begin with a letter and may hold only ASCII letters, digits and
 * spaces. Any failure returns a message that starts with the field name.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    // A validation rule for ensuring the text box input
    // does not include special characters nor digits only
    // The first character must be an alphbetical.
    public class AlphanumericValidator : EmptyFieldValidator
    {
        public AlphanumericValidator()
        {
            // A default of 32 means a 33-character name fails before either pattern runs.
            MaximumCharacters = 32;
        }

        public int MaximumCharacters { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A failed base result is returned unchanged, so the checks below only see input the
            // base rule accepts.
            ValidationResult result = base.Validate(value, cultureInfo);

            if (!result.IsValid)
            {
                return result;
            }

            var name = value.ToString();

            if (IsAlphaNumericWithSpaces(name))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, string.Format("{0} {1}", this.FieldOrPropertyName, Properties.Resources.AlphaNumbericStartWithAlpha));
            }
        }

        private bool IsAlphaNumericWithSpaces(string name)
        {
            // Count() counts UTF-16 characters, not visible glyphs.
            if (name.Count() > MaximumCharacters)
            {
                return false;
            }

            if (!IsFirstCharacterAlphabetical(name))
            {
                return false;
            }

            // Matches any character outside ASCII letters, digits and space, so "Plate 1" passes
            // while "Plate-1" or "Plate_1" fails.
            Regex regex = new Regex("[^a-zA-Z0-9 ]");
            return !regex.IsMatch(name);
        }

        private static bool IsFirstCharacterAlphabetical(string name)
        {
            // Only the first character is tested here; "1Plate" fails at this step even though
            // every character would pass the later pattern.
            string firstChar = name.Substring(0, 1);
            Regex regex = new Regex("[a-zA-z]");
            return regex.IsMatch(firstChar);
        }
    }
}
