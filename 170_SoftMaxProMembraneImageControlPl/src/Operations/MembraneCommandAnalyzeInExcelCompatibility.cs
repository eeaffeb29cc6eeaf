using Microsoft.Office.Interop.Excel;
using System.IO;
using System.Runtime.InteropServices;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  internal partial class MembraneCommandAnalyzeInExcel
  {
    private const string mTemplateFile = "\\Template\\ScanLaterAnalysis.xlsm";

    /// <summary>
    /// The workbook active in the running Excel is compatible when it was saved since the add-in's
    /// template was installed; an older one was made from an earlier template.
    /// </summary>
    private static bool IsCompatibleWorkbook(string addInPath)
    {
      var excelApplication = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");
      Workbook workbook = excelApplication.ActiveWorkbook;
      return File.GetLastWriteTimeUtc(workbook.FullName) >= File.GetLastWriteTimeUtc(addInPath + mTemplateFile);
    }
  }
}
