using System.Collections;
using System.Collections.Generic;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Control for configuring a custom x-Axis within a bar graph.
    /// </summary>
    public interface IBarGraphOptions : ICustomXAxis
    {
        /// <summary>
        /// Gets or sets a value indicating whether value labels should display above bars.
        /// </summary>
        bool ShowChartLabel { get; set; }

        /// <summary>
        /// Gets or sets the chart label significant digit.
        /// </summary>
        int SignificantDigit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether vertical bar values should display.
        /// </summary>
        bool ShowVerticalBarValue { get; set; }

        /// <summary>
        /// Gets the collection which defines the available significant digits.
        /// </summary>
        IEnumerable SignificantDigits { get; }

        /// <summary>
        /// Gets the collection of available axis types.
        /// </summary>
        IEnumerable<IAxisType> AxisTypes { get; set; }

        /// <summary>
        /// Gets the collection of available axis label styles.
        /// </summary>
        IEnumerable<IAxisLabelStyle> AxisLabelStyles { get; set; }

        /// <summary>
        /// Gets details about the axis.
        /// </summary>
        IAxisDetails GraphAxisDetails { get; set; }

        /// <summary>
        /// Gets the type of axis displayed.
        /// </summary>
        IAxisType SelectedAxisType { get; set; }

        /// <summary>
        /// Gets the style of axis labels.
        /// </summary>
        IAxisLabelStyle SelectedAxisLabelStyle { get; set; }

        /// <summary>
        /// Gets details about the axis labels.
        /// </summary>
        IAxisLabelDetails AxisLabelDetails { get; set; }
    }
}
