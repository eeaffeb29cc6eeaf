using SoftMaxPro.ViewController;
using Infragistics.Win.UltraWinChart;

namespace SoftMaxProApp
{
    /// <summary>
    /// A graph view carries both rendering setup and the axis label and range setters from
    /// IBaseAxis.
    /// </summary>
    public interface IBaseGraph : IBaseAxis
{
    /// <summary>
    /// Render graph.
    /// </summary>
    /// <param name="graphOptions">The graph options.</param>
    void RenderGraph(IGraphOptions graphOptions);

    /// <summary>
    /// Sets the graph plot control vm.
    /// </summary>
    /// <param name="newGraphPlotControlVm">The new graph plot control vm.</param>
    void SetGraphPlotControlVm(IGraphPlotControlVM newGraphPlotControlVm);

    /// <summary>
    /// Sets the graph options.
    /// </summary>
    /// <param name="options">The options.</param>
    void SetGraphOptions(IGraphOptions options);

    /// <summary>
    /// Initialize the graph. Sets the chart.
    /// </summary>
    /// <param name="chart">The chart to use.</param>
    void Initialize(UltraChart chart);
}
}
