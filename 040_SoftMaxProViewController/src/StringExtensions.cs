/*
 * Provides a string Contains overload that takes a StringComparison.
 */
using System;

namespace SoftMaxPro.ViewController
{
    public static class StringExtensions
    {
        public static bool Contains(this string thisString, string stringToFind, StringComparison compareType)
        {
            // A null or empty source yields false, even when searching for an empty string.
            if (String.IsNullOrEmpty(thisString)) return false;
            return thisString.IndexOf(stringToFind, compareType) >= 0;
        }
    }
}
