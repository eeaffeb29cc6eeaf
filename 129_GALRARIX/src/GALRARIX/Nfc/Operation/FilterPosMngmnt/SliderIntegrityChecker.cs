/*
 * Compares the filter IDs stored on a slide tag with the filter tags read one by one, position by
 * position. Set copies both into private buffers: only the ID and validity of each slide filter,
 * but the full data of each filter tag. CheckIntegrity then compares the six IDs and lists the
 * mismatching positions in InvalidFilters. Set must come before CheckIntegrity; otherwise
 * default-constructed buffers are compared.
 */
using System.Collections.Generic;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    /// <summary>
    /// instance to check if last read filter
    /// value belongs to current slide
    /// </summary>
    public class SliderIntegrityChecker : ISliderIntegChecker
    {

        public static ISliderIntegChecker Generate()
        {
            return new SliderIntegrityChecker();
        }
        /// <summary>
        /// positions of filters which integrity check failed
        /// </summary>
        public List<int> InvalidFilters { get; set; } = new List<int>(6);

        /// <summary>
        /// Six slots are created in the constructor, so CopyFilters can write into existing
        /// objects.
        /// </summary>
        private readonly FilterTagData[] mFilterData = new FilterTagData[6];
        private readonly SliderTagData mSlideData = new SliderTagData();

        public SliderIntegrityChecker()
        {
            for (int n = 0; n < 6; n++)
                mFilterData[n] = new FilterTagData();
        }


        /// <summary>
        /// set data to be checked if matching
        /// </summary>
        /// <param name="slide"></param>
        /// <param name="slideData"></param>
        /// <param name="filterData"></param>
        public void Set(SlideAntenna slide, SliderTagData slideData, FilterTagData[] filterData)
        {
            CopySlide(slideData);
            CopyFilters(filterData);
        }

        /// <summary>
        /// Expects slide and its Filter array to be non-null with at least six entries, because no
        /// nulls are checked here.
        /// </summary>
        private void CopySlide(SliderTagData slide)
        {
            for (int n = 0; n < 6; n++)
            {
                mSlideData.Filter[n].FilterId = slide.Filter[n].FilterId;
                mSlideData.Filter[n].IsValid = slide.Filter[n].IsValid;
            }
        }

        private void CopyFilters(FilterTagData[] filter)
        {
            // If the array is null, the buffer keeps the data from an earlier Set, so the check
            // compares against those values.
            if (filter == null || mFilterData == null)
                return;

            for (int n = 0; n < 6; n++)
            {
                // A null entry is skipped and its slot keeps its earlier values.
                if (mFilterData[n] != null && filter[n] != null)
                {
                    mFilterData[n].Name = filter[n].Name;
                    mFilterData[n].Type = filter[n].Type;
                    mFilterData[n].MeasureType = filter[n].MeasureType;
                    for (int i = 0; i < 3; i++)
                    {
                        mFilterData[n].Band[i].CentralWavelengthOrTransition = filter[n].Band[i].CentralWavelengthOrTransition;
                        mFilterData[n].Band[i].Transmission = filter[n].Band[i].Transmission;
                        mFilterData[n].Band[i].Bandwidth = filter[n].Band[i].Bandwidth;
                    }
                    mFilterData[n].Polarization = filter[n].Polarization;
                    mFilterData[n].FilterId = filter[n].FilterId;
                    mFilterData[n].IsValid = filter[n].IsValid;
                }
            }
        }

        /// <summary>
        /// check integrity of slide with filters
        /// </summary>
        /// <returns> true if all filter are int slide; false error found</returns>
        public bool CheckIntegrity()
        {
            var integOk = true;
            // Cleared on each call so the list reflects only this check.
            InvalidFilters.Clear();
            for (int i = 0; i < 6; i++)
            {
                // Only FilterId decides the result; names, bands and IsValid are ignored. Example:
                // IDs that differ at slots 1 and 4 return false and leave InvalidFilters as {1,
                // 4}, counted from zero.
                if (mSlideData.Filter[i].FilterId != mFilterData[i].FilterId)
                {
                    integOk = false;
                    InvalidFilters.Add(i);
                }
            }
            return integOk;
        }
    }
}
