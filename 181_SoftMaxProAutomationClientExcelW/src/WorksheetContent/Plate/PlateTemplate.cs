using System.Collections.Generic;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate
{
    /// <summary>
    /// A plate of rows A, B, ... and columns 1, 2, ...; its list format has one column per well,
    /// row by row: A1, A2, ..., B1, ...
    /// </summary>
    public class PlateTemplate : IPlateTemplate
    {
        private readonly string[] mRows;
        private readonly string[] mColumns;
        private readonly string[] mWells;

        public PlateTemplate(int rowCount, int columnCount)
        {
            // Row letters are named as sheet columns are: Z is followed by AA.
            var tracker = new DataTracker(CellIndex.EMPTY_SHEET);
            mRows = new string[rowCount];
            for (int row = 0; row < rowCount; row++)
            {
                mRows[row] = tracker.ConvertIndexToAlpha(row + 1);
            }
            mColumns = new string[columnCount];
            for (int column = 0; column < columnCount; column++)
            {
                mColumns[column] = (column + 1).ToString();
            }
            var wells = new List<string>();
            foreach (var row in mRows)
            {
                foreach (var column in mColumns)
                {
                    wells.Add(row + column);
                }
            }
            mWells = wells.ToArray();
        }

        public string[] GetPlateFormatColumns()
        {
            return mColumns;
        }

        public string[] GetPlateFormatRows()
        {
            return mRows;
        }

        public string[] GetListFormatColumns()
        {
            return mWells;
        }

        public int GetMaxSingleDataPointCount()
        {
            return mWells.Length;
        }
    }
}
