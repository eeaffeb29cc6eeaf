/*
 * Builds plate well labels from zero-based indices: rows become spreadsheet-style letters and
 * columns become one-based numbers padded to two digits.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Pellalin.Analysis.Logic
{
    public static class WellHelper
    {
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly")]
        public static string IntToAbc(int row)
        {
            string result = string.Empty;
            // Bijective base 26: row 0 gives "A", 25 gives "Z"; 26 gives 'A' from 26 % 26, then 26
            // / 26 - 1 = 0 adds another 'A', so "AA". Negative rows give an empty string.
            for (; row >= 0; row = (row / 26) - 1)
            {
                result = ((char)((row % 26) + 'A')) + result;
            }
            return result;
        }

        public static string WellNameFromIndex(int row, int column)
        {
            // NOTE: These are 0-based, bu the visible labels aare 1-based.
            column++;

            string colString = column.ToString(CultureInfo.InvariantCulture);

            // Index 2 becomes "03"; from 10 up, no padding is added, so index 99 gives "100".
            if (column < 10)
            {
                colString = "0" + colString;
            }

            string name = IntToAbc(row) + colString;

            return name;
        }
    }
}
