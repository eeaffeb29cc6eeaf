/*
 * Drives the Flex3 reader code with no device attached: a simulated COM port answers commands such
 * as !STATUS, !MODE NONE, !HEADCOUNT and !TICKTIME, the model parsers turn reply text into drawer,
 * reader, plate and fluidic states, and the command builder produces the command lists that start
 * plate, flex and fluidic reads. The simulated port keeps state between commands, so the pipetting
 * test relies on the order of its replies. The builder tests share the Settings helper and a
 * default air-gap reader.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersFlex3;
using SoftMaxPro.ReadersFlex3.MaxlineUI;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
using Xunit;
using MaxlineReaderStatus = SoftMaxPro.ReadersFlex3.MaxlineReaderStatus;

namespace Program.Tests
{
    /// <summary>
    /// The Flex3 reader driver beneath its WPF parts: the simulated port answered command by
    /// command, the status parsers and the start-read command sequences. The model itself holds
    /// WPF fields and does not load here; its end-point parser and configuration file are covered
    /// by the part's own NUnit tests (090).
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class ReadersFlex3Tests : BuiltInPlatesTestBase
    {
        /// <summary>
        /// A bare IReaderWithAirGap whose AirGap stays at zero, which is enough for the command
        /// builder's constructor.
        /// </summary>
        private sealed class AirGapReader : IReaderWithAirGap
        {
            public int AirGap { get; set; }
        }

        // a fluorescence endpoint read of rows A..D of columns 3 and 4
        private static Flex3Settings Settings()
        {
            // Each call gives new settings, so tests that change the read type or the transfer
            // count do not affect each other.
            var settings = new Flex3Settings { ReadMode = ReadMode.Fluorescence, ReadType = ReadType.Endpoint };
            settings.Plate = new PlateDescriptor(96);
            settings.ReadAreaSettings = new ReadAreaSettings { SelectedRowColumns = new Collection<RowColumnBase>(SerialReplies.Wells(0, 2, 3, 3)) };
            return settings;
        }

        [Fact]
        public void SimulatedStatusReplyParsesToIdleReaderWithPlateAndIdleFluidics()
        {
            var port = new SimulatedFlex3ComPort();
            DrawerStatus drawer;
            MaxlineReaderStatus reader;
            PlateStatus plate;
            FluidicStatus fluid;
            var wavelength = 0;

            // The parser returns true for this reply and fills the outputs; the drawer state and
            // the wavelength are not checked.
            Assert.True(Flex3ModelParsers.ParseFlex3StatusResponse(SerialReplies.Reply(port, "!STATUS", expected: CommunicationResult.Ok), out drawer, out reader, ref wavelength, out plate, out fluid));
            Assert.Equal(MaxlineReaderStatus.Idle, reader);
            Assert.Equal(PlateStatus.Present, plate);
            Assert.Equal(FluidicStatus.Idle, fluid);
        }

        [Fact]
        public void SimulatedPortPipettesAfterModeNoneUntilItsCyclesRunOut()
        {
            var port = new SimulatedFlex3ComPort();
            DrawerStatus drawer;
            MaxlineReaderStatus reader;
            PlateStatus plate;
            FluidicStatus fluid;
            var wavelength = 0;

            // After !MODE NONE the simulated port starts pipetting, so the next status reports
            // busy fluidics.
            SerialReplies.Reply(port, "!MODE NONE", expected: CommunicationResult.Ok);
            Flex3ModelParsers.ParseFlex3StatusResponse(SerialReplies.Reply(port, "!STATUS", expected: CommunicationResult.Ok), out drawer, out reader, ref wavelength, out plate, out fluid);
            Assert.Equal(FluidicStatus.Busy, fluid);

            // ten pipetting replies in all
            for (var i = 0; i < 9; i++)
                SerialReplies.Reply(port, "!STATUS", expected: CommunicationResult.Ok);
            // The status above and the nine in the loop make ten busy replies, so this eleventh
            // one reports idle fluidics again.
            Flex3ModelParsers.ParseFlex3StatusResponse(SerialReplies.Reply(port, "!STATUS", expected: CommunicationResult.Ok), out drawer, out reader, ref wavelength, out plate, out fluid);
            Assert.Equal(FluidicStatus.Idle, fluid);
        }

        [Fact]
        public void SimulatedHeadCountIsEightChannels()
        {
            Assert.Equal(8, Flex3ModelParsers.ParseHeadCountResponse(SerialReplies.Reply(new SimulatedFlex3ComPort(), "!HEADCOUNT", expected: CommunicationResult.Ok)));
        }

        [Fact]
        public void FluidicStatusLine_FatalWithUndispensedReagentIsAnEmptyReservoir()
        {
            FluidicStatus fluid;
            // FATAL UNDISPENSED is told apart from plain FATAL, and a line that is not a fluid
            // line gives false.
            Assert.True(Flex3ModelParsers.ConvertStatusStringToFluidicStatus("FLUID FATAL UNDISPENSED", out fluid));
            Assert.Equal(FluidicStatus.FatalUndispensed, fluid);
            Assert.True(Flex3ModelParsers.ConvertStatusStringToFluidicStatus("FLUID FATAL", out fluid));
            Assert.Equal(FluidicStatus.Fatal, fluid);
            Assert.False(Flex3ModelParsers.ConvertStatusStringToFluidicStatus("PLATE PRESENT", out fluid));
        }

        [Fact]
        public void StatusWithUnknownPlateLineFails()
        {
            DrawerStatus drawer;
            MaxlineReaderStatus reader;
            PlateStatus plate;
            FluidicStatus fluid;
            var wavelength = 0;
            // The reply lines in turn are OK, a prompt, drawer CLOSED, reader IDLE, the plate line
            // NOPLATE, FLUID IDLE and the closing prompt; the unrecognised plate line makes the
            // whole parse fail.
            Assert.False(Flex3ModelParsers.ParseFlex3StatusResponse("OK\r\n>\r\nCLOSED\r\nIDLE\r\nNOPLATE\r\nFLUID IDLE\r\n>", out drawer, out reader, ref wavelength, out plate, out fluid));
        }

        [Fact]
        public void FStatusReportsOpenTipsAndClosedReagentDrawers()
        {
            bool tipsOpen, reagentOpen;
            // The lines here end in a tab before CRLF and blank lines appear, yet both drawer
            // lines are still found.
            Assert.True(Flex3ModelParsers.ParseFlex3FStatusResponse("OK\t\r\n>\r\n\r\nTIPS OPEN\t\r\nREAGENT CLOSED\t\r\nIDLE\t\r\n\r\n>", out tipsOpen, out reagentOpen));
            Assert.True(tipsOpen);
            Assert.False(reagentOpen);
        }

        [Fact]
        public void PlateStartReadClearsDataFirstAndReadsLast()
        {
            var builder = new Flex3CommandBuilder(Settings(), new AirGapReader());
            // The list is in send order, so only the first and last commands are checked by
            // position, and the rest only for presence.
            var commands = builder.GetPlateStartReadCommands(0).Select(c => c.CommandString).ToList();

            Assert.Equal("!CLEAR DATA", commands.First());
            Assert.Equal("!READ", commands.Last());
            Assert.Contains("!TAG OFF", commands);
            Assert.Contains("!MODE ENDPOINT", commands);
            Assert.Contains("!READSTAGE TOP", commands);
        }

        [Fact]
        public void FlexReadStripsTheAssayColumnWithAcknowledge()
        {
            var settings = Settings();
            settings.ReadType = ReadType.Kinetic;
            // IsForFlexRead together with a kinetic read type makes the flex start sequence
            // include a strip command and a kinetic mode command.
            settings.IsForFlexRead = true;
            var builder = new Flex3CommandBuilder(settings, new AirGapReader());

            var commands = builder.GetFlexPlateStartReadCommands(1).Select(c => c.CommandString).ToList();

            // starting column 3 (index 2), relative column 1: assay column 4
            Assert.Contains("!STRIP 4 1", commands);
            // Only the prefix is compared, so the rest of the kinetic mode command is left
            // unchecked.
            Assert.Contains(commands, c => c.StartsWith("!MODE KINETIC ", StringComparison.Ordinal));
        }

        [Fact]
        public void FluidicStartReadSendsPlateGeometryWithDotDecimalsUnderACommaCulture()
        {
            var settings = Settings();
            // One transfer adds the fluidic plate geometry commands to the plate start sequence.
            settings.FluidicSettings.NumberOfTransfers = 1;
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal separator, yet the expected commands use dots with
            // three decimals, so this checks that the builder's number formatting ignores the
            // thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var commands = new Flex3CommandBuilder(settings, new AirGapReader()).GetPlateStartReadCommands(0).Select(c => c.CommandString).ToList();

                Assert.Contains("!RXPOS 14.380 9.000 12", commands);
                Assert.Contains("!RWELLBOTHT 3.000", commands);
                Assert.Contains("!RWELLXSECTION 50.265", commands);
                Assert.Contains("!AWELLXSECTION 32.170", commands);
                Assert.Contains("!AWELLBOTHT 3.550", commands);
            }
            finally
            {
                // Restoring the culture in finally keeps a failed assertion from leaving de-DE on
                // the thread for later tests.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CommonReplyValueIsReadAfterTheBlankLine()
        {
            // The value is taken from the line after the blank line that follows OK; the simulated
            // port's tick time reply parses to the count shown.
            Assert.Equal(29.5, MaxlineModelParsers.ParseCommonResponseForDouble("OK\r\n\r\n29.5\r\n>"));
            Assert.Equal(36992595, MaxlineModelParsers.ParseTickTimeResponse(SerialReplies.Reply(new SimulatedFlex3ComPort(), "!TICKTIME", expected: CommunicationResult.Ok)));
        }
    }
}
