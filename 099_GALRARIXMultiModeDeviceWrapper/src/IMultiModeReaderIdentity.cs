namespace GALRARIX.MultiModeDeviceWrapper
{
    /// <summary>
    /// Identifies a reader.
    /// </summary>
    public interface IMultiModeReaderIdentity 
    {
        /// <summary>
        /// Name of the type of reader like "SpectraMax M2e".
        /// </summary>
        string ReaderType { get; }

        /// <summary>
        /// Port that the reader is on.
        /// </summary>
        string Port { get; }
    }
}
