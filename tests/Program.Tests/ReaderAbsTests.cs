using System;
using System.IO;
using System.Linq;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Constants;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The "ReaderAbs" plug-in: its simulators answering the serial-number query on top of the
    /// 190 and Plus384 simulators, and its settings that turn path check off. The models build
    /// on the Maxline models, which need WPF at run time, so neither they nor the plug-in factory
    /// that lists them (its descriptors call the models' static names) load here.
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class ReaderAbsTests : BuiltInPlatesTestBase
    {
        private readonly string mDataFolder = SMPConstants.GetSmpApplicationDataFolder();

        private readonly bool mDataFolderCreated;

        public ReaderAbsTests()
        {
            // The simulators look for a serial-number file in the program data folder. The
            // installer creates that folder; creating it sets Windows ACLs, which Mono does not support.
            mDataFolderCreated = !Directory.Exists(mDataFolder);
            Directory.CreateDirectory(mDataFolder);
        }

        public override void Dispose()
        {
            base.Dispose();
            if (mDataFolderCreated)
            {
                Directory.Delete(mDataFolder);
            }
        }

        [Fact]
        public void EachSimulatorAnswersTheSerialNumberQueryAndPassesOtherCommandsOn()
        {
            var abs = new SimulatedAbsComPort();
            var absPlus = new SimulatedAbsPlusComPort();

            Assert.EndsWith("serial number = Abs00001\r\n>", SerialReplies.Reply(abs, "!NVRAM sernum", 2, CommunicationResult.Ok));
            Assert.EndsWith("serial number = AbsPlus00001\r\n>", SerialReplies.Reply(absPlus, "!NVRAM SERNUM", 2, CommunicationResult.Ok));
            // another NVRAM parameter only gets OK
            Assert.DoesNotContain("serial number", SerialReplies.Reply(abs, "!NVRAM lamp", 1, CommunicationResult.Ok));

            // the option reply, from the 190 and Plus384 simulators beneath, names the ABS models
            Assert.Equal("Abs", SerialReplies.Reply(abs, "!OPTION", 2, CommunicationResult.Ok).Split(new[] { "\r\n" }, StringSplitOptions.None)[2]);
            Assert.Equal("AbsPlus", SerialReplies.Reply(absPlus, "!OPTION", 2, CommunicationResult.Ok).Split(new[] { "\r\n" }, StringSplitOptions.None)[2]);
        }

        [Fact]
        public void SerialNumberFileGivesItsTrimmedFirstLine()
        {
            var file = Path.Combine(Path.GetTempPath(), "ReaderAbsTests-" + Guid.NewGuid() + ".txt");
            try
            {
                Assert.Equal("", SimulatedAbsComPort.GetSerialNumberFromFile(file));
                File.WriteAllText(file, "");
                Assert.Null(SimulatedAbsComPort.GetSerialNumberFromFile(file));
                File.WriteAllText(file, "  Abs12345 \r\nsecond line\r\n");
                Assert.Equal("Abs12345", SimulatedAbsComPort.GetSerialNumberFromFile(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AbsSettingsHaveNoPathCheck()
        {
            var abs = new SpectraMaxAbsSettings();
            Assert.False(abs.IsPathCheckSupported);
            Assert.Equal(new[] { 340, 850 }, new[] { abs.MinWavelength, abs.MaxWavelength });
            // a copy keeps the restriction
            Assert.False(new SpectraMaxAbsSettings(abs).IsPathCheckSupported);

            // settings asking for path check are refused
            var withPathCheck = new SpectraMaxAbsSettings();
            withPathCheck.PathCheckSettings.IsPathCheckSelected = true;
            Assert.False(abs.IsCompatibleWith(withPathCheck));

            // copied settings never keep path check
            abs.CopyFrom(withPathCheck);
            Assert.False(abs.PathCheckSettings.IsPathCheckSelected);
        }

        [Fact]
        public void AbsPlusSettingsAreForPlatesAndCuvettes()
        {
            var plate = new SpectraMaxAbsPlusSettings();
            var cuvette = new SpectraMaxAbsPlusCuvetteSettings();

            Assert.Equal(SettingsType.Plate, plate.SettingsType);
            Assert.Equal(SettingsType.Cuvette, cuvette.SettingsType);
            Assert.Equal(SettingsType.Cuvette, new SpectraMaxAbsPlusCuvetteSettings(cuvette).SettingsType);
            Assert.Equal(new[] { ReadMode.Absorbance }, plate.GetSupportedReadModes().ToArray());
        }
    }
}
