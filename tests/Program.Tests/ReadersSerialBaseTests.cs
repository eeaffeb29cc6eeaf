using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GALRARIX.CommonComponents.PlateUtility;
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
        private static SerialCommandResponse Send(Communication port, string command)
        {
            return (SerialCommandResponse)port.SendCommand(new ReaderCommand(command, 1000, new[] { '>' }, 1));
        }

        private static string Reply(Communication port, string command)
        {
            var response = Send(port, command);
            Assert.Equal(CommunicationResult.SendCompleted, response.CommandResult);
            return response.ResponseString;
        }

        private static List<RowColumnBase> PlateWells(int rows, int columns)
        {
            var wells = new List<RowColumnBase>();
            for (int row = 0; row < rows; row++)
                for (int column = 0; column < columns; column++)
                    wells.Add(new RowColumn(row, column));
            return wells;
        }

        [Fact]
        public void PlateEndpointReadOnTheSimulatorParsesIntoWellValues()
        {
            var port = new SimulatedMaxlineComPort();
            foreach (var command in new[] { "!CLEAR DATA", "!READTYPE ABSPLA", "!XPOS 14.38 9 12", "!YPOS 11.24 9 8", "!STRIP 1 12", "!WAVELENGTH 405 650", "!MODE ENDPOINT", "!READ" })
            {
                Reply(port, command);
            }

            // the first poll after the read reports an empty queue, the next one a data set
            Assert.Equal("OK\t\r\n>\r\n0\t\r\n>", Reply(port, "!QUEUE"));
            Assert.Equal("OK\t\r\n>\r\n1\t\r\n>", Reply(port, "!QUEUE"));
            var parser = new PlateEndpointParser(Reply(port, "!TRANSFER"), PlateWells(8, 12), 0, 0, 0);

            Assert.Equal(50000, parser.ReadStartTick);
            Assert.Equal(35f, parser.ReadTemperature);
            Assert.Equal(ChecksumResult.NotAvailable, parser.Checksum);
            Assert.Equal(2, parser.ParsedData.Count);
            // endpoint values grow with the well (row by row) and the wavelength: B3 is well 15
            Assert.Equal(0.15, parser.ParsedData[0][1][2].Value);
            Assert.Equal(0.96, parser.ParsedData[0][7][11].Value);
            Assert.Equal(0.3, parser.ParsedData[1][1][2].Value);
            // the read is over: the drawer opens and the reader is idle
            Assert.Equal("OK\n>\nOPEN\nIDLE>", Reply(port, "!STATUS"));
        }

        [Fact]
        public void CuvetteReadOnTheSimulatorGivesOneValuePerWavelength()
        {
            var port = new SimulatedMaxlineComPort();
            foreach (var command in new[] { "!CLEAR DATA", "!READTYPE ABSCUV", "!WAVELENGTH 405 650 750", "!MODE ENDPOINT", "!READ", "!QUEUE", "!QUEUE" })
            {
                Reply(port, command);
            }

            var parser = new CuvetteAbsorbanceEndpointParser(Reply(port, "!TRANSFER"), 12);

            Assert.Equal(new[] { 0.2, 0.4, 0.6 }, parser.ParsedData.Select(data => data[0][0].Value));
            Assert.Equal(12, parser.ParsedData[0][0][0].Time);
        }

        [Fact]
        public void KineticReadDeliversEveryTimePointThenEnds()
        {
            var port = new SimulatedMaxlineComPort();
            foreach (var command in new[] { "!CLEAR DATA", "!READTYPE ABSPLA", "!XPOS 14.38 9 12", "!YPOS 11.24 9 8", "!STRIP 1 2", "!WAVELENGTH 405", "!MODE KINETIC 10 3", "!READ", "!QUEUE", "!QUEUE" })
            {
                Reply(port, command);
            }

            var wells = PlateWells(8, 2);
            var points = Enumerable.Range(0, 3).Select(i => new PlateEndpointParser(Reply(port, "!TRANSFER"), wells, 0, 0, 0)).ToList();

            // 5000 ticks a second from 50000: one point every 10 s
            Assert.Equal(new[] { 50000d, 100000d, 150000d }, points.Select(point => point.ReadStartTick));
            // a sine around 2 that moves on 0.2 rad a time point
            Assert.Equal(new[] { 2.0, Math.Round(Math.Sin(0.2) + 2, 5), Math.Round(Math.Sin(0.4) + 2, 5) }, points.Select(point => point.ParsedData[0][0][0].Value));
            Assert.Equal("OK\n>\nOPEN\nIDLE>", Reply(port, "!STATUS"));
            Assert.Equal("OK\t\r\n>", Reply(port, "!TRANSFER"));
        }

        [Fact]
        public void SimulatorFailsTimesOutAndGoesFatalWhenAsked()
        {
            var port = new SimulatedMaxlineComPort();
            port.SetCommandsThatGenerateFail(new Collection<string> { "!READ" }, 2);
            port.SetCommandsThatGenerateTimeout(new Collection<string> { "!CLOSE" }, 1);

            Assert.Equal("OK\t\r\n>", Reply(port, "!read"));
            Assert.Equal("FAIL\t 100\t\r\n>", Reply(port, "!READ"));
            var timeout = Send(port, "!CLOSE");
            Assert.Equal(CommunicationResult.Timeout, timeout.CommandResult);
            Assert.Equal(string.Empty, timeout.ResponseString);

            port.SetCountdownToFatalStatus(1);
            Assert.Equal("OK\n>\nCLOSED\nFATAL>", Reply(port, "!STATUS"));
        }

        [Fact]
        public void BasicSimulatorAnswersStatusTemperatureAndUnknownCommands()
        {
            var port = new SimulatedComPort();

            Assert.Equal("Simulation", port.Name);
            Reply(port, "!OPEN");
            Assert.Equal("OK\n>\nOPENED\nIDLE", Reply(port, "!STATUS"));
            Assert.Equal("OK\t\r\n>\r\n35\t 35\t 35\r\n>", Reply(port, "!TEMP"));
            Assert.Equal("Unknown command", Reply(port, "!NOSUCH 1"));
            // month, day and year packed into one number
            var today = DateTime.Now;
            Assert.Equal("OK\n>\n" + (today.Month * 1000000 + today.Day * 10000 + today.Year) + "\r\n>", Reply(port, "!USER_NUMBER 1"));
            Assert.Equal("OK\n>\n", Reply(port, "!USER_NUMBER 2"));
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
        public void ClonedCommandKeepsTheCommandButNotTheWaitForEndOfData()
        {
            var command = new ReaderCommand("!NVRAM", 500);
            var clone = (ReaderCommand)command.Clone();

            Assert.True(command.ReadUntilEndOfData);
            Assert.Equal(-1, command.CommandTimeout);
            Assert.Equal(new[] { '>' }, command.TerminatingCharacter());
            Assert.Equal("!NVRAM", clone.CommandString);
            Assert.Equal(-1, clone.CommandTimeout);
            Assert.False(clone.ReadUntilEndOfData);
            Assert.Equal(0, clone.EndOfDataTimeout);
        }

        private static ISMPReaderSettings Settings(SettingsType settingsType)
        {
            return (ISMPReaderSettings)new SettingsProxy(settingsType).GetTransparentProxy();
        }

        /// <summary>
        /// Settings of a plate or a cuvette set; every other member answers its default.
        /// </summary>
        private sealed class SettingsProxy : RealProxy
        {
            private readonly SettingsType _settingsType;

            public SettingsProxy(SettingsType settingsType) : base(typeof(ISMPReaderSettings))
            {
                _settingsType = settingsType;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                if (call.MethodName == "get_SettingsType") result = _settingsType;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
