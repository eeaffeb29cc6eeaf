/*
 * Statement for a worksheet-format row; arguments pass through unchanged and Accept records no
 * start time. Its name is NAME, spelled FormatWorkSheet.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class FormatWorksheet : Statement
  {
    public static readonly string NAME = "FormatWorkSheet";

    public FormatWorksheet(object[] args) : base(args)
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
      return NAME;
    }
  }
}
