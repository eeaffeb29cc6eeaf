/*
 * Runs statement tables through SMPAutomationWorkflow and checks two things: the Result lines it
 * returns, and the macro calls that reach a recording IExcelCallback. That recorder is installed
 * as the shared callback through ExcelCallback.SetInstance. Each workflow test installs a fresh
 * recorder first, so the calls it inspects come only from its own run. Formats that RowFormat rows
 * define go into the RowFormatStore singleton and stay readable after the run. Other tests cover
 * MacroResult's handling of a one-based VBA array, WaitUntil's comparisons, and SheetTracker's
 * parsing of format targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.AutomationClient;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Callback;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Workflow;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput;
using Xunit;

namespace Program.Tests
{
    public class ExcelAutomationClientTests
    {
        // Stands where Excel runs the workbook's macros: records each call, and answers the
        // search for the next blank row with row 5.
        private class RecordingExcel : IExcelCallback
        {
            /// <summary>
            /// Holds each call in the order made, with its macro name and the argument array
            /// exactly as passed.
            /// </summary>
            public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

            public MacroResult CallMacro(string macroName, params object[] macroArgs)
            {
                Calls.Add(new KeyValuePair<string, object[]>(macroName, macroArgs));
                // Answering row 5 makes every "next row" resolve to 5, which is why the labels,
                // the data and the summed range below all sit on row 5; every other macro gets
                // NO_MACRO_RESULT.
                return macroName == "FindNextBlankCellInCol" ? new MacroResult((short)5) : MacroResult.NO_MACRO_RESULT;
            }

            public object[] Args(string macroName)
            {
                // Single throws unless the macro ran exactly once, so each use of Args also
                // asserts a single call.
                return Calls.Single(call => call.Key == macroName).Value;
            }
        }

        private static RecordingExcel _UseRecordingExcel()
        {
            var excel = new RecordingExcel();
            // Replaces the callback that the workflow code reaches, so this recorder receives
            // every macro call until the next test installs its own.
            ExcelCallback.SetInstance(excel);
            return excel;
        }

        [Fact]
        public void SMPExecuteWorkflow_ReportsEveryInvalidRowByItsNumberAndRunsNothing()
        {
            RecordingExcel excel = _UseRecordingExcel();
            // Each row is one statement, and messages number the rows from 1. Rows 2 and 4 are
            // bad, and validation reports both before anything runs.
            var workflow = new SMPAutomationWorkflow(new object[,]
            {
                { "RowFormat", "MyFormat", null },
                { "Worksheet", "Remove", "Data" },
                { "Loop", 2, null },
                { null, "SelectSection", "Plate1" },
                { null, "ProcessCommandResult", "WriteRow" },
            });

            var result = (Result)workflow.SMPExecuteWorkflow();

            Assert.Equal(new[]
            {
                "Row 2 - Invalid arguments for Worksheet.",
                "Row 4 - SelectSection is not supported in a workflow; use SelectSectionByName or SelectSectionByNumber."
            }, result.GetLines());
            // Only the two calls that bracket validation reach Excel; a failed validation writes
            // nothing.
            Assert.Equal(new[] { "WorkflowValidating", "WorkflowStopValidating" }, excel.Calls.Select(call => call.Key));
        }

        [Fact]
        public void SMPExecuteWorkflow_WritesTheFormatsLabelsAndTheCommandsDataRow()
        {
            RecordingExcel excel = _UseRecordingExcel();
            // PlateSize 6 gives six wells, A1 to B3, and the labels list them after the time
            // column.
            var workflow = new SMPAutomationWorkflow(new object[,]
            {
                { "PlateSize", 6, null },
                { "RowFormat", "MyFormat", "B" },
                { "FormatWorksheet", "WriteRow", "MyFormat" },
                { "GetDataCopy", null, null },
                { "ProcessCommandResult", "WriteRow", "MyFormat" },
            });

            var result = (Result)workflow.SMPExecuteWorkflow();

            Assert.Equal(new[] { "Workflow completed." }, result.GetLines());
            // The format expands to start column B, the next blank row, the time and the wells.
            Assert.Equal(new object[] { "Sheet1", 5, 2, 7, new[] { "Date/Time", "A1", "A2", "A3", "B1", "B2", "B3" } }, excel.Args("WriteLabels"));
            object[] data = excel.Args("WriteData");
            // WriteData gets the same sheet, row 5 and column 2, then the column count 2 and the
            // names in upper case, unlike the labels.
            Assert.Equal(new object[] { "Sheet1", 5, 2, 2, new[] { "DATE/TIME", "WELLS" }, 2 }, data.Take(6));
            // The seventh argument is the row of values; its second entry, under WELLS, is an
            // empty string.
            Assert.Equal(string.Empty, ((object[])data[6])[1]);
        }

        [Fact]
        public void RowFormat_IsCompletedWithDefaultsAndRejectsAnUnknownColumnName()
        {
            _UseRecordingExcel();
            // The first row leaves column and row null, and they are filled as A and NextRow. The
            // second row's row 3 is stored as the text "3". The third row has Temperature in that
            // place and is refused as row 3. The two good formats are stored even though the run
            // reports an error.
            var workflow = new SMPAutomationWorkflow(new object[,]
            {
                { "RowFormat", "Short", null, null },
                { "RowFormat", "Fixed", "C", 3 },
                { "RowFormat", "Bad", "C", "Temperature" },
            });

            var result = (Result)workflow.SMPExecuteWorkflow();

            Assert.Equal(new[] { "Row 3 - Invalid arguments for RowFormat." }, result.GetLines());
            Assert.Equal(new object[] { "Short", "A", "NextRow", "Date/Time", "Wells" },
                RowFormatStore.GetInstance().GetFormat("Short").GetStatementArguments());
            Assert.Equal(new object[] { "Fixed", "C", "3", "Date/Time", "Wells" },
                RowFormatStore.GetInstance().GetFormat("Fixed").GetStatementArguments());
        }

        [Fact]
        public void RowFormatAndCellFormat_TakeAnExplicitNextRowAsTheRow()
        {
            RecordingExcel excel = _UseRecordingExcel();
            // An explicit NextRow is kept as the word rather than resolved, and the cell formula
            // goes to Excel unchanged.
            var workflow = new SMPAutomationWorkflow(new object[,]
            {
                { "RowFormat", "Next", "C", "NextRow", null },
                { "CellFormat", "NextCell", "C", "NextRow", "=1+1" },
                { "FormatWorksheet", "WriteCell", "NextCell", null, null },
            });

            var result = (Result)workflow.SMPExecuteWorkflow();

            Assert.Equal(new[] { "Workflow completed." }, result.GetLines());
            Assert.Equal(new object[] { "Next", "C", "NextRow", "Date/Time", "Wells" },
                RowFormatStore.GetInstance().GetFormat("Next").GetStatementArguments());
            Assert.Equal(new[] { "=1+1" }, excel.Args("WriteCellFormat")[4]);
        }

        [Fact]
        public void CellFormat_QuotesTheSheetNameOfAColumnRange()
        {
            RecordingExcel excel = _UseRecordingExcel();
            // The sheet name contains a space. #Column expands to the data column's range, here
            // C5:C5, which covers the single data row written at row 5, and the sheet name is
            // quoted for Excel.
            var workflow = new SMPAutomationWorkflow(new object[,]
            {
                { "Worksheet", "Select", "My Data", null, null },
                { "PlateSize", 6, null, null, null },
                { "RowFormat", "MyFormat", "B", null, null },
                { "GetDataCopy", null, null, null, null },
                { "ProcessCommandResult", "WriteRow", "MyFormat", null, null },
                { "CellFormat", "Total", "B", 9, "=SUM(#Column)" },
                { "FormatWorksheet", "WriteCell", "Total", null, null },
            });

            var result = (Result)workflow.SMPExecuteWorkflow();

            Assert.Equal(new[] { "Workflow completed." }, result.GetLines());
            Assert.Equal(new[] { "=SUM('My Data'!C5:C5)" }, excel.Args("WriteCellFormat")[4]);
        }

        [Fact]
        public void MacroResult_KeepsAnUnsetElementOfAVbaStringArray()
        {
            // A one-based VBA-style array of three strings whose second element is never set.
            Array vbaArray = Array.CreateInstance(typeof(string), new[] { 3 }, new[] { 1 });
            vbaArray.SetValue("a", 1);
            vbaArray.SetValue("c", 3);

            var result = new MacroResult(vbaArray);

            // The value comes back zero-based, with the unset element kept as null in its place.
            Assert.Equal(new[] { "a", null, "c" }, result.MacroResultValue);
        }

        [Fact]
        public void SMPInitializeByServer_ThatFailsLeavesTheCommandsWithoutAConnection()
        {
            // A failed initialize returns false instead of throwing.
            Assert.False(SMPSynchronousAutomationClient.SMPInitializeByServer(string.Empty));

            // without a connection a command does nothing
            SMPSynchronousAutomationClient.SMPCloseDocument();
            // With no connection, the close call returns without error and Dispose reports false.
            Assert.False(SMPSynchronousAutomationClient.SMPDispose());
        }

        [Fact]
        public void WaitUntil_ComparesNumbersAsNumbersAndOtherValuesAsText()
        {
            // The two numbers compare as numbers, so 10 > 9 holds; as text, "10" would sort before
            // "9".
            Assert.True(new WaitUntil(new object[] { "GT", "9" }).ConditionSatisfied("10"));
            Assert.False(new WaitUntil(new object[] { "EQ", "idle" }).ConditionSatisfied("Busy"));
            // Both the operator and the text compare without regard to case, so eq matches "idle"
            // with "Idle".
            Assert.True(new WaitUntil(new object[] { "eq", "idle" }).ConditionSatisfied("Idle"));
            // An unknown operator is never satisfied, even when the values are equal.
            Assert.False(new WaitUntil(new object[] { "XX", "1" }).ConditionSatisfied("1"));
        }

        [Fact]
        public void SheetTracker_TakesTheSheetAndColumnFromAFormatTarget()
        {
            // SheetTracker is a singleton, so the sheet count is reset before the asserts rely on
            // it.
            SheetTracker.GetInstance().Reset();

            // A target of the form Sheet!Column splits at the "!".
            Assert.Equal("Data", SheetTracker.GetTargetSheetName("Data!C"));
            Assert.Equal("C", SheetTracker.GetStartColumn("Data!C"));
            // Without a "!", the sheet defaults to Sheet1 and the whole text is the column; AB
            // counts as 26 + 2 = 28.
            Assert.Equal("Sheet1", SheetTracker.GetTargetSheetName("AB"));
            Assert.Equal(28, CellIndex.GetColumnIndex(SheetTracker.GetStartColumn("AB")));

            // After a reset, adding one sheet moves the current name from Sheet1 to Sheet2.
            SheetTracker.GetInstance().AddSheet();
            Assert.Equal("Sheet2", SheetTracker.GetInstance().GetCurrentSheetName());
        }
    }
}
