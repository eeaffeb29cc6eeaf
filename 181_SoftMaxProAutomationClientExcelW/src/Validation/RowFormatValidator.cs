/*
 * Normalises a RowFormat row into a name, column, row and optional keywords, recording errors in
 * its own list. The single-array overload trims and pads, inserts column A and NextRow where
 * missing, and cuts at the first blank. It then checks the trailing keywords and adds Date/Time
 * and Wells defaults. The named overload is a separate WriteRow/WriteCell check.
 */
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Validation
{
  public class RowFormatValidator : IValidator
  {
    public object[] GenerateFullArgs(object[] inputArgs)
    {
      if (inputArgs == null)
        return ReportError();

      var numberOfArgs = 0;
      for (var index = 0; index < inputArgs.Length; index++)
      {
        // Nulls become empty strings in the caller's own array and are not counted.
        if (inputArgs[index] == null)
        {
          inputArgs[index] = string.Empty;
          continue;
        }
        else
        {
          numberOfArgs++;
        }
      }

      if (numberOfArgs == 0)
        return ReportError();

      // Up to five inputs are padded to five trimmed slots, so {Name, B} becomes {Name, B, "", "",
      // ""}. Longer inputs keep their length.
      var newARgs = inputArgs.Length <= 5 ? new object[NUMBER_ARGS] : new object[inputArgs.Length];
      for (int i = 0; i < newARgs.Length; i++)
      {
        newARgs[i] = i < inputArgs.Length ? inputArgs[i].ToString().Trim() : string.Empty;
      }

      if (newARgs[0].ToString().Equals(string.Empty))
        return ReportError();

      // Tests the original length: a lone name takes every default, becoming {Name, A, NextRow,
      // Date/Time, Wells}.
      if (inputArgs.Length == 1)
      {
        newARgs[1] = RowFormat.COL_A;
        newARgs[2] = RowFormat.NEXT_ROW;
        newARgs[3] = RowFormat.DATE_TIME;
        newARgs[4] = RowFormat.WELLS;
        return newARgs;
      }

      // With the default sentinel any keyword matches, so a keyword in slot 1 means no column was
      // given and A is inserted.
      if (!IsFixedValue(newARgs[1].ToString(), "NO FIXED VALUE OMITTED"))
      {
        // One or two letters, such as B or AA, is a column and is kept.
        if (newARgs[1].ToString().All(char.IsLetter) && newARgs[1].ToString().Length <= 2 &&
            newARgs[1].ToString().Length >= 1)
        {
        }
        else if (newARgs[1].ToString().All(char.IsDigit) || newARgs[1].ToString().Length < 1 ||
                 RowFormat.NEXT_ROW.Equals(newARgs[1].ToString()))
        {
          // A number, blank or NextRow in slot 1 is a row without a column, so {Name, 7, "", "",
          // ""} becomes {Name, A, 7, "", ""}.
          newARgs = ArgUtilities.InsertArg(newARgs, 1, RowFormat.COL_A);
        }
        else
        {
          return ReportError();
        }
      }
      else
      {
        newARgs = ArgUtilities.InsertArg(newARgs, 1, RowFormat.COL_A);
      }

      newARgs = ArgUtilities.InsertRowArg(newARgs);


      // Truncates at the first empty slot, so {Name, A, 7, "", ""} becomes {Name, A, 7}.
      newARgs = StripEmptyEntries(newARgs);


      // Entries after the row must be keywords other than NextRow: {Name, A, 7, Wells} passes and
      // {Name, A, 7, Foo} fails.
      for (int i = 3; i < newARgs.Length; i++)
      {
        if (!IsFixedValue(newARgs[i].ToString(), RowFormat.NEXT_ROW) && !newARgs[i].ToString().Equals(string.Empty))
          return ReportError();
      }

      if (newARgs.Length > 3)
        return newARgs;

      // At most three entries remain here, so {Name, A, 7} becomes {Name, A, 7, Date/Time, Wells}.
      var newArgsWithTime = new object[NUMBER_ARGS];

      for (var i = 0; i < newARgs.Length; i++)
      {
        newArgsWithTime[i] = newARgs[i];
      }

      newArgsWithTime[3] = RowFormat.DATE_TIME; // by default, make DateTime column be included
      newArgsWithTime[4] = RowFormat.WELLS; // by default, make Wells column be included

      return newArgsWithTime;
    }

    public bool HasError()
    {
      return mHasError;
    }

    public List<string> GetErrors()
    {
      return mErrors;
    }

    /// <summary>
    /// Separate check reused by other validators. The first argument must be exactly WriteRow or
    /// WriteCell, case-sensitive. A second argument, if given, must name a format in RowFormatStore
    /// or a formula in CellFormatStore. More than two arguments fails.
    /// </summary>
    public object[] GenerateFullArgs(string statementName, object[] args)
    {
      if (args == null || args.Length == 0 || (args[0] == null ||
                                               !args[0].Equals(RowFormat.WRITE_ROW) &&
                                               !args[0].Equals(CellFormat.WRITE_CELL)))
        return ReportError(statementName);

      if (args.Length > 2)
        return ReportError(statementName);

      if (args.Length == 1)
        return new[] {args[0]};

      if (args[1] == null)
        return ReportError(statementName);

      var format = args[1].ToString();
      if (RowFormatStore.GetInstance().ContainsFormat(format) ||
          CellFormatStore.GetInstance().ContainsFormula(format))
        return args;

      return ReportError(statementName);
    }

    /// <summary>
    /// Records a message naming the statement and returns an empty array, which ValidationVisitor
    /// treats as no usable arguments.
    /// </summary>
    private object[] ReportError(string statementName = "RowFormat")
    {
      var errorMessage = string.Format(Resources.ExcelWorkflowInvalidArguments, statementName);
      mHasError = true;
      mErrors.Add(errorMessage);

      return new object[] { };
    }

    /// <summary>
    /// Case-insensitive keyword match that excludes omittedValue, so "nextrow" is false when
    /// NextRow is excluded.
    /// </summary>
    private bool IsFixedValue(string arg, string omittedValue = "NO FIXED VALUE OMITTED")
    {
      var contains = false;
      foreach (var entry in fixedArgValues)
      {
        if (arg.ToUpper().Equals(entry.ToUpper()) && !arg.ToUpper().Equals(omittedValue.ToUpper()))
          contains = true;
      }

      return contains;
    }

    private object[] StripEmptyEntries(object[] args)
    {
      var removeAfterIndex = -1;
      for (var index = 0; index < args.Length; index++)
      {
        if (!args[index].Equals(string.Empty)) continue;
        removeAfterIndex = index;
        break;
      }

      if (removeAfterIndex < 0)
        return args;

      var result = new object[removeAfterIndex];
      for (var index = 0; index < result.Length; index++)
      {
        result[index] = args[index];
      }

      return result;
    }

    private const int NUMBER_ARGS = 5;

    private bool mHasError;

    private readonly List<string> mErrors = new List<string>();

    private readonly List<string> fixedArgValues = new List<string>
    {
      RowFormat.WRITE_ROW,
      RowFormat.NEXT_ROW,
      RowFormat.DATE_TIME,
      RowFormat.WELLS,
      RowFormat.BLANK
    };
  }
}
