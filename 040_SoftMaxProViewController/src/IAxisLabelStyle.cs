namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Control containing details about an axis label style.
    /// </summary>
    public interface IAxisLabelStyle
    {
        /// <summary>
        /// Gets or sets the name of the axis label style.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the display name of the axis label style.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets a value indicating whether inclination angle should be enabled for the axis label.
        /// </summary>
        bool IsInclinationAngleEnabled { get; }
    }
}
