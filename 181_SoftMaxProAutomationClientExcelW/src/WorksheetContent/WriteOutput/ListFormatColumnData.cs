/*
 * Writes one command result into a worksheet through an Excel macro, placed by a stored cell
 * format. The format named by the third input gives the target sheet and start column in its
 * second argument, and either NEXT_ROW or an explicit row number in its third. The current sheet
 * is switched for the write and restored afterwards.
 */
namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
  using SoftMaxPro.AutomationClient.ExcelWorkflow.Callback;
  using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
  using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;
  using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;

  internal class ListFormatColumnData : WriteFormat
  {
    public override void Write(string macroName, object[] inputArgs, IPlateTemplate template)
    {
      // this is a list of data values, currently supports a single dimension only
      string dataResult = ((ExecutedCommand)inputArgs[0]).GetResult().ToString();

      object[] args = CellFormatStore.GetInstance().GetFormat(inputArgs[2].ToString()).GetStatementArguments();

      // Wrapped as a one-element array, so the macro always receives a count of 1.
      string[] data = new[] { dataResult };

      string currentSheetName = SheetTracker.GetInstance().GetCurrentSheetName();
      string targetSheetName = SheetTracker.GetTargetSheetName(args[1].ToString());

      SheetTracker.GetInstance().SetCurrentSheet(targetSheetName);

      var startColumn = SheetTracker.GetStartColumn(args[1].ToString());
      if (args[2].ToString().Equals(CellFormat.NEXT_ROW))
      {
        NextRowCalculator.SetRowForNextWrite(startColumn);
      }
      else
      {
        NextRowCalculator.SetRowForNextWrite(int.Parse(args[2].ToString()), startColumn);
      }

      object[] inputs = new object[]
                          {
                              SheetTracker.GetInstance().GetCurrentSheetName(), 
                              SheetTracker.GetInstance().GetCurrentCell().GetRowIndex(), 
                              SheetTracker.GetInstance().GetCurrentCell().GetColumnIndex(), 
                              data.Length, 
                              data
                          };

      // The macro receives the sheet name, row, column, value count and values, in that order.
      ExcelCallback.GetInstance().CallMacro(macroName + "CellFormat", inputs);

      // Restores the sheet that was current before the write.
      SheetTracker.GetInstance().SetCurrentSheet(currentSheetName);
    }

    public ListFormatColumnData()
    {
    }
  }
}
