/*
 * Picks the writer for a statement, an output keyword and a format name. Keys join the statement,
 * "RowFormat" or "CellFormat", and the keyword with bars. A key is used only when the named format
 * is known to the matching store, and a row format wins over a cell format. When neither matches,
 * a new PassThrough is returned.
 */
using System.Collections;
using System.Collections.Generic;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput
{
    public class WriteFormatFactory
    {
        /// <summary>
        /// The writers are created once and reused for every call. Both FormatWorksheet cell-format
        /// keys get a ListFormatColumnEntry, which tells a WRITE_ROW write from a single-cell write
        /// by its first argument.
        /// </summary>
        private static readonly IDictionary<string, WriteFormat> Formats = new Dictionary<string, WriteFormat>
                                                              {
                                                                  {
                                                                      "ProcessCommandResult|RowFormat|" +
                                                                      Statements.RowFormat.WRITE_ROW,
                                                                      new ListFormatRowData()
                                                                  },
                                                                  {
                                                                      "FormatWorksheet|RowFormat|" +
                                                                      Statements.RowFormat.WRITE_ROW,
                                                                      new ListFormatRowEntry()
                                                                  },
                                                                  {
                                                                      "FormatWorksheet|CellFormat|" +
                                                                      Statements.RowFormat.WRITE_ROW,
                                                                      new ListFormatColumnEntry()
                                                                  },
                                                                  {
                                                                      "FormatWorksheet|CellFormat|" +
                                                                      Statements.CellFormat.WRITE_CELL,
                                                                      new ListFormatColumnEntry()
                                                                  },
                                                                  {
                                                                      "ProcessCommandResult|CellFormat|" +
                                                                      Statements.CellFormat.WRITE_CELL,
                                                                      new ListFormatColumnData()
                                                                  },
                                                              };
        /// <summary>
        /// For example, statement "FormatWorksheet", keyword WRITE_ROW and a name held only by
        /// CellFormatStore skip the row key and return the cell-format ListFormatColumnEntry. A
        /// name held by both stores, with a matching row key, gets the row writer.
        /// </summary>
        internal static WriteFormat GetWriter(string statement, string format, string formatName)
        {
            string rowKey = statement + "|RowFormat|" + format;
            string cellKey = statement + "|CellFormat|" + format;
            bool containsRowFormat = RowFormatStore.GetInstance().ContainsFormat(formatName);
            bool containsCellFormat = CellFormatStore.GetInstance().ContainsFormula(formatName);
            if (containsRowFormat && Formats.ContainsKey(rowKey))
            {
                return Formats[rowKey]; ;
            }
            if (containsCellFormat && Formats.ContainsKey(cellKey))
            {
                return Formats[cellKey];
            }
            return new PassThrough();
        }
    }
}
