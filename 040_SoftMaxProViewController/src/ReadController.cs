/*
 * Wraps the reader plugin that a ReaderManager currently holds and presents its state (model name,
 * status, temperature, elapsed time, read index, plate name) as change-notifying properties,
 * sending several of them on to a remote communicator when the document controller has one. A read
 * begins in ReadData or ReadRef, which under mLock record the section being read in mReadingPlate,
 * push that section's settings to the plugin and start it. The plugin's events then flow back
 * through the private handlers, which update the section and these properties and re-raise this
 * class's own events. mReadingPlate is the state they share: several handlers ignore events while
 * it is null, and OnReaderStopped clears it. Whenever the manager's current reader changes,
 * UpdateUsingCurrentReaderFromReaderManager must run so that event subscriptions move from the old
 * plugin object to the new one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using SoftMaxPro.ReaderFramework.ReadEvents;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderFramework;
using System.Globalization;
using System.Timers;
using System.Threading;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Logger;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.Properties;
using static SoftMaxPro.ReaderFramework.ReaderManager;
using SoftMaxPro.ViewController.ReadDataHandlers;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Interop;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Also serves as the IReadControllerData passed to ReadDataResultHandleFactory, so typed read
    /// results are written back through this instance.
    /// </summary>
    public class ReadController : NotifyPropertyChanged, IReadController, IDisposable, IReadControllerData
    {
        //The only place I can find this string is for GXP, and to mock out SimulatedReader
        private const string SimulatedComPortName = "Simulation";

        // Reading info
        private PlateOrCuvetteSetSection mReadingPlate = null;
        private string mReadPlateString = string.Empty;

        /// <summary>
        /// Plugin the controller is bound to, replaced only by
        /// UpdateUsingCurrentReaderFromReaderManager. Most members dereference it or Reader
        /// directly, so a reader must have been assigned before they are used.
        /// </summary>
        private IReaderPlugin mReader;
        private bool mIsReaderIdle = true;
        protected ReaderManager mReaderManager;

        private string mReaderModelName;
        private string mReaderStatus;
        private string mReaderTemperature;
        private string mReadElapsedTime;
        private string mReadIndexString;
        private bool mIsInAutomationMode = false;
        /// <summary>
        /// Taken from DateTime.Now when the plugin reports a started read; the elapsed-time timer
        /// measures from it.
        /// </summary>
        private long mReadStartTimeInTicks;
        private System.Timers.Timer mReaderElapsedTimer;
        /// <summary>
        /// While true, StopRead cancels the document's delayed-start timer instead of stopping the
        /// plugin, and OnReaderStopped keeps the finished section as mReadingPlate.
        /// </summary>
        private bool mIsDelayedStartReadOn;
        /// <summary>
        /// Reset at each read start and set by StopRead or by a refused StartRead. OnReaderStopped
        /// starts the next section automatically only while it is false.
        /// </summary>
        private bool IsReadManuallyStopped;
        /// <summary>
        /// When set, ReadIsInProgress reports true whatever the plugin status is.
        /// </summary>
        private bool _externalLockOnReadControler;

        private DocumentController DocumentController
        {
            get;
            set;
        }


        #region events

        /// <summary>
        /// Each event starts with an empty handler so it can be raised without a null check;
        /// DoDispose puts most of them back to empty handlers.
        /// </summary>
        public event EventHandler<StartReadEventArgs> ReaderStarted = delegate(object a, StartReadEventArgs d) { };
        public event DataReadyEventHandler DataReady = delegate(int a, RowColumnBase[] d, int e, int f, bool i) { };
        public event EventHandler<ReadCompletedEventArgs> ReaderStopped = delegate(object a, ReadCompletedEventArgs d) { };
        public event EventHandler<StatusChangedEventArgs> ReaderStatusChanged = delegate(object a, StatusChangedEventArgs d) { };
        public event EventHandler ReaderConfigurationChanged = delegate(object a, EventArgs d) { };
        public event EventHandler ReaderTemperatureChanged = delegate(object a, EventArgs d) { };

        public event EventHandler ReaderTargetTemperatureChanged = delegate(object a, EventArgs d) { };
        public event EventHandler<DiagnosticsModeEventArgs> ReaderDiagnosticsModeChanged = delegate(object a, DiagnosticsModeEventArgs d) { };

        #endregion

        public bool DiagnosticsModeEnabled { get; set; } = false;

        /// <summary>
        /// Serialises ReadData, ReadRef, StopRead, OnReaderStarted and OnDataReady, which all read
        /// or replace mReadingPlate.
        /// </summary>
        private readonly object mLock = new Object();

        /// <summary>
        /// Construction connects at once: Initialize creates the timer and binds to the manager's
        /// current reader.
        /// </summary>
        internal ReadController(ReaderManager readerManager, DocumentController documentController)
        {
            DocumentController = documentController;
            mReaderManager = readerManager;
            Initialize();
        }

        /// <summary>
        /// The timer is created before connecting. False is passed for synchronized detection here,
        /// whereas ReinitializeReaderManager passes true.
        /// </summary>
        public void Initialize()
        {
            TimerForReaderElapsedTime();
            InitializeInstrumentConnection(false);
        }

        public bool IsAutoDetectInstruments
        {
            get { return mReaderManager.IsAutoDetectInstruments; }
        }

        /// <summary>
        /// Plugins implementing IReaderPluginVersion2 report an online flag; for older plugins,
        /// offline means the status is exactly Offline.
        /// </summary>
        public bool IsOffline
        {
            get
            {
                if (mReader is IReaderPluginVersion2)
                {
                    return !(mReader as IReaderPluginVersion2).IsOnline;
                }
                else
                    return (mReader.Status == ReaderStatus.Offline);
            }
        }

        /// <summary>
        /// Version 2 plugins answer directly; older ones are asked through their reader model.
        /// </summary>
        public bool IsSimulated
        {
            get
            {
                if (mReader is IReaderPluginVersion2)
                {
                    return (mReader as IReaderPluginVersion2).IsSimulated;
                }
                else
                    return mReader.ReaderModel.IsSimulated;
            }
        }

        public IReaderPlugin Reader
        {
            get { return mReader; }
        }

        public string ReaderName
        {
            get { return mReaderModelName; }
            // The remote side is told only when an existing non-null name is replaced by a
            // different non-null name, so the first assignment after startup sends nothing. The
            // minimum and maximum temperatures go out in invariant culture.
            internal set
            {
                if (mReaderModelName != null && value != null && mReaderModelName != value)
                {
                    var rc = DocumentController.GetRemoteCommunicator();
                    if (rc != null)
                    {
                        rc.SendReaderName(value);
                        rc.SendReaderMinimumTemperature(Reader.MinimumTemperature.ToString(CultureInfo.InvariantCulture));
                        rc.SendReaderMaximumTemperature(Reader.MaximumTemperature.ToString(CultureInfo.InvariantCulture));
                    }
                }
                mReaderModelName = value;
                OnPropertyChanged("ReaderName");
            }
        }

        public string ReaderStatusString
        {
            get { return mReaderStatus; }
            // Also raises notifications for ReaderStatusEnum, which is read live from the plugin,
            // and for IsPlateSectionSelected, so bound views query them again whenever the display
            // text changes.
            set
            {
                mReaderStatus = value;
                OnPropertyChanged("ReaderStatusString");
                // Forcing a double update
                OnPropertyChanged("ReaderStatusEnum");
                OnPropertyChanged("IsPlateSectionSelected");
                if (mReaderStatus != null)
                {
                    RemoteCommunicator rc = DocumentController.GetRemoteCommunicator();
                    if (rc != null)
                        rc.SendReaderStatus(mReaderStatus);
                }
            }
        }

        /// <summary>
        /// Comes straight from the plugin, not from the display string held in mReaderStatus.
        /// </summary>
        public ReaderStatus ReaderStatusEnum
        {
            get { return Reader.Status; }
        }

        public string ReaderTemperatureString
        {
            get { return mReaderTemperature; }
            // Raises ReaderTemperatureChanged on every assignment, even when the value is
            // unchanged; a null value skips only the remote send.
            set
            {
                mReaderTemperature = value;
                OnPropertyChanged("ReaderTemperatureString");
                FireReaderTemperatureChanged();
                if (mReaderTemperature != null)
                {
                    RemoteCommunicator rc = DocumentController.GetRemoteCommunicator();
                    if (rc != null)
                        rc.SendReaderTemperature(mReaderTemperature);
                }
            }
        }

        public DrawerStatus DrawerStatus
        {
            get { return Reader.DrawerStatus; }
        }

        /// <summary>
        /// Shaking and drawer moves are allowed only while the plugin reports ReaderStopped.
        /// </summary>
        public bool CanShakeOrOpenDrawer
        {
            get { return Reader.Status == ReaderStatus.ReaderStopped; }
        }

        public string ReadPlateString

        {
            get { return mReadPlateString; }
            set
            {
                mReadPlateString = value;
                OnPropertyChanged("ReadPlateString");
            }
        }

        public string ReadIndexString
        {
            get { return mReadIndexString; }
            // Unchanged values raise no notification and are not sent to the remote side.
            internal set
            {
                if (mReadIndexString != value)
                {
                    mReadIndexString = value;
                    OnPropertyChanged("ReadIndexString");
                    if (mReadIndexString != null)
                    {
                        RemoteCommunicator rc = DocumentController.GetRemoteCommunicator();
                        if (rc != null)
                            rc.SendReadIndex(mReadIndexString);
                    }
                }
            }
        }
        public string ReadElapsedTime
        {
            get { return mReadElapsedTime; }
            internal set
            {
                mReadElapsedTime = value;
                OnPropertyChanged("ReadElapsedTime");
            }
        }

        public bool IsReaderIdle
        {
            get { return mIsReaderIdle; }
            set
            {
                mIsReaderIdle = value;
                OnPropertyChanged("IsReaderIdle");
            }
        }

        public bool IsDelayedStartReadOn
        {
            get
            {
                return mIsDelayedStartReadOn;
            }
            set
            {
                // On a real change a status event is raised with the current status as both old
                // and new value, so listeners re-evaluate without the plugin's status having
                // moved.
                if (!mIsDelayedStartReadOn.Equals(value))
                {
                    mIsDelayedStartReadOn = value;
                    OnReaderStatusChanged(this, new StatusChangedEventArgs(ReaderStatusEnum, ReaderStatusEnum));
                }
            }
        }

        public bool IsInAutomationMode
        {
            get
            {
                return mIsInAutomationMode;
            }
            set
            {
                mIsInAutomationMode = value;
            }
        }

        public PlateOrCuvetteSetSection ReadingPlateOrCuvetteSet
        {
            get
            {
                return mReadingPlate;
            }
        }

        /// <summary>
        /// True only for a cuvette set that is in the middle of reading its cuvette reference.
        /// </summary>
        public bool IsReadingReference
        {
            get
            {
                if (mReadingPlate is CuvetteSetSection &&
                    (mReadingPlate as CuvetteSetSection).IsReadingCuvetteRef)
                {
                    return true;
                }
                else
                    return false;

            }
        }

        public bool IsReaderInErrorState()
        {
            return (ReaderStatusEnum == ReaderStatus.Failed ||
                ReaderStatusEnum == ReaderStatus.Disconnected);
        }
        /// <summary>
        /// A running reference read does not count. For example, status Reading while
        /// IsReadingReference is true gives false unless the external lock is set;
        /// RefReadIsInProgress covers that case.
        /// </summary>
        public bool ReadIsInProgress()
        {
            return ExternalLockOnReadControler ||
                   ((ReaderStatusEnum == ReaderStatus.Reading ||
                   ReaderStatusEnum == ReaderStatus.Started ||
                   ReaderStatusEnum == ReaderStatus.Stopping) &&
                   !IsReadingReference);
        }

        public bool ExternalLockOnReadControler
        {
            get
            {
                return _externalLockOnReadControler;
            }
            set
            {
                // Repeated assignments of the same value do nothing. A real change notifies under
                // the method name ReadIsInProgress and raises a status event with the current
                // status, so command states are re-queried.
                if (ExternalLockOnReadControler == value) return;
                _externalLockOnReadControler = value;
                OnPropertyChanged(nameof(ExternalLockOnReadControler));
                OnPropertyChanged(nameof(ReadIsInProgress));

                OnReaderStatusChanged(this, new StatusChangedEventArgs(ReaderStatusEnum));
            }
        }

        public bool RefReadIsInProgress()
        {
            return ReaderStatusEnum == ReaderStatus.Reading && IsReadingReference;
        }

        /// <summary>
        /// Rebinds to whatever reader the manager now holds, with no test override.
        /// </summary>
        public void SetReaderConfigurationChange()
        {
            UpdateUsingCurrentReaderFromReaderManager(null);
        }

        /// <summary>
        ///     Failover to Simulated Instrument
        /// </summary>
        public void SetCurrentReaderToOffline()
        {
            // Changes only the manager's current reader. This controller keeps mReader on the old
            // plugin until UpdateUsingCurrentReaderFromReaderManager runs, as it does through
            // SetReaderConfigurationChange.
            IReaderPlugin offlineReaderObject =
                    mReaderManager.GetNewOfflineReaderObject(mReaderManager.CurrentReaderModelName);
            mReaderManager.SetCurrentReaderToNewOfflineReader(offlineReaderObject);
        }

        private void InitializeInstrumentConnection(bool synchronizedDeviceDetection)
        {
            // Connects through the manager and then binds to the reader it selected, so the
            // properties and subscriptions follow the new connection.
            mReaderManager.InitializeInstrumentConnection(synchronizedDeviceDetection);
            UpdateUsingCurrentReaderFromReaderManager(null);
        }
        /// <summary>
        /// Handlers are detached from the old plugin first, so a replaced plugin can no longer
        /// drive this controller. A non-null argument overrides the manager's choice. If no reader
        /// results, mReader becomes null and nothing else is refreshed.
        /// </summary>
        public void UpdateUsingCurrentReaderFromReaderManager(IReaderPlugin readerOnPortFromTests)
        {
            // Remove event listeners from old reader object
            UnsubscribeFromReaderEvents();
            if (readerOnPortFromTests != null)
            {
                mReader = readerOnPortFromTests; 
            }
            else
            {
                mReader = mReaderManager.GetCurrentReaderObject();
            }
            if (mReader != null)
            {
                // Update the front end with the reader model and status
                ReaderName = mReader.ModelName;
                // The status enum is mapped to a resource key and then looked up, so the displayed
                // text is localised.
                ReaderStatusString = ResourceHelper.GetString(MapStatusEnumToDisplayString(mReader.Status));

                // Subscribe to events from the new reader object
                SubscribeToReaderEvents();
                // The new plugin is subscribed before it receives the automation flag and before
                // listeners hear of the configuration change. A plugin that is already Failed
                // shows the error dialog straight away.
                mReader.SetIsInAutomationMode(IsInAutomationMode);
                FireReaderConfigurationChanged();
                if (mReader.Status == ReaderStatus.Failed)
                {
                    DisplayErrorMessage();
                }
            }
        }

        /// <summary>
        /// Detaches and uninitialises the plugin but leaves mReader pointing to it.
        /// </summary>
        private void DisposePreviouslySelectedReader()
        {
            if (mReader != null)
            {
                UnsubscribeFromReaderEvents();
                mReader.Uninitialize();
            }
        }

        /// <summary>
        /// Must stay paired with UnsubscribeFromReaderEvents; subscribing the same plugin twice
        /// would run every handler twice per event.
        /// </summary>
        private void SubscribeToReaderEvents()
        {
            if (mReader != null)
            {
                mReader.StatusChanged += OnReaderStatusChanged;
                mReader.TemperatureChanged += OnReaderTemperatureChanged;
                mReader.TemperatureControlChanged += OnTemperatureControlChanged;
                mReader.ReaderModelChanged += OnReaderModelChanged;
                mReader.ReaderMessage += OnReaderMessage;
                mReader.ConfirmReaderMessage += OnConfirmReaderMessage;
                mReader.ReaderStarted += OnReaderStarted;
                mReader.DataReady += OnDataReady;
                mReader.ReadCompleted += OnReaderStopped;
                mReader.CalibrationCompleteEvent += OnCalibrationComplete;
                mReader.DiagnosticsModeChanged += OnDiagnosticsModeChanged;
            }
        }

        private void UnsubscribeFromReaderEvents()
        {
            if (mReader != null)
            {
                mReader.StatusChanged -= OnReaderStatusChanged;
                mReader.TemperatureChanged -= OnReaderTemperatureChanged;
                mReader.TemperatureControlChanged -= OnTemperatureControlChanged;
                mReader.ReaderModelChanged -= OnReaderModelChanged;
                mReader.ReaderMessage -= OnReaderMessage;
                mReader.ConfirmReaderMessage -= OnConfirmReaderMessage;
                mReader.ReaderStarted -= OnReaderStarted;
                mReader.DataReady -= OnDataReady;
                mReader.ReadCompleted -= OnReaderStopped;
                mReader.CalibrationCompleteEvent -= OnCalibrationComplete;
                mReader.DiagnosticsModeChanged -= OnDiagnosticsModeChanged;
            }
        }

        /// <summary>
        /// Raised with null EventArgs, so handlers must not rely on the argument.
        /// </summary>
        private void FireReaderConfigurationChanged()
        {
            ReaderConfigurationChanged(this, null);
        }

        private void FireReaderTemperatureChanged()
        {
            ReaderTemperatureChanged(this, null);
        }
        /// <summary>
        /// Examples: an online reader in ReaderStopped passes the first test; an offline,
        /// non-simulated reader whose status is Offline passes the second; an online reader that is
        /// Reading fails both.
        /// </summary>
        public bool IsReaderReadyForRead()
        {
            return IsConnectedReaderReadyForRead() || IsOfflineReaderReadyForRead();
        }

        [ExcludeFromCodeCoverage]
        public void Suspend()
        {
            // Uninitialises the plugin and logs any exception instead of letting it propagate;
            // mReader and its subscriptions remain in place.
            try
            {
                Reader.Uninitialize();
            }
            catch (Exception e)
            {
                SmpLogger.Error(e.ToString());
            }           

        }

        public bool IsConnectedReaderReadyForRead()
        {
            // A simulated reader counts as connected even when it reports offline, but it must
            // still be in ReaderStopped.
            return (!IsOffline || IsSimulated) && ReaderStatusEnum == ReaderStatus.ReaderStopped;
        }
        public bool IsOfflineReaderReadyForRead()
        {
            return (IsOffline && (ReaderStatusEnum == ReaderStatus.ReaderStopped || ReaderStatusEnum == ReaderStatus.Offline));
        }

        /// <summary>
        /// Returns false when the instrument-lock check refuses the read, when the reader is in an
        /// error state, or when the plugin declines to start. Any other not-ready state throws.
        /// True means only that the plugin accepted the start; data and completion arrive later
        /// through events.
        /// </summary>
        public bool ReadData(PlateOrCuvetteSetSection plateToRead, int appendDataOffset)
        {
            if (DocumentController.GetGxpPlugin().HasGxPMenu)
            {
                // The lock check applies only when the plugin offers its menu and the instrument
                // can be locked. An unlocked, non-simulated instrument aborts the read, throwing
                // in automation mode and showing an error dialog otherwise.
                if (CanGxPLockInstrument)
                {
                    if (!GxPLockStatus && !IsSimulated)
                    {
                        SmpLogger.Trace(TraceEventId.ReadStart, "[ReadController.ReadData] Read aborted. " + Resources.InstrumentNotInGxpMode, string.Empty);
                        if (IsInAutomationMode)
                            throw new InvalidOperationException(Resources.InstrumentNotInGxpMode);
                        DocumentController.User.NotifyOrConfirm(new NotificationParameters("Error", Resources.InstrumentNotInGxpMode, ConfirmationSequence.Always
                            , ConfirmationOption.OKConfirm, MessageBoxImage.Hand));
                        return false;
                    }
                }
            }
            // An offset above zero is recorded as an append; zero or less as a new read. This
            // audit entry is written before the readiness check, so a read refused below still
            // leaves a start record.
            if (appendDataOffset > 0)
            {
                DocumentController.AuditLog.Audit(new AppendStartAuditMessage(Reader.ToString(),plateToRead.AuditObjectIdentifier,plateToRead));
            }
            else
            {
                DocumentController.AuditLog.Audit(new ReadStartAuditMessage(Reader.ToString(),plateToRead.AuditObjectIdentifier,plateToRead));
            }
            lock (mLock)
            {
                IsReadManuallyStopped = false;
                // The section is set before the readiness check and cleared again on every
                // refusal, so a refused read leaves no section behind.
                mReadingPlate = plateToRead;
                if (!IsReaderReadyForRead())
                {
                    mReadingPlate = null;
                    if (IsReaderInErrorState())
                    {
                        SmpLogger.Trace(TraceEventId.ReadStart, "[ReadController.ReadData] Read aborted, reader in error state", string.Empty);
                        return false;
                    }
                    else
                        throw new InvalidOperationException("ReadController.ReadData() : A read was started while the reader was not Idle. " +
                                                                   " Actual status: " + Reader.Status);
                }

                // Plate reads pass index 0; only cuvette settings supply the index of the cuvette
                // being read.
                int readingCuvetteIndex = 0;
                if (mReadingPlate.CurrentReaderSettings.SettingsType == SettingsType.Cuvette)
                    readingCuvetteIndex = (mReadingPlate as CuvetteSetSection).ReadingCuvetteIndex;

                // The settings are pushed and then read back. If the plugin returns a different
                // settings type, the section adopts it, so later checks such as the SettingsType
                // test in OnReaderStopped see what the reader actually uses.
                Reader.SetReaderSettings(mReadingPlate.CurrentReaderSettings);
                var updatedSettings = Reader.GetReaderSettings();
                if (mReadingPlate.CurrentReaderSettings.GetType() != updatedSettings.GetType())
                    mReadingPlate.CurrentReaderSettings =  updatedSettings;

                DocumentController.AuditLog.Audit(new ReadStartedAuditMessage(plateToRead.AuditObjectIdentifier, plateToRead));
                var plateInfo = plateToRead.GetPlateInfo();
                var externalData = plateToRead.GetExternalDataReadArgs();
                var smpWorkflowIsRunning = DocumentController.ApplicationServiceProvider.WorkflowAudit.WorkflowIsRunning();
                
                // If the plugin refuses, the section drops its reader subscriptions and is
                // cleared, and the read is marked manually stopped so a later stop event cannot
                // auto-start the next section. The cancellation is audited.
                if (!Reader.StartRead(mReadingPlate.ModelPlateOrCuvetteSetSection, readingCuvetteIndex, new ReadArgs( 
                                     plateInfo,
                                     externalData,
                                     new ReadPlateDataArgs( appendDataOffset), 
                                     smpWorkflowIsRunning
                                     )))
                {
                    if (mReadingPlate != null)
                    {
                        mReadingPlate.UnsubscribeReaderEvents();
                    }
                    mReadingPlate = null;
                    IsReadManuallyStopped = true;
                    DocumentController.AuditLog.Audit(new ReadCancelledAuditMessage(plateToRead.AuditObjectIdentifier, plateToRead));
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Unlike ReadData there is no readiness fallback. The reader must be in ReaderStopped and
        /// the settings must not be plate settings, otherwise the section is cleared and an
        /// InvalidOperationException without a message is thrown.
        /// </summary>
        public void ReadRef(CuvetteSetSection cuvetteSetToRead, Collection<int> cuvettesToReadRef)
        {
            DocumentController.AuditLog.Audit(new RefReadStartAuditMessage(cuvetteSetToRead.AuditObjectIdentifier
                                                                        , cuvetteSetToRead
                                                                        , Reader.ToString()));                                                    
            lock (mLock)
            {
                IsReadManuallyStopped = false;
                mReadingPlate = cuvetteSetToRead;
                if (Reader.Status != ReaderStatus.ReaderStopped || mReadingPlate.CurrentReaderSettings.SettingsType == SettingsType.Plate)
                {
                    mReadingPlate = null;
                    throw new InvalidOperationException();
                }
                    
                Reader.SetReaderSettings(mReadingPlate.CurrentReaderSettings);
                DocumentController.AuditLog.Audit(new ReadStartedAuditMessage(cuvetteSetToRead.AuditObjectIdentifier, cuvetteSetToRead));
                Reader.StartRefRead(mReadingPlate.ModelPlateOrCuvetteSetSection, cuvettesToReadRef);
            }
        }

        public void InterruptRead()
        {
            Reader.InterruptRead();
        }

        public bool CanInterrupt()
        {
            // Only plate sections can be interrupted, and only while a read is in progress and the
            // plugin agrees.
            if (DocumentController.ReadController.ReadIsInProgress() &&
                Reader.CanInterrupt() &&
                mReadingPlate is PlateSection)
            {
                return true;
            }
            else
                return false;
        }

        internal static string GetCurrentTimeInShortFormat()
        {
            // Uses local time in the current culture, with the short time first and the short date
            // after a single space.
            var dateTime =   DateTime.Now.ToShortTimeString()+" "+
                                 DateTime.Now.ToShortDateString();
            return dateTime;
        }

        public void StopRead()
        {
            // Marks the stop as manual before acting. During a delayed start, the document's
            // pending start timer is cancelled only if a section is waiting; otherwise the plugin
            // is asked to stop and completion comes later through OnReaderStopped.
            lock (mLock)
            {
                IsReadManuallyStopped = true;
                if (mIsDelayedStartReadOn)
                {
                    if (mReadingPlate != null)
                    {
                        DocumentController.CancelDelayedStartTimer();
                        mReadingPlate = null;
                    }
                }
                else
                    Reader.StopRead();
            }
        }

        private void OnReaderStarted(object sender, StartReadEventArgs e)
        {
            lock (mLock)
            {
                // A start that arrives with no section recorded is neither forwarded nor timed.
                if (mReadingPlate == null)
                    return;
                if (e != null)
                {
                    // The event arguments receive the reader description and simulation flag
                    // before subscribers see them.
                    e.SetReaderInfo(Reader.ToString(), Reader.ReaderModel.IsSimulated);
                }
                ReaderStarted(sender, e);
                // The start time is recorded after subscribers have handled ReaderStarted, and the
                // one-second timer measures from it.
                mReadStartTimeInTicks = DateTime.Now.Ticks;

                if (mReaderElapsedTimer != null)
                {
                    mReaderElapsedTimer.Start();
                }

                ReadPlateString = mReadingPlate.Name;

                RemoteCommunicator rc = DocumentController.GetRemoteCommunicator();
                if (rc != null)
                    rc.SendReadStarted(ReadPlateString);

                ReadElapsedTime = "00:00:00";
                if (e != null)
                {
                    ReadIndexString = e.ReadItems;
                }
            }
        }

        private void TimerForReaderElapsedTime()
        {
            // Ticks every 1000 ms. It is started in OnReaderStarted and stopped when the read ends
            // or the ribbon text is cleared.
            mReaderElapsedTimer = new System.Timers.Timer(1000);
            mReaderElapsedTimer.Elapsed += elapsedTimer_Elapsed;
        }

        private void elapsedTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Hours come from the floored TotalHours, so they pass 23 instead of wrapping; 3727 s
            // shows as 01:02:07 and 90000 s as 25:00:00. This runs on a timer thread, so the
            // notification is raised from there.
            TimeSpan elapsedTime = new TimeSpan(e.SignalTime.Ticks - mReadStartTimeInTicks);
            string timeString = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", Math.Floor(elapsedTime.TotalHours), elapsedTime.Minutes, elapsedTime.Seconds);
            ReadElapsedTime = timeString;
        }

        private void OnReaderTemperatureChanged(object sender, TemperatureChangedEventArgs e)
        {
            // The invariant temperature text is converted to current-culture formatting for
            // display; the remote communicator then receives the raw value from the event.
            ReaderTemperatureString = NumericFormatter.DoubleInvariantToCurrentCultureString(e.NewTemperatureStatus);

            RemoteCommunicator remoteCommunicator = DocumentController.GetRemoteCommunicator();
            if (remoteCommunicator != null)
                remoteCommunicator.SendReaderTemperature(e.NewTemperatureStatus);

        }

        private void OnDiagnosticsModeChanged(object sender, DiagnosticsModeEventArgs e)
        {
            // The flag is stored before listeners are told, so they read the new value.
            DiagnosticsModeEnabled = e.NewDiagnosticsModeEnabled;
            ReaderDiagnosticsModeChanged(this, e);

        }

        private void OnTemperatureControlChanged(object sender, TemperatureControlChangedEventArgs e)
        {
            DocumentController.AuditLog.Audit(new InstrumentTemperatureControlAuditMessage(e.IsTemperatureControlOn, e.TemperatureControlValue));

            RemoteCommunicator remoteCommunicator = DocumentController.GetRemoteCommunicator();
            if (remoteCommunicator != null)

                remoteCommunicator.SendTargetTemperature((e.IsTemperatureControlOn ? "ON" : "OFF") + e.TemperatureControlValue.ToString(CultureInfo.InvariantCulture));
        }

        private void OnReaderModelChanged(object sender, ReaderModelChangedEventArgs e)
        {
            // Acts only when the model or port differs from the manager's current ones, so
            // repeating the current configuration is ignored. The Simulation port, in any letter
            // case, yields an offline reader flagged as simulated; any other port is handed to the
            // manager. Either way the controller then rebinds.
            if (mReaderManager.CurrentReaderModelName != e.ReaderModelName || mReaderManager.CurrentComPortName != e.CommunicationName)
            {
                if (e.CommunicationName.Equals(SimulatedComPortName, StringComparison.OrdinalIgnoreCase))
                {
                    IReaderPlugin reader = mReaderManager.GetNewOfflineReaderObject(e.ReaderModelName);
                    reader.ReaderModel.IsSimulated = true;
                    mReaderManager.SetCurrentReaderToNewOfflineReader(reader);
                }
                else
                    mReaderManager.SetNewPortAndReaderModel(e.CommunicationName, e.ReaderModelName);
                SetReaderConfigurationChange();
            }
        }

        protected void OnReaderStatusChanged(object sender, StatusChangedEventArgs e)
        {
            ReaderStatus newStatus = e.NewReaderStatus;
            // While the plugin is interrupting, every status except ReaderStopped is shown as Read
            // Interrupting instead of the mapped text.
            ReaderStatusString = Reader.IsInterrupting &&                                                  // If reader reports interrupt in progress
                e.NewReaderStatus != ReaderStatus.ReaderStopped ?                                          // and reader is not stopped, display special text
                 "Read Interrupting" : ResourceHelper.GetString(MapStatusEnumToDisplayString(e.NewReaderStatus)); 
            
            // The event's status text is applied first; states that clear the ribbon then empty it
            // again.
            ReadIndexString = e.ReadStatusString;
            switch (newStatus)
            {
                // Started and Reading mark the section as reading, make the reader not idle and
                // block sleep modes. Stopping clears the ribbon but keeps the reader busy.
                // Stopped, Failed, Disconnected and Offline clear it, make the reader idle and
                // allow sleep, and Failed also shows the error dialog. The event is forwarded with
                // the plugin as sender.
                case ReaderStatus.Started:
                case ReaderStatus.Reading:
                    if (mReadingPlate != null)
                    {
                        mReadingPlate.IsReading = true;
                    }
                    IsReaderIdle = false;

                    DocumentController.PreventSleepModes = true;
                    break;
                case ReaderStatus.Stopping:
                    ClearReadStatusTextOnRibbon(false);
                    break;
                case ReaderStatus.ReaderStopped:
                    ClearReadStatusTextOnRibbon(true);

                    DocumentController.PreventSleepModes = false;
                    break;
                case ReaderStatus.Failed:
                    ClearReadStatusTextOnRibbon(true);
                    DisplayErrorMessage();

                    DocumentController.PreventSleepModes = false;
                    break;
                case ReaderStatus.Disconnected:
                    ClearReadStatusTextOnRibbon(true);

                    DocumentController.PreventSleepModes = false;
                    break;
                case ReaderStatus.Offline:
                    ClearReadStatusTextOnRibbon(true);
                    DocumentController.PreventSleepModes = false;
                    break;
                default:
                    break;
            }
            ReaderStatusChanged(sender, e);
        }

        /// <summary>
        /// The section's IsReading flag is set to the opposite of the idle flag, so during Stopping
        /// (false passed) the section still counts as reading.
        /// </summary>
        private void ClearReadStatusTextOnRibbon( bool isReaderIdle )
        {
            if (mReaderElapsedTimer != null)
            {
                mReaderElapsedTimer.Stop();
            }
            ReadIndexString = string.Empty;
            ReadElapsedTime = string.Empty;
            ReadPlateString = string.Empty;
            IsReaderIdle = isReaderIdle;
            if (mReadingPlate != null)
            {
                mReadingPlate.IsReading = !isReaderIdle;
            }
        }

        /// <summary>
        /// If the user does not confirm, an OperationCanceledException is thrown back into the
        /// plugin code that raised the event. With no user nothing is shown, and the message counts
        /// as accepted.
        /// </summary>
        private void OnConfirmReaderMessage(object sender, ReaderMessageEventArgs e)
        {
            if (DocumentController.User != null)
            {
                string message = e.Message as string;
                NotificationParameters smpNotification = new NotificationParameters(ConfirmationOption.OkCancel);
                smpNotification.MessageText = message;
                if (ConfirmResponse.Confirmed != DocumentController.User.NotifyOrConfirm(smpNotification))

                    throw new System.OperationCanceledException("MessageNotConfirmedException");
            }
        }


        /// <summary>
        /// Configuration changes are audited, either globally or against the section being read
        /// (with a null identifier when none is). Change-name messages go to
        /// ProcessChangeNameMessage. Remaining non-empty messages go to the user.
        /// </summary>
        private void OnReaderMessage(object sender, ReaderMessageEventArgs e)
        {
            var configurationChangeEvent = e as ConfigurationChangedEventMessage;
           
            if (configurationChangeEvent != null )
            {
                var auditMessage =  configurationChangeEvent.GlobalMessage?
                        new InstrumentConfigurationChangedAuditMessage(configurationChangeEvent)
                        : new InstrumentConfigurationChangedAuditMessage(ReadingPlateOrCuvetteSet?.AuditObjectIdentifier, configurationChangeEvent);
                DocumentController.AuditLog.Audit(auditMessage);
            }
            else

            {
                if (e is ChangeNameEventMessage message)
                {
                    ProcessChangeNameMessage(message);
                    return;
                }
                else if (DocumentController.User != null)
                {
                    string notificationMessage = e.Message as string;
                    if (String.IsNullOrEmpty(notificationMessage))
                    {
                        return;
                    }

                    var errorMessage = e as ReaderErrorMessageEventArgs;
                    // Error messages are shown with the error icon, and other messages without
                    // one.
                    var smpNotification = errorMessage != null ? new NotificationParameters(notificationMessage, ConfirmationOption.OKConfirm, MessageBoxImage.Error)
                                                        : new NotificationParameters(ConfirmationOption.OKConfirm, notificationMessage);

                    
                    // A separate thread shows the notification, so the plugin thread that raised
                    // the event does not wait for the user.
                    var thread = new Thread(() => { DocumentController.User.NotifyOrConfirm(smpNotification); });
                    thread.Start();
                    
                }
            }
        }

        /// <summary>
        /// Works only while a section is being read. With name ABC, section Plate1 becomes
        /// Plate1_ABC, and a repeated message does not append again because the name already ends
        /// with ABC. AppendToDocumentName, which uses a backtick separator, takes precedence over
        /// RenameDocument. The barcode property is set in every case.
        /// </summary>
        private void ProcessChangeNameMessage(ChangeNameEventMessage message)
        {
            if (mReadingPlate == null)
                return;
            if (message.AppendToSectionName)
            {
                if (!mReadingPlate.Name.EndsWith(message.Name,StringComparison.OrdinalIgnoreCase))
                {
                    mReadingPlate.CommitRename(mReadingPlate.Name += $"_{message.Name}");
                }
            }
            if (message.AppendToDocumentName)
            {
                if (!mReadingPlate.ParentDocument.Name.EndsWith(message.Name,StringComparison.OrdinalIgnoreCase))
                    mReadingPlate.ParentDocument.RenameDocumentFileName(mReadingPlate.ParentDocument.Name + $"`{message.Name}");
            }
            else if (message.RenameDocument)
            {
                if (!mReadingPlate.ParentDocument.Name.Equals(message.Name, StringComparison.OrdinalIgnoreCase))
                  mReadingPlate.ParentDocument.RenameDocumentFileName(message.Name);

            }
            mReadingPlate?.DataAccess?.SetProperty("!Barcode", message.Name);
        }

        private void DisplayErrorMessage()
        {
            if (DocumentController.User != null)
            {
                // The reader's last error message is inserted into the localised status error
                // template.
                string exceptionMessage = string.Format(CultureInfo.InvariantCulture, Resources.ReaderStatusErrorMessage, mReader.LastErrorMessage);
                NotificationParameters smpNotification = new NotificationParameters(ConfirmationOption.OKConfirm) { MessageText = exceptionMessage };
                DocumentController.User.NotifyOrConfirm(smpNotification);
            }
        }

        /// <summary>
        /// Returns resource keys, not display text. Reading with no section being read maps to
        /// ReaderBusy, and Failed or any unlisted status maps to ReaderError.
        /// </summary>
        private String MapStatusEnumToDisplayString(ReaderStatus statusEnum)
        {
            switch (statusEnum)
            {
                case ReaderStatus.ReaderStopped:
                    return "ReaderStopped";
                case ReaderStatus.Reading:
                    // distinguish between Reading and Busy
                    if (mReadingPlate == null)
                        return "ReaderBusy";
                    return "ReaderReading";
                case ReaderStatus.Started:
                    return "ReaderStarted";
                case ReaderStatus.Stopping:
                    return "ReaderStopping";
                case ReaderStatus.Disconnected:
                    return "ReaderDisconnected";
                case ReaderStatus.Offline:
                    return "ReaderIsOffline";
                default:
                    return "ReaderError";
            }
        }

        public bool StartShake()
        {
            // The instrument display is told about the shake before the plugin starts it.
            DocumentController.SendStartInfoToInstrumentDisplay(true, "Shake");
            return Reader.StartShake();
        }

        public void StopShake()
        {
            Reader.StopShake();
            // Blocks the calling thread for 500 ms between stopping the shake and clearing the
            // display message.
            Thread.Sleep(500);
            DocumentController.SendStartInfoToInstrumentDisplay(false, "Shake");
        }

        public void OpenOrCloseDrawer()
        {
            Reader.OpenOrCloseDrawer();
        }

        /// <summary>
        /// The wait flag is passed through to the plugin; the display is then sent a false start
        /// flag with the Opening Drawer text.
        /// </summary>
        public void OpenDrawer(bool wait = false)
        {
            Reader.OpenDrawer(wait);
            DocumentController.SendStartInfoToInstrumentDisplay(false, "Opening Drawer");
        }

        public void OpenDrawer(int xPosition, int yPosition, bool locked)
        {
            Reader.OpenDrawer(false, xPosition, yPosition, locked);
        }

        public void CloseDrawer()
        {
            Reader.CloseDrawer();
        }

        public void OpenDrawer(string drawerType)
        {
            // The drawer-type overloads need a plugin implementing IReaderPluginVersion3; other
            // plugins raise NotImplementedException.
            IReaderPluginVersion3 version3 = Reader as IReaderPluginVersion3;
            if (version3 == null)
                throw new NotImplementedException("This command is not supported by the connected reader.");
            version3?.OpenDrawer(drawerType);
        }

        public void CloseDrawer(string drawerType)
        {
            IReaderPluginVersion3 version3 = Reader as IReaderPluginVersion3;
            if (version3 == null)
                throw new NotImplementedException("This command is not supported by the connected reader.");
            version3?.CloseDrawer(drawerType);

        }


        public DrawerStatus GetDrawerStatus(string drawerType)
        {
            IReaderPluginVersion3 version3 = Reader as IReaderPluginVersion3;
            if (version3 == null)
                throw new NotImplementedException("This command is not supported by the connected reader.");
            return version3.GetDrawerStatus(drawerType);

        }

        public bool SetTemperature(double temperature)
        {
            return Reader.SetTemperature(temperature);
        }

        public String GetTemperature()
        {
            return Reader.GetTemperature();
        }

        public Object GetReaderConfigUI()
        {
            return mReader.GetReaderConfigUI();
        }

        public Object GetReaderCalibrationUI()
        {
            return mReader.GetReaderCalibrationUI();
        }

        /// <summary>
        /// Only Fail produces text; any other value gives an empty string.
        /// </summary>
        private static string MapChecksumEnumToDisplayString(ChecksumResult checksumEnum)
        {
            switch (checksumEnum)
            {
                case ChecksumResult.Fail:
                    return ResourceHelper.GetString("ChecksumFail");
                case ChecksumResult.NotAvailable:
                default:
                    return string.Empty;
            }
        }

        protected void OnDataReady(object sender, ReadEventArgs e)
        { // Life cycle: data will be collected per plate, in memory, on a well-by-well level, so it prevents us from re-use the same data over and over when reading
          // 'sample' and 'ref'.  So this method must be prevented from running multiple times.
            lock (mLock)
            {
                // Typed read-data arguments go through a result-handler factory; any other
                // arguments take the raw grid path.
                if (e is ReaderFramework.ReadEvents.ReadDataEventArgs)
                {
                    ProcessReadDataEventArgs(e as ReaderFramework.ReadEvents.ReadDataEventArgs);
                    return;
                }

                ProcessIntTypeReadArgs(e);
            }
        }

        private void ProcessReadDataEventArgs(ReaderFramework.ReadEvents.ReadDataEventArgs e)
        {
            // The factory may return null, in which case the data is dropped.
            IReadDataResultHandler resultHandler = ReadDataResultHandleFactory.Generate(e.ReadDataObject(), this);
            resultHandler?.ProcessData();
        }

        /// <summary>
        /// Data is dropped when no section is being read. Otherwise the section is flagged as
        /// holding data and DataReady carries the grid positions and wavelength range. The legend
        /// is updated only when a checksum result is available.
        /// </summary>
        private void ProcessIntTypeReadArgs(ReadEventArgs e)
        {
            if (mReadingPlate == null)
                return;
            mReadingPlate.HasData = true;

            DataReady((int)e.ReadData, e.GetRowColumns(), e.StartingWavelength, e.NumberOfWavelengths, e.DataLost);
            if ((ChecksumResult)e.ChecksumResults != ChecksumResult.NotAvailable)
            {
                mReadingPlate.UpdateLegendData(DataAcquisitionSectionOperation.DataReady,
                    MapChecksumEnumToDisplayString((ChecksumResult)e.ChecksumResults), string.Empty,
                    Reader.ReaderModel.IsSimulated);
            }

            
            ReadIndexString = e.ReadItems;
        }

        protected void OnReaderStopped(object sender, ReadCompletedEventArgs e)
        {

            // When InvokeOnMainGUIThread returns false this call ends at once, leaving the work to
            // the delegate, which calls this method again; the rest runs only when the call
            // returns true.
            if (!DocumentController.InvokeOnMainGUIThread(new EventHandler((a, d) => {
                OnReaderStopped(sender, e);
            })))
                return;
            
            if (mReadingPlate == null)
            {
                return;
            }

            // The section is kept in a local variable because mReadingPlate is cleared before
            // ReaderStopped is raised.
            var sectionThatWasReading = mReadingPlate;
            sectionThatWasReading.IsReading = false;

            if (mReaderElapsedTimer != null)
            {
                mReaderElapsedTimer.Stop();
            }
            ReadPlateString = string.Empty;
            ReadIndexString = string.Empty;
            ReadElapsedTime = string.Empty;

            sectionThatWasReading.UpdateLegendData(DataAcquisitionSectionOperation.StopRead, string.Empty, string.Empty,
                                    Reader.ReaderModel.IsSimulated);

            mReadingPlate = null; // We need to set it to null here so we're not filling Ref's data.
            ReaderStopped(sender, e);

            // The next section starts automatically only after a plate read that was neither
            // stopped manually nor run in automation mode. A reader left in an error state returns
            // here, skipping the drawer eject and the remote stop notice.
            if (sectionThatWasReading.CurrentReaderSettings.SettingsType == SettingsType.Plate &&
                    !IsReadManuallyStopped && !IsInAutomationMode )
            {
                if (IsReaderInErrorState())
                {
                    return;
                }
                DocumentController.StartAutoReadNextSection();
            }

            // During a delayed start, the finished section is put back so that StopRead can still
            // find it and cancel the pending timer.
            if (mIsDelayedStartReadOn)
                mReadingPlate = sectionThatWasReading;
            else
            {
                // Eject is on when the DisablePlateEjectAfterRead app setting reads false in any
                // case, and that is also the default when the setting is missing. A value of True
                // keeps the drawer closed.
                bool ejectPlateOn = bool.FalseString.ToLower(CultureInfo.CurrentCulture) == SettingsUtility.GetAppSetting("DisablePlateEjectAfterRead", false.ToString()).ToLower(CultureInfo.CurrentCulture);

                // The drawer is opened, with wait set to true, only outside automation mode and
                // only when the settings show that a plate was used.
                if (!IsInAutomationMode &
                                ejectPlateOn &&
                                ReaderSettingsDerivedExtensions.IsPlateUsedForRead(sectionThatWasReading.CurrentReaderSettings))
                    Reader.OpenDrawer(true);
            }

            var remoteCommunicator = DocumentController.GetRemoteCommunicator();
            if (remoteCommunicator != null)
                remoteCommunicator.SendReadStopped();
        }

        protected void OnCalibrationComplete(object sender, CalibrationCompleteEventArgs e)
        {
            // Only non-empty calibration messages are audited.
            if (e.Message() != null && e.Message().Length > 0)
            {
                DocumentController.AuditLog.Audit(new InstrumentCalibrationSettingsConfirmedAuditMessage(e.Message()));
            }
        }



        #region Dispose

        /// <summary>
        /// Disposed state of object
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// IDisposable Interface implementation
        /// </summary>
        public void Dispose()
        {
            // Dispose of resources held by this instance.
            Dispose(true);

            // Suppress finalization for this object, since we've already
            // disposed it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="disposing">Dispose explicitly called from code</param>
        private void Dispose(bool disposing)
        {
            // Repeated calls are ignored once the flag is set.
            if (!this._disposed)
            {
                // If disposing equals true, dispose all managed resources
                if (disposing)
                {
                    DoDispose();
                }

                // Indicate that the instance has been disposed.
                _disposed = true;
            }
        }

        /// <summary>
        /// Uninitialises the plugin, replaces most public events with empty handlers so outside
        /// subscribers are released, and detaches and disposes the timer so no elapsed callback
        /// runs afterwards.
        /// </summary>
        private void DoDispose()
        {
            DisposePreviouslySelectedReader();

            ReaderStarted = delegate(object a, StartReadEventArgs d) { };
            DataReady = delegate (int a, RowColumnBase[] d, int e, int f, bool i) { };
            ReaderStopped = delegate(object a, ReadCompletedEventArgs d) { };
            ReaderStatusChanged = delegate(object a, StatusChangedEventArgs d) { };
            ReaderConfigurationChanged = delegate(object a, EventArgs d) { };
            ReaderTemperatureChanged = delegate(object a, EventArgs d) { };
            UnsubscribeFromReaderEvents();

            if (mReaderElapsedTimer != null)
            {
                mReaderElapsedTimer.Elapsed -= elapsedTimer_Elapsed;
                mReaderElapsedTimer.Dispose();
                mReaderElapsedTimer = null;
            }
        }
        #endregion //Dispose

        #region Test Toolbar API Region

        public String SendCommand(String command)
        {
            // Returns Command Failed when there is no response or no response value; a value that
            // is not a string gives null.
            CommandResponse response = mReader.SendCommand(command, null);
            if (response != null && response.Response != null)
            {
                return response.Response as string;
            }
            else
                return "Command Failed";
        }

        public void ReinitializeReaderManager()
        {
            // Releases the current plugin and every device the singleton manager holds, then
            // adopts the singleton and reconnects with synchronized detection, which also rebinds
            // mReader.
            DisposePreviouslySelectedReader();

            ReaderManager.Instance.UninitializeAllDevices();

            mReaderManager = ReaderManager.Instance;
            InitializeInstrumentConnection(true);
        }

        public void NvramUpdate()
        {
            // Formula values are computed from the document and sent together with the
            // GetNvramList command.
            Dictionary<string, string> formulas = NvramParameterGenerator.GetFormulaValues(DocumentController);
            Reader.ExecuteCommand(DeviceCommand.GetNvramList, formulas);
        }

        public String[] GetFormulas()
        {
            CommandResponse response = Reader.ExecuteCommand(DeviceCommand.GetFormulas, null);
            // Null when the response value is not a string array.
            return response.Response as string[];
        }

        public IInternalReaderCommandsList GetReaderCommandsList()
        {
            return Reader.GetCommandsList();
        }

        public bool CanReadCuvettes()
        {
            CommandResponse response = Reader.ExecuteCommand(DeviceCommand.CanReadCuvette, null);
            // The response value must be a boxed bool; the cast throws otherwise.
            return (bool)response.Response;
        }

        public void SetReadIndexString(string indexString)
        {
            ReadIndexString = indexString;
        }

        public void SetTemperatureValue(float temperature)
        {
            // Ignored when no section is being read.
            if (mReadingPlate == null)
                return;
            mReadingPlate.SetReadTemperatureWithOutHavingAMeasuredWell(temperature);
        }

        public void SendFilePath(string filePath)
        {
        }

        public void SetExternalData(IReadExternalData externalData)
        {
            // Needs a section being read: the data is stored on it and then pushed to its view
            // models.
            ReadingPlateOrCuvetteSet.SetExternalData(externalData.GetExternalData());
            ReadingPlateOrCuvetteSet.PushExternalDataToViewModels();
        }

        #endregion TEST API Region


        #region GxP get/sets

        public bool GxPLockStatus
        {
            get
            {
                // Readers whose model does not implement IReaderModelVersion3 report false, and
                // assignments to them are ignored.
                if (!(mReader.ReaderModel is IReaderModelVersion3 readerModel))
                    return false;
                return readerModel.InstrumentGxPLocked;
            }
            set
            {
                if (!(mReader.ReaderModel is IReaderModelVersion3 readerModel))
                    return;
                // Only a real change is applied and audited, with the reader description and the
                // new value.
                if (readerModel.InstrumentGxPLocked == value) return;
                readerModel.InstrumentGxPLocked = value;
                DocumentController.AuditLog.Audit(new InstrumentLockChangedAuditMessage(Reader.ToString(), value));
            }
        }

        public bool CanGxPLockInstrument
        {
            get
            {
                // False for reader models that do not implement IReaderModelVersion3, which also
                // turns off the lock check in ReadData.
                if (!(mReader.ReaderModel is IReaderModelVersion3 readerModel))
                    return false;
                return readerModel.CanGxPLockInstrument;
            }
        }

        #endregion //GxP

    }
}
