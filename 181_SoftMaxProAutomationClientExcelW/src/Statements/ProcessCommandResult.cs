/*
 * Statement whose arguments pass through unchanged; Accept stamps the start time before visiting.
 * Validation checks them as WriteRow or WriteCell plus a stored format name.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class ProcessCommandResult : Statement
  {
    public ProcessCommandResult(object[] args) : base(args)
    {
    }

    public override void Accept(IVisitor visitor)
    {
      SetStartTime();
      visitor.Visit(this);
    }

    public override object[] GetStatementArguments()
    {
      return GetArgValues();
    }

    public override string GetName()
    {
      return "ProcessCommandResult";
    }
  }
}
