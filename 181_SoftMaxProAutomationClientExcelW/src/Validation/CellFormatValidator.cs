using System.Collections.Generic;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Validation
{
  /// <summary>
  /// Requires two to four non-blank arguments and fills a NextRow default at index 2 when no
  /// integer row or NextRow is given there.
  /// </summary>
  internal class CellFormatValidator : IValidator
  {
    public object[] GenerateFullArgs(object[] inputArgs)
    {
      if (inputArgs == null)
        return ReportError();

      var numberOfArgs = 0;
      for (var index = 0; index < inputArgs.Length; index++)
      {
        // Blank strings do not count, so trailing empty cells from the sheet are ignored.
        if (!inputArgs[index].ToString().Equals(string.Empty))
          numberOfArgs++;
      }

      if (numberOfArgs < 2 || numberOfArgs > 4)
        return ReportError();

      return ArgUtilities.InsertRowArg(inputArgs);
    }

    public bool HasError()
    {
      return mHasError;
    }

    public List<string> GetErrors()
    {
      return mErrors;
    }

    private object[] ReportError(string statementName = "CellFormat")
    {
      var errorMessage = string.Format(Resources.ExcelWorkflowInvalidArguments, statementName);
      mHasError = true;
      mErrors.Add(errorMessage);

      return new object[] { };
    }

    private bool mHasError;

    private readonly List<string> mErrors = new List<string>();
  }
}
