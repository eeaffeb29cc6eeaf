namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Kind of chart a view shows.
    /// </summary>
    public enum ChartType
    {
        ScatterChart,
        HistogramChart,

        // The name the display configuration uses for the scatter chart.
        ScatterPlot = ScatterChart
    }
}
