// Stands in for the Excel primary interop assembly (Microsoft.Office.Interop.Excel, not served):
// only the members the code calls. No Excel runs here: starting one fails as on a machine
// without Excel (class not registered), and no other object can be had without it.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            // REGDB_E_CLASSNOTREG, as COM answers where Excel is not installed.
            throw new COMException("Excel is not installed.", unchecked((int)0x80040154));
        }

        public Workbooks Workbooks { get; }
        public bool Visible { get; set; }
        public bool UserControl { get; set; }
        public bool Interactive { get; set; }
        public int SheetsInNewWorkbook { get; set; }
        public int Hwnd { get; }
        public Workbook ActiveWorkbook { get; }
        public string Version { get; }
    }

    public interface Workbooks
    {
        int Count { get; }
        Workbook this[object index] { get; }
        Workbook Add(object template);
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);
    }

    public interface _Workbook
    {
        Sheets Worksheets { get; }
        bool Saved { get; set; }
        string FullName { get; }
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public interface Workbook : _Workbook
    {
    }

    public interface Sheets : IEnumerable
    {
        int Count { get; }
        object this[object index] { get; }
        object Add(object before, object after, object count, object type);
    }

    public interface _Worksheet
    {
        string Name { get; set; }
        Range Range { get; }
        Range get_Range(object cell1, object cell2);
    }

    public interface Worksheet : _Worksheet
    {
    }

    public interface Range
    {
        Range this[object cell1] { get; }
        object Value2 { get; set; }
        Range Next { get; }
    }

    public enum XlSheetType
    {
        xlChart = -4109,
        xlDialogSheet = -4116,
        xlExcel4IntlMacroSheet = 4,
        xlExcel4MacroSheet = 3,
        xlWorksheet = -4167
    }
}
