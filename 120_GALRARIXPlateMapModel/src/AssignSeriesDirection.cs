namespace GALRARIX.PlateMapModel
{
    /// <summary>
    /// Type of series direction
    /// </summary>
    public enum AssignSeriesDirection
    {
        /// <summary>
        /// Side of the plate a series starts from; matches the Top, Bottom, Left and Right labels.
        /// </summary>
        Top,

        Bottom,

        Left,

        Right
    }
}
