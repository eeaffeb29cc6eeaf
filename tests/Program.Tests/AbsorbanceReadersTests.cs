using System;
using System.Linq;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The absorbance reader family: its simulated ports answering the command sequences its
    /// models send, the replies parsed into values, the firmware parse behind the carriage-speed
    /// check, and the settings with their kinetic interval models. The models and the plug-in
    /// factory that lists them need WPF at run time, so they are not loaded here.
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class AbsorbanceReadersTests : BuiltInPlatesTestBase
    {
        [Fact]
        public void PathCheckPlateReadOnThePlus384SimulatorGivesTheWellsAndTheWaterBands()
        {
            var port = new SimulatedPlus384ComPort();
            // the plate sequence of the Plus384 model: the read type follows the mode
            foreach (var command in new[] { "!CLEAR DATA", "!TIME", "!DEFAULT PLATE", "!STRIP 1 12", "!WAVELENGTH 405 F900 F1000", "!CALIBRATE ONCE", "!MODE ENDPOINT", "!ORDER COLUMN", "!SPEED OFF", "!READTYPE PLATE", "!READ", "!QUEUE", "!QUEUE" })
            {
                SerialReplies.Reply(port, command);
            }

            // the 900/1000 nm filter pair marks a path check; it is not one of the read wavelengths
            Assert.True(port.IsPathCheckUsed);
            Assert.Equal(1, port.NumberOfSpectralSamples);

            var parser = new PlateEndpointParser(SerialReplies.Reply(port, "!TRANSFER"), new SpectraMaxPlus384Settings().GetWellsToRead(), 0, 0, 0);

            Assert.Equal(3, parser.ParsedData.Count);
            Assert.Equal(0.01, parser.ParsedData[0][0][0].Value);
            Assert.Equal(0.96, parser.ParsedData[0][7][11].Value);
            Assert.Equal(0.053, parser.ParsedData[1][3][4].Value);
            Assert.Equal(0.14, parser.ParsedData[2][3][4].Value);
        }

        [Fact]
        public void PathCheckCuvetteReferenceReadGivesTheReferenceValues()
        {
            var port = new Simulated190ComPort();
            foreach (var command in new[] { "!CLEAR DATA", "!READTYPE CUVETTE", "!WAVELENGTH F900 F1000", "!MODE ENDPOINT", "!READ", "!QUEUE", "!QUEUE" })
            {
                SerialReplies.Reply(port, command);
            }

            Assert.True(port.IsReadPathCheckCuvette);
            var parser = new CuvetteAbsorbanceEndpointParser(SerialReplies.Reply(port, "!TRANSFER"), 0);

            // the cuvette's own readings at 900 and 998 nm, not computed values
            Assert.Equal(new[] { 0.095, 0.242 }, parser.ParsedData.Select(data => data[0][0].Value));
        }

        [Fact]
        public void EachModelsSimulatorAnswersWithItsIdentity()
        {
            var ports = new SimulatedPlus384ComPort[] { new SimulatedPlus384ComPort(), new Simulated190ComPort(), new Simulated340ComPort(), new SimulatedVersaMaxComPort() };

            // model name on the third line, firmware on the sixth
            var identities = ports.Select(port => SerialReplies.Reply(port, "!OPTION", 2).Split(new[] { "\r\n" }, StringSplitOptions.None)).ToList();
            Assert.Equal(new[] { "PLUS384", "PLUS190PC", "340PC384", "VersaMaxPLUS" }, identities.Select(lines => lines[2]));
            Assert.Equal("1.23 Jun 19 2008", identities[3][5]);
            Assert.Equal(new[] { 8, 12 }, new[] { ports[3].NumberOfRows, ports[3].TotalNumberOfColumns });

            // the 190-family start sequence: remote and display mode, answered in the form asked for
            Assert.Equal("OK\t\r\n>\r\nWhatever\t\r\n>", SerialReplies.Reply(ports[1], "!REMOTE", 2));
            Assert.Equal("OK\t\r\n>", SerialReplies.Reply(ports[2], "!DISPLAY ON"));
            Assert.Equal("FAIL\t 100\t\r\n>", SerialReplies.Reply(ports[0], "!REMOTE", 2));
        }

        [Fact]
        public void FirmwareStringIsSplitIntoVersionAndDate()
        {
            var fourParts = new FirmwareVersion("1.23 Jun 19 2008");
            var twoParts = new FirmwareVersion("1.21 2004-05-01");
            var versionOnly = new FirmwareVersion("1.30");

            Assert.Equal(new Version(1, 23), fourParts.Version);
            Assert.Equal(new DateTime(2008, 6, 19), fourParts.Date);
            Assert.Equal(new Version(1, 21), twoParts.Version);
            Assert.Equal(2004, twoParts.Date.Year);
            // any other form keeps the version and has no date
            Assert.Equal(new Version(1, 30), versionOnly.Version);
            Assert.Equal(DateTime.MinValue, versionOnly.Date);
            Assert.Null(new FirmwareVersion("Simulator").Version);
            Assert.Throws<ArgumentNullException>(() => new FirmwareVersion(null));
        }

        [Fact]
        public void SettingsOfferAbsorbanceReadsOnly()
        {
            var plus384 = new SpectraMaxPlus384Settings();

            Assert.Equal(new[] { ReadMode.Absorbance }, plus384.GetSupportedReadModes().ToArray());
            Assert.Equal(new[] { ReadType.Endpoint, ReadType.Kinetic, ReadType.Spectrum }, plus384.GetSupportedReadTypes().ToArray());
            Assert.Equal(new[] { ReadType.Endpoint, ReadType.Kinetic }, new VersaMaxSettings().GetSupportedReadTypes().ToArray());
            Assert.Equal(SettingsType.Plate, plus384.SettingsType);
            Assert.Equal(SettingsType.Cuvette, new SpectraMaxPlus384CuvetteSettings().SettingsType);
            Assert.Equal(96, plus384.GetWellsToRead().Count);
        }

        [Fact]
        public void SpectrumReadOffersSpeedReadOnThe190ButNotOnThe340()
        {
            Assert.True(new SpectraMax190Settings { ReadType = ReadType.Spectrum }.IsSpeedReadSupported);
            Assert.False(new SpectraMax340Settings { ReadType = ReadType.Spectrum }.IsSpeedReadSupported);
        }

        [Fact]
        public void KineticPlateIntervalGrowsWithColumnOrderCalibrationAndWavelengths()
        {
            // a 96-well kinetic read at one wavelength: column order moves the monochromator for
            // every column, calibrating every read adds to each interval, a wavelength more adds a
            // strip read per column
            Assert.Equal(10, MinimumPlateInterval(ReadOrder.Column, false, 1));
            Assert.Equal(8, MinimumPlateInterval(ReadOrder.Wavelength, false, 1));
            Assert.Equal(13, MinimumPlateInterval(ReadOrder.Column, true, 1));
            Assert.Equal(19, MinimumPlateInterval(ReadOrder.Column, false, 2));
        }

        [Fact]
        public void KineticCuvetteIntervalUsesTheReaderModel()
        {
            var settings = new SpectraMaxPlus384CuvetteSettings { ReadType = ReadType.Kinetic };
            settings.UpdateKineticIntervalSettings();
            var kinetic = (MaxlineKineticSettings)settings.TimeBasedSettings;

            Assert.IsType<SpectraMaxPlus384KineticCuvetteIntervalModel>(kinetic.CuvetteMinimumInterval);
            // 1.2 s to acquire the wavelength plus the grating moves
            Assert.Equal(2, kinetic.GetMinimumInterval());
        }

        private static double MinimumPlateInterval(ReadOrder order, bool calibrate, int wavelengths)
        {
            var settings = new SpectraMaxPlus384Settings { ReadType = ReadType.Kinetic };
            settings.UpdateKineticIntervalSettings();
            settings.MoreSettings.ReadOrder = order;
            settings.MoreSettings.Calibrate = calibrate;
            ((MaxlineAbsorbanceWavelengthSettings)settings.WavelengthSettings).SetNumberOfWavelengths(wavelengths);
            var kinetic = (MaxlineKineticSettings)settings.TimeBasedSettings;
            Assert.IsType<SpectraMaxPlus384KineticPlateIntervalModel>(kinetic.PlateMinimumInterval);
            return kinetic.GetMinimumInterval();
        }
    }
}
