using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The "Series1" reader plug-in: its simulated port answering the reader's three-letter
    /// commands with binary well data, that data parsed into wells as the model parses it, the
    /// filter configuration file and the settings. The models and the plug-in factory need WPF at
    /// run time and are not loaded here.
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class Series1ReaderTests : BuiltInPlatesTestBase
    {
        private static Series1SerialCommandResponse Send(Communication port, string command, int expectedDataLength = 0)
        {
            return (Series1SerialCommandResponse)port.SendCommand(new Series1ReaderCommand { CommandString = command, ExpectedDataLength = expectedDataLength });
        }

        // The reply carries a four-byte header, then one little-endian 16-bit value per well in
        // thousandths; the model passes them to the parser tab-separated.
        private static string Values(Series1SerialCommandResponse response)
        {
            return string.Join("\t", Enumerable.Range(0, (response.ResponseBytes.Length - 4) / 2).Select(i => BitConverter.ToInt16(response.ResponseBytes, 4 + i * 2)));
        }

        [Fact]
        public void EndpointReadOnTheSimulatorParsesIntoWellValues()
        {
            var response = Send(new SimulatedVMaxComPort(), "rdp");

            Assert.Equal(CommunicationResult.Ok, response.CommandResult);
            Assert.Equal(new byte[] { (byte)'R', (byte)'D', (byte)'P', 0 }, response.ResponseBytes.Take(4));
            var parser = new Series1PlateEndpointParser(Values(response), SerialReplies.Wells(0, 0, 7, 11), 5.0);

            // each well reads its one-based number divided by 100
            var plate = Assert.Single(parser.ParsedData);
            Assert.Equal(0.01, plate[0][0].Value);
            Assert.Equal(0.13, plate[1][0].Value);
            Assert.Equal(0.96, plate[7][11].Value);
            Assert.Equal(5.0, plate[7][11].Time);
        }

        [Fact]
        public void ParserKeepsTheRectangleOfTheSelectedWellsAndMarksUnreadableValues()
        {
            var values = Enumerable.Range(1, 96).Select(i => i == 14 ? "--" : (i * 10).ToString()).ToArray();

            // the first and last selected wells, B2 and C4, span the rectangle
            var plate = new Series1PlateEndpointParser(string.Join("\t", values), new List<RowColumnBase> { new RowColumn(1, 1), new RowColumn(2, 3) }, 0).ParsedData[0];

            Assert.Equal(new[] { 1, 2 }, plate.Keys.OrderBy(k => k));
            Assert.Equal(new[] { 1, 2, 3 }, plate[1].Keys.OrderBy(k => k));
            Assert.True(double.IsNaN(plate[1][1].Value));
            Assert.Equal(0.27, plate[2][2].Value);
        }

        [Fact]
        public void KineticReadRestartsAtTheFirstSetAndNextKineticMovesOn()
        {
            var port = new SimulatedVMaxComPort();

            var first = Values(Send(port, "STK"));
            var next = Values(Send(port, "NXK"));
            var again = Values(Send(port, "RDR"));

            Assert.Equal(96, first.Split('\t').Length);
            Assert.NotEqual(first, next);
            Assert.Equal(first, again);
            // the endpoint values are not the kinetic ones
            Assert.NotEqual(first, Values(Send(port, "RDP")));
        }

        [Fact]
        public void SimulatorAnswersItsCommandTable()
        {
            var port = new SimulatedEMaxComPort();

            // the buffer-clear probe asks for one byte and gets a lone carriage return
            var clear = Send(port, "\r", 1);
            Assert.Equal(CommunicationResult.Ok, clear.CommandResult);
            Assert.Equal(new byte[] { 0x0d }, clear.ResponseBytes);

            // shake and wavelength succeed; the reset reply fails its echo
            Assert.Equal(CommunicationResult.Ok, Send(port, "SHK").CommandResult);
            Assert.Equal(CommunicationResult.Ok, Send(port, "SWV 405").CommandResult);
            var reset = Send(port, "!");
            Assert.False(reset.IsCommandEchoSuccessful);
            Assert.Equal(CommunicationResult.NotOk, reset.CommandResult);

            // unknown commands and objects that are no Series1 command fail
            Assert.Equal(CommunicationResult.NotOk, Send(port, "XYZ").CommandResult);
            Assert.Equal(CommunicationResult.NotOk, port.SendCommand(new ReaderCommand("SHK", 1000, new[] { '>' }, 1)).CommandResult);
        }

        [Fact]
        public void ErrorPatternSplitBetweenTwoReadsIsFound()
        {
            // the echo and the Bell come in one read, the digit, CR and LF in the next
            var buffer = new byte[] { (byte)'r', 7, (byte)'3', 13, 10 };
            int errorCode;

            Assert.False(ComPortSeries1.CheckForErrorPattern(buffer, 2, 2, out errorCode));
            Assert.True(ComPortSeries1.CheckForErrorPattern(buffer, 5, 3, out errorCode));
            Assert.Equal(3, errorCode);
        }

        [Fact]
        public void FilterConfigurationIsKeptInItsFile()
        {
            var file = Path.Combine(Path.GetTempPath(), "Series1ReaderTests-" + Guid.NewGuid() + ".xml");
            try
            {
                // no file yet: an empty configuration
                Assert.Empty(FilterConfigurationSerializationManager.DeserializeFilterConfiguration(file).FilterList);

                var configuration = new FilterConfiguration { MinimumFilterWavelength = 400, MaximumFilterWavelength = 750 };
                configuration.FilterList.AddRange(new[] { 405.0, 450, 0, 650, 0, 0 });
                FilterConfigurationSerializationManager.SerializeFilterConfiguration(configuration, file);

                var read = FilterConfigurationSerializationManager.DeserializeFilterConfiguration(file);
                Assert.Equal(configuration, read);
                Assert.Equal(new[] { 405.0, 450, 650 }, read.GetInstalledFilterList());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SettingsOfferAbsorbanceEndpointReadsAtOneWavelength()
        {
            var vmax = new VmaxSettings();
            var emax = new EmaxSettings();

            Assert.Equal(new[] { ReadMode.Absorbance }, vmax.GetSupportedReadModes().ToArray());
            Assert.Equal(new[] { ReadType.Endpoint, ReadType.Spectrum }, vmax.GetSupportedReadTypes().ToArray());
            Assert.Equal(new[] { ReadType.Endpoint }, emax.GetSupportedReadTypes().ToArray());
            Assert.Equal(SettingsType.Plate, vmax.SettingsType);
            Assert.Single(vmax.GetWavelengths());
            Assert.Empty(vmax.GetInstalledPathCheckFilters());
        }
    }
}
