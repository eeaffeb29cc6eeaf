/*
 * Base argument retyper; by default it returns the given array itself, unchanged.
 */
namespace SoftMaxPro.AutomationClient.ExcelWorkflow.StatementArguments
{
  public abstract class ArgumentsAccessor
  {

    public virtual object[] RetrieveArgs(object[] rawArgs)
    {
      return rawArgs;
    }

  }
}
