namespace Gimli.Instrument
{
    using System;

    /// <summary>
    /// Class to be raised as event when a filter tag is read.
    /// From the instrument it is interesting to know which slides and which filter was read.
    /// </summary>
    public class FilterTagEventArgs : EventArgs
    {
        /// <summary>
        /// Filter is the filter index from an FP message, already checked to lie in 1..6 by the
        /// connector.
        /// </summary>
        public FilterTagEventArgs(InstrumentRequestSlide slide, int filter)
        {
            Slide  = slide;
            Filter = filter;
        }

        public InstrumentRequestSlide Slide { get; set; }

        public int Filter { get; set; }
    }

    /// <summary>
    /// Carries the board position parsed from a six-token instrument message; the connector itself
    /// subscribes to it to flag that a result is ready.
    /// </summary>
    public class PosEventArgs : EventArgs
    {
        public PosEventArgs(int pos)
        {
            Position = pos;
        }

        public int Position { get; set; }
    }

    /// <summary>
    /// Class to be raised as event when a slide tag is read.
    /// From the instrument it is interesting to know which slide was read.
    /// </summary>
    public class SlideTagEventArgs : EventArgs
    {
        /// <summary>
        /// Raised for SP messages, which carry only the slide letter and no filter index.
        /// </summary>
        public SlideTagEventArgs(InstrumentRequestSlide slide)
        {
            Slide = slide;
        }

        public InstrumentRequestSlide Slide { get; set; }
    }
}
