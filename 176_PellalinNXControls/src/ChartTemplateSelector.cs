namespace Pellalin.NX.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using Pellalin.NX.ViewModels;

    /// <summary>
    /// Selects DataTemplate based on the item type.
    /// </summary>
    public class ChartTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the scatter chart template.
        /// </summary>
        /// <value>
        /// The scatter chart template.
        /// </value>
        public DataTemplate ScatterChart { get; set; }

        /// <summary>
        /// Gets or sets the histogram chart template.
        /// </summary>
        /// <value>
        /// The histogram chart template.
        /// </value>
        public DataTemplate HistogramChart { get; set; }

        /// <summary>
        /// Selects the template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns>The found DataTemplate.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item gets no template.
            if (item == null)
            {
                return null;
            }

            // The cast throws if the item is not a ChartType.
            var chartType = (ChartType)item;
            // Every chart type other than ScatterChart falls back to the histogram template.
            return chartType == ChartType.ScatterChart ? this.ScatterChart : this.HistogramChart;
        }
    }
}
