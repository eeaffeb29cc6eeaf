/*
 * Container statement; Accept stamps the start time, visits the loop, then each child in order,
 * then revisits it.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class Loop : StatementContainer
  {
    public Loop(object[] args) : base(args)
    {
    }

    public override void Accept(IVisitor visitor)
    {
      SetStartTime();
      visitor.Visit(this);
      VisitChildren(visitor);
      visitor.Revisit(this);
    }

    public override object[] GetStatementArguments()
    {
      // Parses the stored string: "3" gives 3, while "2.5" or "" throws FormatException.
      return new object[] {System.Convert.ToInt32(GetArgValues()[0])};
    }

    public override string GetName()
    {
      return "Loop";
    }
  }
}
