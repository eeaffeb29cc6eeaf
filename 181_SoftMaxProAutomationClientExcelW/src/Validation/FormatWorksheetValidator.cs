/*
 * Validates FormatWorksheet arguments through RowFormatValidator's two-argument check, WriteRow or
 * WriteCell plus an optional stored format, and reads errors from that same instance.
 */
using System.Collections.Generic;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Validation
{
  public class FormatWorksheetValidator : IValidator
  {
    public object[] GenerateFullArgs(object[] args)
    {
      // Reusing RowFormat validator
      return validator.GenerateFullArgs("FormatWorksheet", args);
    }

    public bool HasError()
    {
      return validator.HasError();
    }

    public List<string> GetErrors()
    {
      return validator.GetErrors();
    }

    private readonly RowFormatValidator validator = new RowFormatValidator();
  }
}
