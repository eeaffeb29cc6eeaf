namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// FilterWheel Postion
    /// </summary>
    public enum FilterWheelPosition
    {
        /// <summary>
        /// Position 0, F0
        /// </summary>
        FilterWheelPosition0,

        /// <summary>
        /// Position 1, F1
        /// </summary>
        FilterWheelPosition1,

        /// <summary>
        /// Position 2, F2
        /// </summary>
        FilterWheelPosition2,

        /// <summary>
        /// Position IF1
        /// </summary>
        FilterWheelPositionIF1,

        /// <summary>
        /// Position 4, F3
        /// </summary>
        FilterWheelPosition4,

        /// <summary>
        /// Position 5, F4
        /// </summary>
        FilterWheelPosition5,

        /// <summary>
        /// Position 6, F5
        /// </summary>
        FilterWheelPosition6,

        /// <summary>
        /// Position IF2
        /// </summary>
        FilterWheelPositionIF2,
    }
}
