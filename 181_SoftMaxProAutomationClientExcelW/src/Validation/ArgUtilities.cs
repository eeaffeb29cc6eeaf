/*
 * Reshapes argument arrays by inserting a value at a position, letting validators fill in defaults
 * such as NextRow.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Validation
{
  internal class ArgUtilities
  {
    public static object[] InsertArg(object[] existingArgs, int insertIndex, object newValue)
    {
      // If any entry is empty, the array keeps its length and its last element drops off after
      // shifting; {Name, 7, "", ""} with A at 1 gives {Name, A, 7, ""}. Otherwise the array grows
      // by one.
      var inputHasQuiteModeBlank = false;
      for (var currentindex = existingArgs.Length - 1; currentindex >= 0; currentindex--)
      {
        if (!existingArgs[currentindex].Equals(string.Empty)) continue;

        inputHasQuiteModeBlank = true;
        break;
      }

      var newArgs = inputHasQuiteModeBlank ? new object[existingArgs.Length] : new object[existingArgs.Length + 1];

      for (var index = 0; index < newArgs.Length; index++)
      {
        if (index < insertIndex)
          newArgs[index] = existingArgs[index];

        if (index == insertIndex)
          newArgs[index] = newValue;

        if (index > insertIndex)
          newArgs[index] = existingArgs[index - 1];
      }

      return newArgs;
    }

    /// <summary>
    /// A third argument that is neither an integer nor NextRow is shifted right behind NextRow.
    /// </summary>
    public static object[] InsertRowArg(object[] args)
    {
      var row = 0;
      // A missing third entry also triggers insertion, so {Name, B} becomes {Name, B, NextRow}.
      var hasRowArg = args.Length >= 3 && (int.TryParse(args[2].ToString(), out row) ||
                                           RowFormat.NEXT_ROW.Equals(args[2].ToString()));
      return hasRowArg ? args : InsertArg(args, 2, RowFormat.NEXT_ROW);
    }
  }
}
