using System.Collections.Generic;

namespace GALRARIX.MultiModeDeviceWrapper
{
    /// <summary>
    /// Creates instances of a multimode reader based on
    /// a name, port, and reader type.
    /// </summary>
    public interface IMultiModeReaderFactory
    {
        /// <summary>
        /// Provides a list of support reader types.  To
        /// avoid any dependency conflicts we return
        /// a string that can be used to generate a
        /// specific reader.  The string will typically be
        /// something like the serial number for the device.
        /// </summary>
        IEnumerable<IMultiModeReaderIdentity> ConnectedReaders { get; }

        /// <summary>
        /// Creates a reader on a particular port.
        /// </summary>
        /// <param name="readerType">Name of the reader</param>
        /// <param name="port">Port to use for the reader.</param>
        /// <returns>An online reader.</returns>
        IMultiModeReader GenerateOnlineReader(string readerType, string port);

        /// <summary>
        /// Creates an offline reader.
        /// </summary>
        /// <param name="readerType">Name of the reader.</param>
        /// <returns>An offline reader.</returns>
        IMultiModeReader GenerateOfflineReader(string readerType);
    }
}
