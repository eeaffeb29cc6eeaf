/*
 * Contract for running a named Excel macro and returning its MacroResult.
 */
namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Callback
{
  public interface IExcelCallback
  {
    MacroResult CallMacro(string macroName, params object[] macroArgs);
  }
}
