using System.Collections.Generic;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Control for managing a custom x-Axis.
    /// </summary>
    public interface ICustomXAxis
    {
        /// <summary>
        /// Adds a custom x-Axis label in the provided axis type.
        /// </summary>
        /// <param name="value">The default label value.</param>
        /// <param name="customName">The custom label name.</param>
        /// <param name="axisType">The name of the axis type to use for the label.</param>
        void AddCustomXAxisLabel(double value, string customName, string axisType);

        /// <summary>
        /// Adds a custom x-Axis label in the provided axis type.
        /// </summary>
        /// <param name="defaultValue">The default label value.</param>
        /// <param name="currentName">The current label name.</param>
        /// <param name="customName">The custom label name.</param>
        /// <param name="axisTypeName">The name of the axis type to use for the label.</param>
        void AddCustomXAxisLabel(double defaultValue, string currentName, string customName, string axisTypeName);

        /// <summary>
        /// Clears all custom x-Axis labels in the provided axis type.
        /// </summary>
        /// <param name="axisTypeName">The name of the axis type to clear.</param>
        void ClearCustomXAxisLabels(string axisTypeName);

        /// <summary>
        /// Clears all custom x-Axis labels.
        /// </summary>
        void ClearCustomXAxisLabels();

        /// <summary>
        /// Gets the label name for the provided value in the axis with the provided name.
        /// </summary>
        /// <param name="value">The value to match in the axis.</param>
        /// <param name="axisTypeName">The name of the axis to use.</param>
        /// <returns>The custom label name assigned to the value, and null if none were found.</returns>
        string GetCustomXAxisLabel(double value, string axisTypeName);

        /// <summary>
        /// Gets or sets a value indicating whether custom x-axis labels should be used.
        /// </summary>
        bool EnableCustomXAxisLabels { get; set; }

        /// <summary>
        /// Gets or sets the axis label style being edited.
        /// </summary>
        IAxisLabelStyle EditableXAxisLabelStyle { get; set; }

        /// <summary>
        /// Gets or sets the full collection of custom axis labels.
        /// </summary>
        IList<CustomAxisLabel> CustomXAxisLabels { get; set; }

        /// <summary>
        /// Searches for a custom axis with the specified customName and axisType, then returns it's Value.
        /// </summary>
        /// <param name="customName">The name for the custom axis</param>
        /// <param name="axisType">The type for the custom axis</param>
        /// <returns>Null if not found, otherwise it's Value</returns>
        double? GetCustomXAxisLabelValue(string customName, string axisType);
    }
}
