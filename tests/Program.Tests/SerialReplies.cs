using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Readers;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Drives a simulated serial reader port as the reader models do: commands ending in '>'
    /// sent one by one, the rectangle of wells a read covers, and a short kinetic read.
    /// </summary>
    internal static class SerialReplies
    {
        internal static SerialCommandResponse Send(Communication port, string command, int terminators = 1)
        {
            return (SerialCommandResponse)port.SendCommand(new ReaderCommand(command, 1000, new[] { '>' }, terminators));
        }

        /// <summary>
        /// The reply to the command, which must come back with the expected result.
        /// </summary>
        internal static string Reply(Communication port, string command, int terminators = 1, CommunicationResult expected = CommunicationResult.Ok)
        {
            var response = Send(port, command, terminators);
            Assert.Equal(expected, response.CommandResult);
            return response.ResponseString;
        }

        /// <summary>
        /// The wells from the first to the last row and column (both included), row by row.
        /// </summary>
        internal static List<RowColumnBase> Wells(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            var wells = new List<RowColumnBase>();
            for (int row = firstRow; row <= lastRow; row++)
                for (int column = firstColumn; column <= lastColumn; column++)
                    wells.Add(new RowColumn(row, column));
            return wells;
        }

        /// <summary>
        /// A kinetic read of two columns, three time points 10 s apart, in the read type given:
        /// one parsed transfer per time point.
        /// </summary>
        internal static List<PlateEndpointParser> KineticRead(Communication port, string readType)
        {
            foreach (var command in new[] { "!CLEAR DATA", "!READTYPE " + readType, "!XPOS 14.38 9 12", "!YPOS 11.24 9 8", "!STRIP 1 2", "!WAVELENGTH 405", "!MODE KINETIC 10 3", "!READ", "!QUEUE", "!QUEUE" })
            {
                Reply(port, command);
            }

            var wells = Wells(0, 0, 7, 1);
            return Enumerable.Range(0, 3).Select(i => new PlateEndpointParser(Reply(port, "!TRANSFER"), wells, 0, 0, 0)).ToList();
        }
    }
}
