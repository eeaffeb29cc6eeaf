/*
 * Extension helpers that turn a display name into an attribute identifier: spaces are removed and
 * then the result is trimmed. MakeID also wraps the result in square brackets, so "Mean Area"
 * becomes "[MeanArea]". Null or empty input is returned as is.
 */
using System.Globalization;

namespace Pellalin.Analysis.Logic.AnalysisSettings
{
    internal static class AttributeHelper
    {
        internal static string RemoveWhiteSpace(this string displayName)
        {
            if (string.IsNullOrEmpty(displayName))
            {
                return displayName;
            }

            string attributeName = displayName.Replace(" ", string.Empty);
            // Only space characters are removed by Replace, and Trim then strips any other leading
            // or trailing whitespace, such as tabs.
            return attributeName.Trim();
        }

        internal static string MakeID(this string displayName)
        {
            if (string.IsNullOrEmpty(displayName))
            {
                return displayName;
            }

            string attributeName = displayName.Replace(" ", string.Empty);
            attributeName = attributeName.Trim();
            return string.Format(CultureInfo.InvariantCulture, "[{0}]", attributeName);
        }
    }
}
