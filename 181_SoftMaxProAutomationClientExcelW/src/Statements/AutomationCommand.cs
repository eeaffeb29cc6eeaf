/*
 * Represents a named automation command and its arguments. Accept records the start time, then
 * visits. GetStatementArguments retypes the stored arguments through the accessor registered for
 * the command name, so a SetSimulationMode "True" becomes boolean true.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.StatementArguments;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;
using SoftMaxPro.AutomationInterface;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class AutomationCommand : Statement
  {
    public AutomationCommand(string commandName, object[] args) : base(args)
    {
      mCommandName = commandName;
    }

    public override void Accept(IVisitor visitor)
    {
      SetStartTime();
      visitor.Visit(this);
    }

    public override string GetName()
    {
      return mCommandName;
    }

    public override object[] GetStatementArguments()
    {
      return StatementArgumentFactory.GetArgumentsAccessor(mCommandName).RetrieveArgs(GetArgValues());
    }

    private readonly string mCommandName;
  }
}
