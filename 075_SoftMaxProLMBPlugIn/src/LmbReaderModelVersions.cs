using Apex.Device;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// The model name shown for a connected LMB instrument of a given hardware version.
    /// </summary>
    internal static class LmbReaderModelVersions
    {
        /// <summary>
        /// An LMBX model is always the LMBx P3; an LMB model is named after its version, the
        /// feature-set versions counting as P3.
        /// </summary>
        internal static string GetModelName(LmbVersion lmbVersion, LmbReaderModel model)
        {
            if (model is LmbX3ReaderModel)
            {
                return LmbX3ReaderModel.GetModelName();
            }

            switch (lmbVersion)
            {
                case LmbVersion.P2:
                    return Resources.LMBReaderModel_SpectraMax_LMB_P2;
                case LmbVersion.P4:
                    return Resources.LMBReaderModel_SpectraMax_LMB_P4;
                case LmbVersion.P5:
                    return Resources.LMBReaderModel_SpectraMax_LMB_P5;
                default:
                    return LmbP3ReaderModel.GetModelName();
            }
        }
    }
}
