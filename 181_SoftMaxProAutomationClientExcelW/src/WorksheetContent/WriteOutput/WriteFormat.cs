/*
 * Base type for the writers that WriteFormatFactory hands out. Each writer takes a macro name
 * prefix, the statement arguments and the plate template.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
    public abstract class WriteFormat
    {
        public abstract void Write(string macroName, object[] args, IPlateTemplate template);
    }
}
