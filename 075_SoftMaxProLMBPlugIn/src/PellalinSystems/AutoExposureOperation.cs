/*
 * Runs an auto-exposure calculation as an imaging operation and passes its outcome to subscribers.
 * Execute gets a calculation from the factory using the requested exposure, a new settings object
 * and the capture callback. It attaches the result and error handlers, then starts the
 * calculation. When results arrive, the handler raises data results, then the callback's captured
 * image, then a success state, each through BeginInvoke. Stop and error cleanup stop the
 * calculation and detach the handlers, and Stop then reports a canceled state.
 */
using SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure;
using System;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class AutoExposureOperation : ErrorHandlingImplDisposable, IImagingOperation
    {
        /// <summary>
        /// Null until Execute first runs; each Execute replaces it with a new calculation.
        /// </summary>
        private ICalculation _autoExposure;

        private readonly double _exposure;
        private readonly IImageCaptureCallBack _imageCallBack;      

        internal AutoExposureOperation(IImageCaptureRequestParams imageCaptureRequestParams, IImageCaptureCallBack callBack)
        {
            _exposure = imageCaptureRequestParams.ExposureMS;
            _imageCallBack =callBack;            
        }

        protected override void OnErrorCleanUp()
        {
            CleanUp();
        }

        private void CleanUp()
        {
            try
            {
                // Any exception from stopping is logged, not rethrown, so UnhookEvents below still
                // runs.
                _autoExposure.Stop();
            }
            catch (Exception exc)
            {
                LoggerHelper.Error(exc.ToString(), true);
            }
            UnhookEvents();
        }

        protected override void UnhookEvents()
        {
            // CalculateAutoexposure calls this before any calculation exists, so the first call
            // finds null and does nothing.
            if(_autoExposure==null)
            {
                return;
            }
            _autoExposure.EventResults -= _autoExposure_EventResults;
            _autoExposure.OnError -= _autoExposure_OnError;            
        }

        private void HookUpEvents()
        {
            _autoExposure.EventResults += _autoExposure_EventResults;
            _autoExposure.OnError += _autoExposure_OnError;
        }

        private void CalculateAutoexposure()
        {
            // Detaches from the previous calculation first, so after a repeated Execute the old
            // instance can no longer deliver results or errors here.
            UnhookEvents();
            _autoExposure = CalculationFactory.GetCalculation(_exposure, AutoExposeSettings.Create(), _imageCallBack);

            HookUpEvents();
            _autoExposure.Calculate();
        }

        public event CommandWithStateHandler OperationDone;
        public event ImageResultsHandler ImageCaptured;
        public event EventHandler<DataResultsArgs> DataResults;

        private void _autoExposure_OnError(object sender, IComponentError error)
        {
            SetLastError(error);
        }

        private void _autoExposure_EventResults(object sender, ExposureResultsArgs resultsArgs)
        {
            if (DataResults != null)
            {
                // Null event args turn into null exposure results for the generator rather than an
                // exception here.
                IExposureResults exposureResults = resultsArgs == null ? null : resultsArgs.ExposureResults;
                // BeginInvoke queues the subscribers on the thread pool, so this handler returns
                // without waiting for them.
                DataResults.BeginInvoke(this, ExposureDataResults.Generate(exposureResults), null, null);
            }

            if (ImageCaptured != null)
            {
                // The image comes from the callback's most recently stored capture, not from the
                // event args.
                ImageCaptured.BeginInvoke(_imageCallBack.GetCapturedImage(), null, null);
            }

            if (OperationDone != null)
            {
                OperationDone.BeginInvoke(OperationState.s_OperationSuccess, null, null);
            }
        }

        public void Stop()
        {
            CleanUp();
            if (OperationDone!=null)
            {
                OperationDone.BeginInvoke(OperationState.s_OperationCanceled,null,null);
            }
        }

        public void Execute()
        {
            try
            {
                CalculateAutoexposure();
            }
            catch (Exception ex)
            {
                // Failures while creating or starting the calculation are recorded as
                // ImageAcquisitionFailed instead of propagating to the caller.
                SetLastError(AcquisitionErrors.ImageAcquisitionFailed, ex, false);
            }
        }
    }
}
