#region using statements


#endregion // using statements

namespace BelleRo.Measurement
{
    /// <summary>
    /// Provides encapsulation of a horizontal run of one or more pixels (used by PlanarRegion; @see PlanarRegion).  A run
    /// is always one pixel in height by Length pixels in width.
    /// </summary>
    public class RegionRun
    {
        /// <summary>
        /// Gets or sets the X coordinate of the run
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// Gets or sets the Y coordinate of the run
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// Gets or sets the length of the run in the capture area's X dimension.
        /// </summary>
        public int Length { get; set; }
    }
}
