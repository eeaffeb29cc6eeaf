/*
 * Names the two chart kinds a caller can choose between: a scatter chart or a histogram chart.
 */
namespace Pellalin.NX.ViewModels
{
    public enum ChartType
    {
        ScatterChart,
        HistogramChart
    }
}
