/*
 * Re-analyses a dataset through the imaging device. StartRead converts the stored settings and the
 * read arguments into dataset parameters and passes them to the controller's re-analysis run.
 * StopRead stops through the base controller and always disconnects afterwards, logging any
 * failure instead of passing it on. This controller has no subsystem events or connection of its
 * own, so those overrides are empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ImagingReAnalysisController : ImagingDeviceController, IExperimentRunImagingController
    {
        /// <summary>
        /// The only way to create one; each call returns a new controller over the given device.
        /// </summary>
        public static IExperimentRunImagingController GetImagingController(IMiniMaxSettings paradigmSettings, IImagingDevice imagingDevice)
        {
            return new ImagingReAnalysisController(paradigmSettings, imagingDevice);
        }

        private ImagingReAnalysisController(IMiniMaxSettings paradigmSettings, IImagingDevice imagingDevice)
            : base(imagingDevice)
        {
            this._paradigmSettings = paradigmSettings;
        }
        public override void StopRead()
        {
            try
            {
                base.StopRead();
            }
            catch (Exception e)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e), true);
            }
            finally
            {
                // Runs even when stopping threw, so the connection is always released.
                Disconnect();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool StartRead(IReadArgsBase readArgs, IDataReady dataReady)
        {
            try
            {
                ProcessDatasetParams pdp = LMBSettingToParamsConverter.ToProcessDatasetParams(_paradigmSettings, readArgs);
                return RunReanalizeExperiment(dataReady, pdp);
            }
            catch (Exception e)
            {
                // Exceptions from the conversion or from the run are recorded as
                // ImageAcquisitionError and reported as false.
                SetLastError(AcquisitionErrors.ImageAcquisitionError, e, false);
                return false;
            }
        }

        protected override void UnhookSubsystemEvents()
        {

        }

        protected override void HookUpSubsystemEvents()
        {

        }

        protected override void DisconnectSubsystem()
        {

        }

        int IErrorHandling.SetLastError(IComponentError eError)
        {
            return SetLastError(eError);
        }

        /// <summary>
        /// Captured at construction; each StartRead reads these settings together with that call's
        /// arguments.
        /// </summary>
        readonly IMiniMaxSettings _paradigmSettings;
    }
}
