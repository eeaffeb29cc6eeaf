/*
 * Statement carrying a plate size, passed through unchanged; Accept records no start time.
 * PlateSizeValidator checks the value against the supported sizes.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class PlateSize : Statement
  {
    public PlateSize(object[] args) : base(args)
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
      return "PlateSize";
    }
  }
}
