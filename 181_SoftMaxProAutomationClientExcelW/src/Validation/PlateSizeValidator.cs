/*
 * Checks that a PlateSize row has exactly one non-blank argument naming a supported plate size. A
 * wrong count records an error and returns an empty array. An unsupported size records an error
 * but returns the input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Validation
{
  internal class PlateSizeValidator : IValidator
  {
    public object[] GenerateFullArgs(object[] inputArgs)
    {
      if (inputArgs == null)
        return ReportError();

      var numberOfArgs = 0;
      for (var index = 0; index < inputArgs.Length; index++)
      {
        // Blank entries are not counted, so {"96", ""} passes.
        if (!inputArgs[index].ToString().Equals(string.Empty))
          numberOfArgs++;
      }

      if (numberOfArgs != 1)
        return ReportError();

      // Only the first argument is parsed; non-integer text throws FormatException rather than
      // recording an error.
      if (!PlateTemplateFactory.SUPPORTED_PLATE_SIZES.Contains(Convert.ToInt32(inputArgs[0].ToString())))
      {
        ReportError();
        return inputArgs;
      }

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

    private object[] ReportError(string statementName = "PlateSize")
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
