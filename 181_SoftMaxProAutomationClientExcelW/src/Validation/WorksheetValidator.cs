/*
 * Checks Worksheet rows: the first argument must be ADD or SELECT in any case. ADD takes an
 * optional non-blank name and SELECT exactly one. A null input or all-blank arguments record an
 * error and return an empty array; other errors are recorded while the input is returned
 * unchanged.
 */
using System.Collections.Generic;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Validation
{
  internal class WorksheetValidator : IValidator
  {
    public object[] GenerateFullArgs(object[] inputArgs)
    {
      if (inputArgs == null)
        return ReportError();

      var inputArgsCount = 0;
      for (var index = 0; index < inputArgs.Length; index++)
      {
        // A null entry throws NullReferenceException here rather than counting as blank.
        if (!inputArgs[index].ToString().Equals(string.Empty))
          inputArgsCount++;
      }

      if (inputArgsCount == 0)
        return ReportError();

      if (!subCommands.Contains(inputArgs[0].ToString().ToUpper()))
      {
        ReportError();
        return inputArgs;
      }

      if (inputArgs[0].ToString().ToUpper().Equals(Statements.Worksheet.ADD))
      {
        // {ADD} and {ADD, Sheet2} pass, while {ADD, ""} or {ADD, x, y} record an error.
        if (inputArgs.Length > 2)
          ReportError();

        if (inputArgs.Length == 2 && inputArgs[1].ToString().Equals(string.Empty))
          ReportError();

        return inputArgs;
      }

      if (inputArgs[0].ToString().ToUpper().Equals(Statements.Worksheet.SELECT))
      {
        // {select, Sheet2} passes, while {SELECT} or {SELECT, ""} records an error.
        if (inputArgs.Length != 2 || inputArgs[1].ToString().Equals(string.Empty))
          ReportError();

        return inputArgs;
      }

      ReportError();
      return inputArgs;
    }

    public bool HasError()
    {
      return mHasError;
    }

    public List<string> GetErrors()
    {
      return mErrors;
    }

    private object[] ReportError(string statementName = "Worksheet")
    {
      var errorMessage = string.Format(Resources.ExcelWorkflowInvalidArguments, statementName);
      mHasError = true;
      mErrors.Add(errorMessage);

      return new object[] { };
    }

    private bool mHasError;

    private readonly List<string> mErrors = new List<string>();

    private readonly List<string> subCommands = new List<string> {Statements.Worksheet.ADD, Statements.Worksheet.SELECT};
  }
}
