// Stands in for the workbook writer of the outside Infragistics Excel library
// (Infragistics.Documents.Excel in InfragisticsWPF3.Documents.Excel.v10.3), which is not served
// here: worksheets of cells kept in memory, saved as an XML Spreadsheet 2003 file.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Infragistics.Documents.Excel
{
    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new WorksheetCollection();
            WindowOptions = new WorkbookWindowOptions();
        }

        public WorksheetCollection Worksheets { get; private set; }

        public WorkbookWindowOptions WindowOptions { get; private set; }

        /// <summary>
        /// This stub always writes XML Spreadsheet 2003 markup, whatever the file name, whereas the
        /// real Workbook saves in the binary or Open XML Excel format chosen for the workbook. It
        /// also leaves WindowOptions.SelectedWorksheet out of the file.
        /// </summary>
        public void Save(string fileName)
        {
            const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
            using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                writer.WriteStartElement("Workbook", ss);
                foreach (Worksheet worksheet in Worksheets)
                {
                    writer.WriteStartElement("Worksheet", ss);
                    writer.WriteAttributeString("Name", ss, worksheet.Name);
                    writer.WriteStartElement("Table", ss);
                    foreach (KeyValuePair<int, WorksheetRow> row in worksheet.Rows.Items.OrderBy(item => item.Key))
                    {
                        writer.WriteStartElement("Row", ss);
                        writer.WriteAttributeString("Index", ss, (row.Key + 1).ToString(CultureInfo.InvariantCulture));
                        foreach (KeyValuePair<int, WorksheetCell> cell in row.Value.Cells.Items.OrderBy(item => item.Key))
                        {
                            bool isNumber = cell.Value.Value is int || cell.Value.Value is long || cell.Value.Value is double ||
                                            cell.Value.Value is float || cell.Value.Value is decimal;
                            writer.WriteStartElement("Cell", ss);
                            writer.WriteAttributeString("Index", ss, (cell.Key + 1).ToString(CultureInfo.InvariantCulture));
                            writer.WriteStartElement("Data", ss);
                            writer.WriteAttributeString("Type", ss, isNumber ? "Number" : "String");
                            writer.WriteString(System.Convert.ToString(cell.Value.Value, CultureInfo.InvariantCulture));
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }

    public class WorkbookWindowOptions
    {
        public Worksheet SelectedWorksheet { get; set; }
    }

    public class WorksheetCollection : List<Worksheet>
    {
        public Worksheet Add(string name)
        {
            var worksheet = new Worksheet(name);
            Add(worksheet);
            return worksheet;
        }
    }

    public class Worksheet
    {
        internal Worksheet(string name)
        {
            Name = name;
            Rows = new WorksheetRowCollection();
        }

        public string Name { get; private set; }

        public WorksheetRowCollection Rows { get; private set; }
    }

    public class WorksheetRowCollection
    {
        internal readonly Dictionary<int, WorksheetRow> Items = new Dictionary<int, WorksheetRow>();

        public WorksheetRow this[int index]
        {
            get
            {
                WorksheetRow row;
                if (!Items.TryGetValue(index, out row))
                {
                    row = new WorksheetRow();
                    Items[index] = row;
                }
                return row;
            }
        }
    }

    public class WorksheetRow
    {
        internal WorksheetRow()
        {
            Cells = new WorksheetCellCollection();
        }

        public WorksheetCellCollection Cells { get; private set; }
    }

    public class WorksheetCellCollection
    {
        internal readonly Dictionary<int, WorksheetCell> Items = new Dictionary<int, WorksheetCell>();

        public WorksheetCell this[int index]
        {
            get
            {
                WorksheetCell cell;
                if (!Items.TryGetValue(index, out cell))
                {
                    cell = new WorksheetCell();
                    Items[index] = cell;
                }
                return cell;
            }
        }
    }

    public class WorksheetCell
    {
        public object Value { get; set; }
    }
}
