namespace BelleRo.Globals
{
    /// <summary>
    /// Unknown is zero, the default category.
    /// </summary>
    public enum DeviceCategory
    {
        Unknown,
        ImageAcquisition,
        SerialPort,
        ParallelPort,
        DigitalIO,
        /// <summary>
        /// Trailing notes name example devices for each category.
        /// </summary>
        Discrete,       // e.g. UURDs
        Continuous,     // e.g. DG4
        Binary,         // e.g. shutters
        Generic,
    }
}
