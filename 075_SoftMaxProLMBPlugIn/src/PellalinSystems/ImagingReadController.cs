using System;
using System.Globalization;
using System.Reflection;
using GALRARIX.CommonComponents.ErrorHandling;
using SoftMaxPro.Constants;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Imaging controller that is responsible for controlling the imaging system via Pellalin and combining the various
    /// aspects of running an ImagingExperiment.
    /// </summary>
    class ImagingReadController : ZStageImagingController, IExperimentRunImagingController
    {
        private readonly IMiniMaxSettings _miniMaxSettings;

        public static IExperimentRunImagingController GetImagingController(IMiniMaxSettings miniMaxSettings, IImagingDevice imagingDevice, IZStageSystem stageSystem)
        {
            return new ImagingReadController(miniMaxSettings, imagingDevice, stageSystem);
        }

        /// <summary>
        /// Creates a new member controller.
        /// </summary>
        private ImagingReadController(IMiniMaxSettings miniMaxSettings, IImagingDevice imagingDevice, IZStageSystem stageSystem) : base(imagingDevice, stageSystem)
        {
            _miniMaxSettings = miniMaxSettings;
        }

        /// <summary>
        /// Stops the instrument from running.
        /// </summary>
        public override void StopRead()
        {
            // Disconnect runs even when stopping fails; that failure is logged, not thrown.
            try
            {
                base.StopRead();
            }
            catch (Exception e)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException,
                                   MethodBase.GetCurrentMethod().DeclaringType,
                                   MethodBase.GetCurrentMethod().Name, e), true);
            }
            finally
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Starts reading an instrument and provides results to the supplied IDataReady object.
        /// </summary>
        /// <param name="dataReady">The object that will recieve the results of the reading as
        /// they are requested.</param>
        /// <param name="readArgs">Defines what is to be read.</param>
        /// <returns>Synchronous success of the operation</returns>
        public bool StartRead(IReadArgsBase readArgs, IDataReady dataReady)
        {
            try
            {
                // The experiment parameters and the Z-stage read settings are both derived from
                // the same MiniMax settings, so the two stay consistent.
                var imageExperimentParms = LMBSettingToParamsConverter.ToExperimentParams(_miniMaxSettings, readArgs);
                
                var plateReadArgs = new ZPlateReadSettings(new ZReadParameters(_miniMaxSettings));

                return RunExperiment(dataReady, imageExperimentParms, plateReadArgs);
            }
            catch (Exception e)
            {
                // Any failure while building or starting the run is recorded as
                // PellalinPlateReadFailed and reported as a false return, not as an exception.
                SetLastError(AcquisitionErrors.PellalinPlateReadFailed, e, false);
                return false;
            }
        }

        int IErrorHandling.SetLastError(IComponentError eError)
        {
            return SetLastError(eError);
        }
    }
}
