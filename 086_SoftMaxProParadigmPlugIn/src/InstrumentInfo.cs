namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// Provides data about a detected instrument.
    /// </summary>
    public class InstrumentInfo
    {
        /// <summary>
        /// Name of the instrument.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Status of the instrument.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Whether or not the instrument is simulating.
        /// </summary>
        public bool Simulation { get; set; }

        /// <summary>
        /// Port the instrument is communicating with.
        /// </summary>
        public string Port { get; set; }
    }
}
