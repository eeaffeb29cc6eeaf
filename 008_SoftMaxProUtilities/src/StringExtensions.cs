using System;
using System.Collections.Generic;
using System.Linq;

namespace SoftMaxPro.Utilities
{
/// <summary>
/// String extensions.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    ///     Method checks if project names are equal. 
    /// </summary>
    /// <param name="name"> Project name</param>
    /// <returns>Result</returns>
    public static bool EqualsFileName(this string fullName, string name)
    {
        // Check it they are equal
        if (fullName.Equals(name))
        {
            return true;
        }

        // Either slash separates path segments.
        string[] fullNameDirs = fullName.Split(new char[] {'\\', '/'});
        string[] nameDirs = name.Split(new char[] {'\\', '/'});

        Guid guid = Guid.Empty;
        // The parent folder is tested for a GUID. A path with a GUID parent never equals one
        // without, whatever the rest of the path.
        var isFullGuid = fullNameDirs.Length > 2 ? Guid.TryParse(fullNameDirs[fullNameDirs.Length - 2], out guid) : false;
        var isGuid = nameDirs.Length > 2 ? Guid.TryParse(nameDirs[nameDirs.Length - 2], out guid) : false;

        if (isFullGuid != isGuid)
        {
            return false;
        }

        // Paths longer than 120 characters match when their last 120 characters match, even under
        // different roots. Shorter paths must be equal as exact, case-sensitive strings.
        if ((fullName.Length > 120) && name.EndsWith(fullName.Substring(fullName.Length - 120)))
        {
            return true;
        }

        if ((name.Length > 120) && fullName.EndsWith(name.Substring(name.Length - 120)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Remove the characters that are invalid in XmlElement name.
    /// </summary>
    public static string RemoveInvalidXmlChars(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }

        var invalidChars = new List<string> { @" ", @"#", @"$", @"%", @"/", @"*", @"?"};
        // Each listed character is removed wherever it occurs. Null or empty input gives an empty
        // string.
        return invalidChars.Aggregate(input, (current, s) => current.Replace(s, ""));
    }

    /// <summary>
    /// Exchange the characters that are invalid as leading chars in XmlElement name with "_".
    /// </summary>
    public static string ExchangeInvalidLeadingChars(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }

        input = input.RemoveInvalidXmlChars();
        // The candidates are tested in order against the current string. "_" is not a candidate,
        // so at most one underscore is prefixed. A leading space was already removed above.
        return new[]{ " ", "0","1","2","3","4","5","6","7","8","9",".",",","{", "}", "[", "]", "!", "-"}.Aggregate(input, (current, s) => current.StartsWith(s) ? current.Insert(0, @"_") : current);
    }

    /// <summary>
    /// Exchange the character sequences \r\n and \r with the XML 1.0 compatible strings  &#xd;&#xa; &#xd;.
    /// </summary>
    public static string ExchangeCrLfXmlChars(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }

        // "\r\n" becomes "&#xd;&#xa;" because each character is replaced separately. The entity
        // text is inserted literally.
        input =
            new[] { "\r" }.Aggregate(input, (current, s) => current.Replace(s, @"&#xd;"));
        return
            new[] { "\n" }.Aggregate(input, (current, s) => current.Replace(s, @"&#xa;"));
    }

    /// <summary>
    /// Exchange the character sequences \r\n and \r with white space.
    /// </summary>
    public static string ExchangeCrLfXmlWithSpace(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }

        // Characters are replaced with a space rather than removed, so the length stays the same.
        var invalidChars = new List<string> { "#", "$", "%", "/", "*", "?", "\r", "\n" };
        input = invalidChars.Aggregate(input, (current, s) => current.Replace(s, @" "));
        return input;
    }
}
}
