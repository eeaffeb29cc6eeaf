/*
 * Statement for adding or selecting a worksheet; Accept records no start time. Execute drives the
 * shared sheet tracker: a single argument adds a new sheet, otherwise the second argument is taken
 * as the name of the sheet to make current.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class Worksheet : Statement
  {
    public static readonly string ADD = "ADD";
    public static readonly string SELECT = "SELECT";

    public Worksheet(object[] args) : base(args)
    {
    }

    public override void Accept(IVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override object[] GetStatementArguments()
    {
      return GetArgValues();
    }

    public override string GetName()
    {
      return "Worksheet";
    }

    public void Execute()
    {
      // Add a new sheet
      if (GetArgValues().Length == 1)
      {
        SheetTracker.GetInstance().AddSheet();
        return;
      }

      SheetTracker.GetInstance().SetCurrentSheet(GetArgValues()[1].ToString());
    }
  }
}
