/*
 * Statement for a cell-format row whose arguments pass through unchanged; unlike timed statements,
 * Accept records no start time. WRITE_CELL and NEXT_ROW are keyword constants shared with
 * validation.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class CellFormat : Statement
  {
    public static readonly string WRITE_CELL = "WriteCell";
    public static readonly string NEXT_ROW = "NextRow";


    public CellFormat(object[] args) : base(args)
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
      return "CellFormat";
    }
  }
}
