/*
 * Tests of the data reduction dialog's initialization parameters. Each test builds parameters
 * through the helper from a read type, a reset-to-default flag and reader capability flags. It
 * then calls a reset, path-check or listing method, or builds an option view model, and asserts on
 * the resulting settings. With reset to default the earlier choices give way to read-type
 * defaults. Without it, choices that fit the read are kept and out-of-range ones are replaced.
 */
using System.Linq;
using DocumentModelWrapper;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Reduction.ViewModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The data reduction dialog's rules for resetting and checking a section's reduction settings.
    /// </summary>
    public class ReductionTests
    {
        /// <summary>
        /// Two wavelengths, 20 kinetic reads and a 600 s run are the baseline; tests overwrite
        /// single members afterwards when they need other values.
        /// </summary>
        private static ReductionViewModelInitializationParameters Parameters(ReadType readType, bool resetToDefault, params string[] readerFlags)
        {
            var readerDictionary = new ReaderDictionary();
            // Each named flag is added as true, so a test lists only the capabilities the reader
            // has and leaves every other flag unset.
            foreach (string flag in readerFlags)
            {
                readerDictionary.AddItem(flag, true);
            }

            return new ReductionViewModelInitializationParameters(readerDictionary)
            {
                ReadType = readType,
                IsResetToDefault = resetToDefault,
                NumberOfWavelengths = 2,
                NumberOfKineticReads = 20,
                RunTimeInSeconds = 600.0
            };
        }

        [Fact]
        public void ResetReductionSettings_ToDefault_GivesKineticAbsorbanceDefaults()
        {
            // Reset to default is on, so the peak option, polarization logic, 120 s lag time and
            // first-point-to-zero in the settings below are all expected to be replaced.
            var parameters = Parameters(ReadType.Kinetic, true, "IsAbsorbance");
            var settings = new DataReductionSettings
            {
                ReductionOption = ReductionOptions.Peak,
                PresentationLogic = DataPresentationLogics.Polarization,
                LagTimeOrStartWavelength = 120.0,
                WavelengthCombination = "!Lm1-!Lm2",
                IsSetFirstPointToZero = true
            };

            parameters.ResetReductionSettings(settings);

            // A kinetic absorbance read defaults to Vmax in milli-units per minute, and its point
            // count of 20 matches NumberOfKineticReads from the helper.
            Assert.Equal(ReductionOptions.VmaxMilliUnitsPerMin, settings.ReductionOption);
            Assert.Equal(20, settings.VMaxPoints);
            Assert.Equal("Vmax(!KinPlot,!VmaxPoints,!ReadInterval)", settings.CustomReductionFormula);
            Assert.Equal("!Lm1", settings.WavelengthCombination);
            Assert.Equal(DataPresentationLogics.OpticalDensity, settings.PresentationLogic);
            Assert.True(double.IsNaN(settings.GFactor));
            Assert.Equal(0.0, settings.LagTimeOrStartWavelength);
            // The end time takes RunTimeInSeconds, 600 from the helper.
            Assert.Equal(600.0, settings.EndTimeOrEndWavelength);
            Assert.Equal(0.0, settings.MinMeasurement);
            Assert.Equal(4.0, settings.MaxMeasurement);
            Assert.Equal(0.1, settings.OnsetValue);
            Assert.Equal(GroupBlankModes.Raw, settings.GroupBlankMode);
            Assert.Equal(BaselineOptions.LagTimeEndTimeOption, settings.BaselineOption);
            Assert.False(settings.IsSetFirstPointToZero);
        }

        [Fact]
        public void ResetReductionSettings_KeepsValidChoicesAndResetsOutOfRangeOnes()
        {
            var parameters = Parameters(ReadType.Kinetic, false, "IsFluorescencePolarization");
            // Shortening the run to 300 s puts the 400 s lag time past the end of the run while
            // the 250 s end time stays inside it.
            parameters.RunTimeInSeconds = 300.0;
            var settings = new DataReductionSettings
            {
                ReductionOption = ReductionOptions.OnsetTime,
                OnsetValue = 2.5,
                PresentationLogic = DataPresentationLogics.Anisotropy,
                GFactor = 123456.0,
                LagTimeOrStartWavelength = 400.0,
                EndTimeOrEndWavelength = 250.0,
                WavelengthCombination = "!Lm1/!Lm2"
            };

            // Without reset to default, onset time, anisotropy and the ratio combination are
            // expected to survive because they fit a fluorescence polarization kinetic read.
            parameters.ResetReductionSettings(settings);

            Assert.Equal(ReductionOptions.OnsetTime, settings.ReductionOption);
            Assert.Equal(2.5, settings.OnsetValue);
            Assert.Equal(DataPresentationLogics.Anisotropy, settings.PresentationLogic);
            Assert.Equal("!Lm1/!Lm2", settings.WavelengthCombination);
            // The G-factor of 123456 is out of range and becomes 1.0, whereas the absorbance
            // default reset above leaves it NaN.
            Assert.Equal(1.0, settings.GFactor);
            // The lag time of 400 exceeds the 300 s run and is reset to 0, while the end time of
            // 250 is kept.
            Assert.Equal(0.0, settings.LagTimeOrStartWavelength);
            Assert.Equal(250.0, settings.EndTimeOrEndWavelength);
        }

        [Fact]
        public void ResetReductionSettings_OptionNotOfferedForTheReadType_BecomesItsDefault()
        {
            var settings = new DataReductionSettings { ReductionOption = ReductionOptions.OnsetTime };

            // Onset time is not offered for a well scan, so the read type's default, Average,
            // takes its place.
            Parameters(ReadType.WellScan, false, "IsAbsorbance").ResetReductionSettings(settings);

            Assert.Equal(ReductionOptions.Average, settings.ReductionOption);
        }

        [Fact]
        public void ResetPathCheckBasedReductionSettings_ClearsBackgroundsOfUnusedWavelengthsOnly()
        {
            var parameters = Parameters(ReadType.Endpoint, false, "IsAbsorbance");
            // With path check selected and two wavelengths read, the backgrounds of wavelengths 1
            // and 2 stay and only the third is cleared.
            parameters.UsePathCheckIsSelected = true;
            var settings = new DataReductionSettings { Lm1BackgroundConstant = 0.04, Lm2BackgroundConstant = 0.05, Lm3BackgroundConstant = 0.06 };

            parameters.ResetPathCheckBasedReductionSettings(settings);

            Assert.Equal(0.04, settings.Lm1BackgroundConstant);
            Assert.Equal(0.05, settings.Lm2BackgroundConstant);
            Assert.Equal(0.0, settings.Lm3BackgroundConstant);
        }

        [Fact]
        public void GetWavelengthCombinations_ListsChannelsCombinationsPathlengthAndCustom()
        {
            var parameters = Parameters(ReadType.Endpoint, false, "IsAbsorbance");
            parameters.UsePathCheckIsSelected = true;

            var formulas = parameters.GetWavelengthCombinations().Select(item => item.Formula).ToArray();

            // The expected order is the single channels, the four arithmetic combinations and the
            // log ratio, then pathlength because path check is selected, and Custom last.
            Assert.Equal(new[] { "!Lm1", "!Lm2", "!Lm1+!Lm2", "!Lm1-!Lm2", "!Lm1*!Lm2", "!Lm1/!Lm2", "Log10(!Lm1/!Lm2)", "!Pathlength", "Custom" }, formulas);

            var dualRead = Parameters(ReadType.Endpoint, false, "IsDualRead");
            dualRead.NumberOfWavelengths = 1;
            // With one wavelength and the dual-read flag in place of absorbance, and no path
            // check, the list is expected to hold seven entries.
            Assert.Equal(7, dualRead.GetWavelengthCombinations().Count);
        }

        [Fact]
        public void AdjustBaseline_ClampsPointsAndMultiplierIntoTheirRanges()
        {
            // Points are limited to 1 through 10 and the multiplier to 0.001 through 9999, so 12
            // clamps down to 10 and 0.0 clamps up to 0.001.
            var limits = new ReductionBaselineMinMaxPoints(1, 10, 0.001, 9999.0);
            var settings = new DataReductionSettings { BaselinePoints = 12, BaselineMultiplier = 0.0 };

            limits.AdjustBaselinePoints(settings);
            limits.AdjustBaselineMultiplier(settings);

            Assert.Equal(10, settings.BaselinePoints);
            Assert.Equal(0.001, settings.BaselineMultiplier);
        }

        [Fact]
        public void InterpolateRawData_IsOfferedOnlyForFlexReads()
        {
            // The reset gives a flex read MinimumMaximum as its baseline even though the settings
            // start with LagTimeEndTimeOption.
            var flexRead = Parameters(ReadType.Kinetic, true, "IsAbsorbance", "IsFlexRead");
            var flexSettings = new DataReductionSettings { BaselineOption = BaselineOptions.LagTimeEndTimeOption };
            flexRead.ResetReductionSettings(flexSettings);

            var plainRead = Parameters(ReadType.Kinetic, true, "IsAbsorbance");
            var plainSettings = new DataReductionSettings();
            plainRead.ResetReductionSettings(plainSettings);

            Assert.Equal(BaselineOptions.MinimumMaximum, flexSettings.BaselineOption);
            Assert.True(new ReductionInterpolateRawDataOptionsViewModel(flexRead, flexSettings).IsInterpolateRawDataVisible);
            Assert.False(new ReductionInterpolateRawDataOptionsViewModel(plainRead, plainSettings).IsInterpolateRawDataVisible);
        }

        [Fact]
        public void DataSmoothing_IsOfferedWhileTheWindowIsStillUnset()
        {
            var settings = new DataReductionSettings { BaselineOption = BaselineOptions.MinimumMaximum };

            // The moving-average window starts at 1, the first of the odd window sizes offered.
            var smoothing = new ReductionDataSmoothingOptionsViewModel(Parameters(ReadType.Kinetic, false, "IsAbsorbance", "IsFlexRead"), settings);

            Assert.True(smoothing.IsDataSmoothingVisible);
            Assert.Equal(new[] { 1, 3, 5, 7, 9 }, smoothing.MovingAverageDataPointsComboItems);
            Assert.Equal(1, smoothing.NumberOfMovingAverageDataPoints);
        }
    }
}
