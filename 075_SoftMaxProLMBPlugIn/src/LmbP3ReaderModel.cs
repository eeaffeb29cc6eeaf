using SoftMaxPro.LMBPlugIn.DeviceDetection;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// Reader model of the LMB (P3) multimode reader, registered in the "LMB" family.
    /// </summary>
    public class LmbP3ReaderModel : LmbReaderModel, IReaderModelVersion2, IReaderSettings5XConverter
    {
        protected LmbP3ReaderModel(ILmbReader lmbReader) : base(lmbReader)
        {
            // The default LMB acquisition plan editor serves the settings views.
            mSettingsViewFactory = LmbSettingsViewFactory.Generate(null, null);
        }

        /// <summary>
        /// Builds a reader whose detector talks through the default comm server.
        /// </summary>
        internal static LmbP3ReaderModel GenerateLmbReaderModelDevice()
        {
            return new LmbP3ReaderModel(new LmbReader(false, LmbDetector.GenerateInstrumentDetector(ParadigmDetectorFactory.DefaultCommServer)));
        }

        public static string GetModelName()
        {
            return Resources.LMBReaderModel_SpectraMax_LMB_P3;
        }

        public static string GetDisplayName()
        {
            return GetModelName();
        }

        public override string GetName()
        {
            return GetModelName();
        }

        public override string DisplayName()
        {
            return GetModelName();
        }

        protected override int GetReaderVersion()
        {
            return (int)Apex.Device.LmbVersion.P3;
        }
    }
}
