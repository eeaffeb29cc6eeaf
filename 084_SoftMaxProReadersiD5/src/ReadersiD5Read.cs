/*
 * A read that takes all acquisition behaviour from its base class and supplies only its own
 * detection method setup, so the filter and polarization handling in DetectionMethodSetup applies
 * to it.
 */
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.GimliPlugin;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.Logger;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersiD5.Settings;

namespace SoftMaxPro.ReadersiD5
{
    public class ReadersiD5Read : GimliRead
    {

        public ReadersiD5Read(
          IParadigmReader paradigmReader,
          ILMBSettings lmbSettings,
          IDataReady callBackDataReady)
          : base(paradigmReader, lmbSettings, callBackDataReady)
        {
        }

        /// <summary>
        /// Called by the base read to get a setup for the current wavelength index, passing the
        /// current settings and runtime info as the external read arguments.
        /// </summary>
        protected override SoftMaxPro.ParadigmPlugIn.IDetectionMethodSetup GetDetectionMethodSetup()
        {
            return DetectionMethodSetup.Generate(mSettings, mCurrentWavelength, mRuntimeInfo);
        }
    }
}
