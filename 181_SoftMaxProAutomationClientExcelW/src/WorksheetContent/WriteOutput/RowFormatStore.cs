/*
 * Keeps the named row formats in a single shared store, keyed by upper-cased name and seeded with
 * two built-in defaults. Lookups of a missing or null name fall back to the default row format,
 * and AddFormat replaces any format with the same name. Reset goes back to only the defaults.
 */
using System.Collections.Generic;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
    public class RowFormatStore
    {
        public static readonly string DEFAULT_ROW_FORMAT_NAME = "DEFAULT_ROW_FORMAT_NAME";
        public static readonly string DEFAULT_GROUP_ASSIGNMENTS_FORMAT_NAME = "DEFAULT_GROUP_ASSIGNMENTS_FORMAT_NAME";
        
        
        /// <summary>
        /// The default puts a date/time column and then the wells at column A on the next row. The
        /// group-assignments default puts two blank columns before the wells.
        /// </summary>
        public static RowFormat DEFAULT_ROW_FORMAT = new RowFormat(DEFAULT_ROW_FORMAT_NAME, RowFormat.COL_A, RowFormat.NEXT_ROW, RowFormat.DATE_TIME, RowFormat.WELLS);
        public static RowFormat DEFAULT_GROUP_ASSIGNMENTS_FORMAT = new RowFormat(DEFAULT_GROUP_ASSIGNMENTS_FORMAT_NAME, RowFormat.COL_A, RowFormat.NEXT_ROW, RowFormat.BLANK, RowFormat.BLANK, RowFormat.WELLS);
        
        private static readonly IDictionary<string, RowFormat> CleanFormats = new Dictionary<string, RowFormat>
                                                                  {
                                                                      {DEFAULT_ROW_FORMAT_NAME, DEFAULT_ROW_FORMAT},
                                                                      {DEFAULT_GROUP_ASSIGNMENTS_FORMAT_NAME, DEFAULT_GROUP_ASSIGNMENTS_FORMAT },
                                                                  };

        /// <summary>
        /// Each store starts from a copy of the defaults, so formats added later never enter
        /// CleanFormats; the RowFormat objects themselves are shared.
        /// </summary>
        private IDictionary<string, RowFormat> mRowFormats = new Dictionary<string, RowFormat>(CleanFormats);

        private static readonly RowFormatStore Instance = new RowFormatStore();

        private RowFormatStore()
        {
        }

        public bool IsDefaultFormat(string formatName)
        {
            if (DEFAULT_ROW_FORMAT_NAME.Equals(formatName))
            {
                return true;
            }
            // The group-assignments name is compared exactly, with no upper-casing.
            if ((ExecutedCommand.GET_GROUP_ASSIGNMENTS + "Format").Equals(formatName))
            {
                return true;
            }
            return false;
        }

        public static RowFormatStore GetInstance()
        {
            return Instance;
        }

        public RowFormat GetDefaultFormat(ExecutedCommand executedCommand)
        {
            if (null == executedCommand)
            {
                return DEFAULT_ROW_FORMAT;
            }
            if (executedCommand.GetName().ToUpper().Equals(ExecutedCommand.GET_GROUP_ASSIGNMENTS))
            {
                return DEFAULT_GROUP_ASSIGNMENTS_FORMAT;
            }
            return DEFAULT_ROW_FORMAT;
        }

        public RowFormat GetFormat(string formatName)
        {
            if (null == formatName)
            {
                return mRowFormats[DEFAULT_ROW_FORMAT_NAME];
            }
            // Upper-casing makes "myformat" and "MyFormat" the same key, matching how AddFormat
            // stores it.
            formatName = formatName.ToUpper();
            if (!mRowFormats.ContainsKey(formatName))
            {
                return mRowFormats[DEFAULT_ROW_FORMAT_NAME];
            }
            return mRowFormats[formatName];
        }

        public void AddFormat(RowFormat format)
        {
            // Formats with no arguments or a null name are ignored. The name is argument 0,
            // upper-cased.
            if (null == format || format.GetStatementArguments().Length == 0 ||
                format.GetStatementArguments()[0] == null)
            {
                return;
            }
            string formatName = format.GetStatementArguments()[0].ToString().ToUpper();
            if (mRowFormats.ContainsKey(formatName))
            {
                mRowFormats.Remove(formatName);
            }
            mRowFormats.Add(formatName, format);
        }

        public bool ContainsFormat(string formatName)
        {
            if (null == formatName)
            {
                return false;
            }
            // Default names are checked before upper-casing and count as present even when they
            // are not in the dictionary.
            if (IsDefaultFormat(formatName))
            {
                return true;
            }
            formatName = formatName.ToUpper();
            return mRowFormats.ContainsKey(formatName);
        }

        public void Reset()
        {
            mRowFormats = new Dictionary<string, RowFormat>(CleanFormats);
        }
    }
}
