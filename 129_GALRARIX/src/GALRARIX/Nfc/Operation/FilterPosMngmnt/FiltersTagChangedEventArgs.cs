/*
 * Event arguments that pair a slide position with the raw tag string read for it, stored exactly
 * as given.
 */
using System;
using GALRARIX.Nfc.Basic;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    public class FiltersTagChangedEventArgs : EventArgs
    {
        public FiltersTagChangedEventArgs(SlideAntenna mSlide, string slideStrTag)
        {
            Slide = mSlide;
            StrTag = slideStrTag;
        }

        public SlideAntenna Slide { get; set; }

        public string StrTag { get; set; }
    }

}
