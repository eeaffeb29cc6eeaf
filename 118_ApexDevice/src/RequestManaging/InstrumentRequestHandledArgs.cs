/*
 * Event data holding the slide selection string, the filter tag data array and the slide tag data,
 * exactly as passed to the constructor.
 */
using System;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace Apex.Device.RequestManaging
{
    public class InstrumentRequestHandledArgs : EventArgs
    {
        public string SlideSel;
        public FilterTagData[] Filter;
        public SliderTagData Slide;



        public InstrumentRequestHandledArgs(string slideSel, FilterTagData[] filter, SliderTagData slide)
        {
            SlideSel = slideSel;
            Filter = filter;
            Slide = slide;
        }
    }
}
