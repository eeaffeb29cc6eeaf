/*
 * Rejects a value that is null or whose ToString is empty. The message is FieldOrPropertyName, a
 * space, then the ValueIsBlank resource text. A string of only spaces passes, because it is not
 * trimmed.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    using System.Windows.Controls;

    public class EmptyFieldValidator : ValidationRule
    {
        public string FieldOrPropertyName { get; set; }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, string.Concat(FieldOrPropertyName, " ", Properties.Resources.ValueIsBlank));
            }
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return new ValidationResult(false, string.Concat(FieldOrPropertyName, " ", Properties.Resources.ValueIsBlank));
            }

            return new ValidationResult(true, null);
        }
    }
}
