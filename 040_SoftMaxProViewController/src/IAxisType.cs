namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Control containing details about an axis type.
    /// </summary>
    public interface IAxisType
    {
        /// <summary>
        /// Gets or sets the name of the axis type.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the display name of the axis type.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the description of the axis type for use as a Tool Tip.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets a value indicating whether the axis has intervals.
        /// </summary>
        bool IsIntervalsEnabled { get; }
    }
}
