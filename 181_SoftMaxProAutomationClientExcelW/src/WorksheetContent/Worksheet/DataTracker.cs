/*
 * Holds the first and last row and column of the written data block, starting as a single cell. It
 * also turns column numbers back into spreadsheet letters for building ranges.
 */
using System.Text;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet
{
    public class DataTracker
    {
        private int mFirstCol;
        private int mLastCol;

        public int FirstRowIndex { get; set; }

        public int LastRowIndex { get; set; }

        public int FirstColIndex
        {
            get { return mFirstCol; }
            set { mFirstCol = value; }
        }

        public int LastColIndex
        {
            get { return mLastCol; }
            set { mLastCol = value; }
        }

        public DataTracker(CellIndex cellIndex)
        {
            FirstRowIndex = cellIndex.GetRowIndex();
            LastRowIndex = cellIndex.GetRowIndex();
            mFirstCol = cellIndex.GetColumnIndex();
            mLastCol = cellIndex.GetColumnIndex();
        }

        public string FirstColAlpha
        {
            get { return ConvertIndexToAlpha(mFirstCol); }
        }

        public string LastColAlpha
        {
            get { return ConvertIndexToAlpha(mLastCol); }
        }

        /// <summary>
        /// A number of 0 or below gives "A". Otherwise the number is shifted to zero-based and
        /// split into an optional leading letter and a trailing letter. For example, 28 becomes 27;
        /// 27/26 = 1 gives "A" and 27%26 = 1 gives "B", so the result is "AB". 26 becomes 25, which
        /// is below 26, so only "Z" is produced.
        /// </summary>
        public string ConvertIndexToAlpha(int index)
        {
            if (index <= 0)
            {
                return "A";
            }
            StringBuilder builder = new StringBuilder();
            index -= 1;
            int baseIndex = CellIndex.ALPHABET.Length;
            for (int exp = 1; exp < 2; exp++)
            {
                if (index / baseIndex > 0)
                {
                    if (index/(baseIndex*CellIndex.ALPHABET.Length) <= 0)
                    {
                        builder.Append(CellIndex.ALPHABET.Substring((index/baseIndex) - 1, 1));
                        index = index % baseIndex;
                    }
                    else
                    {
                        builder.Append(CellIndex.ALPHABET.Substring((index/(baseIndex*CellIndex.ALPHABET.Length)) - 1, 1));
                        index = index%(baseIndex*CellIndex.ALPHABET.Length);
                    }
                }
            }
            builder.Append(CellIndex.ALPHABET.Substring(index, 1));
            return builder.ToString();
        }
    }
}
