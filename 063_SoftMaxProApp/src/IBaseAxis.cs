using GALRARIX.PlateControl.WellControls.ViewModel;
using System.Windows;

namespace SoftMaxProApp
{
    /// <summary>
    /// Base axis interface for plots.
    /// </summary>
    public interface IBaseAxis
    {
        /// <summary>
        /// Sets the axis labels.
        /// </summary>
        /// <param name="labelAxisX">Label axis x.</param>
        /// <param name="labelAxisY">Label axis y.</param>
        void SetAxisLabels(string labelAxisX, string labelAxisY);

        /// <summary>
        /// Sets the X axis range.
        /// </summary>
        /// <param name="xmin">The xmin value</param>
        /// <param name="xmax">The xmax value.</param>
        void SetAxisXRange(double xmin, double xmax);

        /// <summary>
        /// Sets the Y axis range.
        /// </summary>
        /// <param name="ymin">The ymin value.</param>
        /// <param name="ymax">The ymax value.</param>
        void SetAxisYRange(double ymin, double ymax);
    }
}
