using Infragistics.Win.UltraWinChart;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interface to configure the axis labels.
    /// </summary>
    public interface IAxisLabelStyleConfigurator
    {
        /// <summary>
        /// Sets the axis orientation using the provided chart and axis label details.
        /// </summary>
        /// <param name="chart">A <see cref="UltraChart"/>.</param>
        /// <param name="axisLabelDetails">An <see cref="IAxisLabelDetails"/>.</param>
        void SetOrientation(UltraChart chart, IAxisLabelDetails axisLabelDetails);
    }
}
