/*
 * Writes one cell-format formula, or one copy of it per data column, to a target sheet through an
 * Excel macro. Write looks up the named cell format and expands its #Column, #RowCount and
 * #Worksheet keywords against the current sheet's DataTracker. It then switches the SheetTracker
 * to the target sheet, picks the row, sends the position and entries to the "<macro>CellFormat"
 * macro, and switches back to the starting sheet. Keyword expansion uses whichever sheet was
 * current before the switch.
 */
using System.Linq;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Callback;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
    class ListFormatColumnEntry : WriteFormat
    {
        public override void Write(string macroName, object[] inputArgs, IPlateTemplate template)
        {
            // inputArgs[1] names the cell format. Of its arguments, [1] gives both the target
            // sheet and the start column, [2] the fixed row or NEXT_ROW, and [3] the formula.
            object[] formatArgs = CellFormatStore.GetInstance().GetFormat(inputArgs[1].ToString()).GetStatementArguments();
            // A WRITE_ROW first argument yields one entry per tracked data column, and anything
            // else yields a single entry. The entries are built here, before the sheet switch, so
            // their keywords refer to the sheet being read from.
            string[] entries = IsRowFormat(inputArgs[0]) ? ConstructCellEntries(formatArgs[3].ToString().Trim()) : ConstructCellEntry(formatArgs[3].ToString().Trim());
            string startSheet = SheetTracker.GetInstance().GetCurrentSheetName();
            string sheetToWriteTo = SheetTracker.GetTargetSheetName(formatArgs[1].ToString());
            SheetTracker.GetInstance().SetCurrentSheet(sheetToWriteTo);

            string startColumnAlpha = SheetTracker.GetStartColumn(formatArgs[1].ToString());
            if (formatArgs[2].ToString().Equals(CellFormat.NEXT_ROW))
            {
                NextRowCalculator.SetRowForNextWrite(startColumnAlpha);
            }
            else
            {
                NextRowCalculator.SetRowForNextWrite(int.Parse(formatArgs[2].ToString()), startColumnAlpha);
            }
            // The row and column passed come from the cell that SetRowForNextWrite just recorded
            // in the SheetTracker.
            object[] macroArgs = new object[]{
                SheetTracker.GetInstance().GetCurrentSheetName(),SheetTracker.GetInstance ().GetCurrentCell()
                                                                             .GetRowIndex(),
                SheetTracker.GetInstance ().GetCurrentCell()
                .GetColumnIndex(), entries.Length,
                entries};
            ExcelCallback.GetInstance().CallMacro(macroName + "CellFormat", macroArgs);
            // Restoring the starting sheet after the macro call leaves later writers on the sheet
            // they expect.
            SheetTracker.GetInstance().SetCurrentSheet(startSheet);
        }



        private string[] ConstructCellEntries(string formula)
        {
            string[] cells = ConstructRawCells(formula);
            cells = ReplaceKeywords(formula, cells);
            return cells;
        }

        /// <summary>
        /// Makes LastColIndex - FirstColIndex + 1 copies of the formula, for example 96 copies for
        /// data in columns 2 to 97.
        /// </summary>
        private string[] ConstructRawCells(string formula)
        {
            DataTracker tracker = SheetTracker.GetInstance()
                                              .GetCurrentCellTracker()
                                              .GetDataTracker();
            int colStart = tracker.FirstColIndex;
            string[] cells = new string[tracker.LastColIndex - colStart + 1];
            for (int count = 0; count < cells.Length; count++)
            {
                cells[count] = formula;
            }
            return cells;
        }

        private string[] ConstructCellEntry(string format)
        {
            string[] cells = { format };

            return ReplaceKeywords(format, cells);
        }

        private bool IsRowFormat(object format)
        {
            return format.ToString().Equals(RowFormat.WRITE_ROW);
        }

        private static readonly string COLUMN = "#Column";
        private static readonly string ROW_COUNT = "#RowCount";
        private static readonly string WORKSHEET = "#Worksheet";

        /// <summary>
        /// Expands in a fixed order: #Column, then #RowCount, then #Worksheet. Each step checks the
        /// original format, not the partly replaced cells, and returns the array unchanged when its
        /// keyword is absent.
        /// </summary>
        string[] ReplaceKeywords(string format, string[] cells)
        {
            cells = ReplaceColumnKeyword(format, cells);
            cells = ReplaceRowCountKeyword(format, cells);
            cells = ReplaceWorksheetKeyword(format, cells);
            return cells;
        }

        string[] ReplaceColumnKeyword(string format, string[] cells)
        {
            string kwd = COLUMN;
            if (!format.Contains(kwd)) return cells;
            string[] columns = new string[cells.Length];
            DataTracker tracker =
                SheetTracker.GetInstance().GetCurrentCellTracker().GetDataTracker();
            int start = tracker.FirstColIndex;
            int firstRow = tracker.FirstRowIndex;
            int lastRow = tracker.LastRowIndex;
            for (int col = 0; col < cells.Length; col++)
            {
                // Each entry gets its own column range, so column index 3 with data rows 5 to 9
                // becomes 'Sheet'!C5:C9.
                string column = tracker.ConvertIndexToAlpha(start + col);
                string pfx = column + firstRow;
                string sfx = column + lastRow;
                // Single quotes in the sheet name are doubled and the name is wrapped in quotes,
                // so a sheet named Plate's yields 'Plate''s'!C5:C9.
                columns[col] = ReplaceKeyword(cells[col], kwd,
                                  "'" + SheetTracker.GetInstance().
                                      GetCurrentSheetName().Replace("'", "''") + "'!" +
                                                pfx + ":" + sfx);
            }
            return columns;
        }

        string[] ReplaceRowCountKeyword(string format, string[] cells)
        {
            string kwd = ROW_COUNT;
            if (!format.Contains(kwd)) return cells;
            string[] rowCounts = new string[cells.Length];
            DataTracker tracker =
                SheetTracker.GetInstance().GetCurrentCellTracker().GetDataTracker();
            int firstRow = tracker.FirstRowIndex;
            // Rows are counted inclusively, so data in rows 5 to 9 gives 5. Every entry gets the
            // same count.
            int rowCount = tracker.LastRowIndex - firstRow + 1;
            for (int col = 0; col < cells.Length; col++)
            {
                rowCounts[col] = ReplaceKeyword(cells[col], kwd, rowCount.ToString());
            }
            return rowCounts;
        }

        string[] ReplaceWorksheetKeyword(string format, string[] cells)
        {
            string kwd = WORKSHEET;
            if (!format.Contains(kwd)) return cells;
            string[] sheets = new string[cells.Length];
            for (int col = 0; col < cells.Length; col++)
            {
                // Unlike #Column, the sheet name is inserted as it is, without quoting.
                sheets[col] = ReplaceKeyword(cells[col], kwd,
                                             SheetTracker.GetInstance().
                                                          GetCurrentSheetName());
            }
            return sheets;
        }

        private string ReplaceKeyword(string value, string keyword, string replacement)
        {
            return value.Replace(keyword, replacement);
        }
    }
}
