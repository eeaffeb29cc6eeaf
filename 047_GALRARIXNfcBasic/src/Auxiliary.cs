/*
 * Returns the text before its first NUL character, or the whole text unchanged when it holds none.
 */
using System;

namespace GALRARIX.Nfc.Basic
{
    public static class Auxiliary
    {
        public static string RemoveZeroChars(string text)
        {
            if (-1 == text.IndexOf("\0", StringComparison.Ordinal))
                return text;

            return text.Substring(0, text.IndexOf("\0", StringComparison.Ordinal));
        }
    }
}
