/*
 * Visitor contract over workflow statements, with one Visit overload per statement type and a way
 * to report and collect error messages as strings.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors
{
  public interface IVisitor
  {
    void ReportError(string errorMessage);

    string[] GetErrors();

    /// <summary>
    /// Loop, Script and WaitUntil each pair Visit with Revisit, unlike the single-call statements
    /// declared below.
    /// </summary>
    void Visit(Loop loop);

    void Revisit(Loop loop);

    void Visit(Script script);

    void Revisit(Script script);

    void Visit(WaitUntil waitUntil);

    void Revisit(WaitUntil waitUntil);

    /// <summary>
    /// Visit/Revisit is the same for a command
    /// </summary>
    /// <param name="automationCommand"></param>
    void Visit(AutomationCommand automationCommand);

    void Visit(ExecutedCommand executedCommand);

    void Visit(FormatWorksheet formatWorksheet);

    void Visit(CellFormat cellFormat);

    void Visit(Pause pause);

    void Visit(PlateSize plateSize);

    void Visit(ProcessCommandResult processCommandResult);

    void Visit(RowFormat formatWorksheet);

    void Visit(Worksheet worksheet);
  }
}
