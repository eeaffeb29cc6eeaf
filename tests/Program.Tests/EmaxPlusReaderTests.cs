/*
 * Each test builds its own EmaxPlusSettings, sometimes hands it a FilterConfiguration the way the
 * reader model would, and asserts on what the settings report back: read mode, wavelengths,
 * kinetic minimum interval and compatibility. The class joins the PlateLibraryTests collection and
 * derives from BuiltInPlatesTestBase, so it shares that setup and xUnit does not run it in
 * parallel with the other classes in that collection.
 */
using System.Linq;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersEmaxPlus.Settings;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The EmaxPlus filter reader's settings: its default filters, the snapping of copied
    /// wavelengths onto installed filters, the kinetic minimum interval and the compatibility rule.
    /// The model and its view-models need WPF and the device at run time, so they are not loaded here.
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class EmaxPlusReaderTests : BuiltInPlatesTestBase
    {
        [Fact]
        public void NewSettingsReadAbsorbanceAtTheFirstDefaultFilter()
        {
            var settings = new EmaxPlusSettings();

            Assert.Equal(SettingsType.Extended, settings.SettingsType);
            Assert.Equal(ReadMode.Absorbance, Assert.Single(settings.GetSupportedReadModes()));
            // No filter configuration has been assigned yet, so the single wavelength comes from
            // the defaults.
            Assert.Equal(620, Assert.Single(settings.GetWavelengths()));
        }

        [Fact]
        public void CopiedWavelengthsSnapToTheNearestInstalledFilter()
        {
            // the model hands each new settings object the reader's filter configuration
            var settings = new EmaxPlusSettings { CurrentFilterConfiguration = new FilterConfiguration { MinimumFilterWavelength = 400, MaximumFilterWavelength = 750 } };
            // 470 lies 20 from both 450 and 490; the expected 450 shows the tie resolving to the
            // lower, earlier-listed filter.
            settings.CurrentFilterConfiguration.FilterList.AddRange(new[] { 405.0, 450, 490 });
            var source = new EmaxPlusAbsorbanceWavelengthSettings();
            // Index 0 sets the first wavelength from text, as typed input would be.
            source.SetInputWavelength("470", 0);

            settings.WavelengthSettings.CopyFrom(source);

            Assert.Equal(450, Assert.Single(settings.GetWavelengths()));
        }

        [Fact]
        public void FilterConfigurationSetsTheWavelengthRangeAndInstalledFilters()
        {
            var settings = new EmaxPlusSettings();
            var configuration = new FilterConfiguration { MinimumFilterWavelength = 340, MaximumFilterWavelength = 700 };
            // The 0 entry is expected to be left out of the installed list, leaving 340 and 405.
            configuration.FilterList.AddRange(new[] { 340.0, 0, 405 });

            // The assignment is expected to pass the configuration on to the wavelength settings
            // by reference and to set their range from its minimum and maximum.
            settings.CurrentFilterConfiguration = configuration;

            var wavelengths = (EmaxPlusAbsorbanceWavelengthSettings)settings.WavelengthSettings;
            Assert.Same(configuration, wavelengths.CurrentFilterConfiguration);
            Assert.Equal(340, wavelengths.MinWavelength);
            Assert.Equal(700, wavelengths.MaxWavelength);
            Assert.Equal(new[] { 340.0, 405 }, configuration.GetInstalledFilterList());
        }

        [Fact]
        public void KineticReadsTakeFortySecondsPerWavelength()
        {
            var settings = new EmaxPlusSettings { ReadType = ReadType.Kinetic };
            ((EmaxPlusAbsorbanceWavelengthSettings)settings.WavelengthSettings).SetNumberOfWavelengths(2);

            var kinetic = (MaxlineKineticSettings)settings.TimeBasedSettings;
            // Only a floor of 40 is asserted on the interval itself, not the 80 minimum.
            Assert.True(kinetic.TimeIntervalInSeconds >= 40);
            Assert.IsType<EmaxPlusKineticPlateIntervalSettings>(kinetic.PlateMinimumInterval);
            Assert.Equal(80, kinetic.PlateMinimumInterval.GetMinimumPlateInterval(settings));
        }

        [Fact]
        public void OnlyEmaxPlusSettingsAreCompatible()
        {
            var settings = new EmaxPlusSettings();

            Assert.True(settings.IsCompatibleWith(new EmaxPlusSettings()));
            Assert.False(settings.IsCompatibleWith(new SpectraMaxPlus384Settings()));
            // Null is expected to give false rather than throw.
            Assert.False(settings.IsCompatibleWith(null));
        }
    }
}
