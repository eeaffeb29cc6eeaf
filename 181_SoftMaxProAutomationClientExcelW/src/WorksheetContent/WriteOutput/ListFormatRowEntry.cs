/*
 * Writes the label row for a row format through the "<macro>Labels" macro. The format comes from
 * inputArgs[1] or the default, and the row is either fixed or found as the next blank cell in the
 * start column. ConstructLabels turns the format's column keywords into header text, expanding the
 * wells keyword into the template's list-format columns.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Callback;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;
using System;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
    public class ListFormatRowEntry : WriteFormat
    {
        public override void Write(string macroName, object[] inputArgs, IPlateTemplate template)
        {
            object[] rowFormatArgs = (inputArgs.Length > 1 ? RowFormatStore.GetInstance().GetFormat(inputArgs[1].ToString()) : RowFormatStore.DEFAULT_ROW_FORMAT).GetStatementArguments();
            string[] labels = ConstructLabels(rowFormatArgs, template);
            string startColumnAlpha = rowFormatArgs[1].ToString();
            if(rowFormatArgs[2].ToString().Equals(RowFormat.NEXT_ROW))
            {
                NextRowCalculator.SetRowForNextWrite(startColumnAlpha);
            }
            else
            {
                NextRowCalculator.SetRowForNextWrite(int.Parse(rowFormatArgs[2].ToString()), startColumnAlpha);
            }
            object[] macroArgs =
                    { SheetTracker.GetInstance().GetCurrentSheetName(),
                      SheetTracker.GetInstance ().GetCurrentCell().GetRowIndex(),
                      SheetTracker.GetInstance ().GetCurrentCell().GetColumnIndex(),
                      labels.Length, labels };
            ExcelCallback.GetInstance().CallMacro(macroName + "Labels", macroArgs);
        }

        /// <summary>
        /// Sizes the array with one slot per keyword from index 3, with the wells keyword replaced
        /// by the template's column names. For example, five arguments including wells and 96
        /// template columns give 5 - 4 + 96 = 97 slots. Blank gives an empty string, date/time
        /// keeps the argument's original text, and any other keyword only advances the slot
        /// counter.
        /// </summary>
        private string[] ConstructLabels(object[] inputArgs, IPlateTemplate template)
        {
            bool containsWells = false;
            foreach (object inputArg in inputArgs)
            {
                // Wells is matched ignoring case here.
                if (inputArg.ToString().ToUpper().Equals(RowFormat.WELLS.ToUpper())) containsWells = true;
            }
            string[] labels = containsWells
                ? new string[inputArgs.Length - 4 + template.GetListFormatColumns().Length]
                : new string[inputArgs.Length - 3];
            int labelCount = 0;
            for (int index = 3; index < inputArgs.Length; index++)
            {
                string extracted = inputArgs[index].ToString().ToUpper();
                if (extracted.Equals(RowFormat.BLANK.ToUpper()))
                {
                    labels[labelCount] = string.Empty;
                }
                if (extracted.Equals(RowFormat.DATE_TIME.ToUpper()))
                {
                    labels[labelCount] = inputArgs[index].ToString();
                }
                if (extracted.Equals(RowFormat.WELLS.ToUpper()))
                {
                    foreach (var text in template.GetListFormatColumns())
                    {
                        labels[labelCount] = text;
                        labelCount++;
                    }
                }
                else
                {
                    labelCount++;
                }
            }
            return labels;
        }
    }
}
