/*
 * Tests ExcelDataExporter, which is resolved from a MEF container the way the program resolves it.
 * The exporter writes a DataTable to a named sheet in Excel, and the test reads that sheet back
 * through Office Interop. A second test checks DataTableUtilities.IsColumnIsVisible against a
 * column's IsHidden extended property.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Data;
using System.Linq;
using BelleRo.Data.Export;
using BelleRo.Globals;
using BelleRo.Utilities;
using Microsoft.Office.Interop.Excel;
using Xunit;

namespace Program.Tests
{
    public class ExportTests
    {
        [Fact]
        public void ExcelExporter_WritesTheHeaderAndRowsOfATableToANewSheet()
        {
            // The program takes the exporter from its MEF container. Only its type is catalogued:
            // the PowerPoint exporter beside it names a WPF bitmap type, which does not load here.
            var container = new CompositionContainer(new TypeCatalog(typeof(ExcelDataExporter)));
            var excel = container.GetExportedValue<IExcelDataExporter>();
            var table = new DataTable();
            table.Columns.Add("Well", typeof(string));
            table.Columns.Add("Area", typeof(double));
            table.Rows.Add("A1", 1.5);
            table.Rows.Add("A2", 2.25);
            table.Rows.Add("B1", 4.0);

            // An empty sheet name throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => excel.ExportData("", new[] { table }));
            excel.ExportData("Measurements", new[] { table });

            // Every start of Excel attaches to the one Excel that the exporter started.
            Worksheet sheet = new Application().Workbooks[1].Worksheets.Cast<Worksheet>().Single(s => s.Name == "Measurements");
            // The range is one column wider and one row taller than the table, so empty cells show
            // that nothing was written past it.
            var cells = (object[,])sheet.Range["A1:C5"].Value2;
            // Cast walks the two-dimensional Value2 array row by row: the header, three data rows,
            // then the empty row 5, with column C empty throughout.
            Assert.Equal(new object[] { "Well", "Area", null, "A1", 1.5, null, "A2", 2.25, null, "B1", 4.0, null, null, null, null },
                cells.Cast<object>());
        }

        [Fact]
        public void IsColumnIsVisible_HidesOnlyAColumnMarkedHidden()
        {
            var table = new DataTable();
            DataColumn shown = table.Columns.Add("Area", typeof(double));
            // Only this column is marked hidden.
            DataColumn hidden = table.Columns.Add(DataTableColumnName.IsSelected, typeof(bool));
            hidden.ExtendedProperties.Add(DataTableColumnProperty.IsHidden, true);
            DataColumn notHidden = table.Columns.Add("Perimeter", typeof(double));
            notHidden.ExtendedProperties.Add(DataTableColumnProperty.IsHidden, false);

            // A column with no IsHidden property counts as visible, and so does one marked false.
            Assert.True(shown.IsColumnIsVisible());
            Assert.False(DataTableUtilities.IsColumnIsVisible(hidden));
            Assert.True(notHidden.IsColumnIsVisible());
        }
    }
}
