/*
 * Reader model for the FilterMax F5: GetVersion hands FilterMaxVersion.F5 to the base class, and
 * each name accessor returns FiltermaxDetector's name for that version.
 */
using SoftMaxPro.FilterMaxPlugIn.DeviceDetection;

namespace SoftMaxPro.FilterMaxPlugIn
{
    public class FilterMaxF5ReaderModel : FilterMaxReaderModel
    {
        /// <summary>
        /// Static so the plug-in factory can read the name without creating a model.
        /// </summary>
        public static string GetDisplayName()
        {
            return GetModelName();
        }
        protected override FilterMaxVersion GetVersion()
        {
            return FilterMaxVersion.F5;
        }

        public static string GetModelName()
        {
            return FiltermaxDetector.GetModelName(FilterMaxVersion.F5);
        }

        public override string GetName()
        {
            return GetModelName();
        }

        public override string DisplayName()
        {
            return GetModelName();
        }
    }
}
