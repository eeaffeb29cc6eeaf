/*
 * Validates a classification label against its sibling label and returns a user-facing error
 * message, or null when the label is valid. The checks run in a fixed order, and only the first
 * failure is reported. Empty, whitespace-only, longer than 16 characters, not ending in a letter,
 * equal to the sibling, the reserved exclude-group name, failing the pattern, or equal to the
 * sibling once all whitespace is removed.
 */
using System.Text.RegularExpressions;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// Limiter used to ensure that a Classification Label is a valid Classification Name
    /// </summary>
    public class ClassificationLabelLimiter : StringValueLimiter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClassificationLabelLimiter"/> class.
        /// </summary>
        /// <param name="siblingParameter">The sibling parameter.</param>
        public ClassificationLabelLimiter(ValueParameter<string> siblingParameter)
            : base(_GetLabelErrorString, siblingParameter)
        {
        }

        /// <summary>
        /// Checks whether a given string is a valid ClassificiationName
        /// </summary>
        private static string _GetLabelErrorString(string label, ValueParameter<string> siblingParameter)
        {
            // A missing sibling parameter or a null sibling value is compared as an empty string.
            string otherLabel = siblingParameter != null ? siblingParameter.GetValue() ?? string.Empty : string.Empty;

            string errorMessage = null;
            if (string.IsNullOrEmpty(label))
            {
                errorMessage = UserStrings.Error_Label_CannotBeEmpty;
            }
            else if (string.IsNullOrWhiteSpace(label))
            {
                errorMessage = UserStrings.Error_Label_OnlyWhiteSpace;
            }
            else if (label.Length > MaxLabelLength)
            {
                // The length check comes before the character checks, so a 17-character label
                // reports only the length error.
                errorMessage = UserStrings.Error_Label_Over16Characters;
            }
            else if (!char.IsLetter(label[label.Length - 1]))
            {
                // This test uses char.IsLetter, which accepts any Unicode letter, so a label
                // ending in a non-ASCII letter passes here and then fails the ASCII-only pattern
                // check below.
                errorMessage = UserStrings.Error_Label_MustEndInLetter;
            }
            else if (label == otherLabel)
            {
                errorMessage = UserStrings.Error_Label_CannotMatch;
            }
            else if (label == s_classificationExcludeLabel)
            {
                errorMessage = UserStrings.Error_Label_CannotUseReservedName;
            }
            else if (!s_validRegex.IsMatch(label))
            {
                errorMessage = UserStrings.Error_Label_MustMatchPattern;
            }
            else
            {
                // The two labels are compared with all whitespace removed, so "Cell A" and "CellA"
                // are both reduced to "CellA" and rejected as matching.
                string noWhitespaceLabel = s_whitespaceRegex.Replace(label, string.Empty);
                string noWhitespaceOtherLabel = s_whitespaceRegex.Replace(otherLabel, string.Empty);
                if (noWhitespaceLabel == noWhitespaceOtherLabel)
                {
                    errorMessage = UserStrings.Error_Label_CannotMatchWithoutWhitespace;
                }
            }

            return errorMessage;
        }

        private const int MaxLabelLength = 16;
        /// <summary>
        /// The label must start with an ASCII letter, followed by only ASCII letters, digits or
        /// spaces. For example, "Group1 A" passes, while "Group-A" fails.
        /// </summary>
        private static readonly Regex s_validRegex = new Regex(@"^[a-zA-Z][a-zA-Z0-9 ]*$");
        private static readonly Regex s_whitespaceRegex = new Regex(@"\s+");
        /// <summary>
        /// Read once when the type is first used, so the reserved name does not follow later
        /// changes to the user strings.
        /// </summary>
        private static readonly string s_classificationExcludeLabel = UserStrings.ClassificationExcludeGroupName;
    }
}
