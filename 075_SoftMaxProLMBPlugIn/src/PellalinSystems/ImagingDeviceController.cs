/*
 * Base for controllers that drive one IImagingDevice. Each run, capture and image-retrieval call
 * checks that a device was supplied, subscribes to the device's done and error events, then
 * forwards the call; exceptions become ComponentError values passed to SetLastError and a false
 * return. When the device signals done, the controller re-raises its own OnDone and unsubscribes,
 * so the next operation subscribes again. Disconnect, Stop, Dispose and error cleanup share one
 * teardown: unsubscribe, disconnect the subclass's subsystem, then disconnect the device, logging
 * rather than rethrowing failures.
 */
using System;
using System.Globalization;
using System.Reflection;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal abstract class ImagingDeviceController : EventClassDisposable, IImagingController
    {
        private readonly IImagingDevice _imagingDevice;
        protected GALRARIX.CommonComponents.Logging.ISoftwareLog _logger;
        /// <summary>
        /// Static, so one count is shared across every controller instance; it is raised per device
        /// subscription and lowered per unsubscription, never below zero.
        /// </summary>
        private static int s_subscriptionCount;
        /// <summary>
        /// Set after a full subscription and cleared by every unhook, so HookEvents subscribes at
        /// most once between unhooks.
        /// </summary>
        private bool _isHooked;
        private readonly object _lockObject = new object();

        public event VoidCommand OnDone;

        #region Create and Dispose
        protected ImagingDeviceController(IImagingDevice imagingDevice)
        {
            IsThrowException = false;
            _imagingDevice = imagingDevice;
        }

        #endregion

        
        #region abstract methods
        /// <summary>
        /// Unsubscribe events, and track the counter of subscriptions
        /// </summary>
        protected abstract void UnhookSubsystemEvents();
        /// <summary>
        /// subscribe to subsystem events
        /// </summary>
        protected abstract void HookUpSubsystemEvents();
        /// <summary>
        /// called from Disconnect()
        /// </summary>
        protected abstract void DisconnectSubsystem();
        #endregion

        #region events
        /// <summary>
        /// Subscribe to events from ImagingSystem and subsystem events
        /// </summary>
        protected override void HookEvents()
        {
            lock (_lockObject)
            {
                // Returning early keeps handlers from being added twice, which would deliver each
                // device event twice.
                if (_isHooked)
                {
                    return;
                }

                // Clears any handlers first, and removing a delegate that was never added is a
                // no-op in C#. The nested lock is allowed because Monitor locks are reentrant. On
                // a fresh controller the counter goes to -1, is clamped to 0, then rises to 1.
                UnhookEvents();
                if (_imagingDevice != null)
                {
                    s_subscriptionCount++;
                    _imagingDevice.OnDone += OnDoneEvent;
                    _imagingDevice.OnError += OnImagingDeviceErrorEvent;
                }
                HookUpSubsystemEvents();
                _isHooked = true;
            }
        }

        private void OnImagingDeviceErrorEvent(object sender, IComponentError error)
        {
            // Forwards device errors to SetLastError; nothing else happens in this handler.
            SetLastError(error);
        }


        /// <summary>
        /// unhook subsystem events, track subscription count
        /// </summary>
        protected override void UnhookEvents()
        {
            lock (_lockObject)
            {
                if (_imagingDevice != null)
                {
                    // Decrements even when this instance was not hooked, as on the unhook at the
                    // start of HookEvents, which is why the count is clamped at zero.
                    s_subscriptionCount--;
                    if (s_subscriptionCount < 0)
                        s_subscriptionCount = 0;
                    _imagingDevice.OnDone -= OnDoneEvent;
                    _imagingDevice.OnError -= OnImagingDeviceErrorEvent;
                }
                UnhookSubsystemEvents();
                _isHooked = false;
            }
        }

        #endregion

        
        #region Shutdown hardware

        private void DisconnectImagingSystem()
        {
            try
            {
                if (_imagingDevice != null)
                {
                    _imagingDevice.Disconnect();
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed so Disconnect finishes even if the device
                // fails to disconnect.
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e), true);
            }
        }
        #endregion
        
        #region Helper Methods
        /// <summary>
        /// stop the read, used when aborting experiment
        /// </summary>
        public virtual void StopRead()
        {
            Stop();        
        }

        /// <summary>
        /// Events are dropped before the subsystem and device shut down, so a done or error event
        /// raised during teardown no longer reaches this controller.
        /// </summary>
        public void Disconnect()
        {
            //unsubscribe from events and reset reference counts.
            UnhookEvents();
            try
            {
                DisconnectSubsystem();
            }
            catch (Exception e)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e), true);
            }

            DisconnectImagingSystem();
        }

       
        /// <summary>
        /// Disconnect runs even when the device's Stop throws, so stopping a read always tears down
        /// the connection as well.
        /// </summary>
        private void Stop()
        {
            try
            {
                if (_imagingDevice != null)
                {
                    _imagingDevice.Stop();
                }   
            }
            catch (Exception e)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e), true);
            }
            Disconnect();
        }

        protected virtual bool RunExperiment(IDataReady dataReady, IExperimentParams experimentParams)
        {
            try
            {
                CheckImagingDevice();
                HookEvents();
                // Subscribing before the device call means a done event from a run that finishes
                // quickly still reaches OnDoneEvent.
                return _imagingDevice.RunExperiment(dataReady, experimentParams);
            }
            catch (Exception ex)
            {
                SetLastError(new ComponentError(AcquisitionErrors.ImageAcquisitionAnalysisError, ex));
                return false;
            }
        }

        protected bool RunReanalizeExperiment(IDataReady dataReady, ProcessDatasetParams datasetParams)
        {
            try
            {
                CheckImagingDevice();
                HookEvents();
                return _imagingDevice.RunReanalizeExperiment(dataReady, datasetParams);
            }
            catch (Exception ex)
            {
                SetLastError(new ComponentError(AcquisitionErrors.ImageAcquisitionAnalysisError, ex));
                return false;
            }
        }

        private void CheckImagingDevice()
        {
            if (_imagingDevice == null)
            {
                throw new ComponentException(AcquisitionErrorStatics.ImageSubsytemNotInitializedError);
            }
        }

        protected bool GetAcquiredImages(IImageCapturedCallback imageCallback,
            GALRARIX.ImagingDeviceInterface.ProcessDatasetParams datasetParams)
        {
            try
            {
                CheckImagingDevice();
                HookEvents();
                return _imagingDevice.GetAcquiredImages(imageCallback, datasetParams);
            }
            catch (Exception e)
            {
                SetLastError(new ComponentError(AcquisitionErrors.ImageAcquisitionAnalysisError, e));
                return false;
            }
        }

        protected bool InvokeCaptureImagesRequest(IImageCapturedCallback imageCallback, RequestImageParams requestImageParams)
        {
            // Here HookEvents is outside the try, so an exception while subscribing reaches the
            // caller instead of becoming the last error.
            HookEvents();
            try
            {
                CheckImagingDevice();
                return _imagingDevice.CaptureImage(imageCallback, requestImageParams);
            }
            catch (Exception ex)
            {
                SetLastError(new ComponentError(AcquisitionErrors.ImageAcquisitionAnalysisError, ex));
                return false;
            }
        }

        

        #endregion

        #region Events Handling

        /// <summary>
        /// Raises OnDone asynchronously and unhooks from the device events.
        /// </summary>
        protected virtual void OnDoneEvent()
        {
            // The event is raised with BeginInvoke so subscribers run on a thread-pool thread and
            // do not block the device callback; each subscriber is started separately.
            if (OnDone != null)
            {
                // BeginInvoke does not wait, so handlers may still be running after UnhookEvents
                // below has returned.
                foreach (VoidCommand handler in OnDone.GetInvocationList())
                    handler.BeginInvoke(null, null);
            }
            //always unhook from events
            UnhookEvents();
        }
         
        #endregion
        #region IDisposable
        /// <summary>
        /// clean up managed and unmanaged resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disconnect runs whether disposing is true or false, before the base class disposes.
            Disconnect();
            base.Dispose(disposing);
        }

        protected override void OnErrorCleanUp()
        {
            // Error cleanup uses the same teardown as Dispose, leaving the controller unsubscribed
            // and disconnected.
            Disconnect();
        }
        #endregion
    }
}
