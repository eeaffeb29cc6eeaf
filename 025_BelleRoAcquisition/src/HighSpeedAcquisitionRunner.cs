/*
 * Runs a high-speed camera stream acquisition as a background job and keeps the protocol's
 * exposure setting in step with the camera's exposure parameter. BeginAcquire starts
 * _HandleProtocolRunnerJob, which turns off device polling and calls _PerformCameraStream. That
 * method sets up and starts the stream through DeviceQueueManager. It then either transfers frames
 * to the SaveImagesManager while the camera runs or waits for a stream-to-RAM capture, and
 * afterwards transfers and saves whatever frames remain. The frame counters, the transfer error
 * flag and NumberOfImagesToBeAcquired are shared between the polling loops and the device-queue
 * callbacks; lowering NumberOfImagesToBeAcquired is how an early stop ends every later loop.
 * Exposure syncing is wired up only between MakeProtocolActive and MakeProtocolInactive, and only
 * while a camera is loaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml.Linq;

using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Licensing;
using BelleRo.PersistentStorage;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.StatusOutput;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Acquisition
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class HighSpeedAcquisitionRunner : ParameterSuite, IAcquisitionProtocol, IXmlSerializable
    {
        #region Private fields

        /// <summary>
        /// Deadline for a stall, not a total limit: the save loops move the deadline forward
        /// whenever progress changes and throw only after this long with no change.
        /// </summary>
        private const int _frameTransferTimeoutInMs = 5000;
        /// <summary>
        /// Sleep between polls in the job handler while device operations or queued saves are still
        /// pending after the stream has finished.
        /// </summary>
        private const int _saveImagesSleepTimeMs = 2;
        /// <summary>
        /// Cap on images waiting in the save manager. Transfers during acquisition are queued only
        /// while the save count is below it, and later transfers block until there is room.
        /// </summary>
        private const int _maxImagesInSaveQueue = 10;
        private const string ResourceFacilityName = "HighSpeedAcquisitionRunner";
        internal const string HighSpeedAcquisitionProtocolId = "HighSpeedAcquisitionRunner";
        private readonly AcquisitionStatusMonitor _acquisitionStatusMonitor;
        private readonly BackgroundJobRunner _protocolJob;
        private readonly SaveImagesManager _saveImagesManager;
        private readonly AcquisitionCompleteCallback _acquisitionCompleteCallback;
        /// <summary>
        /// Taken from the job argument at the start of each run, then stamped into every
        /// plane-ready argument and passed to the completion callback.
        /// </summary>
        private int _acquisitionID;
        private AcquisitionClientParameter _clientExposure;
        /// <summary>
        /// Number of stream-image waits pushed in this run. It is also the TStep of the next frame;
        /// the frame number sent to the device is this value plus one, so the first frame is TStep
        /// 0 and device frame 1.
        /// </summary>
        private int _numberOfFramesQueuedToTransfer;
        /// <summary>
        /// Incremented by the transfer callback each time the device queue reports
        /// StreamImageReady, and read by the acquisition loops to measure progress.
        /// </summary>
        private int _numberOfFramesTransferred;
        /// <summary>
        /// Set by the transfer callback on any message other than StreamImageReady. The loops then
        /// lower the target to the number of frames transferred so far.
        /// </summary>
        private bool _transferImageErrorOccurred;
        /// <summary>
        /// True from just before the shutters open in _StreamStart until step 3 closes them; the
        /// finally block closes them again if an exception left this set.
        /// </summary>
        private bool _areShuttersOpen;
        /// <summary>
        /// Set by SetCameraChanged. RefreshCameraConnection rebuilds the camera links and re-checks
        /// the saving mode only when this is set, then clears it.
        /// </summary>
        private bool _isCameraChanged;
        /// <summary>
        /// RefreshCameraConnection does nothing unless this is set by MakeProtocolActive.
        /// </summary>
        private bool _isProtocolActive;

        #endregion Private fields

        #region Internal Properties

        internal HighSpeedAcquisitionSettings HighSpeedSettings { get; private set; }

        #endregion Internal Properties

        #region Unused App Server Work properties

        public AcquisitionActionRunner AcquisitionActionRunner
        {
            get { return null; }
        }

        public ProtocolActionsSetting ProtocolActionsSetting
        {
            get { return null; }
        }

        public ProtocolAutofocusSetting ProtocolAutofocusSetting
        {
            get { return null; }
        }

        public ProtocolFocusStabilizerSetting ProtocolFocusStabilizerSetting
        {
            get { return null; }
        }

        public FixedEnumParameter<FrapMode> FrapAcquisitionMode
        {
            get { return null; }
        }

        public ValueParameter<int> FrapPulseTimePoint
        {
            get { return null; }
        }

        public void PrepareForAcquire()
        {}

        #endregion Unused App Server Work properties

        #region IAcquisitionProtocol Members

        public string ProtocolFileExtension
        {
            get { return "*.hsa.xml"; }
        }

        public string ProtocolFileFilter
        {
            get
            {
                string filter = String.Format(CultureInfo.CurrentCulture, UserStrings.HighSpeedProtocolFileFilter,
                    ProtocolFileExtension);
                return filter;
            }
        }

        #endregion IAcquisitionProtocol Members

        #region Internal Properties

        /// <summary>
        /// Set true at the start of each stream, and false only when an early-stopped acquisition
        /// is discarded, either by the user answering No or because zero frames were acquired.
        /// </summary>
        internal bool KeepData { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public Action<string, Pixels, Dictionary<string, object>> SavePixelsAction { get; set; }

        /// <summary>
        /// The channel currently selected in the channel series' settings collection.
        /// </summary>
        public ChannelSettings ActiveChannel
        {
            get { return this.ChannelSeries.ChannelSettingsCollection.SelectedParameter; }
        }

        #endregion Internal Properties

        #region Unused App Server Work properties

        public ValueParameter<double> SecondsUntilNextAcquisition
        {
            get { return null; }
        }

        #endregion Unused App Server Work properties

        #region Internal properties

        public ChannelSeries ChannelSeries { get; private set; }

        public StageSeries StageSeries
        {
            get { return null; }
        }

        public TimeSeries TimeSeries
        {
            get { return null; }
        }

        public ZSeries ZSeries
        {
            get { return null; }
        }

        /// <summary>
        /// Starts each run as NumberOfTimePoints. It is replaced by the frames actually acquired or
        /// transferred when a stream stops early, and every loop compares against it, so shrinking
        /// it ends them.
        /// </summary>
        public int NumberOfImagesToBeAcquired { get; private set; }

        public IAutoExposeRunner AutoExposeRunner { get; private set; }

        public IAutofocusRunner AutofocusRunner
        {
            get { return null; }
        }

        public FrapPulseSettings FrapPulseSettings
        {
            get { return null; }
        }

        public IFocusStabilizerRunner FocusStabilizerRunner
        {
            get { return null; }
        }

        #endregion Internal properties

        #region Constructors

        /// <summary>
        /// Throws ArgumentNullException for any null dependency. The queue is created before
        /// ChannelSeries because ChannelSeries receives it. Both the series and the settings are
        /// registered as child parameters. The import handler subscribed at the end is removed
        /// again by Shutdown.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [CLSCompliant(false)]
        public HighSpeedAcquisitionRunner(BackgroundJobRunner runProtocolJob, SaveImagesManager saveImageManager,
            AcquisitionCompleteCallback acquisitionCompleteCallback)
            : base(ResourceFacilityName)
        {
            if (runProtocolJob == null)
            {
                throw new ArgumentNullException("runProtocolJob");
            }

            if (saveImageManager == null)
            {
                throw new ArgumentNullException("saveImageManager");
            }

            if (acquisitionCompleteCallback == null)
            {
                throw new ArgumentNullException("acquisitionCompleteCallback");
            }

            _protocolJob = runProtocolJob;
            _saveImagesManager = saveImageManager;
            _acquisitionCompleteCallback = acquisitionCompleteCallback;
            _acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            AcquisitionRunningState = new AcquisitionRunningState();
            AutoExposeRunner = new AutoExposeRunner();
            ProtocolQueue = new ProtocolNextStepMoveQueue();
            ChannelSeries = new ChannelSeries(ProtocolQueue, false, false);
            AddParameter(ChannelSeries);
            HighSpeedSettings = new HighSpeedAcquisitionSettings();
            AddParameter(HighSpeedSettings);
            _isCameraChanged = false;
            AcquisitionManager manager = AcquisitionManager.Manager;
            manager.IlluminationSettingCollection.PropertyChanged +=
                _HandleImport;
        }

        #endregion Constructors

        #region Allow Local Properties

        /// <summary>
        /// When connecting with a camera loaded, finds the camera's "Exposure" parameter and makes
        /// each side depend on the other, so a value change on either side runs the handler that
        /// copies it across. Otherwise it removes both dependencies and drops the reference.
        /// </summary>
        internal void ConnectExposure(bool shouldConnect)
        {
            AcquisitionManager manager = AcquisitionManager.Manager;
            if (shouldConnect && manager.IsCameraLoaded)
            {
                CollectionParameter<AcquisitionClientParameter> cameraParms = manager.GetCameraParameterCollection();
                _clientExposure = cameraParms["Exposure"];
                if (HighSpeedSettings != null)
                {
                    HighSpeedSettings.Exposure.AddDependencyOn(_clientExposure, _HandleClienExposureChanged);
                    _clientExposure.AddDependencyOn(HighSpeedSettings.Exposure, _HandleExposureChanged);
                }

                // One initial push, so the camera starts at the protocol's exposure rather than
                // the protocol taking the camera's value.
                _HandleExposureChanged(Facets.Value);
            }
            else
            {
                // Both null checks make a disconnect before any connection, or a repeated
                // disconnect, do nothing.
                if ((_clientExposure != null) && (HighSpeedSettings != null))
                {
                    HighSpeedSettings.Exposure.RemoveDependencyOn(_clientExposure);
                    _clientExposure.RemoveDependencyOn(HighSpeedSettings.Exposure);
                    _clientExposure = null;
                }
            }
        }

        /// <summary>
        /// With true, nothing happens when no camera is loaded; with false, exposure and channel
        /// camera links are always disconnected.
        /// </summary>
        internal void SyncToCamera(bool shouldSync)
        {
            if (shouldSync)
            {
                if (AcquisitionManager.Manager.IsCameraLoaded)
                {
                    ConnectExposure(true);
                    // Selects the active channel and applies its camera parameters without moving
                    // a device, then connects the channel's camera parameters.
                    ChannelSeries.SelectActiveChannelApplyCameraParametersWithoutMovingDevice();
                    ChannelSeries.ConnectCameraParameters();
                }
            }
            else
            {
                ConnectExposure(false);
                ChannelSeries.DisconnectCameraParameters();
            }
        }

        #endregion Allow Local Properties

        #region Private methods

        /// <summary>
        /// Polled by every acquisition loop and by the completion handler to tell a cancelled run
        /// from a finished one.
        /// </summary>
        private bool _CancelProtocolIsPending()
        {
            return _acquisitionStatusMonitor.PendingRequest == ProtocolControlRequest.Cancel;
        }

        /// <summary>
        /// Copies the protocol exposure to the camera parameter on value changes, and only when the
        /// camera side is UI-modifiable and the values differ. Once they match, the reverse handler
        /// sees equal values and writes nothing, which stops the two handlers from echoing each
        /// other.
        /// </summary>
        private void _HandleExposureChanged(Facets facets)
        {
            if (facets == Facets.Value)
            {
                if ((HighSpeedSettings != null) && (_clientExposure != null))
                {
                    if (_clientExposure.UiIsModifiable &&
                        ((double) _clientExposure.Value != HighSpeedSettings.Exposure.GetValue()))
                    {
                        _clientExposure.Value = HighSpeedSettings.Exposure.GetValue();
                    }
                }
            }
        }

        /// <summary>
        /// When the illumination collection reports "ImportEnded", the channel series re-checks its
        /// illumination setting names against the imported set.
        /// </summary>
        private void _HandleImport(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ImportEnded")
            {
                ChannelSeries.VerifyIlluminationSettingName();
            }
        }

        /// <summary>
        /// Reverse direction: camera exposure to protocol exposure. It skips a null camera value,
        /// an equal value, or a protocol exposure that is not modifiable.
        /// </summary>
        private void _HandleClienExposureChanged(Facets facets)
        {
            if (facets == Facets.Value)
            {
                if (_clientExposure != null && HighSpeedSettings != null)
                {
                    if ((_clientExposure.Value != null) &&
                        (HighSpeedSettings.Exposure.GetValue() != (double) _clientExposure.Value) &&
                        (HighSpeedSettings.Exposure.GetIsModifiable()))
                    {
                        HighSpeedSettings.Exposure.Value = (double) _clientExposure.Value;
                    }
                }
            }
        }

        /// <summary>
        /// A zero-timeout idle wait only polls the device queue. Work is pending while the queue is
        /// busy or the save manager still holds images.
        /// </summary>
        private bool _ThereIsPendingProtocolWork()
        {
            return (!DeviceQueueManager.WaitForQueueIdle(0) || _saveImagesManager.AreImagesQueued());
        }

        #endregion Private methods

        /// <summary>
        /// Disconnects the camera links, shuts the settings down and removes the import handler
        /// added in the constructor.
        /// </summary>
        public void Shutdown()
        {
            SyncToCamera(false);
            HighSpeedSettings.Shutdown();
            AcquisitionManager.Manager.IlluminationSettingCollection.PropertyChanged -= _HandleImport;
        }

        /// <summary>
        /// A call while a run is in progress is ignored without notice. The id travels as the job
        /// argument and is read back in _HandleProtocolRunnerJob.
        /// </summary>
        public void BeginAcquire(int acquisitionId)
        {
            if (!_protocolJob.IsBusy)
            {
                _protocolJob.BeginJob(_HandleProtocolRunnerJob,
                    _HandleProtocolRunnerJobComplete,
                    acquisitionId);
            }
        }

        /// <summary>
        /// Only marks the change; the reconnect happens on the next RefreshCameraConnection while
        /// the protocol is active.
        /// </summary>
        public void SetCameraChanged()
        {
            _isCameraChanged = true;
            ChannelSeries.SetCameraChanged();
        }

        /// <summary>
        /// Refreshes the channel series' camera connection before the base class loads parameter
        /// values from the XML.
        /// </summary>
        public override void FromXml(XElement xmlElement)
        {
            ChannelSeries.RefreshCameraConnection();
            base.FromXml(xmlElement);
        }

        /// <summary>
        /// On a camera change it disconnects exposure, refreshes the channel series and checks
        /// whether the camera exposes a "SequenceCircularModeEnable" parameter. That result, false
        /// when no camera is loaded, decides which image-saving modes the settings offer. It then
        /// reconnects to the camera.
        /// </summary>
        public void RefreshCameraConnection()
        {
            if (_isProtocolActive)
            {
                if (_isCameraChanged)
                {
                    ConnectExposure(false);
                    ChannelSeries.RefreshCameraConnection();
                    bool hasRingBufferMode = false;
                    if (AcquisitionManager.Manager.IsCameraLoaded)
                    {
                        CollectionParameter<AcquisitionClientParameter> cameraParms =
                            AcquisitionManager.Manager.GetCameraParameterCollection();
                        hasRingBufferMode = cameraParms.ContainsId("SequenceCircularModeEnable");
                    }
                    HighSpeedSettings.UpdateImageSavingMode(hasRingBufferMode);
                    _isCameraChanged = false;
                }
                SyncToCamera(true);
            }
        }

        /// <summary>
        /// The flag must be set first, because RefreshCameraConnection returns at once while it is
        /// false.
        /// </summary>
        public void MakeProtocolActive()
        {
            _isProtocolActive = true;
            RefreshCameraConnection();
        }

        /// <summary>
        /// Disconnects from the camera before clearing the flag.
        /// </summary>
        public void MakeProtocolInactive()
        {
            SyncToCamera(false);
            _isProtocolActive = false;
        }

        #region Protocol Core Functionality

        public IProtocolQueue ProtocolQueue { get; private set; }

        public AcquisitionRunningState AcquisitionRunningState { get; private set; }

        /// <summary>
        /// One helper is shared by all instances. Its facility id is used for progress items 3001
        /// and 3002 and for error notifications 1101 and 1801.
        /// </summary>
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(ResourceFacilityName);

        /// <summary>
        /// Runs when the background job ends. It posts the completion callback with the acquisition
        /// id and whether a cancel is pending, then reports any exception the job left in e.Error
        /// as notification 1101.
        /// </summary>
        private void _HandleProtocolRunnerJobComplete(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            AppContext.BeginInvoke(_acquisitionCompleteCallback, _acquisitionID, _CancelProtocolIsPending());
            if (e.Error != null)
            {
                s_notificationHelper.Error(
                    1101,
                    e.Error.ToString());
            }
        }

        /// <summary>
        /// Throws before doing anything when no camera is loaded. Every later path ends in the
        /// finally block, which clears device operations, closes any open shutters, ends the stream
        /// and completes the current progress item.
        /// </summary>
        private void _PerformCameraStream()
        {
            if (!AcquisitionManager.Manager.IsCameraLoaded)
            {
                throw new AcquisitionFailureException("Cannot acquire without an active camera");
            }

            // Read before the try block so the finally block can close its shutters.
            IlluminationSetting illuminationSetting = HighSpeedSettings.InitialIlluminationSetting;
            bool isStreamToRam = (HighSpeedSettings.ImageSavingMode.GetValueAsEnum() ==
                                  HighSpeedAcquisitionImageSavingMode.StreamToRAM);
            int numberOfImagesToBeAcquired = HighSpeedSettings.NumberOfTimePoints.GetValue();
            NumberOfImagesToBeAcquired = numberOfImagesToBeAcquired;
            // The counters are fields and persist between runs, so each run resets them.
            _numberOfFramesQueuedToTransfer = 0;
            _numberOfFramesTransferred = 0;
            _transferImageErrorOccurred = false;
            KeepData = true;
            // Camera settings are pushed ahead of the stream setup, so the device queue applies
            // them first.
            ProtocolQueue.PushCameraSettingsToHardwareQueue();
            // Progress item 3001 tracks acquisition; step 3 replaces it with 3002 for saving.
            IProgressStatus progressItem = ProgressStatusService.ProgressBegin(s_notificationHelper.FacilityId, 3001, ProgressStatusOptions.StageNotAutoCompleted);

            try
            {
                #region Step 1: Setup of the stream and queue its start when the acquisition control is activated

                _StreamSetup();
                _StreamStart(illuminationSetting);

                #endregion Step 1: Setup of the stream and queue its start when the acquisition control is activated

                #region Step 2: Transfer and subsequently save data while acquiring

                // Without stream-to-RAM, frames are transferred and queued for saving while the
                // camera runs. With stream-to-RAM, the camera fills memory first and all transfer
                // happens in step 3.
                if (!isStreamToRam)
                {
                    _SaveStreamImagesWhileAcquiring(progressItem);
                }
                else
                {
                    _WaitForStreamToRamToComplete(progressItem);
                }

                #endregion

                #region Step 3 - 5: Cleanup after acquisition is complete or has been cancelled

                bool shouldSaveData = true;

                // If the stream is complete or the user has requested cancel...close the shutters.
                illuminationSetting.CloseAllActiveShutters();
                _areShuttersOpen = false;
                // The loops lower the target when fewer frames arrived, so a mismatch with the
                // local count or a pending cancel means an early stop. For example, if 100 frames
                // are requested and the run is cancelled at 40, the target becomes 40, the stream
                // is halted and the user is asked whether to keep the data.
                if ((NumberOfImagesToBeAcquired != numberOfImagesToBeAcquired) || _CancelProtocolIsPending())
                {
                    DeviceQueueManager.PushHaltStream(null);
                    DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
                    // With zero frames acquired, the data is discarded without asking.
                    DialogResult userResponse = (NumberOfImagesToBeAcquired == 0)
                        ? DialogResult.No
                        : QueryUser.DisplayYesNoDialog(
                            UserStrings.HighSpeedAcquisitionKeepAcquiredDataMessage,
                            DialogResult.Yes);
                    if (userResponse == DialogResult.No)
                    {
                        shouldSaveData = false;
                        KeepData = false;
                    }
                    else
                    {
                        // Keeping the data resets the status to acquire, so later cancel checks
                        // during saving see no pending cancel, and the progress item is resumed.
                        _acquisitionStatusMonitor.SetProtocolStatusToAcquire();
                        ProgressStatusService.RequestRun(progressItem);
                    }
                }

                // Completes the acquisition progress item and starts a saving item, then transfers
                // the frames not yet transferred and waits until the save queue drains.
                if (shouldSaveData)
                {
                    if (progressItem != null)
                    {
                        ProgressStatusService.ProgressComplete(progressItem);
                    }
                    progressItem = ProgressStatusService.ProgressBegin(s_notificationHelper.FacilityId, 3002, ProgressStatusOptions.StageNotAutoCompleted);
                    _QueueSaveOfRemainingStreamFrames(progressItem);
                    _WaitForQueuedSaveImagesToComplete(progressItem);
                }
                else
                {
                    _saveImagesManager.RequestCancel();
                }

                #endregion Step 3 - 5: Cleanup after acquisition is complete or has been cancelled
            }
            catch (AcquisitionFailureException x)
            {
                // Logged and reported as notification 1801 but not rethrown, so the job handler
                // continues to its pending-work loop.
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.LogOnly);
                s_notificationHelper.Error(1801,
                    x.Message);
            }
            finally
            {
                // Clears all device operations first, so nothing queued is left to run after the
                // stream ends.
                DeviceQueueManager.CancelAndClearAllOperations();
                if (_areShuttersOpen)
                {
                    illuminationSetting.CloseAllActiveShutters();
                }
                DeviceQueueManager.PushEndStream(null);
                DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
                _saveImagesManager.RequestCancel();
                ProgressStatusService.ProgressComplete(progressItem);
            }
        }

        /// <summary>
        /// The callback records whether the device queue reported an error. The setup is pushed
        /// with the target frame count, and the method waits for the queue to go idle before
        /// checking the flag.
        /// </summary>
        private void _StreamSetup()
        {
            bool setupErrorOccurred = false;

            DeviceQueueCallbackMethod setupCallback = delegate(DeviceQueueCallbackArgs args)
            {
                setupErrorOccurred = args.Message == DeviceQueueMessage.Error;
            };

            DeviceQueueManager.PushStreamSetup(NumberOfImagesToBeAcquired, setupCallback);
            DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);

            if (setupErrorOccurred)
            {
                throw new AcquisitionFailureException(UserStrings.HighSpeedErrorStreamSetup);
            }
        }

        /// <summary>
        /// Queues the illumination settings and sets the shutter flag before opening, so the
        /// finally block still closes them if opening throws.
        /// </summary>
        private void _StreamStart(IlluminationSetting illuminationSetting)
        {
            illuminationSetting.AddToQueue();
            _areShuttersOpen = true;

            // If the user has requested cancel...halt before setting up to stream.
            illuminationSetting.OpenAllActiveShutters();
            // A cancel here returns without starting the stream. The following loop then exits at
            // once and sets the target to 0, so step 3 discards the run without asking.
            if (_CancelProtocolIsPending())
            {
                return;
            }

            bool startErrorOccurred = false;
            DeviceQueueCallbackMethod startCallback = delegate(DeviceQueueCallbackArgs args)
            {
                startErrorOccurred = args.Message == DeviceQueueMessage.Error;
            };

            DeviceQueueManager.PushStreamStart(startCallback);
            DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
            if (startErrorOccurred)
            {
                throw new AcquisitionFailureException(UserStrings.HighSpeedErrorStreamStart);
            }
        }

        /// <summary>
        /// Pushes one wait for the whole capture. Its status callback updates the count of frames
        /// acquired, and the method polls until the queue goes idle, reporting progress only when
        /// the count changes.
        /// </summary>
        private void _WaitForStreamToRamToComplete(IProgressStatus progressItem)
        {
            bool waitErrorOccurred = false;
            int framesActuallyAcquired = 0;
            int previousFrameReported = -1;
            StreamStatusCallbackMethod streamStatusCallback = (active, fca) => framesActuallyAcquired = fca;

            DeviceQueueCallbackMethod stopCallback =
                (args => waitErrorOccurred = (args.Message == DeviceQueueMessage.Error));
                    

            DeviceQueueManager.PushWaitForStreamDone(NumberOfImagesToBeAcquired, streamStatusCallback, stopCallback);

            while (!DeviceQueueManager.IsQueueIdle)
            {
                if (previousFrameReported != framesActuallyAcquired)
                {
                    ProgressOperationState state = ProgressStatusService.ProgressContinue(progressItem,
                        framesActuallyAcquired, NumberOfImagesToBeAcquired);
                    previousFrameReported = framesActuallyAcquired;
                    // A cancel from the progress UI becomes a cancel request, which the check just
                    // below handles in the same pass.
                    if (state == ProgressOperationState.Canceled)
                    {
                        _acquisitionStatusMonitor.RequestCancel();
                    }
                }

                // When the user has requested cancel...halt.
                if (waitErrorOccurred || _CancelProtocolIsPending())
                {
                    // On a device error or a cancel, the pending wait is cleared and the queue
                    // drained before leaving the loop.
                    DeviceQueueManager.CancelAndClearAllOperations();
                    DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
                    break;
                }

                System.Threading.Thread.Yield();
            }

            // The target shrinks to what was captured; for example, a cancel after 250 of 1000
            // frames leaves 250 to transfer.
            NumberOfImagesToBeAcquired = framesActuallyAcquired;
            if (waitErrorOccurred)
            {
                throw new AcquisitionFailureException(UserStrings.HighSpeedErrorWaitForRam);
            }
        }

        /// <summary>
        /// Does nothing once every frame up to the target is queued. Only TStep and the plane's
        /// time index vary per frame, and there is always one channel. The image handler passes
        /// each frame's data to the save manager with its plane arguments, and the transfer
        /// callback counts arrivals or flags an error.
        /// </summary>
        private void _QueueTransferOfStreamImage(StreamStatusCallbackMethod statusCallback)
        {
            if (_numberOfFramesQueuedToTransfer < NumberOfImagesToBeAcquired)
            {
                Dictionary<string, object> snapMetaData = AcquisitionSnap.CreateSnapMetadata();
                snapMetaData.Add("ZStep", 0);
                snapMetaData.Add("TStep", _numberOfFramesQueuedToTransfer);
                snapMetaData.Add("ChannelStep", 0);
                snapMetaData.Add("StagePositionStep", 0);
                var imagePlaneLocation = new PlaneLocation(0, _numberOfFramesQueuedToTransfer, 0, 0);
                var planeReadyArgs = new AcquiredPlaneReadyEventArgs(_acquisitionID, imagePlaneLocation, 1 /* totalNumberOfChannels, it is always one in HighSpeed*/)
                                         {
                                             StageStepCompleted = true, 
                                             TimeStepCompleted = true, 
                                             IsForDisplay = false
                                         };
                DeviceQueueCallbackMethod transferCallback = args =>
                {
                    DeviceQueueMessage message = args.Message;
                    if (message == DeviceQueueMessage.StreamImageReady)
                    {
                        _saveImagesManager.QueueSaveIncomingImage(args);
                        _numberOfFramesTransferred++;
                    }
                    else
                    {
                        _transferImageErrorOccurred = true;
                    }
                };

                DeviceQueueManager.PushWaitForStreamImage(id => _saveImagesManager.QueueSaveImageData(id, planeReadyArgs),
                                                          _numberOfFramesQueuedToTransfer + 1, snapMetaData, statusCallback, transferCallback);
                _numberOfFramesQueuedToTransfer++;
            }
        }

        /// <summary>
        /// Blocks until the save manager holds fewer than the cap, so post-acquisition transfers
        /// cannot outrun saving.
        /// </summary>
        private void _WaitForSpaceInSaveQueue()
        {
            _saveImagesManager.WaitForSpecifiedSpaceInSaveQueue(_maxImagesInSaveQueue);
        }

        /// <summary>
        /// Loops while the stream runs, frames remain to transfer and no cancel is pending. The
        /// status values change only when the device queue calls the callback, which is passed with
        /// each queued transfer. Starting previousFrameReported at -1 forces a progress report on
        /// the first pass.
        /// </summary>
        private void _SaveStreamImagesWhileAcquiring(IProgressStatus progressItem)
        {
            bool streamRunning = true;
            int numberOfFramesAcquired = 0;
            int previousFrameReported = -1;
            StreamStatusCallbackMethod statCallback = (running, framesCountActual) =>
            {
                streamRunning = running;
                numberOfFramesAcquired = framesCountActual;
            };

            while (streamRunning && (_numberOfFramesTransferred < NumberOfImagesToBeAcquired) &&
                   !_CancelProtocolIsPending())
            {
                if (numberOfFramesAcquired != previousFrameReported)
                {
                    ProgressOperationState state = ProgressStatusService.ProgressContinue(progressItem,
                        numberOfFramesAcquired, NumberOfImagesToBeAcquired);
                    previousFrameReported = numberOfFramesAcquired;
                    if (state == ProgressOperationState.Canceled)
                    {
                        _acquisitionStatusMonitor.RequestCancel();
                        break;
                    }
                }

                if (_transferImageErrorOccurred)
                {
                    NumberOfImagesToBeAcquired = _numberOfFramesTransferred;
                    break;
                }
                // Keeps at most two transfers ahead of completed ones, and only while the save
                // queue has room. For example, with 5 transferred and 6 queued, 6 < 7 so one more
                // is queued; at 7 queued the loop yields.
                if ((_numberOfFramesQueuedToTransfer < (_numberOfFramesTransferred + 2)) &&
                    _saveImagesManager.IsQueuedCountSmallerThanMaxCount(_maxImagesInSaveQueue))
                {
                    _QueueTransferOfStreamImage(statCallback);
                }
                else
                {
                    System.Threading.Thread.Yield();
                }
            }
            // After the loop, the target becomes the last acquired count reported by the status
            // callback.
            NumberOfImagesToBeAcquired = numberOfFramesAcquired;
        }

        /// <summary>
        /// Queues a transfer for every frame not yet queued, waiting for save space before each
        /// one, then waits until every queued frame has been transferred. checkProgress reports
        /// progress and moves the deadline on each new transfer, throws after the timeout with no
        /// change, and lowers the target on a transfer error.
        /// </summary>
        private void _QueueSaveOfRemainingStreamFrames(IProgressStatus progressItem)
        {
            int lastFrameTransferred = -1;
            DateTime timeoutLimit = DateTime.Now.AddMilliseconds(_frameTransferTimeoutInMs);

            Action checkProgress = delegate
                                       {
                                           if (_numberOfFramesTransferred != lastFrameTransferred)
                                           {
                                               ProgressOperationState state = ProgressStatusService.ProgressContinue(progressItem,
                                                                                _numberOfFramesTransferred, NumberOfImagesToBeAcquired);
                                               lastFrameTransferred = _numberOfFramesTransferred;
                                               timeoutLimit = DateTime.Now.AddMilliseconds(_frameTransferTimeoutInMs);
                                               if (state == ProgressOperationState.Canceled)
                                               {
                                                   _acquisitionStatusMonitor.RequestCancel();
                                               }
                                           }
                                           else if (DateTime.Now >= timeoutLimit)
                                           {
                                               throw new AcquisitionFailureException(UserStrings.HighSpeedErrorSaveTimeout);
                                           }
                                           else if (_transferImageErrorOccurred)
                                           {
                                               NumberOfImagesToBeAcquired = _numberOfFramesTransferred;
                                           }
                                       };
            // Because lastFrameTransferred starts at -1, this first call always reports progress
            // and starts the deadline from the current count.
            checkProgress();

            while (_numberOfFramesQueuedToTransfer < NumberOfImagesToBeAcquired)
            {
                _WaitForSpaceInSaveQueue();
                _QueueTransferOfStreamImage(null);
                checkProgress();
                // A cancel while saving asks whether to save everything. No stops queuing and
                // shrinks the target to the frames already queued; Yes resets the status and the
                // deadline.
                if (_CancelProtocolIsPending())
                {
                    DialogResult responseToUser = QueryUser.DisplayYesNoDialog(UserStrings.HighSpeedAcquisitionSaveAllDataMessage,
                       DialogResult.Yes);
                    if (responseToUser == DialogResult.No)
                    {
                        NumberOfImagesToBeAcquired = _numberOfFramesQueuedToTransfer;
                        break;
                    }
                    else
                    {
                        _acquisitionStatusMonitor.SetProtocolStatusToAcquire();
                        timeoutLimit = DateTime.Now.AddMilliseconds(_frameTransferTimeoutInMs);
                    }
                }
            }

            // A fresh deadline, so time spent queuing does not count against the final wait.
            timeoutLimit = DateTime.Now.AddMilliseconds(_frameTransferTimeoutInMs);
            // Ends when transfers reach the target. A transfer error lowers the target so the loop
            // can end, and a stall throws from checkProgress.
            while (_numberOfFramesTransferred < NumberOfImagesToBeAcquired)
            {
                checkProgress();
                System.Threading.Thread.Yield();
            }
        }

        /// <summary>
        /// Remaining work is the save queue plus the series plane dictionary, and progress is the
        /// target minus that. For example, 100 frames with 30 remaining shows 70 of 100. The
        /// deadline starts at MaxValue and is set only when the remaining count changes, which
        /// always happens on the first pass because of the -1 start.
        /// </summary>
        private void _WaitForQueuedSaveImagesToComplete(IProgressStatus progressItem)
        {
            int lastSaveQueueSize = -1;
            DateTime timeoutLimit = DateTime.MaxValue;

            while (_saveImagesManager.AreImagesQueued())
            {
                int itemsInQueueForSave = _saveImagesManager.SaveImagesQueueSize +
                                          _saveImagesManager.SeriesPlaneDictionarySize;
                if (itemsInQueueForSave != lastSaveQueueSize)
                {
                    ProgressStatusService.ProgressContinue(progressItem,
                        NumberOfImagesToBeAcquired - itemsInQueueForSave, NumberOfImagesToBeAcquired);
                    lastSaveQueueSize = itemsInQueueForSave;
                    timeoutLimit = DateTime.Now.AddMilliseconds(_frameTransferTimeoutInMs);
                }

                if (DateTime.Now >= timeoutLimit)
                {
                    throw new AcquisitionFailureException(UserStrings.HighSpeedErrorSaveTimeout);
                }

                System.Threading.Thread.Yield();
            }
        }

        /// <summary>
        /// Polling stays off for the whole run and is turned back on in finally, even on failure.
        /// After the stream, ReportAlive is called every few milliseconds until device and save
        /// work drain. A failure caught here is logged and reported, then rethrown wrapped, so the
        /// completion handler sees it in e.Error.
        /// </summary>
        private void _HandleProtocolRunnerJob(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            AcquisitionManager.Manager.SetPollingAllowable(false);
            try
            {
                _acquisitionID = (int) e.Argument;
                _PerformCameraStream();

                while (_ThereIsPendingProtocolWork())
                {
                    _protocolJob.ReportAlive();
                    System.Threading.Thread.Sleep(_saveImagesSleepTimeMs);
                }

                _protocolJob.ReportAlive();
            }
            catch (AcquisitionFailureException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.LogAndReport);
                throw new AcquisitionFailureException("Camera stream acquisition failed", x);
            }
            finally
            {
                AcquisitionManager.Manager.SetPollingAllowable(true);
            }
        }

        #endregion Protocol Core Functionality
    }
}
