using System.Windows.Controls.Primitives;

namespace SoftMaxProApp
{
    /// <summary>
    /// Extension methods to read and set the position and size of a scroll bar thumb.
    /// </summary>
    public static class ScrollBarExtensions
    {
        /// <summary>
        /// Gets the center of the thumb in scroll bar units.
        /// </summary>
        public static double GetThumbCenter(this ScrollBar scrollBar)
        {
            double thumbLength = GetThumbLength(scrollBar);
            double range = scrollBar.Maximum - scrollBar.Minimum;
            // Maps Value from [Minimum, Maximum] onto [0, range - thumb]. With Min 0, Max 100 and
            // thumb 50, Value 100 gives offset 50 and centre 75. A zero range yields NaN.
            double offset = (scrollBar.Value - scrollBar.Minimum) * (range - thumbLength) / range;
            return thumbLength / 2.0 + scrollBar.Minimum + offset;
        }

        /// <summary>
        /// Moves the thumb so that its center lies at the given position.
        /// </summary>
        public static void SetThumbCenter(this ScrollBar scrollBar, double thumbCenter)
        {
            double thumbLength = GetThumbLength(scrollBar);
            double range = scrollBar.Maximum - scrollBar.Minimum;
            double halfThumb = thumbLength / 2.0;

            // Centres within half a thumb of either end snap to that end, before the
            // thumb-fills-range case is considered.
            if (thumbCenter >= scrollBar.Maximum - halfThumb)
            {
                scrollBar.Value = scrollBar.Maximum;
            }
            else if (thumbCenter <= scrollBar.Minimum + halfThumb)
            {
                scrollBar.Value = scrollBar.Minimum;
            }
            else if (thumbLength >= range)
            {
                scrollBar.Value = scrollBar.Minimum;
            }
            else
            {
                // Inverse of GetThumbCenter. With Min 0, Max 100, thumb 50 and centre 50, fraction
                // is 25/50 = 0.5, giving Value 50.
                double fraction = (thumbCenter - scrollBar.Minimum - halfThumb) / (range - thumbLength);
                scrollBar.Value = scrollBar.Minimum + range * fraction;
            }
        }

        /// <summary>
        /// Gets the length of the thumb in scroll bar units.
        /// </summary>
        public static double GetThumbLength(this ScrollBar scrollBar)
        {
            double range = scrollBar.Maximum - scrollBar.Minimum;
            // The thumb takes viewport/(range+viewport) of the track, expressed in value units.
            // With range 100 and viewport 100, the length is 50.
            return range * scrollBar.ViewportSize / (range + scrollBar.ViewportSize);
        }

        /// <summary>
        /// Sets the viewport size so that the thumb gets the given length.
        /// </summary>
        public static void SetThumbLength2(this ScrollBar scrollBar, double thumbLength)
        {
            double range = scrollBar.Maximum - scrollBar.Minimum;
            if (thumbLength < 0.0)
            {
                scrollBar.ViewportSize = 0.0;
            }
            else if (thumbLength < range)
            {
                // Inverse of GetThumbLength: a length of 50 on range 100 gives viewport 100.
                // Lengths of at least range need an infinite viewport, hence MaxValue.
                scrollBar.ViewportSize = range * thumbLength / (range - thumbLength);
            }
            else
            {
                scrollBar.ViewportSize = double.MaxValue;
            }
        }

        /// <summary>
        /// Sets the viewport size from the given thumb length.
        /// </summary>
        public static void SetThumbLength(this ScrollBar scrollBar, double thumbLength)
        {
            double range = scrollBar.Maximum - scrollBar.Minimum;
            if (thumbLength < 0.0)
            {
                scrollBar.ViewportSize = 0.0;
            }
            else if (thumbLength < range + thumbLength)
            {
                scrollBar.ViewportSize = range * thumbLength / range;
            }
            else
            {
                scrollBar.ViewportSize = double.MaxValue;
            }
        }
    }
}
