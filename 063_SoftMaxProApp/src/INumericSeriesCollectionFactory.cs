using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    /// <summary>
    /// Factory to create NumericSeriesCollection objects.
    /// </summary>
    public interface INumericSeriesCollectionFactory
    {
        /// <summary>
        /// Creates the specified with the specified graph plot control vm, bar graph axis, and allow point delegate.
        /// </summary>
        /// <param name="graphPlotControlVm">The graph plot control vm.</param>
        /// <param name="barGraphAxis">The bar graph axis.</param>
        /// <param name="allowPointDelegate">The allow point delegate.</param>
        /// <returns><see cref="INumericSeriesCollection"/> using the provided parameters.</returns>
        INumericSeriesCollection Create(IGraphPlotControlVM graphPlotControlVm, IAxisType barGraphAxis, AllowPointDelegate allowPointDelegate);
    }
}
