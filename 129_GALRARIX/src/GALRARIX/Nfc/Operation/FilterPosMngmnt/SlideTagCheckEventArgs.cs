/*
 * Event arguments that snapshot a slide position together with two sets of six filter records. One
 * set is passed in separately and the other is taken from the slide tag. Both sets are copied
 * through CopyFilterTagData into new FilterTagData objects, and the slide tag's scalar fields are
 * copied into a new SliderTagData.
 */
using System;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    public class SlideTagCheckEventArgs : EventArgs
    {
        /// <summary>
        /// mFilterTag and mSlideTag.Filter are both indexed 0 to 5 without a check, so each needs
        /// at least six non-null entries.
        /// </summary>
        public SlideTagCheckEventArgs(SlideAntenna mSlide, FilterTagData[] mFilterTag, SliderTagData mSlideTag)
        {
            Slide = mSlide;

            FilterTag = new FilterTagData[6];
            SlideTag = new SliderTagData();

            SlideTag.No = mSlideTag.No;
            SlideTag.Name = mSlideTag.Name;
            SlideTag.IsStandard = mSlideTag.IsStandard;
            SlideTag.Protection = mSlideTag.Protection;
            SlideTag.Type = mSlideTag.Type;
            
            // Both filter sets are filled in the same pass, index by index.
            for (int n = 0; n < 6; n++)
            {
                FilterTag[n] = new FilterTagData();
                CopyFilterTagData(FilterTag[n], mFilterTag[n]);

                // Writing into SlideTag.Filter needs the freshly created SliderTagData to already
                // expose a Filter array with at least six slots.
                SlideTag.Filter[n] = new FilterTagData();
                CopyFilterTagData(SlideTag.Filter[n], mSlideTag.Filter[n]);
            }

        }

        private void CopyFilterTagData(FilterTagData filterTarget, FilterTagData filterTagData)
        {
            filterTarget.FilterId = filterTagData.FilterId;
            filterTarget.Name = filterTagData.Name;
            filterTarget.Type = filterTagData.Type;
            filterTarget.MeasureType = filterTagData.MeasureType;
            for (int n = 0; n < 3; n++)
            {
                filterTarget.Band[n].CentralWavelengthOrTransition = filterTagData.Band[n].CentralWavelengthOrTransition;
                filterTarget.Band[n].Transmission = filterTagData.Band[n].Transmission;
                filterTarget.Band[n].Bandwidth = filterTagData.Band[n].Bandwidth;
            }

            filterTarget.Polarization = filterTagData.Polarization;
            // Targets are marked valid whatever the source's IsValid was.
            filterTarget.IsValid = true;
        }

        public SlideAntenna Slide { get; set; }

        public FilterTagData[] FilterTag { get; set; }

        public SliderTagData SlideTag { get; set; }
    }
}
