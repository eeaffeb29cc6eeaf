namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Category of an imaging server command.
    /// </summary>
    internal enum CommandCategory : int
    {
        /// <summary>
        /// Experiment command.
        /// </summary>
        Experiment = 0,

        /// <summary>
        /// Instrument command.
        /// </summary>
        Instrument = 1,
    }
}
