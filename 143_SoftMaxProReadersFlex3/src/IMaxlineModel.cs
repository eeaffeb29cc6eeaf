using System.Collections.ObjectModel;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// Defines the contract for Maxline readers.
    /// </summary>
    public interface IMaxlineModel
    {
        /// <summary>
        /// Gets a value indicating whether the reader supports cuvettes.
        /// </summary>
        /// <value>true if cuvettes are supported and false if not supported. Default value is true.</value>
        /// <remarks>This is a build time option.</remarks>
        bool IsCuvetteSupported { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the reader should simulate readings.
        /// </summary>
        /// <value>true if reader is a simulated reader with simulated readings and fake plate absent/present responses. Default value is false</value>
        bool IsSimulated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the reader should provide diagnostics using a data file.
        /// </summary>
        bool IsFileBasedSimulation { get; set; }

        /// <summary>
        /// Gets or sets the name of the file containing simulated data.
        /// </summary>
        string SimulatedDataFileName { get; set; }

        /// <summary>
        /// Gets a complete copy of the Absorbance command.
        /// </summary>
        /// <value>a SerialDataStandardCommand that contains a complete GetReaderData command.</value>
        /// <remarks>
        /// The string returned is raw, that is the ReaderDll will format it into a complete serial command before sending it to the reader.
        /// </remarks>
        ReaderCommand GetAbsorbanceWavelengthCommand();

        /// <summary>
        /// Gets a complete copy of the Fluorescence commands for each requested excitation wavelength.
        /// </summary>
        /// <value>a SerialDataStandardCommand that contains a complete GetReaderData command.</value>
        /// <remarks>
        /// The string returned is raw, that is the ReaderDll will format it into a complete serial command before sending it to the reader.
        /// </remarks>
        Collection<ReaderCommand> GetFluorescenceWavelengthCommands();

        /// <summary>
        /// Gets a complete copy of the Luminescence commands for each requested excitation wavelength.
        /// </summary>
        /// <value>a SerialDataStandardCommand that contains a complete GetReaderData command.</value>
        /// <remarks>
        /// The string returned is raw, that is the ReaderDll will format it into a complete serial command before sending it to the reader.
        /// </remarks>
        Collection<ReaderCommand> GetLuminescenceWavelengthCommands();

        /// <summary>
        /// Defines the mechanism to send a command to the reader and capture the response.
        /// </summary>
        /// <param name="readCommand">A command to the reader to return data.</param>
        /// <returns>
        /// A CommandResponse with the response string from the reader. A response of "N" is an error response.
        /// </returns>
        CommandResponse SendCommandToReader(SerialCommandBase readCommand);
    }
}
