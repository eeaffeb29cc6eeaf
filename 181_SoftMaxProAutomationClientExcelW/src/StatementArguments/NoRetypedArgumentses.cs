/*
 * Accessor that keeps the inherited pass-through, returning arguments untouched.
 */
namespace SoftMaxPro.AutomationClient.ExcelWorkflow.StatementArguments
{
  public class NoRetypedArgumentses : ArgumentsAccessor
  {

  }
}
