/*
 * Base for device commands that ask the imaging component for a known number of images, and report
 * completion once the experiment has finished and the expected image results have arrived. Run
 * resets a wait event, loads the expected count from the subclass, hooks the image and
 * experiment-done events, then calls ExecuteCommand. Each image result decrements the counter
 * under a lock and forwards the image parameters to an optional callback; reaching zero signals
 * the wait event. When the experiment-done event fires, the handler waits up to a configured
 * timeout for outstanding images, then unhooks and raises OnDone asynchronously.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImagingSystemInterface;
using SoftMaxPro.LMBPlugIn.PellalinAccessors;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using SoftMaxPro.LMBPlugIn.Properties;


namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal abstract class RequestImagesCommandBase : EventClassDisposable, IDeviceCommand
    {
        #region Data Members

        protected IImageProcessing _imageProcessing;
        private readonly object _lockImageCapture = new object();
        private readonly IImageCapturedCallback _imageCaptureCallback;
        private readonly ManualResetEventSlim _eventImagesReceived;
        /// <summary>
        /// Images still expected for the current run. It is set from ImagesToCapture in Run,
        /// decremented per image result under _lockImageCapture, and forced to zero on
        /// interruption.
        /// </summary>
        private int _imagesToCapture;

        #endregion

        #region Constructors

        internal RequestImagesCommandBase(IImageProcessing imageProcessing, IImageCapturedCallback imageCaptureCallback)
        {
            if (imageProcessing == null)
            {
                AcquisitionErrorStatics.ThrowExceptionInvalidArgument();
            }
            _imageCaptureCallback = imageCaptureCallback;
            _imageProcessing = imageProcessing;
            _eventImagesReceived = new ManualResetEventSlim(false);
            _imagesToCapture = 0;
        }

        #endregion

        #region Methods

        protected override void HookEvents()
        {
            // Unhooking first keeps a repeated Run from subscribing the same handlers twice, which
            // would count each image result twice.
            UnhookEvents();
            if (_imageProcessing != null)
            {
                _imageProcessing.ImageResults += OnEventImageResult;
                _imageProcessing.EventExperimentDone += _imageProcessing_EventExperimentDone;
               
            }
        }

        void _imageProcessing_EventExperimentDone(object sender, ExperimentDoneEventArgs e)
        {
            OnExperimentDone();
        }

        protected override void UnhookEvents()
        {
            _imageProcessing.ImageResults -= OnEventImageResult;
            _imageProcessing.EventExperimentDone -= _imageProcessing_EventExperimentDone;
        }


        private void OnEventImageResult(object sender, ImageResultsArgs e)
        {
            lock (_lockImageCapture)
            {
                // Example: with ImagesToCapture 3, the third result takes the counter from 1 to 0
                // and releases any wait in OnExperimentDone.
                _imagesToCapture = _imagesToCapture - 1;
                if (_imagesToCapture == 0)
                {
                    _eventImagesReceived.Set();
                }
            }
            if (_imageCaptureCallback != null)
            {
                // The callback runs outside the lock. A null event argument still produces a
                // CapturedImageInfo, with null image parameters.
                _imageCaptureCallback.SetData(new CapturedImageInfo(e == null ? null : e.ImageParams));
            }
        }

        private bool IsImagesToCapture()
        {
            lock (_lockImageCapture)
            {
                return _imagesToCapture > 0;
            }
        }

        private void OnExperimentDone()
        {
            if (IsImagesToCapture())
            {
                // Blocks the event thread until the last image arrives or the configured timeout
                // passes. On timeout the error is logged and recorded, and OnDone is not raised.
                if (!_eventImagesReceived.Wait(LMBPlugInSettings.Default.AcquireSettingsRequestImageTimeOut))
                {
                    LoggerHelper.Error(string.Format(
                        CultureInfo.CurrentCulture, LogMessageResources.ImageAcuisitionTimeOut, LMBPlugInSettings.Default.AcquireSettingsRequestImageTimeOut));
                    SetLastError(AcquisitionErrors.ImageAcquisitionTimeOutError);
                    return;
                }
            }
            UnhookEvents();
            if (OnDone != null)
            {
                OnDone.BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// Releases any pending wait and clears the expected count, then detaches from the imaging
        /// events; a handler already waiting in OnExperimentDone then proceeds to unhook and raise
        /// OnDone.
        /// </summary>
        public void SetInterrupted()
        {
            _eventImagesReceived.Set();
            _imagesToCapture = 0;
            UnhookEvents();
        }

        protected abstract bool ExecuteCommand();

        /// <summary>
        /// Number of images the subclass expects; it is read once at the start of each Run.
        /// </summary>
        protected abstract int ImagesToCapture { get; }

        public virtual bool Run()
        {
            // Reset before hooking so that a signal left from a previous run cannot end this run's
            // wait early.
            _eventImagesReceived.Reset();
            _imagesToCapture = ImagesToCapture;
            HookEvents();

            if (!ExecuteCommand())
            {
                // On refusal the wait event is set so that no later wait blocks, and a
                // CommandNotAccepted error is recorded.
                _eventImagesReceived.Set();
                SetLastError(new ComponentError(AcquisitionErrors.CommandNotAccepted));
                return false;
            }
            return true;
        }

        public void Stop()
        {
            // Interrupts local waiting first, then asks the imaging component to stop the
            // experiment when one is attached.
            SetInterrupted();
            if (_imageProcessing != null)
            {
                _imageProcessing.StopExperiment();
            }
        }

        /// <summary>
        /// Error cleanup reuses interruption, which releases waits and detaches the handlers.
        /// </summary>
        protected override void OnErrorCleanUp()
        {
            SetInterrupted();
        }
        #endregion

        #region Events

        public virtual event VoidCommand OnDone;

        #endregion
    }
}
