using SoftMaxPro.LMBPlugIn.DeviceDetection;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// Reader model of the LMBX (P3) multimode reader, registered in the "LMBX" family. Its reads
    /// use the X3 plate-height handling (see ReadFactory).
    /// </summary>
    public class LmbX3ReaderModel : LmbReaderModel, IReaderModelVersion2, IReaderSettings5XConverter
    {
        protected LmbX3ReaderModel(ILmbReader lmbReader) : base(lmbReader)
        {
            // The default LMB acquisition plan editor serves the settings views.
            mSettingsViewFactory = LmbSettingsViewFactory.Generate(null, null);
        }

        /// <summary>
        /// Builds a reader whose LMBX detector talks through the default comm server.
        /// </summary>
        internal static LmbX3ReaderModel GenerateLmbXReaderModelDevice()
        {
            return new LmbX3ReaderModel(new LmbReader(false, LmbXDetector.GenerateInstrumentDetector(ParadigmDetectorFactory.DefaultCommServer)));
        }

        public static string GetModelName()
        {
            return Resources.LMBReaderModel_SpectraMax_LMBx_P3;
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
