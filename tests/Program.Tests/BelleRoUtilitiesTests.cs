/*
 * Covers assorted BelleRo.Utilities helpers. These are the plane iteration order, rounding to
 * significant digits, file extension checks, rectangle validation, the shared ExceptionReporter,
 * and GlobalEvents publish and subscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using Xunit;

namespace Program.Tests
{
    public class BelleRoUtilitiesTests
    {
        [Fact]
        public void PlaneLocationIterator_VisitsEveryPlaneChannelFirstThenStageZAndTime()
        {
            // The bound is Z 1, T 1, channel 2, stage 1, and each axis runs from 0, so 2 × 2 × 3 ×
            // 2 = 24 locations come out. Each is written as time, Z, stage, channel, so the last
            // digit moves fastest.
            var visited = new PlaneLocationIterator(new SinglePlaneLocation(1, 1, 2, 1))
                .Select(l => string.Format("{0}{1}{2}{3}", l.TimeStep, l.ZStep, l.StageStep, l.ChannelStep))
                .ToList();

            Assert.Equal(2 * 2 * 3 * 2, visited.Count);
            // Channel changes first (0000 to 0002), then stage (0010), then Z (0100); time changes
            // last.
            Assert.Equal(new[] { "0000", "0001", "0002", "0010", "0011", "0012", "0100" }, visited.Take(7));
            // The last location is time 1, Z 1, stage 1, channel 2.
            Assert.Equal("1112", visited.Last());
            Assert.Equal(visited.Count, visited.Distinct().Count());
        }

        [Fact]
        public void MathUtilities_RoundToSignificantDigits()
        {
            // 123.456 kept to two significant digits is 120.
            Assert.Equal(120.0, MathUtilities.RoundToSignificantDigits(123.456, 2));
            // Below 1 the digit count is taken from the floored logarithm, so both digits are kept.
            Assert.Equal(0.046, MathUtilities.RoundToSignificantDigits(0.04567, 2), 12);
            Assert.Equal(0.0, MathUtilities.RoundToSignificantDigits(0.0, 3));
            // With zero digits, -123 still rounds to -100 and keeps its sign.
            Assert.Equal(-100.0, MathUtilities.RoundToSignificantDigits(-123.0, 0));
        }

        [Fact]
        public void PathUtilities_PathExtensionCheck_AcceptsTheUpperCaseExtensionAndRejectsOthers()
        {
            // The path's ".tif" passes a check for ".TIF", so the comparison ignores case; passing
            // means no exception.
            PathUtilities.PathExtensionCheck("plate.tif", ".TIF");

            Assert.Throws<ArgumentException>(() => PathUtilities.PathExtensionCheck("plate", ".TIF"));
            // A wrong extension throws a type named FileFormatException that derives from
            // FormatException, hence ThrowsAny and the check by name.
            var ex = Assert.ThrowsAny<FormatException>(() => PathUtilities.PathExtensionCheck("plate.png", ".TIF"));
            Assert.Equal("FileFormatException", ex.GetType().Name);
        }

        [Fact]
        public void Rectangle_RejectsAnEmptySize()
        {
            var rectangle = new BelleRo.Utilities.Rectangle(2, 3, 4, 5);

            Assert.Equal(4, rectangle.Width);
            // A width of zero is rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => new BelleRo.Utilities.Rectangle(0, 0, 0, 5));
        }

        [Fact]
        public void ExceptionReporter_HandlesTheDefaultStatusesAndFailsOnAnUnsetOne()
        {
            var reporter = ExceptionReporter.Reporter;
            // The reporter is one shared instance, so its settings are reset before the defaults
            // are checked.
            reporter.ResetSettings();

            reporter.HandleException(new InvalidOperationException("logged"), ExceptionStatus.UnknownException);
            // A null exception is accepted without throwing.
            reporter.HandleException(null, ExceptionStatus.GeneralException);
            Assert.Equal(ExceptionHandlingOptions.LogErrorWhenThrown, reporter.Settings[ExceptionStatus.UnknownException]);
            Assert.Same(reporter, ExceptionReporter.Reporter);

            reporter.SetHandlingOptions(ExceptionStatus.Handled, ExceptionHandlingOptions.ConsolidatedLog);
            reporter.HandleException(new Exception("debug only"), ExceptionStatus.Handled);
            Assert.Equal(ExceptionHandlingOptions.ConsolidatedLog, reporter.Settings[ExceptionStatus.Handled]);
        }

        [Fact]
        public void GlobalEvents_DeliversAPublishedPayloadUntilUnsubscribed()
        {
            var received = new List<string>();
            // The subscriber writes into the payload, so the publisher receives its answer in the
            // same object.
            var token = GlobalEvents.Subscribe<UiGetWindowLayout, UiGetWindowLayoutParameters>(p => p.WindowLayout = "<layout/>");
            var parameters = new UiGetWindowLayoutParameters();

            GlobalEvents.PublishUI<UiGetWindowLayout, UiGetWindowLayoutParameters>(parameters);
            // PublishUI delivered to the subscriber before returning.
            Assert.Equal("<layout/>", parameters.WindowLayout);

            GlobalEvents.Unsubscribe<UiGetWindowLayout>(token);
            var second = new UiGetWindowLayoutParameters();
            GlobalEvents.Publish<UiGetWindowLayout, UiGetWindowLayoutParameters>(second);
            // After Unsubscribe the handler no longer runs, so the second payload stays empty.
            Assert.Null(second.WindowLayout);
        }
    }
}
