/*
 * Runs the hardware-free acquisition logic on small hand-built inputs and checks the results. It
 * covers the auto-expose calculator's next exposure, FRAP laser calibration rejecting a degenerate
 * spot set, trigger specifications alone and joined with And, time-series segment and step counts,
 * the periodic action runner, and magnification settings import under a comma-decimal culture.
 * Each test builds its own objects, so no state is shared between tests. The magnification test is
 * the only one that changes thread state, and it restores the culture before asserting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using BelleRo.Acquisition;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The acquisition engine's logic that needs no hardware: the auto-expose exposure search, the
    /// trigger specifications protocol actions are built from, and time-series segment planning.
    /// </summary>
    public class AcquisitionTests
    {
        /// <summary>
        /// Keeps the attempts in the order given, oldest first, because the calculator reads the
        /// last two when it interpolates.
        /// </summary>
        private static Collection<ExposureInfo> Attempts(params ExposureInfo[] attempts)
        {
            return new Collection<ExposureInfo>(attempts);
        }

        /// <summary>
        /// Builds one earlier snap: the exposure used, the intensity it gave, and whether it
        /// clipped. Unsaturated is the default.
        /// </summary>
        private static ExposureInfo Attempt(double exposure, int intensity, bool saturated = false)
        {
            return new ExposureInfo { Exposure = exposure, RankIntensity = intensity, Saturated = saturated };
        }

        [Fact]
        public void AutoExposeScalesOneAttemptToTheTargetIntensity()
        {
            // With a single unsaturated attempt the exposure scales in proportion: 100 × 3000 /
            // 1500 = 200. The last two arguments bound the exposure, as the later tests show.
            ExposureCalculationReturn result = ExposureCalculator.CalculateNextExposure(Attempts(Attempt(100, 1500)), 3000, 1, 10000);

            Assert.Equal(ExposureCalculationSuccessCode.Valid, result.SuccessCode);
            Assert.Equal(200, result.Exposure);
        }

        [Fact]
        public void AutoExposeInterpolatesThroughTheLastTwoAttemptsAndCutsSaturatedOnes()
        {
            // The line through (10, 1000) and (20, 2000) reaches the 3000 target at exposure 30.
            ExposureCalculationReturn linear = ExposureCalculator.CalculateNextExposure(Attempts(Attempt(10, 1000), Attempt(20, 2000)), 3000, 1, 10000);
            // The saturated intensity of 4095 is not used to scale toward the target; the test
            // expects 50 to be cut to 5.
            ExposureCalculationReturn saturated = ExposureCalculator.CalculateNextExposure(Attempts(Attempt(50, 4095, true)), 3000, 1, 10000);

            Assert.Equal(30, linear.Exposure);
            Assert.Equal(ExposureCalculationSuccessCode.Valid, linear.SuccessCode);
            Assert.Equal(5, saturated.Exposure);
        }

        [Fact]
        public void AutoExposeStopsAtTheLimitsAndOnUnchangedIntensities()
        {
            // Reaching 3000 from 100 at exposure 500 would need 15000, far above the maximum of
            // 500, so the calculator reports the limit instead of an exposure.
            ExposureCalculationReturn atMax = ExposureCalculator.CalculateNextExposure(Attempts(Attempt(500, 100)), 3000, 1, 500);
            // Equal intensities at two exposures give no slope to interpolate along, so the
            // calculator reports RepeatIntensities.
            ExposureCalculationReturn repeated = ExposureCalculator.CalculateNextExposure(Attempts(Attempt(10, 1000), Attempt(20, 1000)), 3000, 1, 10000);

            Assert.Equal(ExposureCalculationSuccessCode.ExceedsExposureMax, atMax.SuccessCode);
            Assert.Equal(ExposureCalculationSuccessCode.RepeatIntensities, repeated.SuccessCode);
            // A minimum of 100 above a maximum of 10 leaves no valid range, and the calculator
            // throws instead of returning a code.
            Assert.Throws<AcquisitionFailureException>(() => ExposureCalculator.CalculateNextExposure(Attempts(Attempt(10, 1000)), 3000, 100, 10));
        }

        [Fact]
        public void AutoExposeKeepsTheNextExposureAtTheMinimumAfterTwoSaturatedSnaps()
        {
            // Cutting the second saturated exposure of 15 would fall below the minimum of 10, so
            // the result is held at 10 and stays Valid.
            ExposureCalculationReturn result = ExposureCalculator.CalculateNextExposure(Attempts(Attempt(20, 4095, true), Attempt(15, 4095, true)), 3000, 10, 10000);

            Assert.Equal(ExposureCalculationSuccessCode.Valid, result.SuccessCode);
            Assert.Equal(10, result.Exposure);
        }

        /// <summary>
        /// Pairs a mirror position, given as a fraction of its range, with the pixel where the spot
        /// was seen.
        /// </summary>
        private static CalibrationPointPair Spot(double deviceX, double deviceY, double imageX, double imageY)
        {
            return new CalibrationPointPair { DevicePositionAsFraction = new Point(deviceX, deviceY), ImagePosition = new Point(imageX, imageY) };
        }

        [Fact]
        public void FrapCalibrationFailsWhenTheSpotsLieOnOneImageLine()
        {
            // A stuck Y mirror puts every spot on one image row.
            var spots = new Dictionary<FrapCalibrationPointId, CalibrationPointPair>
            {
                { FrapCalibrationPointId.UpperLeft, Spot(0, 0, 101.3, 250.7) },
                { FrapCalibrationPointId.MidCenter, Spot(0.5, 0.5, 301.9, 250.7) },
                { FrapCalibrationPointId.LowerRight, Spot(1, 1, 611.1, 250.7) },
            };

            // All three spots share image Y 250.7 although their device Y runs from 0 to 1, so the
            // Y mapping cannot be solved.
            Assert.Throws<AcquisitionFailureException>(() => FrapLaserCalibration.CreateLaserCalibration(spots));
        }

        [Fact]
        public void ActionSpecificationsFireAtTheirStepsAndCombineWithAnd()
        {
            // The test expects time points 5 and 8 to fire and 4 not to. This fits a start of 2
            // and a step of 3.
            var repeating = new RepeatingTimeSpecification(AcquisitionActionTriggerStep.AllCaptureFinished, 2, 3);
            var channel = new SpecificChannelSpecification(AcquisitionActionTriggerStep.AllCaptureFinished, 1);
            // The combined specification fires only where both halves fire. Here that means the
            // right time point on channel 1.
            IActionSpecification<AcquisitionActionTriggerStep, PlaneLocation> both = repeating.And(channel);

            Assert.True(repeating.IsTriggeredAt(AcquisitionActionTriggerStep.AllCaptureFinished, new PlaneLocation(0, 5, 0, 0)));
            Assert.False(repeating.IsTriggeredAt(AcquisitionActionTriggerStep.AllCaptureFinished, new PlaneLocation(0, 4, 0, 0)));
            // The time point matches, but a different trigger step does not fire.
            Assert.False(repeating.IsTriggeredAt(AcquisitionActionTriggerStep.OnCapture, new PlaneLocation(0, 5, 0, 0)));
            Assert.True(both.IsTriggeredAt(AcquisitionActionTriggerStep.AllCaptureFinished, new PlaneLocation(0, 8, 1, 0)));
            Assert.False(both.IsTriggeredAt(AcquisitionActionTriggerStep.AllCaptureFinished, new PlaneLocation(0, 8, 0, 0)));
            // A missing half leaves the other to decide alone.
            Assert.True(channel.And(null).IsTriggeredAt(AcquisitionActionTriggerStep.AllCaptureFinished, new PlaneLocation(0, 0, 1, 0)));
            // The constructor rejects zero values for both numbers.
            Assert.Throws<ArgumentOutOfRangeException>(() => new RepeatingTimeSpecification(AcquisitionActionTriggerStep.AllCaptureFinished, 0, 0));
        }

        [Fact]
        public void TimeSegmentKeepsDurationAndTimePointsInStep()
        {
            var segment = new TimeSeriesSegment();
            // The time series opens its segments this way while the series is in use.
            segment.EnableStateAccess.SetIsModifiable(true);

            // Interval and time-point count set the duration: 100 × (11 − 1) = 1000.
            segment.Interval.Value = 100.0;
            segment.NumberOfTimePoints.Value = 11;
            Assert.Equal(1000.0, segment.Duration.GetValue());

            // Setting the duration goes back into the count: 2000 / 100 + 1 = 21.
            segment.Duration.Value = 2000.0;
            Assert.Equal(21, segment.NumberOfTimePoints.GetValue());
        }

        [Fact]
        public void TimeSeriesCountsOneStepPerSegmentAddedAndRemoved()
        {
            // The series starts with one segment, so adding one at the end gives two.
            var series = new TimeSeries(new Fake<IAcquisitionProtocol>().Object);

            series.AddSegmentAtEnd.Execute(null);
            Assert.Equal(2, series.Segments.Count);
            // Two segments of one time point each give two steps.
            Assert.Equal(2, series.NumberOfSteps.GetValue());
            // A new segment can be edited at once.
            series.Segments[1].NumberOfTimePoints.Value = 3;
            // Adding the new segment's 3 points to the first segment's 1 gives 4.
            Assert.Equal(4, series.NumberOfSteps.GetValue());

            // Removing the first segment leaves only the three-point segment.
            series.RemoveSegment.Execute(series.Segments[0]);
            Assert.Equal(3, series.NumberOfSteps.GetValue());

            // A series in use that turns unavailable locks its segments.
            series.IsSeriesUsed.SetIsAvailable(false);
            Assert.False(series.AddSegmentAtEnd.GetIsModifiable());
        }

        [Fact]
        public void PeriodicActionWithRateZeroRunsOnceAtTheInitialTimePoint()
        {
            var runner = new AcquisitionActionRunner();

            // With rate 0 the action fires once, at the initial time point 2, and never again.
            Assert.True(runner.IsActionAtTimeStep(new PlaneLocation(0, 2, 0, 0), TimeFrequency.Periodic, 2, 0));
            Assert.False(runner.IsActionAtTimeStep(new PlaneLocation(0, 3, 0, 0), TimeFrequency.Periodic, 2, 0));
        }

        [Fact]
        public void MagnificationImportReadsPeriodDecimalsOnACommaDecimalMachine()
        {
            string path = Path.GetTempFileName();
            // Each setting line holds name^value fields joined by * and closed by EndMagSetting.
            // The decimals are written with periods.
            File.WriteAllLines(path, new[]
            {
                "\"Magnification Settings\", 1",
                "\"nStateSettings\", 1",
                "1, 1, \"stSettingName^10x*dXOffset^1.5*dObjectiveNA^0.25*EndMagSetting\"",
                "\"EndFile\"",
            });
            var culture = Thread.CurrentThread.CurrentCulture;
            // German formatting uses a comma as the decimal separator. Reading "1.5" with the
            // current culture would misread it, so this culture tests invariant parsing.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            IList<MagnificationSetting> settings;
            try
            {
                settings = ConfigurationImporter.ProcessMagnificationSettings(path);
            }
            finally
            {
                // Restoring the culture in finally keeps a failed import from leaving de-DE on the
                // thread for later tests.
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }

            Assert.Single(settings);
            Assert.Equal("10x", settings[0].Name.GetValue());
            Assert.Equal(1.5, settings[0].XOffset.GetValue());
            Assert.Equal(0.25, settings[0].ManualNumericalAperture.GetValue());
        }
    }
}
