/*
 * Writes each parsed row of a command result to the sheet as data through the "<macro>Data" macro.
 * The tab-separated result is handed to a parser chosen by the factory. For each parsed row, the
 * row position is set and recorded in the SheetTracker as data, and the DataTracker's column span
 * is set. The macro then receives the column labels and the row values.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Callback;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.ParseInput;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
    internal class ListFormatRowData : WriteFormat
    {
        public override void Write(string macroName, object[] inputArgs, IPlateTemplate template)
        {
            ExecutedCommand command = (ExecutedCommand)inputArgs[0];
            string[] rawResults = command.GetResult().ToString().Split('\t');
            
            RowFormat rowFormat;
            // A third argument names the row format; otherwise the command picks its default,
            // which differs for group assignments.
            if (inputArgs.Length > 2)
            {
                rowFormat = RowFormatStore.GetInstance().GetFormat(inputArgs[2].ToString());
            }
            else
            {
                rowFormat = RowFormatStore.GetInstance().GetDefaultFormat(command);
            }
            object[] rowFormatArgs = rowFormat.GetStatementArguments();
            
            PlateDataParser parser = PlateDataParserFactory.GetInstance().GetParser(command, template, rawResults);
            object[] dataParts = parser.Parse(command.GetCommandStartTime(), template, rawResults);
            int entryCounter = 0;
            foreach (object[] dataRow in dataParts)
            {
                string[] cellConstants = GetOutputColumns(rowFormat);
                string startColumnAlpha = rowFormatArgs[1].ToString();
                // With a fixed row, entryCounter moves each parsed row one line further down, so
                // fixed row 5 gives rows 5, 6 and 7.
                if(rowFormatArgs[2].ToString().Equals(RowFormat.NEXT_ROW))
                {
                    NextRowCalculator.SetRowForNextWrite(startColumnAlpha);
                }
                else
                {
                    NextRowCalculator.SetRowForNextWrite(int.Parse(rowFormatArgs[2].ToString()) + entryCounter, startColumnAlpha,
                                                         CellTracker.CellContent.Data);
                }
                // This second step sets the row again and records the DataTracker's first and last
                // data columns from the format and the row length. Its row is the one the macro
                // call uses.
                if (rowFormatArgs[2].ToString().Equals(RowFormat.NEXT_ROW))
                {
                    NextRowCalculator.SetAndTrackRowForNextRowWrite(rowFormatArgs, startColumnAlpha, dataRow.Length,
                                                                    CellTracker.CellContent.Data);
                }
                else
                {
                    NextRowCalculator.SetAndTrackRowForWriteAt(rowFormatArgs, startColumnAlpha, 
                                          int.Parse(rowFormatArgs[2].ToString()) + entryCounter, 
                                          dataRow.Length, CellTracker.CellContent.Data);
                }
                object[] macroArgs =
                    {SheetTracker.GetInstance().GetCurrentSheetName(),
                     SheetTracker.GetInstance().GetCurrentCell().GetRowIndex(),
                     SheetTracker.GetInstance().GetCurrentCell().GetColumnIndex(),
                     cellConstants.Length, cellConstants, dataRow.Length, dataRow};
                ExcelCallback.GetInstance().CallMacro(macroName + "Data", macroArgs);
                entryCounter++;
            }
        }

        /// <summary>
        /// The format arguments from index 3 onward are the output column keywords, upper-cased. A
        /// format with five arguments therefore gives two labels.
        /// </summary>
        private string[] GetOutputColumns(RowFormat format)
        {
            string[] result = new string[format.GetStatementArguments().Length - 3];
            for (int index = 3; index < format.GetStatementArguments().Length; index++)
            {
                result[index - 3] = format.GetStatementArguments()[index].ToString().ToUpper();
            }
            return result;
        }
    }
}
