/*
 * Every test starts from fresh objects built by KineticSettings and follows the integration time
 * set there through copying, cloning, persistence or calculation. Membership in the
 * PlateLibraryTests collection makes xUnit run these tests one after another with the other
 * members of that collection.
 */
using SoftMaxPro.ReadersSpecLSettings;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The SpecL settings model: copying, saving through the section writer/reader, the minimum
    /// interval estimate and the settings export.
    /// </summary>
    [Collection("PlateLibraryTests")]
    public class SpecLSettingsTests : BuiltInPlatesTestBase
    {
        /// <summary>
        /// Setting ReadTypeSpecL to Kinetic has to replace TimeBasedSettings with a kinetic object
        /// first; otherwise the cast on the next line throws InvalidCastException.
        /// </summary>
        private static SpectraMaxLSettings KineticSettings(double integrateTime)
        {
            var settings = new SpectraMaxLSettings { ReadTypeSpecL = ReadTypeSpecL.Kinetic };
            ((SpectraMaxLKineticSettings)settings.TimeBasedSettings).IntegrateTimeInSeconds = integrateTime;
            return settings;
        }

        [Fact]
        public void CopyKeepsTheReadTypeAndTimeInANewTimeSettingsObject()
        {
            var original = KineticSettings(2.5);

            var copy = new SpectraMaxLSettings(original);

            Assert.Equal(ReadTypeSpecL.Kinetic, copy.ReadTypeSpecL);
            var time = Assert.IsType<SpectraMaxLKineticSettings>(copy.TimeBasedSettings);
            Assert.Equal(2.5, time.IntegrateTimeInSeconds);
            // The copy must own its time settings, so that later changes to one object leave the
            // other alone.
            Assert.NotSame(original.TimeBasedSettings, copy.TimeBasedSettings);
        }

        [Fact]
        public void CopyKeepsTheNumberOfPmts()
        {
            var original = KineticSettings(1);
            original.SpecLNumberOfPmts = 1;

            var copy = new SpectraMaxLSettings(original);

            Assert.Equal(1, copy.SpecLNumberOfPmts);
            // With a single PMT the copy reports no PMT selection to offer.
            Assert.False(copy.IsPmtSelectionAvailable);
        }

        [Fact]
        public void ClonedTimeSettingsKeepTheirValues()
        {
            var endpoint = new SpectraMaxLSingleTimePointSettings { IntegrateTimeInSeconds = 2.5 };
            var dualRead = new SpectraMaxLDualReadSettings { IntegrateTimeInSeconds = 2.5, UseDifferentPreIntegrationTime = true, PreIntegrateTimeInSeconds = 0.7 };
            var fastKinetic = new SpectraMaxLFastKineticSettings { IntegrateTimeInSeconds = 0.2, NumberOfReadsPerWell = 50 };
            var kinetic = new SpectraMaxLKineticSettings { IntegrateTimeInSeconds = 2.5, RunTimeInSeconds = 600, TimeIntervalInSeconds = 30 };

            Assert.Equal(2.5, ((SpectraMaxLSingleTimePointSettings)endpoint.Clone()).IntegrateTimeInSeconds);
            // Assert.Equal goes through the types' Equals, so these lines pass only if that
            // compares values, because Clone returns a new object.
            Assert.Equal(dualRead, dualRead.Clone());
            // The value set as PreIntegrateTimeInSeconds is read back through
            // PreMeasurementTimeInSeconds.
            Assert.Equal(0.7, ((SpectraMaxLDualReadSettings)dualRead.Clone()).PreMeasurementTimeInSeconds);
            Assert.Equal(fastKinetic, fastKinetic.Clone());
            Assert.Equal(kinetic, kinetic.Clone());
        }

        [Fact]
        public void SettingsWrittenThroughTheSectionWriterReadBackTheSame()
        {
            // Written with the DataPersistenceTests helpers and read back into a new,
            // default-constructed object.
            var reader = DataPersistenceTests.Read(DataPersistenceTests.Write(KineticSettings(2.5), 1));
            var read = new SpectraMaxLSettings();
            Assert.True(read.Deserialize(reader));

            Assert.Equal(ReadTypeSpecL.Kinetic, read.ReadTypeSpecL);
            Assert.Equal(2.5, ((SpectraMaxLKineticSettings)read.TimeBasedSettings).IntegrateTimeInSeconds);
        }

        [Fact]
        public void MinimumIntervalIsNaNWithoutSettingsAndGrowsWithTheIntegrateTime()
        {
            // With no Settings assigned there is nothing to estimate, and the result is NaN.
            Assert.True(double.IsNaN(new SpectraMaxLMinimumIntervalCalculator().GetMinimumInterval()));

            var shortRead = new SpectraMaxLMinimumIntervalCalculator { Settings = KineticSettings(1), NumberOfPmts = 1 }.GetMinimumInterval();
            var longRead = new SpectraMaxLMinimumIntervalCalculator { Settings = KineticSettings(2), NumberOfPmts = 1 }.GetMinimumInterval();

            Assert.True(shortRead > 0);
            // Only the ordering is checked, so the test does not fix the formula.
            Assert.True(longRead > shortRead);
        }

        [Fact]
        public void ExportGivesAnElementAndATabDelimitedHeader()
        {
            var settings = KineticSettings(1);

            Assert.NotNull(SpectraMaxLSettingsExportHelper.GetSettingsXElement(settings));
            Assert.Contains("\t", SpectraMaxLSettingsExportHelper.GetTabDelimitedSettingsHeader(settings));
        }
    }
}
