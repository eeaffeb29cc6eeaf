namespace BelleRo.Acquisition
{
    /// <summary>
    /// Provides the FocusStabilizerCalculateMemorizedPositionComplete event arguments.
    /// </summary>
    public class FocusStabilizerCalculateMemorizedPositionCompletedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the FocusStabilizerCalculateMemorizedPositionCompletedEventArgs class.
        /// </summary>
        /// <param name="position">The memorized position.</param>
        public FocusStabilizerCalculateMemorizedPositionCompletedEventArgs(string position)
        {
            // The position is kept as an opaque string; nothing here parses it or checks it for
            // null or empty.
            this.Position = position;
        }

        /// <summary>
        /// Gets the Position.
        /// </summary>
        public string Position { get; private set; }
    }
}
