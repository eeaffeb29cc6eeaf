/*
 * Reader model for the DTX800 instrument: GetVersion reports FilterMaxVersion.DTX800 to the
 * FilterMaxReaderModel base, and every name accessor returns the name FiltermaxDetector gives for
 * that version.
 */
using SoftMaxPro.FilterMaxPlugIn.DeviceDetection;

namespace SoftMaxPro.FilterMaxPlugIn
{
    public class DTX800ReaderModel : FilterMaxReaderModel
    {
        protected override FilterMaxVersion GetVersion()
        {
            return FilterMaxVersion.DTX800;
        }

        /// <summary>
        /// Static so the plug-in factory can read the name without creating a model.
        /// </summary>
        public static string GetDisplayName()
        {
            return GetModelName();
        }

        public static string GetModelName()
        {
            return FiltermaxDetector.GetModelName(FilterMaxVersion.DTX800);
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
