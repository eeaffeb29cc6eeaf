/*
 * Picks the row for the next write and reports it to the SheetTracker as the current cell. The row
 * is either fixed or the next blank cell that the FindNextBlankCellInCol macro finds in the start
 * column. The SetAndTrack methods also set the DataTracker's first and last columns when the write
 * is data, recording the cell first so that a data write has a DataTracker to update.
 */
using System;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Callback;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
    public class NextRowCalculator
    {
        /// <summary>
        /// The overloads without a content argument record the cell as non-data, so the DataTracker
        /// is left alone.
        /// </summary>
        public static void SetRowForNextWrite(string startColumnAlpha)
        {
            SetRowForNextWrite(startColumnAlpha, CellTracker.CellContent.NotData);
        }

        public static void SetRowForNextWrite(string startColumnAlpha, CellTracker.CellContent content)
        {
            object[] macroArgs = { SheetTracker.GetInstance()
                                               .GetCurrentSheetName(),
                                   CellIndex.GetColumnIndex(startColumnAlpha) };
            // The macro receives the sheet name and the 1-based column number, for example 3 for
            // "C", and its result is used as the row.
            int row = (short)ExcelCallback.GetInstance()
                                 .CallMacro("FindNextBlankCellInCol", macroArgs)
                                 .MacroResultValue;
            CellIndex index = new CellIndex(row, startColumnAlpha);
            SheetTracker.GetInstance().WritingToCell(index, content);
        }

        public static void SetRowForNextWrite(int fixedRowNumber, string startColumnAlpha)
        {
            SetRowForNextWrite(fixedRowNumber, startColumnAlpha, CellTracker.CellContent.NotData);
        }

        public static void SetRowForNextWrite(int fixedRowNumber, string startColumnAlpha, CellTracker.CellContent content)
        {
            CellIndex index = new CellIndex(fixedRowNumber, startColumnAlpha);
            SheetTracker.GetInstance().WritingToCell(index, content);
        }

        public static void SetAndTrackRowForWriteAt(object[] args, string startColumnAlpha, int rowNumber, int countOfCellsInRowToBeWritten, CellTracker.CellContent content)
        {
            SetAndTrackRowForNextWrite(args, startColumnAlpha, rowNumber, countOfCellsInRowToBeWritten, content);
        }
        
        /// <summary>
        /// Asks the macro for the next blank row only when some format argument from index 3 is not
        /// the blank keyword. When all are blank, or there are none, it takes the row after the
        /// current cell, so current row 7 gives 8.
        /// </summary>
        public static void SetAndTrackRowForNextRowWrite(object[] args, string startColumnAlpha, int countOfCellsInRowToBeWritten, CellTracker.CellContent content)
        {
            int nonBlankStartIndex = -1;
            for (int index = 3; index < args.Length; index++)
            {
                if (nonBlankStartIndex < 0 && !((string)args[index]).Equals(RowFormat.BLANK))
                {
                    nonBlankStartIndex = index;
                }
            }
            int startRow;
            if (nonBlankStartIndex > 0)
            {
                object[] macroArgs = { SheetTracker.GetInstance()
                                               .GetCurrentSheetName(),
                                   CellIndex.GetColumnIndex(startColumnAlpha) };
                startRow = (short)ExcelCallback.GetInstance()
                                 .CallMacro("FindNextBlankCellInCol", macroArgs)
                                 .MacroResultValue;
            }
            else
            {
                startRow = SheetTracker.GetInstance().GetCurrentCell().GetRowIndex() + 1;
            }
            SetAndTrackRowForNextWrite(args, startColumnAlpha, startRow, countOfCellsInRowToBeWritten, content);
           
        }

        private static void SetAndTrackRowForNextWrite(object[] args, string startColumnAlpha, int startRow, int countOfCellsInRowToBeWritten, CellTracker.CellContent content)
        {
            // The column comes from args[1], not from startColumnAlpha.
            CellIndex index = new CellIndex(startRow, (string)args[1]);
            SheetTracker.GetInstance().WritingToCell(index, content);
            SetFirstAndLastDataColumn(args, countOfCellsInRowToBeWritten, content);
        }

        /// <summary>
        /// Uses the last wells keyword among the arguments from index 3. With start column A (1)
        /// and wells at index 4, the first data column is 1 + 4 - 3 = 2, and a row of 97 cells then
        /// ends at 2 + 97 - 2 = 97. Without wells, or for non-data writes, the tracker keeps its
        /// columns.
        /// </summary>
        private static void SetFirstAndLastDataColumn(object[] args, int countOfCellsInRowToBeWritten, CellTracker.CellContent content)
        {
            if (CellTracker.CellContent.Data != content)
            {
                return;
            }
            int firstDataCellArgIndex = 0;
            for (int index = 3; index < args.Length; index++)
            {
                if (RowFormat.WELLS.Equals(args[index]))
                {
                    firstDataCellArgIndex = index;
                }
            }
            if (0 == firstDataCellArgIndex)
            {
                return;
            }
            CellIndex rowStart = new CellIndex(0, (string)args[1]);
            var colStart = rowStart.GetColumnIndex() + firstDataCellArgIndex - 3;
            var colEnd = colStart + countOfCellsInRowToBeWritten - 2;
            DataTracker tracker = SheetTracker.GetInstance().GetCurrentCellTracker().GetDataTracker();
            tracker.FirstColIndex = colStart;
            tracker.LastColIndex = colEnd;
        }
    }
}
