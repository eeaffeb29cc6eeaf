using System.Collections.Generic;
using System.Linq;

namespace SoftMaxPro.Utilities
{
/// <summary>
/// Allows utilities operations based on Well's row-col labels and inde values.
/// </summary>
public static class WellLabelGenerator
{
    /// <summary>
    /// Constants used for validations.
    /// </summary>
    private const int AlphabetLow = 0;
    /// <summary>
    /// The bound is inclusive, so indexes 0 to 50 are valid. The list holds 52 names, so AZ at
    /// index 51 is never returned.
    /// </summary>
    private const int AlphabetHigh = 50;
    

    /// <summary>
    /// The order sets the indexes: 0 to 25 are A to Z, and 26 to 51 are AA to AZ.
    /// </summary>
    static WellLabelGenerator()
    {
        IEnumerable<string> simpleLetters = Letters();

        mRowNamesList = simpleLetters.ToList();

        IEnumerable<string> extendedLetters = ExtendedLetters();

        mRowNamesList.AddRange(extendedLetters);
    }

    /// <summary>
    /// Gets the row name. (Assume column blank)
    /// </summary>
    public static string GetRowName(int rowNumber)
    {
        if ((rowNumber < AlphabetLow) || (rowNumber > AlphabetHigh))
        {
            throw new System.ArgumentOutOfRangeException("rowNumber");
        }



        return mRowNamesList[rowNumber];
    }

    /// <summary>
    /// Gets the row index from row name
    /// </summary>
    /// <param name="rowName">eg. A, AA</param>
    /// <returns></returns>
    public static int GetRowNumberFromRowName(string rowName)
    {
        rowName = rowName.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        int value = -1;

        if (rowName.Length >= 1)
        {
            value = rowName[0] - 'A';
            // For one letter, A gives 0 and Z gives 25. Characters below 'A' give -1.
            if ((value < 0) || (value > 26))
            {    
                value = -1;
            }
        }

        if (rowName.Length == 2)
        {
            // For two letters, AA gives 26 and AG gives 32. AH gives 33 and any B… name gives 52
            // or more, and both become -1. Names longer than two keep the first-letter value.
            value = ((rowName[0] - 'A') + 1) * 26;
            value = value + (rowName[1] - 'A');
            if (value > 32)
            {
                value = -1;
            }
        }

        return value;
    }

    /// <summary>
    /// Gets the row index from wellLocation
    /// </summary>
    /// <param name="wellLocation"> eg. A1</param>
    /// <returns>index of row. eg. 0 for A1</returns>
    public static int GetRowNumberFromWellLocation(string wellLocation)
    {
        // First convert to upper so, as the letters are always capital
        wellLocation = wellLocation.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        int value = -1;

        if (wellLocation.Length >= 1)
        {
            value = wellLocation[0] - 'A';
            // Only the first character is checked here, and characters past 'Z' are not rejected.
            if ((value < 0) )
            {
                value = -1;
            }
        }

        // The row has two letters when the location has four characters (AA12), or three with a
        // letter second (AA1). The same limit of 26 to 32 applies.
        if (wellLocation.Length == 4 || (wellLocation.Length == 3 && char.IsLetter(wellLocation[1])))
        {
            //ext.AA1,AB1..., AZ1 Col 27 rows 52,54... 60
            //ext.BA1,BA2...BA12 =53 col-27 row-56... 60 

            value = ((wellLocation[0] - 'A') + 1) * 26;
            value = value + (wellLocation[1] - 'A'); 

            //restrict the value till BA1
            if (value > 32)
            {
                value = -1;
            }
       }

        return value;
    }

    /// <summary>
    /// generate A, B, C, ... Z
    /// </summary>
    private static IEnumerable<string> Letters()
    {
        var currentCharacter = 'A';
        // The comparison happens before the increment, so 'Z' is yielded and then the loop ends.
        do
        {
            yield return currentCharacter.ToString();
        } while (currentCharacter++ < 'Z');
    }

    /// <summary>
    /// generates sequence as AA, AB, AC, ... AZ
    /// </summary>
    private static IEnumerable<string> ExtendedLetters()
    {
        for (char currentCharacter = 'A'; currentCharacter <= 'Z'; currentCharacter++)
        {
            yield return ("A" + currentCharacter).ToString();
        }
    }

    /// <summary>
    /// This method gives the column number coresponding to the well location.
    /// </summary>
    /// <param name="wellLocation"></param>
    /// <returns></returns>
    public static int GetColumnNumberFromWellLocation(string wellLocation)
    {
        // First convert to upper so, as the letters are always capital
        wellLocation = wellLocation.ToUpper(System.Globalization.CultureInfo.CurrentCulture);
        var retValue = 0;
        string colNo = string.Empty;

        // Examples: A1 gives "1" and column 0, A12 gives 11, AA1 gives 0, AA12 gives 11.
        if (wellLocation.Length == 2)
        {
            colNo = wellLocation[1].ToString();
        }
        else if (wellLocation.Length == 3)
        {
            colNo = char.IsLetter(wellLocation[1]) ? wellLocation[2].ToString() : wellLocation[1].ToString() + wellLocation[2].ToString();
         }


        if (wellLocation.Length == 4)
        {
            colNo = wellLocation[2].ToString() + wellLocation[3].ToString();
        }

        // Any other length leaves colNo empty. The failed parse sets 0, the same result as column
        // 1.
        if (int.TryParse(colNo, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out retValue))
        {
            // Converts the 1-based column number to a 0-based index.
            retValue--;
        }


        return retValue;
    }

    /// <summary>
    /// Keep the row names.
    /// </summary>
    private static List<string> mRowNamesList;
}
}
