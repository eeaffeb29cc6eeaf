/*
 * Splits a trimmed name into its leading text and its trailing run of digits, upper-cases the text
 * and joins it back with the number padded to at least two digits. GetFormattedWellName drives the
 * work: the private scanner walks the characters backwards into two builders, and Reverse puts
 * each builder's text back in order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GALRARIX.Utilities
{
  public static class AlphanumericStringFormatter
  {

    public static string GetFormattedWellName(string startWellName)
    {
      var nameAndNumber = GetBeginingNameAndNumberFromTheEnd(startWellName);
      var numberPart = nameAndNumber.Value.Number;
      var startName = nameAndNumber.Value.Name;
      // The "0#" format pads to two digits and drops extra leading zeros, so "well7" becomes
      // "WELL07" and "A007" becomes "A07". A name with no trailing digits leaves an empty number,
      // which Convert.ToInt32 rejects with a FormatException.
      numberPart = string.Format(CultureInfo.CurrentCulture, "{0:0#}", Convert.ToInt32(numberPart, CultureInfo.CurrentCulture));

      return startName + numberPart;
    }

    /// <summary>
    /// Finds the first numbers of the name from the end of name string.
    /// </summary>
    /// <param name="lastAssignedName">Input name.</param>
    /// <returns>The first number from the end.</returns>
    private static NameAndNumberPair? GetBeginingNameAndNumberFromTheEnd(string lastAssignedName)
    {
      // Becomes true at the first non-digit met from the end, not at a number.
      var isFirstNumberFound = false;
      lastAssignedName = lastAssignedName.Trim();
      char[] nameCharacters = lastAssignedName.ToCharArray();
      var finalNumberBuilder = new StringBuilder();
      var finalNameBuilder = new StringBuilder();
      char letter;
      var totalLetterCount = nameCharacters.Count();
      for (; totalLetterCount > 0; totalLetterCount--)
      {
        letter = nameCharacters[totalLetterCount - 1];
        if (!isFirstNumberFound)
        {
          if (Char.IsNumber(letter))
          {
            finalNumberBuilder.Append(letter);
          }
          else
          {
            isFirstNumberFound = true;
          }
        }
        // This is not an else branch, so the non-digit that ends the digit run is also kept, as
        // the last character of the name.
        if (isFirstNumberFound)
        {
          finalNameBuilder.Append(letter);
        }
      }

      // Both builders hold their characters end-first, so each is reversed: "ab12" gives Number
      // "12" and Name "AB".
      return new NameAndNumberPair { Number = Reverse(finalNumberBuilder.ToString()), Name = Reverse(finalNameBuilder.ToString().ToUpper(CultureInfo.CurrentCulture)) };
    }

    /// <summary>
    /// Reverses the given string.
    /// </summary>
    /// <param name="nameToReverse">Name To Reverse.</param>
    /// <returns>Reversed string.</returns>
    private static string Reverse(string nameToReverse)
    {
      // Null or empty input gives an empty string rather than null.
      var reversedName = string.Empty;
      if (string.IsNullOrEmpty(nameToReverse) == false)
      {
        char[] charArray = nameToReverse.ToCharArray();
        Array.Reverse(charArray);
        reversedName = new string(charArray);
      }

      return reversedName;
    }

    private struct NameAndNumberPair
    {
      public string Name { get; set; }
      public string Number { get; set; }
    }
  }
}
