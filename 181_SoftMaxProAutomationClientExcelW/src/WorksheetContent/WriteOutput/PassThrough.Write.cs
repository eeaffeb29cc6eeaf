using SoftMaxPro.AutomationClient.ExcelWorkflow.Callback;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
    /// <summary>
    /// Writer for a statement no stored format matches: the macro gets the statement's arguments
    /// as they are.
    /// </summary>
    internal partial class PassThrough
    {
        public override void Write(string macroName, object[] args, IPlateTemplate template)
        {
            ExcelCallback.GetInstance().CallMacro(macroName, args);
        }
    }
}
