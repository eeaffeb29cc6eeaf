namespace BelleRo.Acquisition
{
    /// <summary>
    /// Provides the FocusStabilizerCalculateOffsetComplete event arguments.
    /// </summary>
    public class FocusStabilizerCalculateOffsetCompletedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the FocusStabilizerCalculateOffsetCompletedEventArgs class.
        /// </summary>
        /// <param name="offset">The offset.</param>
        public FocusStabilizerCalculateOffsetCompletedEventArgs(System.Nullable<double> offset)
        {
            // Offset is nullable, so handlers must allow for a completion that carries no numeric
            // offset value.
            this.Offset = offset;
        }

        /// <summary>
        /// Gets the Offset.
        /// </summary>
        public System.Nullable<double> Offset { get; private set; }
    }
}
