/*
 * Plots table rows as scatter points from a shared chart base. Any data change rebuilds the
 * series: rows without an X value are dropped, and the rest are sorted by X. The selection pass
 * splits the rows by their selected flag, adding unselected rows before selected ones. Rendering
 * uses two marker series, one with normal styling and one with highlight styling.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;



namespace BelleRo.Controls.Charts
{
    [CLSCompliant(false)]
    public partial class ScatterChart
    {
        public ScatterChart()
        { 
            InitializeComponent();

            CommonChartInitialization(_scatterChart);
        }
        
        protected override void OnDataChanged()
        {
            UpdateChartData();
        }

        protected override void UpdateChartData()
        {
            // A false result from the reset ends the rebuild before any rows are read.
            if (!ResetChartData(true))
            {
                return;
            }

            // Rows whose X cell is DBNull are left out. The rest are sorted by numeric X, using
            // the invariant culture so that text like "1.5" converts the same in any locale.
            var enumerablePoints = Data.AsEnumerable()
                .Where(r => r[XDataColumnIndex] != DBNull.Value)
                .OrderBy(r => Convert.ToDouble(r[XDataColumnIndex], System.Globalization.CultureInfo.InvariantCulture));

            DataSeriesCollection.Add(enumerablePoints);

            var entireSeries = CreateXySeriesFromRows(enumerablePoints);

            XYDataSeriesCollection.Add(entireSeries);

            InitializeDataRange();
            
            UpdateChartDataSelection();
        }


        protected override void UpdateChartDataSelection()
        {
            if (DataSeriesCollection == null || DataSeriesCollection.Count == 0)
            {
                return;
            }

            Chart.DataSet.Clear();
            // Only the first stored row set is used; UpdateChartData adds exactly one per rebuild.
            DataRow[] allRows = DataSeriesCollection.First().ToArray();

            // Add selected and un-selected seperately to be in front of selected ones.
            var nonSelectedRows = allRows.Where(r => !r.Field<bool>(IsSelectedColumnIndex));
            // Unselected rows go in first so selected ones come after them. Field<bool> throws if
            // a selected flag is DBNull.
            AddRowsToSeries(nonSelectedRows);

            var selectedRows = allRows.Where(r => r.Field<bool>(IsSelectedColumnIndex));
            AddRowsToSeries(selectedRows);
            
            Chart.InvalidateElement();
        }

        protected override void UpdateChartRendering()
        {           
            Chart.RenderableSeries.Clear();
            AddRenderableSeries(MarkerStyle, MarkerColor, MarkerSize);
            // Clearing first keeps exactly these two series: normal markers, then highlight
            // markers.
            AddRenderableSeries(HighlightMarkerStyle, HighlightMarkerColor, HighlightMarkerSize);
            
            Chart.InvalidateElement();
        }
    }
}
