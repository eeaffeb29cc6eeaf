using System.Windows;
using BelleRo.Controls.Charts;
using Xunit;

namespace Program.Tests
{
    // Only the point-picking math of the charts runs here; the charts themselves are WPF. The fit
    // limits are static, so every case sets them first.
    public class ControlsChartsTests
    {
        [Fact]
        public void BestFit_KeepsTheCloserPointByItsSquaredPixelDistance()
        {
            FitSearch.SetDistanceLimit(1, 1, 3);
            var target = new Point(0, 0);
            var none = new FitData(double.MaxValue, target);

            var near = FitSearch.BestFit(none, target, new Point(3, 4));
            Assert.Equal(25, near.FitValue);
            Assert.Equal(new Point(3, 4), near.Location);

            var far = FitSearch.BestFit(near, target, new Point(6, 0));
            Assert.Equal(near, far);
            // On a tie the second candidate wins.
            var tie = new FitData(25, new Point(4, 3));
            Assert.Equal(tie, FitSearch.BestFit(near, tie));
        }

        [Fact]
        public void FitLimits_FollowTheMarkerSizeAndTheGraphScaling()
        {
            // A marker of 3 pixels still gets the 5 pixel minimum: 5*5 + 5*5 = 50.
            FitSearch.SetDistanceLimit(1, 1, 3);
            Assert.True(FitSearch.IsInFitLimit(new FitData(49.9, new Point())));
            Assert.False(FitSearch.IsInFitLimit(new FitData(50, new Point())));

            // The x test is strict, the y test inclusive.
            Assert.False(FitSearch.IsPointInXLimit(new Point(0, 0), new Point(5, 0)));
            Assert.True(FitSearch.IsPointInYLimit(new Point(0, 0), new Point(0, 5)));

            // At 0.5 graph units per pixel, 3 units are 6 pixels; a 10 pixel marker widens the limit.
            FitSearch.SetDistanceLimit(0.5, 0.5, 5);
            Assert.False(FitSearch.IsPointInXLimit(new Point(0, 0), new Point(3, 0)));
            FitSearch.SetDistanceLimit(0.5, 0.5, 10);
            Assert.True(FitSearch.IsPointInXLimit(new Point(0, 0), new Point(3, 0)));
            FitSearch.SetDistanceLimit(1, 1, 3);
        }
    }
}
