namespace SoftMaxPro.ViewController
{
    /// <summary>Details for an AxisType</summary>
    public interface IAxisDetails
    {
        /// <summary>Gets or sets the interval for the axis</summary>
        double XInterval { get; set; }

        /// <summary>Gets or sets a value indicating whether all interval labels are shown</summary>
        bool ShowAllIntervalLabels { get; set; }

        /// <summary>Gets or sets the axis type</summary>
        IAxisType AxisType { get; set; }
    }
}
