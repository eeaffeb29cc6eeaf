/*
 * Keeps one process-wide table of named cell formats, keyed by the upper-cased first statement
 * argument of each CellFormat, so lookups ignore case. Writers such as ListFormatColumnData fetch
 * formats by name, and a null or unknown name yields a shared NoOp format.
 */
namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
  using System.Collections.Generic;

  using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;

  internal class CellFormatStore
  {
    private static readonly CellFormatStore Instance = new CellFormatStore();
    /// <summary>
    /// Returned for null or unknown names instead of null.
    /// </summary>
    private static readonly CellFormat NoOp = new CellFormat(new object[] { "NoOp" });

    private IDictionary<string, CellFormat> Formats = new Dictionary<string, CellFormat>();

    private CellFormatStore() { }

    public static CellFormatStore GetInstance()
    {
      return Instance;
    }

    public CellFormat GetFormat(string formatName)
    {
      if (formatName == null)
      {
        return NoOp;
      }

      formatName = formatName.ToUpper();
      if (!Formats.ContainsKey(formatName))
      {
        return NoOp;
      }
      return Formats[formatName];
    }

    public void AddFormula(CellFormat cellFormat)
    {
      if (cellFormat == null || cellFormat.GetStatementArguments().Length == 0 ||
          cellFormat.GetStatementArguments()[0] == null)
      {
        return;
      }

      // A later format with the same name replaces the earlier one.
      string formulaName = cellFormat.GetStatementArguments()[0].ToString().ToUpper();
      if (Formats.ContainsKey(formulaName))
      {
        Formats.Remove(formulaName);
      }

      Formats.Add(formulaName, cellFormat);
    }

    public bool ContainsFormula(string formulaName)
    {
      if (formulaName == null)
      {
        return false;
      }

      formulaName = formulaName.ToUpper();
      return Formats.ContainsKey(formulaName);
    }

    public void Reset()
    {
      // Drops every stored format; NoOp is unaffected.
      Formats = new Dictionary<string, CellFormat>();
    }
  }
}
