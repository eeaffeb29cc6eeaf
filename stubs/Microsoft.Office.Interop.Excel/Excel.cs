// Stands in for the Excel primary interop assembly (Microsoft.Office.Interop.Excel, not served):
// only the members the code calls. Starting Excel attaches to the one Excel this process keeps, as
// the imaging export (184) attaches again to the Excel it started; it holds in memory the workbooks,
// their worksheets and the values written to their cells. Nothing is shown, drawn or saved. The
// members that only the membrane plug-in (170) reaches, through a COM activation that fails here,
// are not served.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public class Application : ComObject
    {
        // The workbooks and settings of the one Excel, shared by every Application.
        private static readonly WorkbookList s_workbooks = new WorkbookList();
        private static bool s_visible;
        private static bool s_userControl;
        private static bool s_interactive = true;
        internal static int s_sheetsInNewWorkbook = 3;

        static Application()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(outer => Marshal.GetIUnknownForObject(new object()));
        }

        public Workbooks Workbooks { get { return s_workbooks; } }
        public bool Visible { get { return s_visible; } set { s_visible = value; } }
        public bool UserControl { get { return s_userControl; } set { s_userControl = value; } }
        public bool Interactive { get { return s_interactive; } set { s_interactive = value; } }
        public int SheetsInNewWorkbook { get { return s_sheetsInNewWorkbook; } set { s_sheetsInNewWorkbook = value; } }
        // Zero: no window is shown, so none is there to be found again by its handle.
        public int Hwnd { get; }
        public Workbook ActiveWorkbook { get; }
        public string Version { get; }

        public void Quit()
        {
            throw NotServed();
        }

        internal static NotSupportedException NotServed()
        {
            return new NotSupportedException("The Excel stand-in serves only the imaging export's members.");
        }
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

    internal class WorkbookList : Workbooks
    {
        private readonly List<Workbook> _workbooks = new List<Workbook>();

        public int Count { get { return _workbooks.Count; } }

        // By position, from 1.
        public Workbook this[object index] { get { return _workbooks[(int)index - 1]; } }

        // A new workbook of SheetsInNewWorkbook empty worksheets; no template is read.
        public Workbook Add(object template)
        {
            Workbook workbook = new WorkbookObject(Application.s_sheetsInNewWorkbook);
            _workbooks.Add(workbook);
            return workbook;
        }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            throw Application.NotServed();
        }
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

    internal class WorkbookObject : ComObject, Workbook
    {
        private readonly SheetList _worksheets = new SheetList();

        static WorkbookObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(outer => Marshal.GetIUnknownForObject(new object()));
        }

        public WorkbookObject(int sheetCount)
        {
            _worksheets.Add(Type.Missing, Type.Missing, sheetCount, XlSheetType.xlWorksheet);
        }

        public Sheets Worksheets { get { return _worksheets; } }
        public bool Saved { get { throw Application.NotServed(); } set { throw Application.NotServed(); } }
        public string FullName { get { throw Application.NotServed(); } }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            throw Application.NotServed();
        }
    }

    public interface Sheets : IEnumerable
    {
        int Count { get; }
        object this[object index] { get; }
        object Add(object before, object after, object count, object type);
    }

    internal class SheetList : Sheets
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        public int Count { get { return _sheets.Count; } }

        // By position, from 1.
        public object this[object index] { get { return _sheets[(int)index - 1]; } }

        // Adds count worksheets (one if missing) after the given sheet, or first; returns the last
        // one added.
        public object Add(object before, object after, object count, object type)
        {
            int at = _sheets.FindIndex(sheet => ReferenceEquals(sheet, after)) + 1;
            Worksheet added = null;
            for (int i = 0; i < (count is int ? (int)count : 1); ++i)
            {
                added = new WorksheetObject("Sheet" + (_sheets.Count + 1));
                _sheets.Insert(at + i, added);
            }
            return added;
        }

        public IEnumerator GetEnumerator()
        {
            return _sheets.GetEnumerator();
        }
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

    internal class WorksheetObject : ComObject, Worksheet
    {
        // The values of the cells written, by row and column (both from 1); any other cell is empty.
        private readonly Dictionary<Tuple<int, int>, object> _cells = new Dictionary<Tuple<int, int>, object>();

        static WorksheetObject()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(outer => Marshal.GetIUnknownForObject(new object()));
        }

        public WorksheetObject(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        // Cell A1, from which the indexer reads an address such as "A2:C5".
        public Range Range { get { return new CellRange(this, 1, 1, 1, 1); } }

        // The range from the first cell given to the second.
        public Range get_Range(object cell1, object cell2)
        {
            return Range[cell1 + ":" + cell2];
        }

        internal object GetCell(int row, int column)
        {
            object value;
            _cells.TryGetValue(Tuple.Create(row, column), out value);
            return value;
        }

        // Excel keeps numbers as doubles and dates as serial numbers; no value empties the cell.
        internal void SetCell(int row, int column, object value)
        {
            TypeCode type = value == null ? TypeCode.Empty : Type.GetTypeCode(value.GetType());
            if (type >= TypeCode.SByte && type <= TypeCode.Decimal)
            {
                value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            else if (type == TypeCode.DateTime)
            {
                value = ((DateTime)value).ToOADate();
            }

            if (value == null || value is DBNull)
            {
                _cells.Remove(Tuple.Create(row, column));
            }
            else
            {
                _cells[Tuple.Create(row, column)] = value;
            }
        }
    }

    public interface Range
    {
        Range this[object cell1] { get; }
        object Value2 { get; set; }
        Range Next { get; }
    }

    internal class CellRange : Range
    {
        private readonly WorksheetObject _sheet;
        private readonly int _row;
        private readonly int _column;
        private readonly int _rows;
        private readonly int _columns;

        public CellRange(WorksheetObject sheet, int row, int column, int rows, int columns)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
            _rows = rows;
            _columns = columns;
        }

        // The range at an address such as "B2" or "A2:C5", counted from this range's first cell.
        public Range this[object cell1]
        {
            get
            {
                string[] corners = ((string)cell1).Split(':');
                int[] first = _ParseCell(corners[0]);
                int[] last = _ParseCell(corners[corners.Length - 1]);
                return new CellRange(_sheet, _row + Math.Min(first[0], last[0]) - 1, _column + Math.Min(first[1], last[1]) - 1,
                    Math.Abs(last[0] - first[0]) + 1, Math.Abs(last[1] - first[1]) + 1);
            }
        }

        // One cell reads as its value, a block as an array counted from 1; setting an array fills
        // the block cell by cell, any other value fills every cell.
        public object Value2
        {
            get
            {
                if (_rows == 1 && _columns == 1)
                {
                    return _sheet.GetCell(_row, _column);
                }

                var values = (object[,])Array.CreateInstance(typeof(object), new[] { _rows, _columns }, new[] { 1, 1 });
                for (int r = 0; r < _rows; ++r)
                {
                    for (int c = 0; c < _columns; ++c)
                    {
                        values[r + 1, c + 1] = _sheet.GetCell(_row + r, _column + c);
                    }
                }
                return values;
            }
            set
            {
                var block = value as object[,];
                for (int r = 0; r < _rows; ++r)
                {
                    for (int c = 0; c < _columns; ++c)
                    {
                        _sheet.SetCell(_row + r, _column + c, block == null ? value : block[block.GetLowerBound(0) + r, block.GetLowerBound(1) + c]);
                    }
                }
            }
        }

        // The cell to the right of the first cell.
        public Range Next { get { return new CellRange(_sheet, _row, _column + 1, 1, 1); } }

        // "$B$12" gives row 12, column 2.
        private static int[] _ParseCell(string cell)
        {
            cell = cell.Replace("$", "");
            int column = 0;
            int i = 0;
            for (; i < cell.Length && char.IsLetter(cell[i]); ++i)
            {
                column = column * 26 + char.ToUpperInvariant(cell[i]) - 'A' + 1;
            }
            return new[] { int.Parse(cell.Substring(i), CultureInfo.InvariantCulture), column };
        }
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
