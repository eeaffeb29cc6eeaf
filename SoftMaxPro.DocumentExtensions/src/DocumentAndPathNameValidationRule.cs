using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace SoftMaxPro
{
    /// <summary>
    /// Checks a document or folder name: not empty, at most MaxAllowedChars long and free of
    /// NotAllowedChars. Each store sets both limits.
    /// </summary>
    public class DocumentAndPathNameValidationRule : ValidationRule
    {
        public int MaxAllowedChars { get; protected set; }

        public HashSet<char> NotAllowedChars { get; protected set; } = new HashSet<char>();

        public bool IsAllowed(string name)
        {
            return !string.IsNullOrWhiteSpace(name)
                   && name.Length <= MaxAllowedChars
                   && !name.Any(NotAllowedChars.Contains);
        }

        /// <summary>
        /// Removes the characters that are not allowed and cuts the rest to MaxAllowedChars.
        /// </summary>
        public string LeaveOnlyNumbersAndChars(string name)
        {
            var allowed = new string(name.Where(c => !NotAllowedChars.Contains(c)).ToArray());
            return allowed.Length > MaxAllowedChars ? allowed.Substring(0, MaxAllowedChars) : allowed;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return IsAllowed(value as string)
                ? ValidationResult.ValidResult
                : new ValidationResult(false, string.Format(cultureInfo, "The name must have 1 to {0} characters and none of: {1}", MaxAllowedChars, new string(NotAllowedChars.Where(c => !char.IsControl(c)).ToArray())));
        }
    }
}
