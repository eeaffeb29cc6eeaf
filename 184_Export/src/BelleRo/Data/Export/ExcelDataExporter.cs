using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;
using DataTable = System.Data.DataTable;

namespace BelleRo.Data.Export
{
  /// <summary>
  /// This interface defines a class which is able to export data from Field Data's DataTables to Excel
  /// </summary>
  [Export(typeof(IExcelDataExporter))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class ExcelDataExporter : IExcelDataExporter
  {
    /// <summary>
    /// Hwnd of the Excel main window used by the last export, so the next export reuses that
    /// instance; zero means start a new instance.
    /// </summary>
    private IntPtr _lastWindowHandle;

    #region IExcelDataExporter Members
    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Initialize()
    { }

    /// <summary>
    /// Shutdowns this instance.
    /// </summary>
    public void Shutdown()
    {
      // Forgets the remembered window so the next export does not reattach to an earlier instance.
      _lastWindowHandle = IntPtr.Zero;
    }

    #region Private Methods
    /// <summary>
    /// Returns a reattached or new Excel application, or null when COM fails; the failure is
    /// reported here and not rethrown.
    /// </summary>
    private Application _GetOpenExcelInstance()
    {
      Application app = null;

      try
      {
        // Check to see if the app has already been opened once and open that, assuming its not the user's
        if (_lastWindowHandle != IntPtr.Zero)
        {
          app = ExcelLocator.LocateByWindowHandle(_lastWindowHandle);
          // Cleared right away so a stale handle is tried only once; if the window is gone a new
          // instance is started below.
          _lastWindowHandle = IntPtr.Zero;
        }

        // If there isnt an existing Excel instance open, then start a new one
        if (app == null)
        {
          app = new Application();
        }
      }
      catch (COMException ex)
      {
        ExceptionReporter.Reporter.HandleException(ex);
      }

      return app;
    }
    #endregion // Private Methods
    #endregion // IExcelDataExporter Members

    #region IDataExporter Members
    private Boolean _WorksheetExists(_Workbook workbook, string worksheetName)
    {
      return workbook.Worksheets.Cast<Worksheet>().Any(worksheet => worksheet.Name == worksheetName);
    }

    private _Worksheet _CreatePage(_Workbook workbook, string newWorksheetName)
    {
      int i = 2;
      string worksheetName = newWorksheetName;
      // Adds a numeric suffix until the name is unique, e.g. "Data" becomes "Data-2", then
      // "Data-3".
      while (_WorksheetExists(workbook, worksheetName))
      {
        worksheetName = String.Format(CultureInfo.CurrentCulture, "{0}-{1}", newWorksheetName, i);
        ++i;
      }

      // Excel COM interface interprets "missing values" as asking for the default value, so
      // return value should never be null in these cases
      Worksheet sheetAfterWhichToAdd = null;
      _Worksheet excelSheet = null;
      // A new workbook holding only its default "Sheet1" is reused instead of leaving an empty
      // sheet behind.
      if (workbook.Worksheets.Count == 1)
      {
        Worksheet tempSheet = workbook.Worksheets[1] as Worksheet;
        if (tempSheet != null && tempSheet.Name == "Sheet1")
        {
          excelSheet = tempSheet;
        }
      }

      if (excelSheet == null)
      {
        if (workbook.Worksheets.Count > 0)
        {
          sheetAfterWhichToAdd = workbook.Worksheets[workbook.Worksheets.Count] as Worksheet;
        }

        // Passing the last sheet as the After argument appends the new sheet at the end, so it is
        // then read back by the highest index.
        workbook.Worksheets.Add(Type.Missing, sheetAfterWhichToAdd ?? Type.Missing, 1, XlSheetType.xlWorksheet);
        excelSheet = workbook.Worksheets[workbook.Worksheets.Count] as Worksheet;
      }

      if (excelSheet != null)
      {
        excelSheet.Name = worksheetName;
      }
      return excelSheet;
    }

    private void _WriteColumnHeaders(_Worksheet worksheet, int worksheetRow, DataTable table)
    {
      // Headers are written one cell at a time from column A, moving right with Range.Next for
      // each visible column only.
      string cellLabel = String.Format(CultureInfo.CurrentCulture, "A{0}", worksheetRow);
      Microsoft.Office.Interop.Excel.Range range = worksheet.get_Range(cellLabel, cellLabel);
      for (int i = 0; i < table.Columns.Count; ++i)
      {
        if (table.Columns[i].IsColumnIsVisible())
        {
          //Headers are of type string
          range.Value2 = table.Columns[i].ColumnName;
          range = range.Next;
        }
      }
    }

    /// <summary>
    /// Exports the data.
    /// </summary>
    /// <param name="worksheetName">Name of the worksheet.</param>
    /// <param name="tables">The tables.</param>
    public void ExportData(string worksheetName, IEnumerable<DataTable> tables)
    {
      if (string.IsNullOrEmpty(worksheetName))
      {
        throw new ArgumentNullException("worksheetName");
      }

      if (tables == null)
      {
        throw new ArgumentNullException("tables");
      }

      Application excelApp = _GetOpenExcelInstance();
      if (excelApp == null)
      {
        throw new InvalidOperationException("Unable to open instance of Excel");
      }

      _Worksheet excelSheet = null;
      Workbook excelWorkbook = null;
      try
      {
        // Make excel visible, so we can see contents
        // Have to make it interactive, so we can pop a messagebox
        excelApp.Visible = true;
        excelApp.UserControl = true;
        // Set back to true in the finally block, even when the export fails.
        excelApp.Interactive = false;

        if (excelApp.Workbooks.Count == 0)
        {
          // Get number of worksheets in new Excel file
          int sheetsInNewWorkbook = excelApp.SheetsInNewWorkbook;

          // Set number of worksheets in new Excel file to 1
          excelApp.SheetsInNewWorkbook = 1;

          // Create new Excel workbook with default settings
          excelWorkbook = excelApp.Workbooks.Add(Type.Missing);

          // Restore original setting of number of worksheets in new Excel file
          excelApp.SheetsInNewWorkbook = sheetsInNewWorkbook;
        }
        else
        {
          excelWorkbook = excelApp.Workbooks[1];
        }

        // Limit length of worksheetname.  Excel supports no longer than 31 characters.
        string newWorksheetName = worksheetName;
        // Cut to 28 characters so a suffix such as "-2" from _CreatePage still keeps the name
        // within Excel's 31-character limit.
        if (worksheetName.Length > 28)
        {
          newWorksheetName = worksheetName.Substring(0, 28);
        }

        // Create new worksheet to the end of existing elements
        excelSheet = _CreatePage(excelWorkbook, newWorksheetName);
        if (excelSheet == null)
        {
          throw new InvalidOperationException("Could not create worksheet");
        }

        // Insert header at the top of the sheet.
        DataTable[] tableArray = tables as DataTable[] ?? tables.ToArray();
        // On empty input the new sheet is kept but left blank.
        if (!tableArray.Any())
        {
          return;
        }

        int outputRow = 1;

        // Headers come from the first table only, so every table is expected to share its visible
        // column layout.
        _WriteColumnHeaders(excelSheet, outputRow++, tableArray.First());

        // Export each table
        foreach (var dt in tableArray)
        {
          _ExportTable(dt, excelSheet, ref outputRow);
        }
      }
      catch (Exception ex)
      {
        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Critical);
        throw new DataExporterException("Error communicating with Excel while exporting data", ex);
      }
      finally
      {
        excelApp.Interactive = true;
        if (excelSheet != null)
        {
          Marshal.ReleaseComObject(excelSheet);
        }

        if (excelWorkbook != null)
        {
          Marshal.ReleaseComObject(excelWorkbook);
        }

        // Remembered before the release so the next export can reattach to this same window.
        _lastWindowHandle = (IntPtr)excelApp.Hwnd;
        Marshal.ReleaseComObject(excelApp);
      }
    }

    [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")]
    private void _ExportTable(System.Data.DataTable dt, _Worksheet excelSheet, ref int outputRow)
    {
      // Visible columns are counted first so the array is sized exactly and written to Excel in
      // one Value2 assignment instead of cell by cell.
      int columnDisplayCount = dt.Columns.Cast<DataColumn>().Where(DataTableUtilities.IsColumnIsVisible).Count();
      if (columnDisplayCount < 1)
      {
        return;
      }

      var rowVisibilityIndex = dt.Columns.IndexOf(DataTableColumnName.RowVisibility);
      // With a RowVisibility column only rows whose flag is true are exported; that column must
      // hold non-null Booleans or the cast throws.
      var rowDisplayCount = rowVisibilityIndex >= 0 ? dt.Rows.Cast<DataRow>().Count(r => (Boolean)r[rowVisibilityIndex]) : dt.Rows.Count;
      if (rowDisplayCount < 1)
      {
        return;
      }

      var sheetData = new Object[rowDisplayCount, columnDisplayCount];
      var dstColumnIndex = 0;
      for (var srcColumnIndex = 0; srcColumnIndex < dt.Columns.Count; ++srcColumnIndex)
      {
        if (!DataTableUtilities.IsColumnIsVisible(dt.Columns[srcColumnIndex]))
        {
          continue;
        }

        var dstRowIndex = 0;
        for (var srcRowIndex = 0; srcRowIndex < dt.Rows.Count; ++srcRowIndex)
        {
          var row = dt.Rows[srcRowIndex];
          if (rowVisibilityIndex >= 0 && !(Boolean)row[rowVisibilityIndex])
          {
            continue;
          }
          // ItemArray builds a full copy of the row values on each read.
          sheetData[dstRowIndex++, dstColumnIndex] = row.ItemArray[srcColumnIndex];
        }

        ++dstColumnIndex;
      }

      //The range in excel where to add the values
      var lastColumnName = _GetColumnLabel(columnDisplayCount);
      // For 3 visible columns and 4 rows starting at row 2 this gives "A2:C5".
      var destinationRange = String.Format(CultureInfo.InvariantCulture, "A{0}:{1}{2}", outputRow, lastColumnName, outputRow + rowDisplayCount - 1);
      excelSheet.Range[destinationRange].Value2 = sheetData;

      // Advances past the written rows so the next table goes directly below.
      outputRow = outputRow + rowDisplayCount;
    }

    /// <summary>
    /// Turns a 1-based column number into letters: 1 gives "A", 26 gives "Z", 27 gives "AA", 53
    /// gives "BA"; only up to two letters are produced.
    /// </summary>
    private string _GetColumnLabel(int index)
    {
      int divideBy = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length;
      String returnString = String.Empty;
      if (index > divideBy)
      {
        returnString = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(((index - 1) / divideBy) - 1, 1);
      }

      returnString += "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring((index - 1) % divideBy, 1);
      return returnString;
    }
    #endregion // IDataExporter Members
  }
}
