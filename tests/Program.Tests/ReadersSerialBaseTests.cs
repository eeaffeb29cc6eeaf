using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The serial reader base: reads run command by command on the simulated Maxline port, their
    /// replies parsed as the reader models parse them; the read-type command builder and the
    /// simulator's fault injection. The reader models and the ribbon commands need WPF at run time
    /// and are not run here.
    /// </summary>
    public class ReadersSerialBaseTests
    {
        [Fact]
        public void PlateEndpointReadOnTheSimulatorParsesIntoWellValues()
        {
            var port = new SimulatedMaxlineComPort();
            foreach (var command in new[] { "!CLEAR DATA", "!READTYPE ABSPLA", "!XPOS 14.38 9 12", "!YPOS 11.24 9 8", "!STRIP 1 12", "!WAVELENGTH 405 650", "!MODE ENDPOINT", "!READ" })
            {
                SerialReplies.Reply(port, command);
            }

            // the first poll after the read reports an empty queue, the next one a data set
            Assert.Equal("OK\t\r\n>\r\n0\t\r\n>", SerialReplies.Reply(port, "!QUEUE"));
            Assert.Equal("OK\t\r\n>\r\n1\t\r\n>", SerialReplies.Reply(port, "!QUEUE"));
            var parser = new PlateEndpointParser(SerialReplies.Reply(port, "!TRANSFER"), SerialReplies.Wells(0, 0, 7, 11), 0, 0, 0);

            Assert.Equal(50000, parser.ReadStartTick);
            Assert.Equal(35f, parser.ReadTemperature);
            Assert.Equal(ChecksumResult.NotAvailable, parser.Checksum);
            Assert.Equal(2, parser.ParsedData.Count);
            // endpoint values grow with the well (row by row) and the wavelength: B3 is well 15
            Assert.Equal(0.15, parser.ParsedData[0][1][2].Value);
            Assert.Equal(0.96, parser.ParsedData[0][7][11].Value);
            Assert.Equal(0.3, parser.ParsedData[1][1][2].Value);
            // the read is over: the drawer opens and the reader is idle
            Assert.Equal("OK\n>\nOPEN\nIDLE>", SerialReplies.Reply(port, "!STATUS"));
        }

        [Fact]
        public void CuvetteReadOnTheSimulatorGivesOneValuePerWavelength()
        {
            var port = new SimulatedMaxlineComPort();
            foreach (var command in new[] { "!CLEAR DATA", "!READTYPE ABSCUV", "!WAVELENGTH 405 650 750", "!MODE ENDPOINT", "!READ", "!QUEUE", "!QUEUE" })
            {
                SerialReplies.Reply(port, command);
            }

            var parser = new CuvetteAbsorbanceEndpointParser(SerialReplies.Reply(port, "!TRANSFER"), 12);

            Assert.Equal(new[] { 0.2, 0.4, 0.6 }, parser.ParsedData.Select(data => data[0][0].Value));
            Assert.Equal(12, parser.ParsedData[0][0][0].Time);
        }

        [Fact]
        public void KineticReadDeliversEveryTimePointThenEnds()
        {
            var port = new SimulatedMaxlineComPort();
            var points = SerialReplies.KineticRead(port, "ABSPLA");

            // 5000 ticks a second from 50000: one point every 10 s
            Assert.Equal(new[] { 50000d, 100000d, 150000d }, points.Select(point => point.ReadStartTick));
            // a sine around 2 that moves on 0.2 rad a time point
            Assert.Equal(new[] { 2.0, Math.Round(Math.Sin(0.2) + 2, 5), Math.Round(Math.Sin(0.4) + 2, 5) }, points.Select(point => point.ParsedData[0][0][0].Value));
            Assert.Equal("OK\n>\nOPEN\nIDLE>", SerialReplies.Reply(port, "!STATUS"));
            Assert.Equal("OK\t\r\n>", SerialReplies.Reply(port, "!TRANSFER"));
        }

        [Fact]
        public void SimulatorFailsTimesOutAndGoesFatalWhenAsked()
        {
            var port = new SimulatedMaxlineComPort();
            port.SetCommandsThatGenerateFail(new Collection<string> { "!READ" }, 2);
            port.SetCommandsThatGenerateTimeout(new Collection<string> { "!CLOSE" }, 1);

            Assert.Equal("OK\t\r\n>", SerialReplies.Reply(port, "!read"));
            Assert.Equal("FAIL\t 100\t\r\n>", SerialReplies.Reply(port, "!READ"));
            var timeout = SerialReplies.Send(port, "!CLOSE");
            Assert.Equal(CommunicationResult.Timeout, timeout.CommandResult);
            Assert.Equal(string.Empty, timeout.ResponseString);

            port.SetCountdownToFatalStatus(1);
            Assert.Equal("OK\n>\nCLOSED\nFATAL>", SerialReplies.Reply(port, "!STATUS"));
        }

        [Fact]
        public void BasicSimulatorAnswersStatusTemperatureAndUnknownCommands()
        {
            var port = new SimulatedComPort();

            Assert.Equal("Simulation", port.Name);
            SerialReplies.Reply(port, "!OPEN");
            Assert.Equal("OK\n>\nOPENED\nIDLE", SerialReplies.Reply(port, "!STATUS"));
            Assert.Equal("OK\t\r\n>\r\n35\t 35\t 35\r\n>", SerialReplies.Reply(port, "!TEMP"));
            Assert.Equal("Unknown command", SerialReplies.Reply(port, "!NOSUCH 1"));
            // month, day and year packed into one number
            var today = DateTime.Now;
            Assert.Equal("OK\n>\n" + (today.Month * 1000000 + today.Day * 10000 + today.Year) + "\r\n>", SerialReplies.Reply(port, "!USER_NUMBER 1"));
            Assert.Equal("OK\n>\n", SerialReplies.Reply(port, "!USER_NUMBER 2"));
        }

        [Fact]
        public void ReadTypeCommandNamesTheModeAndTheSettingsType()
        {
            var commands = new Dictionary<ReaderCommandEnum, ReaderCommand>
            {
                { ReaderCommandEnum.ReadType, new ReaderCommand("!READTYPE", 10000, new[] { '>' }, 2) }
            };

            var plateAbsorbance = new GetReadTypeCommandVisitor(commands, Settings(SettingsType.Plate));
            new AbsorbanceReadMode().Accept(plateAbsorbance);
            var cuvetteFluorescence = new GetReadTypeCommandVisitor(commands, Settings(SettingsType.Cuvette));
            new FlourescenceReadMode().Accept(cuvetteFluorescence);
            var plateFluorescence = new GetReadTypeCommandVisitor(commands, Settings(SettingsType.Plate));
            new FlourescenceReadMode().Accept(plateFluorescence);

            Assert.Equal("!READTYPE ABSPLA", plateAbsorbance.GetCommand().CommandString);
            Assert.Equal(2, plateAbsorbance.GetCommand().NumberOfTerminatingCharacters);
            Assert.Equal("!READTYPE FLUCUV", cuvetteFluorescence.GetCommand().CommandString);
            Assert.Equal(2, cuvetteFluorescence.GetCommand().NumberOfTerminatingCharacters);
            Assert.Equal("!READTYPE FLU", plateFluorescence.GetCommand().CommandString);
            Assert.Equal(1, plateFluorescence.GetCommand().NumberOfTerminatingCharacters);
            // the template is left as it was
            Assert.Equal("!READTYPE", commands[ReaderCommandEnum.ReadType].CommandString);
        }

        [Fact]
        public void ClonedCommandKeepsTheCommandAndTheWaitForEndOfData()
        {
            var command = new ReaderCommand("!NVRAM", 500);
            var clone = (ReaderCommand)command.Clone();

            Assert.True(command.ReadUntilEndOfData);
            Assert.Equal(-1, command.CommandTimeout);
            Assert.Equal(new[] { '>' }, command.TerminatingCharacter());
            Assert.Equal("!NVRAM", clone.CommandString);
            Assert.Equal(-1, clone.CommandTimeout);
            Assert.True(clone.ReadUntilEndOfData);
            Assert.Equal(500, clone.EndOfDataTimeout);
        }

        // settings of a plate or a cuvette set; every other member answers its default
        private static ISMPReaderSettings Settings(SettingsType settingsType)
        {
            return new Fake<ISMPReaderSettings>().Answer("get_SettingsType", settingsType).Object;
        }
    }
}
