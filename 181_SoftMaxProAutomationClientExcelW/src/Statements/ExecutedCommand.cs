/*
 * Pairs an automation command with the result it produced and carries no arguments of its own:
 * name, arguments and command start time all come from the wrapped command. Accept stamps this
 * object's own time, then visits it and the wrapped command.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.StatementArguments;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;
using SoftMaxPro.AutomationInterface;
using System;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class ExecutedCommand : Statement
  {
    public static string GET_GROUP_ASSIGNMENTS = "GETGROUPNAMEASSIGNMENTS";
    public static string GET_DATA_COPY = "GETDATACOPY";

    public ExecutedCommand(AutomationCommand automationCommand, object result) : base(new object[] {})
    {
      mAutomationCommand = automationCommand;
      mResult = result;
    }

    public override void Accept(IVisitor visitor)
    {
      SetStartTime();
      visitor.Visit(this);
      // Visits the wrapped command directly instead of through its Accept, so the command's start
      // time is not restamped here.
      visitor.Visit(mAutomationCommand);
    }

    public override object[] GetStatementArguments()
    {
      return mAutomationCommand.GetStatementArguments();
    }

    public override string GetName()
    {
      return mAutomationCommand.GetName();
    }

    public object GetResult()
    {
      return mResult;
    }

    public DateTime GetCommandStartTime()
    {
      return mAutomationCommand.GetStartTime();
    }

    private readonly AutomationCommand mAutomationCommand;

    private readonly object mResult;
  }
}
