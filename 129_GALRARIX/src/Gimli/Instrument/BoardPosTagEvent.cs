namespace Gimli.Instrument
{
    /// <summary>
    /// Class to be raised as event when a filter tag is read.
    /// From the instrument it is interesting to know which slides and which filter was read.
    /// When it is raised as event it also passes:
    /// * StrTag which is string (sent from the instrument) representing
    ///   the filter tag information, e.g. 9;70;ZPW2;YBR;3JH;52; ...
    /// </summary>
    public class GimliFilterTagReadEventArgs : FilterTagEventArgs
    {
        /// <summary>
        /// Adds the readable tag text to the base arguments so subscribers get the tag content
        /// together with the slide and filter it came from.
        /// </summary>
        public GimliFilterTagReadEventArgs(InstrumentRequestSlide mSlide, int mFilter, string mStrTag)
            : base(mSlide, mFilter)
        {
            StrTag = mStrTag;
        }

        public string StrTag { get; set; }
    }

    /// <summary>
    /// Class to be raised as event when a slide tag is read.
    /// From the instrument it is interesting to know which slide was read.
    /// When it is raised as event it also passes:
    /// * StrTag which is string (sent from the instrument) representing
    ///   the slide tag information, e.g. TDH4208081712345601
    /// </summary>
    public class GimliSlideTagReadEventArgs : SlideTagEventArgs
    {
        /// <summary>
        /// Raised only after the slide tag was read and acknowledged, so StrTag holds the content
        /// actually read.
        /// </summary>
        public GimliSlideTagReadEventArgs(InstrumentRequestSlide mSlide, string mStrTag)
            : base(mSlide)
        {
            StrTag = mStrTag;
        }

        public string StrTag { get; set; }
    }
}
