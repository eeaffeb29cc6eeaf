namespace GALRARIX.MultiModeDeviceWrapper
{
    /// <summary>
    /// Read-only description of a connected reader and access to its filter and lamp setup.
    /// </summary>
    public interface IMultiModeReaderConfiguration
    {
        /// <summary>
        /// Identifier for the connected multimode reader.  Usually the type plus
        /// the com port.
        /// </summary>
        IMultiModeReaderIdentity ReaderIdentity { get; }

        /// <summary>
        /// Current firmware version.
        /// </summary>
        string FirmwareVersion { get; }

        /// <summary>
        /// Serial number for the reader.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Type of device (a better string than ReaderType since we want a little longer
        /// name).
        /// </summary>
        string DeviceType { get; }

        /// <summary>
        /// Sets up the filter configuration
        /// </summary>
        IMultiModeFilterConfiguration FilterConfiguration { get; }
    }
}
