/*
 * Pairs an axis type with an x interval and a flag for showing all interval labels. The
 * single-argument constructor sets the interval to 1 and leaves the flag false, and the copy
 * constructor takes all three values from another IAxisDetails.
 */
namespace SoftMaxPro.ViewController
{
    public class AxisTypeDetails : IAxisDetails
    {
        public AxisTypeDetails(IAxisType axisType)
        {
            AxisType = axisType;
            XInterval = 1d;
        }

        public AxisTypeDetails(IAxisType axisType, double xInterval, bool showAllIntervalLabels)
        {
            AxisType = axisType;
            XInterval = xInterval;
            ShowAllIntervalLabels = showAllIntervalLabels;
        }

        public AxisTypeDetails(IAxisDetails axisDetails)
        {
            XInterval = axisDetails.XInterval;
            ShowAllIntervalLabels = axisDetails.ShowAllIntervalLabels;
            AxisType = axisDetails.AxisType;
        }

        public double XInterval { get; set; }

        public bool ShowAllIntervalLabels { get; set; }

        public IAxisType AxisType { get; set; }
    }
}
