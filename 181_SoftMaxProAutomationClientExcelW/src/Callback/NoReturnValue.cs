/*
 * Holds one shared NoReturnValue instance that callers can compare by reference.
 */
namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Callback
{
  public class NoReturnValue
  {
    public static readonly NoReturnValue NO_RETURN_VALUE = new NoReturnValue();
  }
}
