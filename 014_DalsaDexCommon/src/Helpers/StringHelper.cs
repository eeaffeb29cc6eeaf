using System.IO;
using System.Linq;

namespace DalsaDex.Common.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Lowercases the whole string. An empty string throws from Substring.
        /// </summary>
        public static string Humanize(this string key)
        {
            return key.Substring(0, 1).ToLower() + key.Substring(1).ToLower();
        }

        /// <summary>
        /// Filters out restricted symbols from file, make it valid to use it as a file name
        /// </summary>
        /// <param name="fileName">Filename to process</param>
        /// <returns>New file name</returns>
        public static string GetFileName(this string fileName)
        {
            var restricted = Path.GetInvalidFileNameChars();
            return new string(fileName.Where(c => !restricted.Contains(c)).ToArray());
        }

        /// <summary>
        /// Removes the last backslash if specified
        /// Used for modifying strings before constructing filenames
        /// </summary>
        /// <param name="src">String to modify</param>
        /// <returns>Modified string with removed last backslash</returns>
        public static string RemoveLastBackSlash(this string src)
        {
            // Removes all trailing backslashes, not just one.
            return src.EndsWith("\\") ? src.TrimEnd('\\') : src;
        }
    }
}
