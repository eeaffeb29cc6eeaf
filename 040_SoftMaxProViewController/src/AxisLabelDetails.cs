/*
 * Holds an axis label style together with an inclination angle. Either value can be set directly,
 * the angle defaults to 48 when only a style is given, and both can be copied from another
 * IAxisLabelDetails.
 */
namespace SoftMaxPro.ViewController
{
    public class AxisLabelDetails : IAxisLabelDetails
    {
        public AxisLabelDetails(IAxisLabelStyle labelStyle)
        {
            LabelStyle = labelStyle;
            InclinationAngle = 48;
        }

        public AxisLabelDetails(IAxisLabelStyle labelStyle, int inclinationAngle)
        {
            LabelStyle = labelStyle;
            InclinationAngle = inclinationAngle;
        }

        /// <summary>
        /// Both values are read from the source, so the same style object is referenced afterwards;
        /// a null source throws NullReferenceException.
        /// </summary>
        public AxisLabelDetails(IAxisLabelDetails axisLabelDetails)
        {
            LabelStyle = axisLabelDetails.LabelStyle;
            InclinationAngle = axisLabelDetails.InclinationAngle;
        }

        public int InclinationAngle { get; set; }

        public IAxisLabelStyle LabelStyle { get; set; }
    }
}
