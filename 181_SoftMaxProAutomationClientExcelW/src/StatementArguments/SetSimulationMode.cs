/*
 * Retypes the first raw argument to a boolean and discards any further arguments.
 */
using System;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.StatementArguments
{
  public class SetSimulationMode : ArgumentsAccessor
  {
    public override object[] RetrieveArgs(object[] rawArgs)
    {
      return new object[] {Convert.ToBoolean(rawArgs[0])};
    }
  }
}
