using System;
using System.Text.RegularExpressions;

namespace GALRARIX.Printing
{
    public static class StringExtensions
    {
        /// <summary>
        /// The NthIndexOf extension method returns the pos/index of the nth appearace of a character of other characters in a string.
        /// </summary>
        /// <param name="str">The string instance</param>
        /// <param name="match">The character to look for</param>
        /// <param name="n">The nth occurence of the character/string</param>
        /// <returns>The index of the nth occurence of the character or string or -1 if no luck</returns>
        /// <remarks>
        /// Uses a regular expression that matches the character/string n times and
        /// returns the index of the nth capture.
        ///
        /// Regular Expression:
        /// ((Hello).*?){1}
        /// ((Hello).*?){2}
        /// ((Hello).*?){3}
        /// </remarks>
        public static int NthIndexOf(this string str, string match, int n)
        {
            if(str==null)
                throw new ArgumentNullException("str");
            if(match==null)
                throw new ArgumentNullException("match");
            if(n<1)
                throw new ArgumentOutOfRangeException("n");
            // The search is lazy and only counts occurrences that do not overlap and lie on one
            // line, because '.' does not match a newline here. The match text is escaped, so regex
            // characters are taken literally.
            Match m=Regex.Match(str, "((" + Regex.Escape(match) + ").*?){" + n + "}");
            if(m.Success)
                return m.Groups[2].Captures[n-1].Index;
            return -1;
        }
    }
}
