using System;
using System.ComponentModel.Composition.Hosting;
using System.Data;
using BelleRo.Data.Export;
using BelleRo.Globals;
using BelleRo.Utilities;
using Xunit;

namespace Program.Tests
{
    public class ExportTests
    {
        [Fact]
        public void ExcelExporter_WithoutExcelOnTheMachine_RefusesTheExportAfterItsArgumentChecks()
        {
            // The program takes the exporter from its MEF container. Only its type is catalogued:
            // the PowerPoint exporter beside it names a WPF bitmap type, which does not load here.
            var container = new CompositionContainer(new TypeCatalog(typeof(ExcelDataExporter)));
            var excel = container.GetExportedValue<IExcelDataExporter>();

            Assert.Throws<ArgumentNullException>(() => excel.ExportData("", new DataTable[0]));
            var ex = Assert.Throws<InvalidOperationException>(() => excel.ExportData("Measurements", new DataTable[0]));
            Assert.Equal("Unable to open instance of Excel", ex.Message);
        }

        [Fact]
        public void IsColumnIsVisible_HidesOnlyAColumnMarkedHidden()
        {
            var table = new DataTable();
            DataColumn shown = table.Columns.Add("Area", typeof(double));
            DataColumn hidden = table.Columns.Add(DataTableColumnName.IsSelected, typeof(bool));
            hidden.ExtendedProperties.Add(DataTableColumnProperty.IsHidden, true);
            DataColumn notHidden = table.Columns.Add("Perimeter", typeof(double));
            notHidden.ExtendedProperties.Add(DataTableColumnProperty.IsHidden, false);

            Assert.True(shown.IsColumnIsVisible());
            Assert.False(DataTableUtilities.IsColumnIsVisible(hidden));
            Assert.True(notHidden.IsColumnIsVisible());
        }
    }
}
