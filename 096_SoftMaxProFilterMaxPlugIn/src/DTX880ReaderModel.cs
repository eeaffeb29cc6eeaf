/*
 * Reader model for the DTX880 instrument: GetVersion reports FilterMaxVersion.DTX880 to the base
 * class, and both the static and instance name accessors return FiltermaxDetector's name for that
 * version.
 */
using SoftMaxPro.FilterMaxPlugIn.DeviceDetection;

namespace SoftMaxPro.FilterMaxPlugIn
{
    public class DTX880ReaderModel : FilterMaxReaderModel
    {
        /// <summary>
        /// Static so the plug-in factory can build this model's description without an instance.
        /// </summary>
        public static string GetDisplayName()
        {
            return GetModelName();
        }
        protected override FilterMaxVersion GetVersion()
        {
            return FilterMaxVersion.DTX880;
        }

        public static string GetModelName()
        {
            return FiltermaxDetector.GetModelName(FilterMaxVersion.DTX880);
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
