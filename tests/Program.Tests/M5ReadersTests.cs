using System;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The M3/M4/M5/M5e reader family: its simulated ports driven command by command as the
    /// models drive them, the plate and cuvette settings with their kinetic interval models, and
    /// the time-resolved settings. The models, the plug-in factory that lists them and the
    /// time-resolved pane need WPF at run time, so they are not loaded here.
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class M5ReadersTests : BuiltInPlatesTestBase
    {
        // the value of the well in row 0, column 1 at each point of the kinetic read
        private static double[] KineticRead(Communication port, string readType)
        {
            return SerialReplies.KineticRead(port, readType).Select(point => point.ParsedData[0][0][1].Value).ToArray();
        }

        [Fact]
        public void M5eKineticReadTakesTheGeneratorOfItsReadMode()
        {
            // absorbance and fluorescence follow their well's curve; the well is counted along the rows
            var absorbance = new AbsorbanceKineticDataGenerator();
            Assert.Equal(Enumerable.Range(0, 3).Select(time => absorbance.GetValue(1, time, 0)), KineticRead(new SimulatedM5eComPort(), "ABSPLA"));
            var fluorescence = new FluorescenceKineticDataGenerator();
            Assert.Equal(Enumerable.Range(0, 3).Select(time => fluorescence.GetValue(1, time, 0)), KineticRead(new SimulatedM5eComPort(), "FLU"));

            // luminescence on the M5e, and every mode on the other models, give the sine around 2
            var sine = new[] { 2.0, Math.Round(Math.Sin(0.2) + 2, 5), Math.Round(Math.Sin(0.4) + 2, 5) };
            Assert.Equal(sine, KineticRead(new SimulatedM5eComPort(), "LUM").Select(value => Math.Round(value, 5)));
            Assert.Equal(sine, KineticRead(new SimulatedM3ComPort(), "ABSPLA"));
        }

        [Fact]
        public void EachModelsSimulatorNamesItsModel()
        {
            var ports = new SimulatedM5ComPort[] { new SimulatedM3ComPort(), new SimulatedM4ComPort(), new SimulatedM5ComPort(), new SimulatedM5eComPort() };

            Assert.Equal(new[] { "SPECTRAmax M3", "SPECTRAmax M4", "SPECTRAmax M5", "SPECTRAmax M5e" }, ports.Select(port => port.ReaderModel));
        }

        [Fact]
        public void EachModelOffersItsOwnReadModes()
        {
            Assert.Equal(new[] { ReadMode.Absorbance, ReadMode.Fluorescence, ReadMode.Luminescence, ReadMode.TimeResolved, ReadMode.FluorescencePolarization }, new SpectraMaxM5Settings().GetSupportedReadModes().ToArray());
            Assert.Equal(new[] { ReadMode.Absorbance, ReadMode.Fluorescence, ReadMode.Luminescence, ReadMode.TimeResolved }, new SpectraMaxM4Settings().GetSupportedReadModes().ToArray());

            // the M3: three modes, each with endpoint, kinetic, spectrum and well-scan reads
            var m3 = new SpectraMaxM3Settings().GetSupportedReadModeAndTypeCombinations();
            Assert.Equal(12, m3.Count);
            Assert.Equal(new[] { ReadType.Endpoint, ReadType.Kinetic, ReadType.Spectrum, ReadType.WellScan }, m3.Select(combination => combination.ReadType).Distinct().ToArray());

            Assert.Equal(SettingsType.Plate, new SpectraMaxM5eSettings().SettingsType);
            Assert.All(new ReaderSettingsBase[] { new SpectraMaxM3CuvetteSettings(), new SpectraMaxM4CuvetteSettings(), new SpectraMaxM5CuvetteSettings(), new SpectraMaxM5eCuvetteSettings() }, settings => Assert.Equal(SettingsType.Cuvette, settings.SettingsType));
        }

        [Fact]
        public void TimeResolvedReadCarriesTheIntegrationWindow()
        {
            var settings = new SpectraMaxM5Settings();
            Assert.Equal(int.MinValue, settings.IntegrationStartTime);

            settings.ReadMode = ReadMode.TimeResolved;

            // 200 us delay, 1000 us integration, 50 of 100 flashes
            Assert.Equal(200, settings.IntegrationStartTime);
            Assert.Equal(1000, settings.IntegrationStopTime);
            Assert.Equal(50, settings.SensitivitySettings.FlashesPerRead);
            Assert.False(settings.SensitivitySettings.IsPMTCommandsSupported);
        }

        [Fact]
        public void TimeResolvedSettingsCopyCompareAndCheckTheirRange()
        {
            var settings = new MaxlineM5TimeResolvedSettings { DelayTime = 350, IntegrationTime = 1250 };

            var clone = (MaxlineM5TimeResolvedSettings)settings.Clone();
            Assert.Equal(settings, clone);
            Assert.Equal(new[] { "350", "1250" }, new[] { clone.XElement.Element("IntegrationDelay").Value, clone.XElement.Element("IntegrationTime").Value });
            Assert.True(settings.IsCompatibleWith(clone));

            // 0..600 us delay and 50..1500 us integration
            clone.DelayTime = 650;
            Assert.NotEqual(settings, clone);
            Assert.False(settings.IsCompatibleWith(clone));
            Assert.False(settings.IsCompatibleWith(new MaxlineM5TimeResolvedSettings { IntegrationTime = 40 }));
        }

        [Fact]
        public void LegacyTimeResolvedTimesSnapToTheListedValues()
        {
            var legacy = new Legacy5XReaderSettings(new Fake<IReaderSettings5x>()
                .Answer("GetReadMode", ReadMode.TimeResolved)
                .Answer("GetReadType", ReadType.Endpoint)
                .Answer("NumberWells", 96)
                .Answer("FirstColumnRead", (short)1)
                .Answer("NumColumnsRead", (short)12)
                .Answer("FirstRowRead", (short)1)
                .Answer("NumRowsRead", (short)8)
                .Answer("StartIntegrationTime", 230)
                .Answer("EndIntegrationTime", 1100)
                .Object);
            var settings = new SpectraMaxM4Settings();

            Assert.True(settings.ConvertFrom5XReaderSettings(legacy));

            // each time falls to the listed value at or below it
            Assert.Equal(ReadMode.TimeResolved, settings.ReadMode);
            Assert.Equal(200, settings.IntegrationStartTime);
            Assert.Equal(1000, settings.IntegrationStopTime);
        }

        [Fact]
        public void KineticIntervalModelsFollowTheReadMode()
        {
            // a 96-well plate: polarization reads each well twice with PMT ranging and breathing
            // time, luminescence integrates 500 ms a well, time-resolved scales its flashes
            Assert.Equal(24, MinimumInterval(new SpectraMaxM5Settings(), ReadMode.Fluorescence));
            Assert.Equal(238, MinimumInterval(new SpectraMaxM5Settings(), ReadMode.FluorescencePolarization));
            Assert.Equal(62, MinimumInterval(new SpectraMaxM5Settings(), ReadMode.Luminescence));
            Assert.Equal(71, MinimumInterval(new SpectraMaxM5Settings(), ReadMode.TimeResolved));

            // a cuvette: 500 ms absorbance acquisition, 2.5 s for a fluorescence read of few
            // flashes, the integration time for luminescence
            Assert.Equal(1, MinimumInterval(new SpectraMaxM5CuvetteSettings(), ReadMode.Absorbance));
            Assert.Equal(3, MinimumInterval(new SpectraMaxM5CuvetteSettings(), ReadMode.Fluorescence));
            Assert.Equal(1, MinimumInterval(new SpectraMaxM5CuvetteSettings(), ReadMode.Luminescence));
        }

        private static double MinimumInterval(SpectraMaxM5Settings settings, ReadMode readMode)
        {
            settings.ReadMode = readMode;
            settings.ReadType = ReadType.Kinetic;
            settings.UpdateKineticIntervalSettings();
            var kinetic = (MaxlineKineticSettings)settings.TimeBasedSettings;
            Assert.IsType(settings.SettingsType == SettingsType.Plate ? typeof(SpectraMaxM5KineticPlateIntervalModel) : typeof(SpectraMaxM5KineticCuvetteIntervalModel),
                          settings.SettingsType == SettingsType.Plate ? (object)kinetic.PlateMinimumInterval : kinetic.CuvetteMinimumInterval);
            return kinetic.GetMinimumInterval();
        }

    }
}
