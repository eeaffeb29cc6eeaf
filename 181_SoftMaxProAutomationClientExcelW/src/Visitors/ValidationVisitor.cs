/*
 * Walks a workflow once to validate it, collecting error messages. Every statement visit except
 * the script's increments rowNumber, so messages carry the row in visit order; revisits do not
 * count. Format-like statements get a fresh validator whose normalised arguments replace the
 * statement's own. The script visit brackets the walk with spreadsheet macros and resets the
 * row-format store.
 */
using System.Collections.Generic;
using System.Threading;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Callback;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Validation;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors
{
  public class ValidationVisitor : IVisitor
  {
    /// <summary>
    /// Also receives the messages of exceptions caught by Script, which carry no row prefix.
    /// </summary>
    public void ReportError(string errorMessage)
    {
      mErrors.Add(errorMessage);
      mHasError = true;
    }

    public string[] GetErrors()
    {
      return mErrors.ToArray();
    }

    #region States

    public void Visit(Script script)
    {
      ExcelCallback.GetInstance().CallMacro("WorkflowValidating");
      // Blocks the calling thread for one second after the macro call.
      Thread.Sleep(1000);
      // Reset before any children are visited, so it precedes every AddFormat in this walk;
      // CellFormatStore gets no reset here.
      RowFormatStore.GetInstance().Reset();
    }

    public void Revisit(Script script)
    {
      ExcelCallback.GetInstance().CallMacro("WorkflowStopValidating"); 
    }

    public void Visit(Loop loop)
    {
      rowNumber++;
    }

    public void Revisit(Loop loop)
    {
    }

    public void Visit(WaitUntil waitUntil)
    {
      rowNumber++;
    }

    public void Revisit(WaitUntil waitUntil)
    {

    }

    #endregion

    #region Commands

    public void Visit(AutomationCommand automationCommand)
    {
      rowNumber++;

      var commandName = automationCommand.GetName().ToUpper();
      // Compared upper-cased, so any casing of SelectSection is reported.
      if (commandName.Equals("SELECTSECTION"))
      {
        ReportError("Row " + rowNumber + " - " + Resources.SelectSectionNotSupported);
      }
    }

    public void Visit(RowFormat rowFormat)
    {
      rowNumber++;

      var validator = new RowFormatValidator();
      // Returns the stored strings unchanged, so the validator sees the constructor's text.
      var newValues = Validate(validator, rowFormat.GetStatementArguments());
      rowFormat.SetArgs(newValues);

      // An empty result signals an error, so only valid formats are stored. Rows checked later
      // consult this store, so a format registered on a later row is not yet present for them.
      if (newValues.Length >= 1)
        RowFormatStore.GetInstance().AddFormat(rowFormat);
    }

    public void Visit(Pause pause)
    {
      rowNumber++;
    }

    /// <summary>
    /// ExecutedCommand.Accept also visits its wrapped command, so one executed command advances
    /// rowNumber twice.
    /// </summary>
    public void Visit(ExecutedCommand executedCommand)
    {
      rowNumber++;
    }

    public void Visit(ProcessCommandResult processCommandResult)
    {
      rowNumber++;

      var validator = new ProcessCommandResultValidator();
      var newValues = Validate(validator, processCommandResult.GetStatementArguments());
      processCommandResult.SetArgs(newValues);
    }

    public void Visit(FormatWorksheet formatWorksheet)
    {
      rowNumber++;

      var validator = new FormatWorksheetValidator();
      var newValues = Validate(validator, formatWorksheet.GetStatementArguments());
      formatWorksheet.SetArgs(newValues);
    }

    public void Visit(Worksheet worksheet)
    {
      rowNumber++;

      var validator = new WorksheetValidator();
      var newValues = Validate(validator, worksheet.GetStatementArguments());
      worksheet.SetArgs(newValues);
    }

    public void Visit(CellFormat cellFormat)
    {
      rowNumber++;

      var validator = new CellFormatValidator();
      var newValues = Validate(validator, cellFormat.GetStatementArguments());
      cellFormat.SetArgs(newValues);

      // As with RowFormat, only rows with usable arguments register their formula for later
      // format-name checks.
      if (newValues.Length >= 1)
        CellFormatStore.GetInstance().AddFormula(cellFormat);
    }

    public void Visit(PlateSize plateSize)
    {
      rowNumber++;

      var validator = new PlateSizeValidator();
      var newValues = Validate(validator, plateSize.GetStatementArguments());
      plateSize.SetArgs(newValues);
    }

    #endregion

    public bool HasError()
    {
      return mHasError;
    }

    /// <summary>
    /// Errors are copied under the row number that the calling Visit has already advanced.
    /// </summary>
    private object[] Validate(IValidator validator, object[] args)
    {
      var newArgs = validator.GenerateFullArgs(args);
      ErrorHandling(validator);

      return newArgs;
    }

    /// <summary>
    /// Each validator is created per visit, so its list holds only this row's errors.
    /// </summary>
    private void ErrorHandling(IValidator validator)
    {
      if (!validator.HasError())
        return;

      foreach (var error in validator.GetErrors())
      {
        ReportError("Row " + rowNumber + " - " + error);
      }
    }

    private bool mHasError;
    private int rowNumber;

    private readonly List<string> mErrors = new List<string>();
  }
}
