using System.Collections.Generic;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources.Appearance;

namespace SoftMaxProApp
{
    /// <summary>
    /// Collection of Numeric Series related to the SMP GraphPlotControlViewModel.
    /// </summary>
    public interface INumericSeriesCollection
    {
        /// <summary>
        /// Gets the series collection.
        /// </summary>
        /// <value>The series collection.</value>
        IEnumerable<NumericSeries> SeriesCollection { get; }

        /// <summary>
        /// Updates the custom alias names using the provided text and box.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="box">The box.</param>
        void UpdateCustomAliasNames(string text, Box box);
    }
}
