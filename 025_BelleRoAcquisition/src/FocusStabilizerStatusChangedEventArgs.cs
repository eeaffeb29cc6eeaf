namespace BelleRo.Acquisition
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Provides the FocusStabilizerStatusChange event arguments.
    /// </summary>
    public class FocusStabilizerStatusChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the FocusStabilizerStatusChangedEventArgs class.
        /// </summary>
        /// <param name="status">The FocusStabilizerStatus.</param>
        public FocusStabilizerStatusChangedEventArgs(FocusStabilizerStatus status)
        {
            // The status is fixed at construction; the private setter keeps handlers from changing
            // it after the event is raised.
            this.FocusStabilizerStatus = status;
        }

        /// <summary>
        /// Gets the Focus Stabilizer Status.
        /// </summary>
        public FocusStabilizerStatus FocusStabilizerStatus { get; private set; }
    }
}
