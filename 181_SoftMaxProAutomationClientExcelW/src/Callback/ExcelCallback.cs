using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Callback
{
  /// <summary>
  /// Runs named macros in the running Excel instance through late-bound COM calls to
  /// Application.Run.
  /// </summary>
  public sealed class ExcelCallback : IExcelCallback
  {
    private static Type ApplicationType = null;
    private static readonly object LazyLoading = new object();
    private static IExcelCallback Instance = new ExcelCallback();
    private static object ExcelApp;

    public MacroResult CallMacro(string macroName, params object[] macroArgs)
    {
      // The Excel object is found on the first call, not at construction. The lock makes sure only
      // one thread sets the shared type and application.
      lock (LazyLoading)
      {
        if (ApplicationType == null)
        {
          ExcelApp = Marshal.GetActiveObject("Excel.Application");
          ApplicationType = ExcelApp.GetType();
        }
      }

      object[] argsWithMacroName = AddMacroNameToArgsArray(macroName, macroArgs);
      try
      {
        // Application.Run takes the macro name first and then the macro's own arguments. This is
        // why the name is put in front of the arguments.
        var macroResult = ApplicationType.InvokeMember("Run", BindingFlags.InvokeMethod, null, ExcelApp, argsWithMacroName);
        return macroResult == null ? MacroResult.NO_MACRO_RESULT : new MacroResult(macroResult);
      }
      catch (TargetInvocationException tie)
      {
        COMException innerException = tie.InnerException as COMException;
        // These COM error codes are the ones treated as "macro not found". Any other failure is
        // rethrown unchanged.
        if (innerException != null && (innerException.ErrorCode == -2146827284 || innerException.ErrorCode == 1004))
        {
          throw new ApplicationException(string.Format("The macro '{0}' does not exist.", macroName), tie);
        }
        else
        {
          throw;
        }
      }
    }

    /// <summary>
    /// Adds the <paramref name="macroName"/> to args array. The first argument will always be the <paramref name="macroName"/>.
    /// The other arguments contain from the <paramref name="args"/> array.
    /// </summary>
    /// <returns> Object Array. The first objetc contains the <paramref name="macroName"/> the rest are the args in same order.</returns>
    public static object[] AddMacroNameToArgsArray(string macroName, object[] args)
    {
      // The args array must not be null. An empty array gives a one-element array that holds only
      // the name.
      object[] argsCopy = new object[args.Length + 1];
      argsCopy[0] = macroName;
      for (int i = 0; i < args.Length; i++)
      {
        argsCopy[i + 1] = args[i];
      }

      return argsCopy;
    }

    /// <summary>
    /// Gets the instance. This should never return null.
    /// </summary>
    public static IExcelCallback GetInstance()
    {
      return Instance;
    }

    /// <summary>
    /// Replaces the shared instance, for example with a test double. Passing null would make
    /// GetInstance return null.
    /// </summary>
    public static void SetInstance(IExcelCallback instance)
    {
      Instance = instance;
    }
  }
}
