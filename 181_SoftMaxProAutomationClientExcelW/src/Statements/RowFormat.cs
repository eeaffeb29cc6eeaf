/*
 * Statement for a row-format line; arguments pass through unchanged and Accept records no start
 * time. The constants are keywords that RowFormatValidator recognises or fills in as defaults,
 * such as column A, NextRow, Date/Time and Wells.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class RowFormat : Statement
  {
    public static readonly string COL_A = "A";
    public static readonly string WRITE_ROW = "WriteRow";
    public static readonly string NEXT_ROW = "NextRow";
    public static readonly string DATE_TIME = "Date/Time";
    public static readonly string BLANK = "BLANK";
    public static readonly string WELLS = "Wells";

    public RowFormat(params object[] args) : base(args)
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
      return "RowFormat";
    }
  }
}
