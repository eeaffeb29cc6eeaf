/*
 * Device command that creates a new imaging experiment and guards its per-well data stream with a
 * timeout interceptor. The constructor builds the interceptor from the dataset count and a
 * worst-case single-well read time. It then wraps the caller's data-ready sink with the
 * interceptor and stores the wrapper as the base class's sink, so every dataset result passes
 * through the interceptor. StartExperiment asks the imaging component to create the experiment,
 * and starts the interceptor only when the request is accepted. Stop and Dispose stop or release
 * the interceptor before the base class runs.
 */
using System.Diagnostics.CodeAnalysis;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal sealed class RunExperimentDeviceCommand : RunExperimentDeviceCommandBase
    {
        private readonly IExperimentParams _experimentParms;
        private readonly IDataReadyTimeoutInterceptor _dataReadyTimeoutInterceptor;

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Factory; it rejects a null imaging component before construction, the same check the
        /// base constructor makes.
        /// </summary>
        internal static IDeviceCommand GetDeviceCommand(IImageProcessing imageProcessing, IDataReady dataReady, IExperimentParams experimentParms)
        {
            if (imageProcessing == null)
            {
                AcquisitionErrorStatics.ThrowExceptionInvalidArgument();
            }
            return new RunExperimentDeviceCommand(imageProcessing, dataReady, experimentParms);
        }

        private RunExperimentDeviceCommand(IImageProcessing imageProcessing, IDataReady dataReady, IExperimentParams experimentParms)
            : base(imageProcessing, dataReady)
        {
            IsDisposed = false;
            _experimentParms = experimentParms;
            _dataReadyTimeoutInterceptor = DataReadyTimeoutInterceptor.GetInterceptor(
                _experimentParms.GetDatasetCount(),
                TimeoutCalculator.GetWorstCaseSingleWellReadTimeMs(),
                () =>
                    {
                        // Called by the interceptor when well data does not arrive in time; it
                        // records a well data-ready timeout error on this command.
                        SetLastError(new ComponentError(AcquisitionErrors.WellDataReadyTimeOutError));
                    },
                dataReady
            );

            _dataReady = _dataReadyTimeoutInterceptor.DataReadyEventHandler;
        }

        protected override bool StartExperiment()
        {
            _currentExperiment = null;
            NewExperimentParams newExperimentParams;
            // The experiment is recorded before the create call because the base handler ignores
            // dataset results while no experiment is current; it is cleared again if the call is
            // refused.
            var newExperiment = new Experiment(_experimentParms);
            _currentExperiment = newExperiment;
            ImagingCommandState state = _imageProcessing.CreateExperiement(_experimentParms.GetExistingExperimentParams(), out newExperimentParams);
            
            if (state != ImagingCommandState.Accepted)
            {
                SetLastError(new ComponentError(AcquisitionErrors.CommandNotAccepted));
                _currentExperiment = null;
                return false;
            }
            else
            {
                // Only an accepted request hands the new experiment parameters to the experiment
                // and starts the interceptor's timing.
                newExperiment.SetNewExperiment(newExperimentParams);
                _dataReadyTimeoutInterceptor.Start();
                return true;
            }
        }


        public override void Stop()
        {
            _dataReadyTimeoutInterceptor.Stop();
            base.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls release the interceptor only once, while the
            // base Dispose still runs on every call.
            if (!IsDisposed)
            {
                _dataReadyTimeoutInterceptor.Dispose();
            }
            IsDisposed = true;
            base.Dispose(disposing);
        }
    }
}
