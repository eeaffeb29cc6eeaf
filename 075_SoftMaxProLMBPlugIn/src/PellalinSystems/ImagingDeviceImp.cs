/*
 * Drives an imaging instrument through a shared imaging application. GetImagingDevice chooses a
 * simulated or real application and a command factory. Each public request then starts the
 * application when needed, gets a connector, and connects to the instrument with retries. It then
 * builds one device command and runs it. Only one command can be current: its OnDone and OnError
 * events stay hooked while it runs, OnDone is passed on to subscribers asynchronously, and the
 * command is then unhooked and disposed so the next request can start. Stop and Disconnect clear
 * _connecting, which a pending connection loop reads as a cancel, and failures are recorded
 * through SetLastError and returned as false instead of thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using SoftMaxPro.Constants;
using SoftMaxPro.ParadigmPlugIn;

using SoftMaxPro.ParadigmPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ImagingDeviceImp : EventClassDisposable, IImagingDevice
    {
        /// <summary>
        /// Device shared by the whole process and returned by GetImagingDevice. It is created once
        /// and reused, while the application and command factory below are replaced on every
        /// GetImagingDevice call and so affect all instances.
        /// </summary>
        private static volatile IImagingDevice s_imagingDevice;
        private static volatile IImagingApplication s_imagingApplication;
        private static IImagingCommandFactory s_commandFactory;
        /// <summary>
        /// The one command in flight. A non-null value means the device is busy, and new requests
        /// throw until UnhookCommandEvents disposes the command and sets this back to null.
        /// </summary>
        private IDeviceCommand _currentCommand;
        /// <summary>
        /// Guards _currentCommand and _connecting. A C# lock can be taken again by the thread that
        /// holds it, so Disconnect can call helpers that lock it again.
        /// </summary>
        private readonly object _lockObject = new object();
        private readonly ISoftwareLog _logger;
        private static readonly object s_syncRoot = new object();
        
        /// <summary>
        /// The connector is kept once Initialize obtains it; the instrument session below is
        /// created by GetImagingSystem and cleared by DisconnectImagingSystem.
        /// </summary>
        private IImagingConnection _imagingConnector;
        private IImagingSystem _imagingSystem;
        
        /// <summary>
        /// True only while GetImagingSystem is trying to connect. Disconnect, DisconnectImagingApp
        /// and the failure paths set it to false, and the retry loop takes false as a cancel
        /// request.
        /// </summary>
        private bool _connecting;

        // refreshes system object with new simulated/not simulated setting
        public static IImagingDevice GetImagingDevice(bool isSimulated, IImagingCommandFactory commandFactory = null, IImagingApplicationFactory imagingApplicationFactory = null, bool returnNewInstance = false)
        {
            // Serializes reconfiguration so that concurrent callers cannot interleave their
            // application, singleton and factory assignments.
            lock (s_syncRoot)
            {
                var imagingApplicationParameters = ApplicationCallSimulatorParametersFactory.GetApplicationParameters(isSimulated);
                // The application is replaced on every call, even when the device already exists,
                // so the latest isSimulated value applies to every instance that shares these
                // statics.
                s_imagingApplication = imagingApplicationFactory != null ? imagingApplicationFactory.GetImagingApplication(imagingApplicationParameters) : ImagingApplicationFactory.Instance.GetImagingApplication(imagingApplicationParameters);
                if (s_imagingDevice == null)
                {
                    s_imagingDevice = new ImagingDeviceImp();
                }
                // A null factory argument falls back to the helper's default factory.
                s_commandFactory = commandFactory ?? ImagingCommandFactoryHelper.GetImagingCommandFactory();
            }
            // A fresh instance gets its own command and connection state but still uses the static
            // application and command factory set just above.
            if (returnNewInstance)
            {
                IImagingDevice imagingDevice = new ImagingDeviceImp();
                return imagingDevice;
            }
            return s_imagingDevice;
        }

        private ImagingDeviceImp()
        {
            _logger = LoggerFactory.Logger;
            LMBErrorRegistration.RegisterErrors();
        }

        /// <summary>
        /// Event pointer to use when command has ended.
        /// </summary>
        public event VoidCommand OnDone;

        private static string MachineName
        {
            get
            {
                // Uses the configured machine name when one is set; an empty setting connects to
                // Environment.MachineName.
                return string.IsNullOrEmpty(LMBPlugInSettings.Default.ImagingSystemMachineName) ? Environment.MachineName : LMBPlugInSettings.Default.ImagingSystemMachineName;
            }
        }

        /// <summary>
        /// Returns the connected instrument session and connects on first use. It makes sure the
        /// application runs and a connector exists, then calls ConnectToInstrument until it
        /// succeeds, retries run out, Initialize fails or a Disconnect cancels; every failure path
        /// returns null.
        /// </summary>
        private IImagingSystem GetImagingSystem()
        {
            this.UnhookCommandEvents();
            if (!Initialize())
            {
                return null;
            }

            // An existing session is reused without connecting again.
            if (_imagingSystem != null)
            {
                return _imagingSystem;
            }

            this._connecting = true;
            short connectionRetry = LMBPlugInSettings.Default.ImagingSystemConnectionRetry;
            while (_imagingSystem == null)
            {
                // Checked before every attempt so that a Disconnect from another thread stops the
                // loop.
                if (IsConnectionCancelled())
                    return null;

                try
                {
                    _imagingSystem = _imagingConnector.ConnectToInstrument(MachineName, LMBPlugInSettings.Default.ImagingSystemPort);
                    break;
                }
                catch (Exception e)
                {
                    // The post-decrement compares the old value. With a retry setting of 2, the
                    // first two failures leave 1 and then 0, and the third failure gives up, so
                    // the loop makes three attempts in all.
                    if (connectionRetry-- == 0)
                    {
                        _connecting = false;
                        // Only the final failure is recorded, and it carries that attempt's
                        // exception.
                        this.SetLastError(new ComponentError(AcquisitionErrors.ImageSubsystemNotInitialized, e));
                        return null;
                    }

                    if (IsConnectionCancelled())
                        return null;

                    // Checks again that the application runs and a connector exists before waiting
                    // for the next attempt.
                    if (!Initialize())
                    {
                        this._connecting = false;
                        return null;
                    }
                    // wait configured amount before retrying.
                    Thread.Sleep(LMBPlugInSettings.Default.WaitTimeOnPellalinConnectionRetry);
                }
            }

            // Error events are subscribed only once a session exists, because before that there is
            // nothing to hook.
            this.HookUpImagingSystem();

            this._connecting = false;

            return _imagingSystem;
        }

        private bool IsConnectionCancelled()
        {
            // Read under the same lock that Disconnect holds while it clears the flag.
            lock (_lockObject)
                return !_connecting;
        }

        /// <summary>
        /// Tears down the command, the instrument session and the application connection, in that
        /// order. Exceptions are logged, not thrown, so cleanup callers can count on it returning.
        /// </summary>
        public void Disconnect()
        {
            lock (_lockObject)
            {
                // Clearing the flag first makes a concurrent retry loop in GetImagingSystem give
                // up its attempts.
                _connecting = false;
                try
                {
                    this.UnhookCommandEvents();
                    this.DisconnectImagingSystem();
                    this.DisconnectImagingApp();
                }
                catch (Exception e)
                {
                    LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e), true);
                }
            }
        }

        private void DisconnectImagingSystem()
        {
            // Unhooks before disconnecting so that no command or session event reaches this object
            // during teardown.
            this.UnhookCommandEvents();
            this.UnHookImagingSystem();
            if (_imagingSystem != null)
            {
                _imagingSystem.Disconnect();
            }
            // Cleared even if it was already null, so the next GetImagingSystem connects afresh.
            _imagingSystem = null;
        }

        /// <summary>
        /// Asks the current command to stop, then disconnects the imaging application, which also
        /// interrupts, unhooks and disposes that command. The instrument session itself is kept.
        /// </summary>
        public void Stop()
        {
            lock (_lockObject)
            {
                if (_currentCommand != null)
                {
                    _currentCommand.Stop();
                }
            }
            // Called outside the lock because DisconnectImagingApp takes the lock itself.
            this.DisconnectImagingApp();
        }

        private void DisconnectImagingApp()
        {
            lock (_lockObject)
            {
                this.UnhookCommandEvents();
                this._connecting = false;
                if (s_imagingApplication != null)
                {
                    s_imagingApplication.Disconnect();
                }
            }
        }

        /// <summary>
        /// Finishes off the current command: marks it interrupted, removes both handlers, disposes
        /// it and clears the field, which lets GetImagingSystemIfSystemReady accept the next
        /// request. Does nothing when no command is current.
        /// </summary>
        private void UnhookCommandEvents()
        {
            lock (_lockObject)
            {
                if (_currentCommand != null)
                {
                    _currentCommand.SetInterrupted();
                    _currentCommand.OnDone -= this.OnDoneEvent;
                    _currentCommand.OnError -= this._currentCommand_OnError;
                    _currentCommand.Dispose();
                    _currentCommand = null;
                }
            }
        }

        private void HookUpCommandEvents()
        {
            lock (_lockObject)
            {
                if (_currentCommand == null)
                {
                    return;
                }
                _currentCommand.OnDone += this.OnDoneEvent;
                _currentCommand.OnError += this._currentCommand_OnError;
            }
        }

        private void _currentCommand_OnError(object sender, IComponentError error)
        {
            this.SetLastError(error);
        }

        private IImagingSystem GetImagingSystemIfSystemReady()
        {
            // A command still set here means the previous one has not reported done or been
            // stopped. The public callers catch this exception and report it as
            // ImageAcquisitionFailed.
            if (_currentCommand != null)
            {
                throw new InvalidOperationException("System is not ready for new command.  Previous command has not been finalized yet.");
            }
            return GetCurrentImagingSystem();
        }

        private IImagingSystem GetCurrentImagingSystem()
        {
            // GetImagingSystem signals failure with null; turning that into an exception sends
            // callers into their catch block.
            var imagingSystem = GetImagingSystem();
            if (imagingSystem == null)
            {
                throw new ComponentException(AcquisitionErrorStatics.ImageSubsytemNotInitializedError);
            }
            return imagingSystem;
        }

        /// <summary>
        /// Each public request takes the same steps: check that no command is current, get the
        /// connected session, build a command from the factory with the session's image processing,
        /// and run it. Any exception becomes a recorded error and false.
        /// </summary>
        public bool CaptureImage(IImageCapturedCallback imageCapturedCallback, RequestImageParams imageParams)
        {
            try
            {
                var imagingSystem = GetImagingSystemIfSystemReady();
                _logger.Debug("Calling Pellalin Analysis RequestImageCommand.");
                _currentCommand = s_commandFactory.GetRequestImageCommand(imagingSystem.GetImageProcessing(), imageCapturedCallback, imageParams);
                return RunCurrentCommand();
            }
            catch (Exception e)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e), true);
                this.SetLastError(new ComponentError(AcquisitionErrors.ImageAcquisitionFailed, e));
                return false;
            }
        }

        public bool RunExperiment(IDataReady dataReadyCallback, IExperimentParams experimentParams)
        {
            try
            {
                var imagingSystem = GetImagingSystemIfSystemReady();
                _logger.Debug("Calling Pellalin Analysis RunExperimentDeviceCommand.");
                _currentCommand = s_commandFactory.GetRunExperimentDeviceCommand(imagingSystem.GetImageProcessing(), dataReadyCallback, experimentParams);
                return RunCurrentCommand();
            }
            catch (Exception e)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e), true);
                this.SetLastError(new ComponentError(AcquisitionErrors.ImageAcquisitionFailed, e));
                return false;
            }
        }

        /// <summary>
        /// Events are hooked before Run so that a completion or error raised during Run is not
        /// missed. A rejected command is reported with the not-accepted error and false.
        /// </summary>
        private bool RunCurrentCommand()
        {
            HookUpCommandEvents();
            if (!_currentCommand.Run())
            {
                this.SetLastError(AcquisitionErrorStatics.s_ErrorCommandNotAccepted);
                return false;
            }
            return true;
        }

        public bool RunReanalizeExperiment(IDataReady dataReadyCallback, ProcessDatasetParams experimentParams)
        {
            try
            {
                var imagingSystem = GetImagingSystemIfSystemReady();
                _logger.Debug("Calling Pellalin Analysis ReRunExperimentDeviceCommand.");
                _currentCommand = s_commandFactory.GetReRunExperimentDeviceCommand(imagingSystem.GetImageProcessing(), dataReadyCallback, experimentParams);
                return RunCurrentCommand();
            }
            catch (Exception e)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e), true);
                this.SetLastError(new ComponentError(AcquisitionErrors.ImageAcquisitionFailed, e));
                return false;
            }
        }

        public bool GetAcquiredImages(IImageCapturedCallback imageCapturedCallback, ProcessDatasetParams processDatasetParams)
        {
            try
            {
                var imagingSystem = GetImagingSystemIfSystemReady();
                _logger.Debug("Calling Pellalin Analysis GetDatasetImages.");
                _currentCommand = s_commandFactory.GetDatasetImages(imagingSystem.GetImageProcessing(), imageCapturedCallback, processDatasetParams);
                
                return RunCurrentCommand();
            }
            catch (Exception e)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e), true);
                this.SetLastError(AcquisitionErrors.ImageAcquisitionFailed, e, false);
                return false;
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:ArgumentMessageShouldNotBeALocalizedString", Justification = "Logging Error")]
        protected override void OnErrorCleanUp()
        {
            // Any error cleanup drops the whole connection, so the next request reconnects from
            // scratch.
            this.Disconnect();
        }

        /// <summary>
        /// This class has no events of its own to wire here; command and session events go through
        /// the hook helpers above.
        /// </summary>
        protected override void UnhookEvents()
        {
        }

        protected override void HookEvents()
        {
        }
        
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool Initialize()
        {
            try
            {
                ConnectToImagingApp();
                if (_imagingConnector != null)
                {
                    return true;
                }
                IImagingConnection imagingConnection;
                if (DeviceConnectorFactory.ImagingDeviceConnector.GetImageServiceDevice(out imagingConnection, "GoldenEyeImagingSystem"))
                {
                    _imagingConnector = imagingConnection;
                    return true;
                }
                SetLastError(new ComponentError(AcquisitionErrors.ImageSubsystemNotInitialized, null));
                return false;
            }
            catch (Exception e)
            {
                SetLastError(new ComponentError(AcquisitionErrors.ImageSubsystemNotInitialized, e));
                return false;
            }
        }

        private void ConnectToImagingApp()
        {
            // When the application is not running, Disconnect first drops the command and the
            // instrument session tied to the old application, so GetImagingSystem must reconnect
            // after Connect.
            if (s_imagingApplication.IsRunning())
                return;

            this.Disconnect();
            s_imagingApplication.Connect();
        }

        private void HookUpImagingSystem()
        {
            if (_imagingSystem == null)
            {
                return;
            }
            _imagingSystem.ImagingSystemEventError += this.InstrumentImagingSystemEventError;
        }

        private void UnHookImagingSystem()
        {
            if (_imagingSystem == null)
            {
                return;
            }
            _imagingSystem.ImagingSystemEventError -= this.InstrumentImagingSystemEventError;
        }
        
        private void InstrumentImagingSystemEventError(object sender, ErrorArgs e)
        {
            // Uses the event's error text when arguments are present, and otherwise the generic
            // error resource.
            this.SetLastError(e != null ? new FormattedError(AcquisitionErrors.ImageAcquisitionAnalysisErrorWithArgs, new object[] { e.Error }) : new ComponentError(AcquisitionErrors.ImageAcquisitionAnalysisErrorWithArgs, new object[] { Resources.Error }, null));
        }

        private void OnDoneEvent()
        {
            // Subscribers are invoked asynchronously, so they may run after the command below has
            // already been unhooked and disposed. Each subscriber is started separately, because
            // the shared device can have several controllers hooked.
            if (OnDone != null)
                foreach (VoidCommand handler in OnDone.GetInvocationList())
                    handler.BeginInvoke(null, null);

            // Clearing the command afterwards frees the device for the next request.
            this.UnhookCommandEvents();
        }

        /// <summary>
        /// Routes the interface call to this class's own SetLastError, so errors from command and
        /// session events end up in the same place.
        /// </summary>
        int IErrorHandling.SetLastError(IComponentError eError)
        {
            return SetLastError(eError);
        }
    }
}
