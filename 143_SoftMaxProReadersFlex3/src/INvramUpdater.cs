using GALRARIX.DeviceInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// Defines the optional nvram updating contract for readers having the ability to update
    /// the reader's NVRAM at run-time or first-time-setup.
    /// </summary>
    public interface INvramUpdater
    {
        /// <summary>
        /// Gets a complete copy of the NVRAM update command.
        /// </summary>
        /// <returns>a SerialDataStandardCommand that contains a complete GetNvram command.</returns>
        /// <remarks>
        /// The string returned is raw, that is the ReaderDll will format it into a complete serial command before sending it to the reader.
        /// </remarks>
        ReaderCommand GetNvramCommand();

        /// <summary>
        /// Defines the mechanism to send a command to the NVRAM updater and capture the response.
        /// </summary>
        /// <param name="readCommand">A command to the reader to return data.</param>
        /// <returns>A CommandResponse with the response string from the NVRAM updater.</returns>
        CommandResponse SendCommandToReader(SerialCommandBase readCommand);
    }
}
