/*
 * Contract for a filter-position manager. It reads filter and slide tags for a slide position,
 * exposes the last results, and raises events when a slide tag is checked or the filters change.
 */
using System;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    public interface IFilterPosMngr
    {
        FilterTagData[] GetFilter();
        SliderTagData GetSlide();
        bool IsSlideCheckActive { get; set; }
        bool IsTouchSlideActive { get; set; }

        event EventHandler<SlideTagCheckEventArgs> SlideTagCheck;
        event EventHandler<FiltersTagChangedEventArgs> FiltersChanged;
        event EventHandler<FilterTagsReadArgs> FilterTagsAreRead;

        void OnSlideTagCheck(SlideAntenna slideAntenna);
        void OnFiltersChanged(SlideAntenna slideAntenna, string slideStrTag);

        /// <summary>
        /// The filter number is 1-based; it indexes a six-slot array as filter - 1.
        /// </summary>
        bool ReadFilterTag(SlideAntenna slide, int filter);
        bool ReadSlideTag(SlideAntenna antenna);
        bool CorrectSlideTag(SlideAntenna antenna, string strTag);
    }
}
