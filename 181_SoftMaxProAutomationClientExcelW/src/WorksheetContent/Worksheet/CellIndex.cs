/*
 * Holds an immutable row and column pair for a worksheet cell, where a column can be given as
 * spreadsheet letters and is turned into a 1-based number. The all-zero EMPTY_SHEET instance is
 * the marker that other code compares against to mean that nothing has been written yet.
 */
namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet
{
    public class CellIndex
    {
        public static readonly CellIndex EMPTY_SHEET = new CellIndex(0, 0);
        public static readonly string ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        
        private readonly int mRowIndex;
        private readonly int mColumnIndex;
        
        public CellIndex(int rowIndex, int columnIndex)
        {
            mRowIndex = rowIndex;
            mColumnIndex = columnIndex;
        }

        public CellIndex(int rowIndex, string columnLabel)
        {
            mRowIndex = rowIndex;
            mColumnIndex = GetColumnIndex(columnLabel);
        }

        public int GetRowIndex()
        {
            return mRowIndex;
        }

        public int GetColumnIndex()
        {
            return mColumnIndex;
        }

        /// <summary>
        /// Reads the label as a base-26 number whose digits run from 1 to 26 with no zero. For
        /// example, "AB" gives 1*26+2 = 28, and lower-case letters give the same result as upper
        /// case.
        /// </summary>
        public static int GetColumnIndex(string columnLabel)
        {
            columnLabel = columnLabel.ToUpper();
            int[] positions = new int[columnLabel.Length];
            for (int count = 0; count < columnLabel.Length; count++)
            {
                positions[count] = ALPHABET.IndexOf(columnLabel.Substring(count, 1)) + 1;
            }
            int result = 0;
            foreach (var position in positions)
            {
                result = result * ALPHABET.Length + position;
            }
            return result;
        }
    }
}
