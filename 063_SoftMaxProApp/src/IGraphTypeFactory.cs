using DocumentModelWrapper;
using Infragistics.Win.UltraWinChart;

namespace SoftMaxProApp
{
    /// <summary>
    /// Binds to one UltraChart, then hands out the graph object for each requested GraphType.
    /// </summary>
    public interface IGraphTypeFactory
    {
        /// <summary>
        /// Initialize the factory.
        /// </summary>
        /// <param name="chart">The chart with which to initialize the factory.</param>
        void Initialize(UltraChart chart);

        /// <summary>
        /// Get the object that represents the graph type requested.
        /// </summary>
        /// <param name="graphType">The type of graph requested.</param>
        /// <returns>A Graph object.</returns>
        ISmpGraph GetSmpGraph(GraphType graphType);
    }
}
