namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Defines custom names for the axis values.
    /// </summary>
    public class CustomAxisLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomAxisLabel"/> class.
        /// </summary>
        /// <param name="dataValue">Data value of axis.</param>
        /// <param name="customName">Name of axis.</param>
        /// <param name="axisType">Type indicator for this axis values.</param>
        /// <param name="currentName">Current name of the axis.</param>
        public CustomAxisLabel(double dataValue, string customName, string axisType, string currentName = "")
        {
            this.AxisType = axisType;
            DataValue = dataValue;
            CustomName = customName;
            // The current name defaults to empty when not given.
            Name = currentName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomAxisLabel"/> class.
        /// </summary>
        /// <param name="axisLabel">Axis label to copy.</param>
        public CustomAxisLabel(CustomAxisLabel axisLabel)
        {
            Name = axisLabel.Name;
            CustomName = axisLabel.CustomName;
            this.AxisType = axisLabel.AxisType;
            DataValue = axisLabel.DataValue;
        }

        /// <summary>
        /// Property for the name of the axis
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Property for the CustomName of the axis
        /// </summary>
        public string CustomName { get; set; }

        /// <summary>
        /// Property for the axis type
        /// </summary>
        public string AxisType { get; set; }

        /// <summary>
        /// Gets or sets the data value.
        /// </summary>
        public double DataValue { get; set; }
    }
}
