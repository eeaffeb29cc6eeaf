using System.Collections.Generic;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet
{
    /// <summary>
    /// Process-wide record of the sheets a workflow writes to: the current sheet, and per sheet the
    /// last cell written and its data block. The macros get the sheet name with every write.
    /// </summary>
    public class SheetTracker
    {
        public static readonly string FIRST_SHEET_NAME = "Sheet1";

        private static readonly SheetTracker Instance = new SheetTracker();

        private readonly IDictionary<string, CellTracker> mSheets = new Dictionary<string, CellTracker>();
        private string mCurrentSheetName;

        private SheetTracker()
        {
            Reset();
        }

        public static SheetTracker GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Forgets every sheet and starts again on an empty FIRST_SHEET_NAME.
        /// </summary>
        public void Reset()
        {
            mSheets.Clear();
            SetCurrentSheet(FIRST_SHEET_NAME);
        }

        public string GetCurrentSheetName()
        {
            return mCurrentSheetName;
        }

        /// <summary>
        /// Makes the named sheet current; a name not seen before starts as an empty sheet.
        /// </summary>
        public void SetCurrentSheet(string sheetName)
        {
            if (!mSheets.ContainsKey(sheetName))
            {
                mSheets.Add(sheetName, new CellTracker());
            }
            mCurrentSheetName = sheetName;
        }

        /// <summary>
        /// Adds a sheet named as Excel names new sheets, "Sheet" and the next unused number, and
        /// makes it current.
        /// </summary>
        public void AddSheet()
        {
            int number = mSheets.Count + 1;
            while (mSheets.ContainsKey("Sheet" + number))
            {
                number++;
            }
            SetCurrentSheet("Sheet" + number);
        }

        public CellTracker GetCurrentCellTracker()
        {
            return mSheets[mCurrentSheetName];
        }

        public CellIndex GetCurrentCell()
        {
            return GetCurrentCellTracker().GetCurrentCell();
        }

        public void WritingToCell(CellIndex index, CellTracker.CellContent content)
        {
            GetCurrentCellTracker().WritingToCell(index, content);
        }

        /// <summary>
        /// A format target is a start column, optionally after a sheet name and "!": "Data!C" names
        /// sheet "Data", and "C" alone the current sheet.
        /// </summary>
        public static string GetTargetSheetName(string target)
        {
            int separator = target.LastIndexOf('!');
            return separator < 0 ? GetInstance().GetCurrentSheetName() : target.Substring(0, separator);
        }

        /// <summary>
        /// The column part of a format target: "Data!C" and "C" both give "C".
        /// </summary>
        public static string GetStartColumn(string target)
        {
            return target.Substring(target.LastIndexOf('!') + 1);
        }
    }
}
