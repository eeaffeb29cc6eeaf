using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using BelleRo.ErrorHandling;
using BelleRo.FileEngine;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Licensing;
using BelleRo.PersistentStorage;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using License = BelleRo.Licensing.License;

namespace BelleRo.Acquisition
{
    /// <summary>
    /// Acts as an aggregator and dispatcher for the various protocol objects available to the user.  In addition
    /// to storing protocols and managed the "when do we use this protocol" issues, this class handles some other
    /// pieces of protocol buisness, such as saving and loading protocol data to an external file.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ProtocolManager : ParameterSuite
    {
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper("AcquisitionProtocolManager");
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ProtocolManager));

        private const int _saveImagesCancelTimeoutMs = 5000; // Time to wait for the save images thread to finish before giving up
        private const int _saveImagesSleepTimeMs = 2;        // Amount of time to sleep between checking for more save images work

        private const string TempProtocolFileName = "TempProtocolFile.xml";
        
        private const string ResourceFacilityName = "AcquisitionProtocolManager";

        private const int _workerThreadShutdownTime = 350; // The amount of time we wait before forcing the thread to shut down

        /// <summary>
        /// A signal-sequence number for output images.
        /// </summary>
        /// <remarks>
        /// We use this counter to try to guarantee that no two output images
        /// get the same file name.  We do this because otherwise, for instance,
        /// repeated high-speed acquisitions later in a single day will produce
        /// duplicates of the day's earlier file names, and attempting to overwrite
        /// the files in TIFF format will fail.
        /// </remarks>
        private int _sequentialFilenameCounter = 1;

        private BackgroundJobRunner _protocolJob;
        private BackgroundJobRunner _saveImagesJob;

        private readonly SaveImagesManager _saveImagesManager;
        private readonly AcquisitionStatusMonitor _acquisitionStatusMonitor;

        /// <summary>
        /// Creates the protocols, the worker jobs they run on and the acquisition mode selector.
        /// </summary>
        /// <param name="savePixelsAction">delegate used to save acquired pixels to disk</param>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ProtocolManager(Action<string, Pixels, Dictionary<string, object>> savePixelsAction)
            : base(ResourceFacilityName)
        {
            SavePixelsAction = savePixelsAction;

            _protocolJob = ThreadManager.CreateJobRunner("Acquisition Protocol");
            _saveImagesJob = ThreadManager.CreateJobRunner("Save Acquisition Images");
            _saveImagesManager = new SaveImagesManager(_saveImagesJob, _protocolJob.ReportAlive);
            _acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;

            MultidimensionalProtocol = new MultidimensionalProtocol(_protocolJob, _saveImagesManager, _HandleAcquisitionCompleted, _acquisitionStatusMonitor, new AutofocusRunner(), new FocusStabilizerRunner());
            AddParameter(MultidimensionalProtocol);

            InteractiveProtocol = new InteractiveProtocol(_protocolJob, _saveImagesManager, _HandleAcquisitionCompleted, _acquisitionStatusMonitor, new AutofocusRunner(), new FocusStabilizerRunner());
            AddParameter(InteractiveProtocol);

            FrapProtocol = new FrapProtocol(_protocolJob, _saveImagesManager, _HandleAcquisitionCompleted, _acquisitionStatusMonitor, new AutofocusRunner(), new FocusStabilizerRunner());
            AddParameter(FrapProtocol);

            HighSpeedAcquisitionRunner = new HighSpeedAcquisitionRunner(_protocolJob, _saveImagesManager, _HandleAcquisitionCompleted);
            HighSpeedAcquisitionSettings = HighSpeedAcquisitionRunner.HighSpeedSettings;
            AddParameter(HighSpeedAcquisitionRunner);

            AcquisitionMode = FixedEnumParameter<AcquisitionModeType>.Create(
                this,
                "AcquisitionMode",
                UserStrings.AcquisitionModeDisplayName,
                UserStrings.AcquisitionModeDescription,
                Facets.Available | Facets.Visible | Facets.Validity | Facets.Value,
                0,
                null);
            AcquisitionMode.ValuePropertyChanged += _OnAcquisitionModeValueChanged;

            AcquisitionManager manager = AcquisitionManager.Manager;
            AcquisitionMode.AddDependencyOn(manager.AcquisitionStatusMonitor.Status, _HandleStatusChangeDependencyForMode);

            AcquisitionManager.ActiveCameraChanged += _HandleActiveCameraChange;

            ActiveProtocol = null;
            _ForceSetMode(AcquisitionModeType.Multidimensional);
        }

        /// <summary>
        /// The maximum amount of accumulated data allowed in the queue for saving images.
        /// </summary>
        public int SaveImagesQueueMaxSizeMB
        {
            get { return _saveImagesManager.SaveImagesQueueMaxSizeMB; }
            set { _saveImagesManager.SaveImagesQueueMaxSizeMB = value; }
        }

        /// <summary>
        /// The maximum number of images in time steps allowed in the queue for saving images (at least 1).
        /// </summary>
        public int SaveImagesQueueMaxImagesInTimeSteps
        {
            get { return _saveImagesManager.SaveImagesQueueMaxImagesInTimeSteps; }
            // Values below 1 are clamped to 1, so the queue can always hold at least one time
            // step.
            set { _saveImagesManager.SaveImagesQueueMaxImagesInTimeSteps = Math.Max(1, value);}
        }

        #region Protocols
        /// <summary>
        /// Determines the type of protocol currently in use
        /// </summary>
        public FixedEnumParameter<AcquisitionModeType> AcquisitionMode { get; private set; }

        /// <summary>
        /// The high-speed acquisition settings.
        /// </summary>
        /// <remarks>
        /// These are the settings held by the high-speed acquisition runner.
        /// </remarks>
        public HighSpeedAcquisitionSettings HighSpeedAcquisitionSettings { get; private set; }

		public HighSpeedAcquisitionRunner HighSpeedAcquisitionRunner { get; private set; }

        /// <summary>
        /// Provides access to the multidimensional acquisition protocol
        /// </summary>
        public MultidimensionalProtocol MultidimensionalProtocol { get; private set; }

        /// <summary>
        /// Provides access to the single-snap acquisition protocol
        /// </summary>
        public InteractiveProtocol InteractiveProtocol { get; private set; }

        public FrapProtocol FrapProtocol { get; private set; }
        #endregion Protocols

        /// <summary>
        /// Sets the illumination setting on the SnapStates object in the current channel
        /// if the incoming setting is different from the one in the snap state.
        /// </summary>
        public void ApplyIlluminationSetting(IlluminationSetting newSetting)
        {
            // Returns early when there is no setting, no active protocol, or the snap state cannot
            // be modified.
            if (newSetting == null || ActiveProtocol == null || !ActiveProtocol.ChannelSeries.SnapStateAccess.GetIsModifiable())
            {
                // Abort on no changes to make.
                // If there is no proper active protocol, then there is no object to which we can write the value.
                return;
            }

            ChannelSettings settings = ActiveProtocol.ChannelSeries.ChannelSettingsCollection.SelectedParameter;
            bool protocolIsActive = _acquisitionStatusMonitor.IsProtocolActive;

            // The setting is left alone while a protocol acquisition is running, and reference
            // equality skips assigning the same instance.
            if (protocolIsActive == false && settings != null && settings.IlluminationSetting != newSetting)
            {
                settings.IlluminationSetting = newSetting;
            }
        }

        #region Incoming images directory configuration
        internal string IncomingImagesDirectory { get; private set; }

        /// <summary>
        /// Specifies the text of the incoming images directory, and validates it.
        /// Ensures that exceptions related to the directory specification will never be thrown from here.
        /// Instead, if there is a problem with the specified directory name, the scratch folder is used, instead.
        /// The files in the previous incoming images directory are deleted first.
        /// </summary>
        public void SetIncomingImagesDirectory(string newDirectory)
        {
            // A null argument always falls through, so it is passed on to validation and then
            // falls back to the temp scratch folder.
            if (newDirectory != null && newDirectory == IncomingImagesDirectory)
            {
                return;
            }

            // Old files are deleted before the new directory is validated, so they are gone even
            // if validation falls back to temp.
            _CleanCurrentIncomingImagesDirectory(false);
            _ValidateAndSetIncomingImagesDirectory(newDirectory);
        }

        /// <summary>
        /// Validate and set the incoming images directory.
        /// If the directory doesn't already exist, attempt to create it.
        /// </summary>
        private void _ValidateAndSetIncomingImagesDirectory(string directory)
        {
            bool validationSucceeded = _QuietlyCreateDirectoryTree(directory);
            if (validationSucceeded)
            {
                IncomingImagesDirectory = directory;
            }
            else
            {
                // If we have any problems specifying the directory, fall back to TEMP.
                IncomingImagesDirectory = Path.Combine(Path.GetTempPath(), UserStrings.ScratchFolderName);

                // The fallback creation result is ignored; if even the temp scratch folder cannot
                // be created, IncomingImagesDirectory still points at it.
                _QuietlyCreateDirectoryTree(IncomingImagesDirectory);

                s_notificationHelper.Warning(NotificationId.OnFailureToSetIncomingImagesDirectory, directory, IncomingImagesDirectory);
            }
        }

        /// <summary>
        /// Returns true if the directory exists or was created, false otherwise.  Exceptions aren't
        /// reported to the caller, because the calling context can't do anything about it
        /// anyway.
        /// </summary>
        private bool _QuietlyCreateDirectoryTree(string directory)
        {
            if (Directory.Exists(directory))
            {
                return true;
            }

            try
            {
                Directory.CreateDirectory(directory);
            }
            catch (ArgumentException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
            }
            catch (PathTooLongException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
            }
            catch (DirectoryNotFoundException ex)
            {
                // Not expected according to the documentation, but could conceivably
                // happen if there is a contention between two processes at startup.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
            }
            catch (NotSupportedException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
            }
            catch (IOException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
            }
            catch (UnauthorizedAccessException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
            }

            // Success is measured by existence afterwards, which also covers another process
            // creating the directory after a failed attempt.
            return Directory.Exists(directory);
        }
        #endregion Incoming images directory configuration

        /// <summary>
        /// Returns the protocol instance presently in use, or null if no protocol has been selected.
        /// </summary>
        public IAcquisitionProtocol ActiveProtocol { get; private set; }

        #region Acquire related methods

        /// <summary>
        /// The callback added to AcquisitionMode's ValuePropertyChanged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">event data</param>
        private void _OnAcquisitionModeValueChanged(object sender, ValuePropertyChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            _ForceSetMode((AcquisitionModeType) e.NewValue);
        }

        /// <summary>
        /// Performs the common operations needed before each acquisition.
        /// </summary>
        public void PrepareForAcquire()
        {
            // Checks run in this order: camera loaded, then no snap or protocol busy, then live
            // mode stopped, so a failed check leaves live mode running.
            if (!AcquisitionManager.Manager.IsCameraLoaded)
            {
                throw new AcquisitionFailureException("Cannot acquire without an active camera");
            }

            if (_acquisitionStatusMonitor.IsInSingleSnap || _acquisitionStatusMonitor.IsProtocolActive)
            {
                throw new AcquisitionFailureException("Cannot start acquisition while another acquisition is active.");
            }

            if (AcquisitionManager.Manager.AcquisitionStatusMonitor.IsInLiveMode)
            {
                AcquisitionManager.Manager.Live.StopLive();
            }

            // If the mouse wheel is locked, unlock it.
            MouseWheelControlDeviceSettings mouseWheelControlSettings = AcquisitionManager.MouseWheelControlDeviceSettings;
            if (mouseWheelControlSettings != null && mouseWheelControlSettings.IsMouseWheelLocked.GetValue())
            {
                mouseWheelControlSettings.IsMouseWheelLocked.SetValue(false);
            }

            // This throws a NullReferenceException if no protocol is active.
            ActiveProtocol.PrepareForAcquire();
        }

        /// <summary>
        /// Starts a sequence configured from the UI
        /// </summary>
        /// <param name="acquisitionId">A unique identifier to use for the acquisition IDs handed out by
        /// the protocol to identify when an acquisition is happening.</param>
        public void BeginAcquire(int acquisitionId)
        {
            // The save job starts lazily and stays running across acquisitions until
            // _HandleAcquisitionCompleted cancels it, so only one saver loop runs at a time.
            if (!_saveImagesJob.IsBusy)
            {
                _saveImagesJob.BeginJob(new Action<object, DoWorkEventArgs>(_HandleProtocolSaveImagesJob), null);
            }

            // The status is set to acquire before the protocol starts, so PrepareForAcquire
            // rejects overlapping starts. The started event is marshalled to the application
            // context.
            _acquisitionStatusMonitor.SetProtocolStatusToAcquire();

            ActiveProtocol.BeginAcquire(acquisitionId);

            AppContext.Invoke(new Action(_RaiseAcquisitionStartedEvent));
        }

        /// <summary>
        /// This callback is invoked when the active camera is changed.
        /// </summary>
        private void _HandleActiveCameraChange(object sender, EventArgs e)
        {
            RefreshCameraConnection();
        }

        /// <summary>
        /// Tells each of the protocols that the camera has changed, and refreshes the camera connection of the active protocol.
        /// </summary>
        internal void RefreshCameraConnection()
        {
            MultidimensionalProtocol.SetCameraChanged();
            HighSpeedAcquisitionRunner.SetCameraChanged();
            InteractiveProtocol.SetCameraChanged();
            FrapProtocol.SetCameraChanged();

            if (ActiveProtocol != null)
            {
                ActiveProtocol.RefreshCameraConnection();
            }
        }

        /// <summary>
        /// Stores the device parameter information in the channel series of the active protocol.
        /// </summary>
        internal void StoreDeviceParameterInformation()
        {
            if (ActiveProtocol != null)
            {
                ActiveProtocol.ChannelSeries.StoreDeviceParameterInformation();
            }
        }

        /// <summary>
        /// Recalls the device parameter information in the channel series of the active protocol.
        /// </summary>
        internal void RecallDeviceParameterInformation()
        {
            if (ActiveProtocol != null)
            {
                ActiveProtocol.ChannelSeries.RecallDeviceParameterInformation();
            }
        }

        /// <summary>
        /// Informs the protocol that some changes have been made to the state of device constraints
        /// in the acquisition channel series, and it should be updated to reflect those changes.
        /// </summary>
        internal void UpdateAcquisitionChannelParametersAvailability()
        {
            if (ActiveProtocol != null)
            {
                ActiveProtocol.ChannelSeries.UpdateChannelParametersAvailability();
            }
        }
        #endregion Acquire Related functions

      /// <summary>
      /// Performs the actions expected by the acquisition manager when the user selects an SnapState or sets an EPI configuration.
      /// If the selected illumination setting differs from the one in the active channel, the channel applies it;
      /// the channel device setting is applied if the channel device is not initialized.
      /// </summary>
      public void ApplyActiveChannelSetting()
      {
          if (ActiveProtocol != null)
          {
              ChannelSettings channelSettings = ActiveProtocol.ActiveChannel;
              if (channelSettings != null)
              {
                  IlluminationSetting iSetting = AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter;
                  if (channelSettings.IlluminationSetting != iSetting)
                  {
                      channelSettings.ApplyIlluminationSetting();
                  }

                  if (!channelSettings.IsChannelDeviceInitialized)
                  {
                      channelSettings.ApplyDeviceSetting();
                  }
              }
          }
      }
        
        /// <summary>
        /// Callback to determine when we decide that the mode selector is or is not modifiable, per
        /// the state of the AcquisitionStatusMonitor.Status.
        /// </summary>
        /// <param name="facets">we only care about the "isModifiable" facet</param>
        private void _HandleStatusChangeDependencyForMode(Facets facets)
        {
            if (facets == Facets.Modifiable)
            {
                AcquisitionManager manager = AcquisitionManager.Manager;
                AcquisitionMode.SetIsModifiable(manager.AcquisitionStatusMonitor.IsAcquireAvailable);
            }
        }

        #region Acquired Plane Related Events
        /// <summary>
        /// This event is fired for each image plane acquired while in interactive acquisition mode.
        /// </summary>
        public event EventHandler<AcquiredPlaneReadyEventArgs> SingleImagePlaneReady;

        /// <summary>
        /// Similar to <see cref="SingleImagePlaneReady"/> event, except that this event is fired outside of
        /// interactive mode for image planes acquired with an acquisition ID of zero.
        /// </summary>
        public event EventHandler<AcquiredPlaneReadyEventArgs> SnapAcquiredPlaneReady;
        #endregion Acquired Plane Related Events

        /// <summary>
        /// Controls whether the gui should be allowed to update the display during acquisition.
        /// This return true if the user has disabled updates, or when not acquiring from the
        /// multidimensional acquisition protocol.
        /// </summary>
        public bool IsDisplayUpdateDisabled
        {
            get
            {
                // Any mode except multidimensional always reports display updates as disabled.
                if (AcquisitionMode.GetValueAsEnum() != AcquisitionModeType.Multidimensional)
                {
                    return true;
                }
                return MultidimensionalProtocol.IsDisplayUpdateDisabled.GetValue();
            }
        }

        /// <summary>
        /// Returns the dimension of the Z-stack in the <i>acquired</i> images.  This check is necessary because
        /// temporary modification of the parameter is required to datasetize the images, and the user
        /// may be mid-modifications of this setting when the acquisition triggers an update of the images.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public int AcquiredDatasetZStepCount
        {
            get
            {
                ZSeries zSeries = MultidimensionalProtocol.ZSeries;
                // For other modes, or when the Z series is unused or unavailable, the dataset has
                // a single Z plane.
                if (AcquisitionMode.GetValueAsEnum() != AcquisitionModeType.Multidimensional ||
                    !zSeries.IsSeriesUsed.GetValue() || !zSeries.IsSeriesUsed.GetIsAvailable())
                {
                    return 1;
                }
                return zSeries.NumberOfSteps.GetValue();
            }
        }
        /// <summary>
        /// Returns the dimension of the Stage repeat in the <i>acquired</i> images.  This check is necessary because
        /// temporary modification of the parameter is required to datasetize the images, and the user
        /// may be mid-modifications of this setting when the acquisition triggers an update of the images.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public int AcquiredDatasetStageStepCount
        {
            get
            {
                StageSeries stageSeries = MultidimensionalProtocol.StageSeries;
                if (AcquisitionMode.GetValueAsEnum() != AcquisitionModeType.Multidimensional ||
                    !stageSeries.IsSeriesUsed.GetValue() || !stageSeries.IsSeriesUsed.GetIsAvailable())
                {
                    return 1;
                }
                return stageSeries.NumberOfSteps.GetValue();
            }
        }

        /// <summary>
        /// Return a list of wavelength settings according to the mode of the protocol, with the channel
        /// names and the wavelengths of their illumination settings.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly")]
        public IList<Channel> AcquiredDatasetChannelList
        {
            get
            {
                var result = new List<Channel>();
                switch(AcquisitionMode.GetValueAsEnum())
                {
                case AcquisitionModeType.HighSpeedAcquisition:
                    IlluminationSetting initialSetting = HighSpeedAcquisitionSettings.InitialIlluminationSetting;
                    // High-speed mode reports one channel, index 0, taken from the initial
                    // illumination setting.
                    result.Add(new Channel(0, initialSetting.Name.GetValue(), initialSetting.Wavelength.GetValue()));
                    break;

                case AcquisitionModeType.Multidimensional:
                    SelectableCollectionParameter<ChannelSettings> settings = MultidimensionalProtocol.ChannelSeries.ChannelSettingsCollection;
                    for (int i = 0, ie = settings.Count; i < ie; i++)
                    {
                        ChannelSettings channel = settings[i];
                        IlluminationSetting setting = channel.IlluminationSetting;
                        result.Add(new Channel(i, channel.Name.GetValue(), setting.Wavelength.GetValue()));
                    }
                    break;
                case AcquisitionModeType.Interactive:
                    SelectableCollectionParameter<ChannelSettings> interactiveSettings = InteractiveProtocol.ChannelSeries.ChannelSettingsCollection;
                    for (int i = 0, ie = interactiveSettings.Count; i < ie; i++)
                    {
                        ChannelSettings channel = interactiveSettings[i];
                        IlluminationSetting setting = channel.IlluminationSetting;
                        result.Add(new Channel(i, channel.Name.GetValue(), setting.Wavelength.GetValue()));
                    }
                    break;
                case AcquisitionModeType.Frap:
                    SelectableCollectionParameter<ChannelSettings> frapSettings = FrapProtocol.ChannelSeries.ChannelSettingsCollection;
                    for (int i = 0, ie = frapSettings.Count; i < ie; i++)
                    {
                        ChannelSettings channel = frapSettings[i];
                        IlluminationSetting setting = channel.IlluminationSetting;
                        result.Add(new Channel(i, channel.Name.GetValue(), setting.Wavelength.GetValue()));
                    }
                    break;
                }

                return result;
            }
        }

        /// <summary>
        /// This event is fired for planes that are acquired within a series event (such as a time lapse or a Z-stack).  The event is fired each time
        /// a plane in the series is acquired.
        /// </summary>
        public event EventHandler<AcquiredPlaneReadyEventArgs> SeriesAcquiredPlaneReady;

        #region Save Images
        /// <summary>
        /// A caller-registered delegate to save the given pixels data to disk in the given file name.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public Action<string, Pixels, Dictionary<string, object>> SavePixelsAction { get; set; }

        /// <summary>
        /// Saves the given pixels to disk, generating a new unique file name.
        /// </summary>
        /// <returns>The file name the pixels were saved to</returns>
        private string _SaveAcquiredPixels(Pixels pixels, Dictionary<string, object> metadata, string destinationDirectory, bool isThumbnail)
        {
            // The file name is reserved before the save, so a failed save still uses up a counter
            // value.
            string filename = _GetNextImageFileName(destinationDirectory, isThumbnail);
            try
            {
                // When no save delegate is registered, nothing is written but the file name is
                // still returned as if it had been saved.
                if (SavePixelsAction != null)
                {
                    SavePixelsAction(filename, pixels, metadata);
                }
            }
            catch (FileEngineException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.UnexpectedOutcome);
                throw new AcquisitionFileWriteException(
                    string.Format(CultureInfo.CurrentCulture, "Could not save acquired data to {0}", filename), ex);
            }
            return filename;
        }

        private string _GetNextImageFileName(string directory, bool isThumbnail)
        {
            string file;
            // The date is taken once, so every retry in this loop uses the same day even if
            // midnight passes.
            var currentTime = DateTime.Now;

            // The counter always advances, even when a name is skipped, and the loop retries until
            // a name is not already on disk. For example, counter 42 on 5 March 2024 gives
            // Image_20240305_0000000042.tif, and a thumbnail adds .tn before the extension.
            do { 
              string fileNameTemplate = "Image_{0:D4}{1:D2}{2:D2}_{3:D10}{4}.tif";
              string fileName = string.Format(
                  CultureInfo.InvariantCulture,
                  fileNameTemplate,
                  currentTime.Year,
                  currentTime.Month,
                  currentTime.Day,
                  _sequentialFilenameCounter++,
                  isThumbnail ? ".tn" : string.Empty
              );

              file = Path.Combine(directory, fileName);
            } while (File.Exists(file));

            return file;
        }

        /// <summary>
        /// Deletes the file with no exceptions, errors are reported as expected outcomes
        /// </summary>
        private static void _TryDelete(string filename)
        {
            // 'filename' might be null if a previous save attempt failed.
            try
            {
                if (filename != null && File.Exists(filename))
                {
                    File.Delete(filename);
                }
            }
            catch (ArgumentNullException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ExpectedOutcome);
            }
            catch (ArgumentException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ExpectedOutcome);
            }
            catch (DirectoryNotFoundException e)
			{
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ExpectedOutcome);
			}
			catch (PathTooLongException e)
			{
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ExpectedOutcome);
			}
			catch (IOException e)
			{
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ExpectedOutcome);
			}
			catch (NotSupportedException e)
			{
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ExpectedOutcome);
			}
			catch (UnauthorizedAccessException e)
			{
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ExpectedOutcome);
			}
        }

        /// <summary>
        /// This method can be invoked by protocol classes to write acquired images to disk and then raise the
        /// AcquiredPlaneReady event (the method does both).
        /// </summary>
        [CodeCoverageIgnore]
        internal void SaveAcquiredImageData(AcquiredPlaneReadyEventArgs acquiredPlaneReadyEventArgs)
        {
            /** First tell the handler to wait for us */
            acquiredPlaneReadyEventArgs.Hold();

            s_log.LogAtLevel(LogLevel.Info, "Timing: Saving acquired image to disk", DateTime.Now);

            try
            {
                _WriteAcquiredData(acquiredPlaneReadyEventArgs);
            }
            catch (AcquisitionFileWriteException ex)
            {
                // A write failure is retried once only if the scratch directory has disappeared;
                // the retry is not guarded, so a second failure propagates to the caller.
                if (!Directory.Exists(IncomingImagesDirectory))
                {
                    // Attempt to recreate the missing directory, then try once more.
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
                    // Passing the current directory recreates it, or, if that fails, switches to
                    // the temp scratch folder with a warning.
                    _ValidateAndSetIncomingImagesDirectory(IncomingImagesDirectory);

                    _WriteAcquiredData(acquiredPlaneReadyEventArgs);
                }
                else
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Expected_UIHandled);
                    throw;
                }
            }

            EventHandler<AcquiredPlaneReadyEventArgs> handler;
            // Interactive mode always uses SingleImagePlaneReady; otherwise acquisition ID 0 marks
            // a snap and any other ID marks a series plane.
            if (AcquisitionMode.GetValueAsEnum() == AcquisitionModeType.Interactive)
            {
                // The interactive acquisition protocol always raise the simple image acquired event, regardless of acquistion ID
                handler = SingleImagePlaneReady;
            }
            else if (acquiredPlaneReadyEventArgs.AcquisitionId == 0)
            {
                handler = SnapAcquiredPlaneReady;
            }
            else
            {
                handler = SeriesAcquiredPlaneReady;
            }

            s_log.LogAtLevel(LogLevel.Info, "Timing: Raise plane ready event");

            // The handler is read once here, so subscribers added after this point miss this
            // plane.
            Action<AcquiredPlaneReadyEventArgs> delayedAction = (AcquiredPlaneReadyEventArgs args) =>
            {
                if (handler != null)
                {
                    handler(this, args);
                }

                // Release the event data, allowing the waiting side to carry on.
                args.Release();

                _acquisitionStatusMonitor.PlaneReadyEventHandled();
            };

            // The queued count is raised before BeginInvoke, so the handled call from the delegate
            // can never come before it.
            _acquisitionStatusMonitor.PlaneReadyEventQueued();

            // Raise the event asynchronously on the application context.
            AppContext.BeginInvoke(delayedAction, acquiredPlaneReadyEventArgs);

            s_log.LogAtLevel(LogLevel.Info, "Timing: Saving acquired image to disk - complete", DateTime.Now);
        }

        private void _WriteAcquiredData(AcquiredPlaneReadyEventArgs acquiredPlaneReadyEventArgs)
        {
            AcquisitionData acqData = acquiredPlaneReadyEventArgs.ImageData;

            string primarySaveLocation = null, thumbnailSaveLocation = null;
            try
            {
                // The primary image is written before the thumbnail. If the thumbnail fails, the
                // catch below removes the primary file too, so no half pair is left behind.
                primarySaveLocation = _SaveAcquiredPixels(acqData.Pixels, acqData.Metadata, IncomingImagesDirectory, false);

                Pixels thumbnailPixels = DisplayProcessing.CreateThumbnail(acqData.Pixels);
                thumbnailSaveLocation = _SaveAcquiredPixels(thumbnailPixels, acqData.Metadata, IncomingImagesDirectory, true);

                acquiredPlaneReadyEventArgs.SourceFileName = primarySaveLocation;
                acquiredPlaneReadyEventArgs.ThumbnailFileName = thumbnailSaveLocation;

                acquiredPlaneReadyEventArgs.ThumbnailData = new AcquisitionData(thumbnailPixels, acqData.Metadata);
            }
            catch (AcquisitionFileWriteException ex)
            {
                // deleting files that were not saved is a no-op
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Expected_UIHandled);
                // A location is still null if its save threw before returning, and _TryDelete
                // skips null, so only files actually written are removed.
                _TryDelete(thumbnailSaveLocation);
                _TryDelete(primarySaveLocation);
                throw; // rethrow exception after clean-up for upper layers to handle
            }
        }

        /// <summary>
        /// This method is run by the save images job.  This simple method
        /// scans the SaveImages queue and writes any items found there to disk.
        /// </summary>
        /// <param name="backgroundWorker">the object that raised this event</param>
        /// <param name="args">event data</param>
        private void _HandleProtocolSaveImagesJob(object backgroundWorker, DoWorkEventArgs args)
        {
            while (_saveImagesJob.CancellationPending == false)
            {
                _saveImagesJob.ReportAlive();

                // Peek and Remove are separate calls, so an item stays queued while it is being
                // written; it is removed even when the write fails, so the loop never retries one
                // image forever.
                AcquiredPlaneReadyEventArgs acquiredPlaneData = _saveImagesManager.PeekNextItem();
                if (acquiredPlaneData != null)
                {
                    try
                    {
                        SaveAcquiredImageData(acquiredPlaneData);
                    }
                    catch (AcquisitionFileWriteException ex)
                    {
                        // Cancel the acquisition so that it does not go on without its images being saved
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
                        // A failed write cancels the acquisition but keeps this loop running until
                        // cancellation is pending.
                        _acquisitionStatusMonitor.RequestCancel();
                        s_notificationHelper.Error(
                            NotificationId.FileWriteFailureDuringAcquisition,
                            UserStrings.AcquisitionFunctionName,
                            ex.ToString()
                        );
                    }
                    _saveImagesManager.RemoveNextItem();
                }
                else
                {
                    // No work to do, sleep to give Acquire function some time (Note this function
                    // is running on a detached thread)
                    Thread.Sleep(_saveImagesSleepTimeMs);
                }
            }
        }
        #endregion Save Images

        /// <summary>
        /// Cancel and force the threads to shutdown
        /// </summary>
        private void _TerminateWorkerThreads()
        {
            // Synchronous shutdown of worker threads
            _protocolJob.BeginCancelJob();
            // Each job is cancelled and force-stopped after 350 ms and then set to null, so no
            // other member may use the jobs after Shutdown.
            _protocolJob.CancelAndForceRunnerShutdown(_workerThreadShutdownTime);
            _protocolJob = null;

            _saveImagesJob.BeginCancelJob();
            _saveImagesJob.CancelAndForceRunnerShutdown(_workerThreadShutdownTime);
            _saveImagesJob = null;
        }

        /// <summary>
        /// Wait while a predicate function returns true, or until the callback has been
        /// executed twenty times the specified number of iterations.
        /// </summary>
        /// <param name="iterations">a twentieth of the maximum number of times to call the <paramref name="callback"/></param>
        private static void _WaitWhileTrue(int iterations, Func<bool> callback)
        {
            // The count is scaled by 20 with 5 ms sleeps; for example, 50 gives at most 1000
            // polls, about five seconds. A very large count could overflow.
            iterations *= 20;
            // The counter is tested before the callback, so the callback is never called once the
            // budget runs out, and the loop ends as soon as it returns false.
            for (int iteration = iterations; iteration-- > 0 && callback();)
            {
                // sleep so that we do not hog the processor
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Wait for the acquisition status monitor to report that the status is inactive.
        /// This method polls the status, and gives up after a limited number of polls.
        /// </summary>
        private void _WaitForStatusInactive()
        {
            _WaitWhileTrue(50, () => !_acquisitionStatusMonitor.IsStatusInactive);
        }

        /// <summary>
        /// Force the mode to switch to the new type, either when the user selected a value or when we
        /// are resetting the mode (when we load a protocol file, for example.)
        /// </summary>
        /// <param name="newType">one of the enumerated types; for an unknown type no protocol is active.</param>
        private void _ForceSetMode(AcquisitionModeType newType)
        {
            IAcquisitionProtocol newObject;
            switch (newType)
            {
                case AcquisitionModeType.Multidimensional: 
                    newObject = MultidimensionalProtocol;
                    break;
                case AcquisitionModeType.Interactive:
                    newObject = InteractiveProtocol;
                    break;
                case AcquisitionModeType.Frap:
                    newObject = FrapProtocol;
                    break;
                case AcquisitionModeType.HighSpeedAcquisition:
					newObject = HighSpeedAcquisitionRunner;
                    break;
                default:
                    newObject = null;
                    break;
            }

            // Waiting for the status to go inactive before and after the swap keeps the switch
            // from overlapping work still in flight; each wait gives up after about 1000 polls,
            // roughly five seconds plus the time spent polling.
            _WaitForStatusInactive();

            IAcquisitionProtocol active = ActiveProtocol;

            if (ActiveProtocol != null)
            {
                // Deactivate the old protocol before activating the new one, so no two protocols
                // are active at once.
                ActiveProtocol.MakeProtocolInactive();
            }
            ActiveProtocol = newObject;
            if (ActiveProtocol != null)
            {
                ActiveProtocol.MakeProtocolActive();
            }

            // Delegates receive the previous protocol captured before the swap; a null on either
            // side skips that side's handler.
            _CallRegisteredDelegates(active, ActiveProtocol);

            _WaitForStatusInactive();
        }

        #region Activation delegates

        private int _activationDelegatePairId = 1;
        private readonly Dictionary<int, ActivationPair> _activationDelegates = new Dictionary<int, ActivationPair>();
        private struct ActivationPair
        {
            public readonly Action<IAcquisitionProtocol> _activationHandler;
            public readonly Action<IAcquisitionProtocol> _deactivationHandler;
            public ActivationPair(
                Action<IAcquisitionProtocol> activation,
                Action<IAcquisitionProtocol> deactivation
            )
            {
                _activationHandler = activation;
                _deactivationHandler = deactivation;
            }
        }

        /// <summary>
        /// Register two method delegates that are called when a protocol is activated and deactivated.
        /// These delegates are not removed on project load.
        /// When the delegates are installed, the specified activation delegate is performed once to allow the client to
        /// fixup its current state.
        /// </summary>
        /// <param name="activationHandler">A delegate of type Action&lt;IAcquisitionProtocol&gt;</param>
        /// <param name="deactivationHandler">A delegate of type Action&lt;IAcquisitionProtocol&gt;</param>
        /// <returns>An ID that can be used to remove the delegates with a call to UnregisterActivationDelegates</returns>
        public int RegisterActivationDelegates(Action<IAcquisitionProtocol> activationHandler, Action<IAcquisitionProtocol> deactivationHandler)
        {
            // Dictionary.Add would throw on a duplicate key, but the ID only ever increases, so
            // each registration gets a new key. The activation handler runs at once with the
            // current protocol, which may be null.
            _activationDelegates.Add(
                _activationDelegatePairId,
                new ActivationPair(activationHandler, deactivationHandler)
            );

            if (activationHandler != null)
            {
                activationHandler(ActiveProtocol);
            }

            return _activationDelegatePairId++;
        }

        /// <summary>
        /// Unregister an activation handler pair that was previously registered.
        /// </summary>
        /// <param name="id">The assigned ID that was provided as a return value to <see cref="RegisterActivationDelegates"/>.</param>
        public void UnregisterActivationDelegates(int id)
        {
            ActivationPair pair;
            if (_activationDelegates.TryGetValue(id, out pair))
            {
                _activationDelegates.Remove(id);

                if (pair._deactivationHandler != null)
                {
                    // Unregistering calls the deactivation handler with the current protocol,
                    // which may be null, unlike _CallRegisteredDelegates.
                    pair._deactivationHandler(ActiveProtocol);
                }
            }
        }

        private void _CallRegisteredDelegates(IAcquisitionProtocol oldProtocol, IAcquisitionProtocol newProtocol)
        {
            // Each pair gets deactivate-old then activate-new in turn, not all deactivations
            // first. A handler that registers or unregisters during this loop would change the
            // dictionary while it is being enumerated.
            foreach (var pair in _activationDelegates.Values)
            {
                if (oldProtocol != null && pair._deactivationHandler != null)
                {
                    pair._deactivationHandler(oldProtocol);
                }
                if (newProtocol != null && pair._activationHandler != null)
                {
                    pair._activationHandler(newProtocol);
                }
            }
        }

        #endregion Activation delegates

        /// <summary>
        /// Raised when an acquisition is started.  The most useful information is the
        /// acquisition mode property.
        /// </summary>
        public event EventHandler<AcquisitionStartedEventArgs> AcquisitionStarted;

        private void _RaiseAcquisitionStartedEvent()
        {
            var handler = AcquisitionStarted;
            if (handler != null)
            {
                handler(this, new AcquisitionStartedEventArgs(AcquisitionMode.GetValueAsEnum()));
            }
        }

        /// <summary>
        /// Raised when an acquisition in interactive mode is completed
        /// </summary>
        public event EventHandler<AcquisitionCompleteEventArgs> SingleImageAcquisitionComplete;
        public event EventHandler<AcquisitionCompleteEventArgs> AcquisitionComplete;

        private void _HandleAcquisitionCompleted(int acquisitionId, bool wasCanceled)
        {
            // Tell the protocol saving thread to quit, waiting a limited time for it to finish writing files to disk.
            try
            {
                // The saver is given up to five seconds to drain before the completion event
                // fires; CancelJob is inside the try so that the status monitor is always told the
                // acquisition ended.
                _saveImagesJob.CancelJob(_saveImagesCancelTimeoutMs);

                // The required properties on the event args object are set at this level.
                bool keepData = (AcquisitionMode.GetValueAsEnum() == AcquisitionModeType.HighSpeedAcquisition)
                    ? HighSpeedAcquisitionRunner.KeepData
                    : true;

                var handler = (AcquisitionMode.GetValueAsEnum().Equals(AcquisitionModeType.Interactive))
                    ? SingleImageAcquisitionComplete
                    : AcquisitionComplete;

                if (handler != null)
                {
                    handler(this, new AcquisitionCompleteEventArgs(acquisitionId, wasCanceled, keepData));
                }
            }
            finally
            {
                // This runs in a finally block, so the protocol status is cleared even if
                // cancelling the job or a subscriber throws.
                _acquisitionStatusMonitor.ProtocolAcquisitionCompleted();
            }
        }

        #region Protocol Import/Export methods
        /// <summary>
        /// Imports the protocol settings from the given XML element.
        /// </summary>
        /// <param name="xmlElement">XML element to import data from</param>
        public override void FromXml(XElement xmlElement)
        {
            // The outgoing protocol is deactivated before any settings are read, so it cannot
            // react to values changing under it; _ForceSetMode later calls MakeProtocolInactive on
            // it again before activating the chosen one.
            if (ActiveProtocol != null)
            {
                // Disable the current protocol BEFORE it has a chance to update
                ActiveProtocol.MakeProtocolInactive();
            }
            bool success;

            // The mode handler is detached for the whole import so that each intermediate mode
            // value set here does not trigger a full _ForceSetMode; one explicit switch happens
            // near the end, after which the handler is reattached.
            AcquisitionMode.ValuePropertyChanged -= _OnAcquisitionModeValueChanged;

            var typeAttribute = (string)xmlElement.Attribute("id");
            
            switch (typeAttribute)
            {
                case "AcquisitionProtocol":
                    {
                        if (_IsLicenceValid(AcquisitionModeType.Multidimensional))
                        {
                            success = true;
                            string saveVersionString = (string)xmlElement.Attribute("SuiteMajorVersion");
                            int saveVersion = 1;
                            if (saveVersionString != null)
                            {
                                saveVersion = Convert.ToInt32(saveVersionString, CultureInfo.InvariantCulture);
                            }
                            // A file without the SuiteMajorVersion attribute counts as version 1.
                            // For example, a file with no version attribute whose AcquisitionMode
                            // child holds the interactive mode's index loads into
                            // InteractiveProtocol, and the mode is then set from that index.
                            if (saveVersion < 2)
                            {
                                // In version 1, the mode was stored with the multidimensional protocol.
                                // We need to manually import the mode index and set the appropriate mode.
                                int mode = 0;
                                var modeElement = xmlElement.Elements().FirstOrDefault(x => ((string)x.Attribute("id") == "AcquisitionMode"));
                                if (modeElement != null)
                                {
                                    // Convert.ToInt32 throws on non-numeric text, and nothing in
                                    // this method catches it.
                                    mode = Convert.ToInt32(modeElement.Value, CultureInfo.InvariantCulture);
                                }

                                if (mode == (int)AcquisitionModeType.Interactive)
                                {
                                    InteractiveProtocol.FromXml(xmlElement);
                                }
                                else
                                {
                                    MultidimensionalProtocol.FromXml(xmlElement);
                                }

                                // In the version 1 path the mode is set from the stored index as
                                // it stands, even if it names a mode other than the two protocols
                                // loaded above.
                                AcquisitionMode.SetValue(mode);
                            }
                            else
                            {
                                // In version 2 and up, the mode is part of the protocol, and is not bundled with
                                // the multidimensional protocol.
                                MultidimensionalProtocol.FromXml(xmlElement);
                                AcquisitionMode.EnumValue = AcquisitionModeType.Multidimensional;
                            }
                        }
                        else
                        {
                            success = false;
                        }
                        break;
                    }
                case "HighSpeedAcquisitionRunner":
                    {
                        if (_IsLicenceValid(AcquisitionModeType.HighSpeedAcquisition))
                        {
                            success = true;
                            HighSpeedAcquisitionRunner.FromXml(xmlElement);
                            AcquisitionMode.EnumValue = AcquisitionModeType.HighSpeedAcquisition;
                        }
                        else
                        {
                            success = false;
                        }
                        break;
                    }
                case "InteractiveAcquisitionProtocol":
                    {
                        if (_IsLicenceValid(AcquisitionModeType.Interactive))
                        {
                            success = true;
                            InteractiveProtocol.FromXml(xmlElement);
                            AcquisitionMode.EnumValue = AcquisitionModeType.Interactive;
                        }
                        else
                        {
                            success = false;
                        }
                        break;
                    }
                case "FrapAcquisitionProtocol":
                    {
                        // Licence checks happen before any protocol reads the XML, so an
                        // unlicensed file leaves that protocol's settings untouched and only
                        // success is cleared.
                        if (!_IsLicenceValid(AcquisitionModeType.Frap))
                        {
                            success = false;
                        }
                        else
                        {
                            success = true;
                            FrapProtocol.FromXml(xmlElement);
                            AcquisitionMode.EnumValue = AcquisitionModeType.Frap;
                        }
                        break;
                    }
                default:
                    {
                        // Piggyback on existing import/export functionality to call our XElement-based
                        // implementation.
                        base.FromXml(xmlElement);
                        // The default branch lets the base suite import first and then checks the
                        // licence of whatever mode that produced, falling back to multidimensional
                        // if it is not licensed.
                        success = _IsLicenceValid(AcquisitionMode.GetValueAsEnum());
                        if (!success)
                        {
                            AcquisitionMode.EnumValue = AcquisitionModeType.Multidimensional;
                        }
                        break;
                    }
            }

            // if FRAP is loaded, but the FRAP laser hardware is not available, fall back to multidimensional
            bool isAggregateValid = true;
            // Hardware is checked after the licence: a licensed FRAP file still falls back to
            // multidimensional when the FRAP laser hardware is unavailable.
            if (AcquisitionMode.EnumValue == AcquisitionModeType.Frap &&
                !AcquisitionManager.Manager.Frap.LaserHardwareStateAccess.GetIsAvailable())
            {
                isAggregateValid = false;
                AcquisitionMode.EnumValue = AcquisitionModeType.Multidimensional;
            }

            if (!success || !isAggregateValid)
            {
                s_notificationHelper.Error(
                    NotificationId.FailedToLoadProtocol,
                    "Failed to load protocol because the acquisition mode is not supported by license or hardware"
                );
            }

            // This is the only mode switch during import, because the value-changed handler is
            // detached; it runs even when the import failed, so the fallback mode is really
            // activated.
            _ForceSetMode(AcquisitionMode.GetValueAsEnum());

            RaisePropertyChangedEvent("AcquisitionModeUpdateFromXML");
            BroadcastAllChangeNotifications();

            // Reattach only at the very end; if an exception escapes earlier, the handler stays
            // detached.
            AcquisitionMode.ValuePropertyChanged += _OnAcquisitionModeValueChanged;
        }

        /// <summary>
        /// Returns true if the license supports that mode of acquisition, false if not.
        /// </summary>
        private bool _IsLicenceValid(AcquisitionModeType mode)
        {
            switch (mode)
            {
                case AcquisitionModeType.Multidimensional:
                case AcquisitionModeType.Interactive:
                    return License.IsFeatureEnabled("Online");
                case AcquisitionModeType.Frap:
                    return License.IsFeatureEnabled("Targeted Illumination");
                case AcquisitionModeType.HighSpeedAcquisition:
                    return License.IsFeatureEnabled("High Speed Acquisition");
            }
            // A mode not listed here counts as unlicensed.
            return false;
        }

        /// <summary>
        /// Export's the protocol's current state to a disk file.
        /// </summary>
        /// <param name="filePath">place where protocol should be exported to disk</param>
        public void Export(string filePath)
        {
            if (ActiveProtocol == null)
            {
                throw new AcquisitionFailureException("No protocol is active");
            }
            UemStorage.ExportParameterToDisk(ActiveProtocol, filePath);
        }

        /// <summary>
        /// Import the protocol.
        /// </summary>
        /// <param name="filePath">place where the protocol should be imported from</param>
        /// <param name="restoreOnFailure">restore the state of the protocol manager in an event of import failure.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = " we want catch them all and restore the acquisition settings if importing protocol file failed  .")]
        public void Import(string filePath, bool restoreOnFailure)
        {
            // The current active protocol is saved to the scratch folder first so a failed import
            // can be rolled back. Export throws if no protocol is active, so Import needs an
            // active protocol and a set IncomingImagesDirectory.
            var tempFileName = Path.Combine(IncomingImagesDirectory, TempProtocolFileName);
            Export(tempFileName);
            var wasExceptionThrown = false;
            try
            {
                try
                {
                    // Only UemFailureException starts a restore; any other exception propagates
                    // without one.
                    UemStorage.ImportParameterFromDisk(this, filePath);
                }
                catch (UemFailureException ex)
                {
                    wasExceptionThrown = true;
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
                    s_notificationHelper.Error(NotificationId.FailedToLoadProtocol, ex.ToString());
                }
            }
            finally
            {
                if (wasExceptionThrown)
                {
                    // If we failed loading our XML, the application state may have only partially
                    // loaded, so we restore the state at this point from the exported temp file.
                    if (restoreOnFailure)
                    {
                        // The restore passes false for restoreOnFailure, so a failing restore
                        // cannot recurse. It imports a file written by Export, which holds only
                        // the active protocol's settings.
                        Import(tempFileName, false);
                    }
                }
            }
        }
        #endregion Protocol Import/Export methods

        #region Cleanup
        /// <summary>
        /// Called from a higher level, this allows the protocol manager to shutdown the protocols it has
        /// created, additionally allowing it to unregister all of its event handlers.
        /// </summary>
        public void Shutdown()
        {
            // The camera-change handler is removed first so that no refresh reaches protocols
            // while they shut down.
            AcquisitionManager.ActiveCameraChanged -= _HandleActiveCameraChange;

            if (ActiveProtocol != null)
            {
                ActiveProtocol.MakeProtocolInactive();
            }

            HighSpeedAcquisitionRunner.Shutdown();
            MultidimensionalProtocol.Shutdown();
            InteractiveProtocol.Shutdown();
            FrapProtocol.Shutdown();

            AcquisitionMode.ClearAllDependencies();

            _TerminateWorkerThreads();

            // Files are cleaned last, after the save job has stopped writing, and without user
            // warnings.
            _CleanCurrentIncomingImagesDirectory(true);
        }

        private void _CleanCurrentIncomingImagesDirectory(bool failSilently)
        {
            if (Directory.Exists(IncomingImagesDirectory))
            {
                // Only files at the top level are deleted; subdirectories stay. Errors are logged
                // for each file and the loop carries on.
                string[] fileNames = Directory.GetFiles(IncomingImagesDirectory);
                foreach (var file in fileNames)
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (IOException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
                        if (!failSilently)
                        {
                            s_notificationHelper.Warning(NotificationId.PreviousFileCouldNotBeDeleted, file);
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
                        if (!failSilently)
                        {
                            s_notificationHelper.Warning(NotificationId.PreviousFileCouldNotBeDeleted, file);
                        }
                    }
                    catch (NotSupportedException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
                        if (!failSilently)
                        {
                            s_notificationHelper.Warning(NotificationId.PreviousFileCouldNotBeDeleted, file);
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExpectedOutcome);
                        if (!failSilently)
                        {
                            s_notificationHelper.Warning(NotificationId.PreviousFileCouldNotBeDeleted, file);
                        }
                    }
                }
            }
        }
        #endregion Cleanup
    }
}
