using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    /// <summary>
    /// checks whether a slide tag and the current filter tags match
    /// </summary>
    public interface ISliderIntegChecker
    {
        /// <summary>
        /// Must be called before CheckIntegrity, which compares only what was last set.
        /// </summary>
        void Set(SlideAntenna slide, SliderTagData slideData, FilterTagData[] filterData);
        bool CheckIntegrity();
    }
}
