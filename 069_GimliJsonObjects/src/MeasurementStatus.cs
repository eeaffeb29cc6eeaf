namespace Gimli.JsonObjects
{
    /// <summary>
    /// Implicit ordinals; keep the order if numeric values are persisted.
    /// </summary>
    public enum MeasurementStatus
    {
        None,
        Initializing,
        Optimizing,
        Preparing,
        Measuring,
        RunningChecks,
        Pausing,
        Paused,
        Stopping,
        Stopped,
        ErrorOccurred,
        Finished,
        /// <summary>
        /// A measurement the remote client reports as running, not yet measuring.
        /// </summary>
        OnGoing
    }
}
