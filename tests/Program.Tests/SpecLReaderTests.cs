/*
 * Checks the parser for multi-line status replies, with CRLF or LF line ends, where drawer,
 * temperature and busy state are picked from fixed lines and a reply with too few lines is
 * rejected. A further test drives a simulated serial port through a fixed setup and EXECUTE
 * sequence, then polls it while it reports BUSY, counting the datasets it hands over.
 */
using System;
using System.Linq;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.ReadersSpecL;
using SoftMaxPro.ReadersSpecL.Parsers;
using Xunit;

namespace Program.Tests
{
    public class SpecLReaderTests
    {
        [Fact]
        public void StatusResponseGivesDrawerTemperatureAndState()
        {
            SpecLStatusItems status;
            // The third line holds the set point, then the measured temperature; the second word
            // of the fourth line, Moving, becomes the status.
            Assert.True(SpecLModelParser.ParseSpecLStatusResponse("STATUS\r\nPortrait\r\nTemp 37.0 36.5\r\nBusy Moving\r\nPS1800A\r\n", out status));
            Assert.Equal(DrawerOrientation.Portrait, status.DrawerStatus);
            Assert.True(status.IsTempStatusFound);
            Assert.True(status.TemperatureOn);
            Assert.Equal(37.0, status.TemperatureSetPoint);
            Assert.Equal(36.5, status.Temperature);
            Assert.Equal(SpecLReaderStatus.Moving, status.Status);
        }

        [Fact]
        public void StatusResponseWithTemperatureOffAndUnknownDrawerText()
        {
            SpecLStatusItems status;
            // Unrecognised drawer text maps to Open, and "Temp Off" still counts as a temperature
            // line, with heating off.
            Assert.True(SpecLModelParser.ParseSpecLStatusResponse("STATUS\nsomething\nTemp Off\nIdle Ok\nPS1800A\n", out status));
            Assert.Equal(DrawerOrientation.Open, status.DrawerStatus);
            Assert.True(status.IsTempStatusFound);
            Assert.False(status.TemperatureOn);
            Assert.Equal(SpecLReaderStatus.Idle, status.Status);
        }

        [Fact]
        public void ShortStatusResponseIsRejected()
        {
            SpecLStatusItems status;
            // With only two lines parsing fails and the out value stays null.
            Assert.False(SpecLModelParser.ParseSpecLStatusResponse("STATUS\r\nPortrait\r\n", out status));
            Assert.Null(status);
        }

        [Fact]
        public void SimulatedTwoWavelengthReadHandsOverOneDatasetPerWellAndWavelength()
        {
            var port = new SimulatedSpecLComPort();
            Func<string, string> send = command => SerialReplies.Send(port, command).ResponseString;
            send("!ACTION CLEAR");
            send("!PLATEINFO 14.38 -11.24 2 4 9.00");
            send("!MAP READ C 0");
            send("!READORDER 2AL2WL");
            send("!ACTION 1 READ 1 1 0 100");
            send("!EXECUTE");

            var datasets = 0;
            // Polling is capped at 20 status queries, so a simulator that never leaves BUSY ends
            // the loop and the count check fails instead of the test hanging.
            for (var query = 0; query < 20 && send("!STATUS").Contains("BUSY"); query++)
            {
                send("!QUEUE");
                // Each TRANSFER reply is split into lines and every line containing "Lumi" counts
                // as one dataset.
                datasets += send("!TRANSFER 10").Split('\r', '\n').Count(line => line.Contains("Lumi"));
            }

            // Two wells, each read at both wavelengths.
            Assert.Equal(4, datasets);
        }

        [Fact]
        public void StatusCommandIsBangStatus()
        {
            Assert.Equal("!STATUS", SpecLCommandBuilder.GetStatusCommand().CommandString);
        }
    }
}
