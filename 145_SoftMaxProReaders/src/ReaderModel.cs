using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.DeviceInterface;
using SoftMaxPro.DynamicHelp; // was GALRARIX.DynamicHelp, the odd name of the help assembly
// using GALRARIX.SoftMaxPro.Settings.ReaderSettings; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.Constants;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using SoftMaxPro.Readers.Properties;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.Readers
{
	/// <summary>ReaderModel Class</summary>
	public abstract class ReaderModel : ReaderModelBase, IDisposable
	{
		private Thread mInstrumentPollingThread;
		protected Thread mProcessDataThread;

		protected internal enum WaitResult { IsIdle, NotIdle, Disposed, Error }

		protected SyncEvents mSyncEvents = new SyncEvents();
		protected readonly Queue<ReadQueueData> mReceivedDataQueue = new Queue<ReadQueueData>();

		protected ReaderStatus mStatus = ReaderStatus.Initializing;
		private readonly object mStatusLock = new object();
		protected DrawerStatus mDrawerStatus = DrawerStatus.Closed;

		private Communication mRealComPort;
		protected Communication mComPort;
		protected SettingsModel.ISMPReaderSettings mSettings;
		protected Dictionary<ReaderCommandEnum, ReaderCommand> mReaderCommands;
		private string mTemperature;
		protected int mDataSetIndex;
		protected int mExpectedNumberOfDataSets = 1;
		protected Queue<QueuedReaderCommandGroup> mCommandsToSendQueue = new Queue<QueuedReaderCommandGroup>();
		private bool mIsSimulated;
		public string mFamilyName;
		protected SettingsType mCurrentSettingsType;
		private bool mIsReadForCuvetteRef;
		protected bool mBlockStatusChangeToIdle;


		private readonly Dictionary<DeviceCommand, CommandExecutor> mSupportedCommands = new Dictionary<DeviceCommand, CommandExecutor>();
		protected SMPCommunicationsProvider mCommunicationsProvider;
		private InternalReaderCommandsList mInternalReaderCommandsList;
		private bool mKeyboardEventsSubscribed;

	    #region Abstract functions

		public abstract void InstrumentPollingThread();
		protected abstract bool PerformPreReadOperation();
		protected abstract void EnqueueStartReadCommands();
		protected abstract void SendStartReadCommands();
		protected abstract Collection<WavelengthData> ParseQueueData(string dataString, out ChecksumResult result, out float readTemperature, double startTime);
		protected abstract void Initialize();
		protected abstract WaitResult WaitForIdle(int queryInterval, int timeout);
		protected abstract double GetTemperatureSetPoint();
		protected abstract void CreateInternalCommandsList();
		protected abstract void UpdateSimulatedPollingDelayFromCurrentSettings();
		#endregion Abstract functions

		protected ReaderModel()
		{
		    mCommunicationsProvider = new SMPCommunicationsProvider();

			char[] maxlinePromptChar = { '>' };
			mReaderCommands = new Dictionary<ReaderCommandEnum, ReaderCommand>
			{
				{ReaderCommandEnum.Options, new ReaderCommand("!OPTION", 5000, maxlinePromptChar, 2)},
				{ReaderCommandEnum.Blank, new ReaderCommand("!", 50*10, maxlinePromptChar, 1)}
			};
			mFamilyName = "Maxline";
			SubscribeKeyboardEvents();

			SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
		}

		protected void InitializeCommunicationProvider()
		{
		    mCommunicationsProvider = CreateNewCommunicationsProvider();
		}

	    protected virtual SMPCommunicationsProvider CreateNewCommunicationsProvider()
	    {
	        return new SMPCommunicationsProvider();
	    }

	    public virtual bool IsCuvetteSupported
	    {
	        get { return true; }
	    }

	    protected Dictionary<DeviceCommand, CommandExecutor> SupportedCommands
		{
			get { return mSupportedCommands; }
		}

		public string SimulatedDataFileName { get; set; }

		public bool IsFileBasedSimulation { get; set; }

		/// <summary>Gets or sets whether the device is in simulation mode.</summary>
		/// <value>Boolean - true when simulated, false otherwise</value>
		public override bool IsSimulated
		{
			get
			{
				return mIsSimulated;
			}
			set
			{
				// Stop the polling loop started by an earlier initialization before starting a new one
				if (mInstrumentPollingThread != null && mInstrumentPollingThread.ThreadState != ThreadState.Unstarted &&
					mInstrumentPollingThread != Thread.CurrentThread)
				{
					mSyncEvents.DisposeReaderModelEvent.Set();
					mInstrumentPollingThread.Join();
					mInstrumentPollingThread = null;
				}

				mIsSimulated = value;
				if (mIsSimulated)
				{
					// start simulating
					mSyncEvents.DisposeReaderModelEvent.Reset();

                    SetDefaultTimingsForSimulationMode();

					// The simulated port replaces mComPort, but mRealComPort is kept so that
					// switching simulation off reconnects the real port.
					mComPort = NewSimulatedComPort();
                    InitializeDriver();
					ChangeStatusToIdleInternally();

					// The data-file setting is only applied to strict subclasses of
					// SimulatedMaxlineComPort. A port whose exact type is SimulatedMaxlineComPort
					// is skipped.
					if (mComPort.GetType().IsSubclassOf(typeof(SimulatedMaxlineComPort)) && mComPort as SimulatedMaxlineComPort != null)
						((SimulatedMaxlineComPort) mComPort).SetEndpointSimulationFromDataFile(IsFileBasedSimulation, SimulatedDataFileName);
				}
				else
				{
					mSyncEvents.DisposeReaderModelEvent.Reset();

                    SetDefaultTimingsForRealReader();
					// With no real port ever connected, turning simulation off leaves the reader
					// Offline and starts no polling thread.
					mComPort = mRealComPort;
                    if (mComPort != null)
                    {
                        InitializeDriver();
                        GetInitialReaderStatus();
                    }
                    else
					    Status = ReaderStatus.Offline;
				}
			}
		}

	    protected bool StatusChangedFromBusyToIdle { get; set; }

		protected bool FirstStatusChangedFromReadInitializing { get; set; }
		protected bool ReadInProgress { get; set; }
		protected bool OperationRunning { get; set; }
		public bool IsAirCal { get; set; }

		public override ReaderStatus Status
		{
			get
			{
				return mStatus;
			}

		    protected set
			{
				// Allow only one change of status at a time because will call a list of event handlers
				lock (mStatusLock)
				{
					// If busy, blocked, and setting to idle, don't allow the status change
					if (mBlockStatusChangeToIdle && (value == ReaderStatus.Idle))
						return;


					// On new status differs from current status
					if (mStatus != value)
					{
                        SmpLogger.Trace(TraceEventId.Readers, "[ReaderModel.Status] Old status: " + mStatus + "  New Status: " + value, string.Empty);

						// Remember the current status
						var oldStatus = mStatus;

						// Update current status to ensure driver settings align with device settings
						// Send command if required to do so. May invoke commands.
						HandleSpecialStatusTransitionsAndSetStatus(mStatus, value);

						// Only update if the current status has changed during this function
						if (mStatus != oldStatus)
						{
							// If error, get the last error on the instrument
							// If not going from lost comms to busy, notify listeners of the changed status
							if (!((oldStatus == ReaderStatus.LostComms) && (value == ReaderStatus.Busy)))
							{
								if (value == ReaderStatus.Error)
								{
									GetLastInstrumentError();
								}

                                SmpLogger.Trace(TraceEventId.Readers, "[ReaderModel.Status] Status set to: " + mStatus, string.Empty);
								var statusArgs = new StatusChangedEventArgs(value, oldStatus);
							    OnStatusChanged(statusArgs);
							}
						}
					}
				}
			}
		}

	    public override string Temperature
		{
			get
			{
				return mTemperature;
			}

		    protected set
			{
				// Check to see if the temp has changed
				if (mTemperature != value)
				{
					// Indicate temperature has changed
					mTemperature = value;

					// Set up the event args
					var args = new TemperatureChangedEventArgs(value);

					OnTemperatureChanged(args);
				}
			}
		}

	    public override DrawerStatus DrawerStatus
	    {
	        get
	        {
	            return mDrawerStatus;
	        }
	        protected set { mDrawerStatus = value; }
	    }

		protected virtual SimulatedComPort NewSimulatedComPort()
		{
			return new SimulatedComPort();
		}

		public SimulatedComPort GetSimulatedComPort()
		{
			if (mComPort != null && typeof (SimulatedComPort).IsAssignableFrom(mComPort.GetType()))
				return (SimulatedComPort)mComPort;
			return null;
		}

		#region ReaderModelBase overrides

		public override bool Initialize(string communicationName)
		{
		    if (mCommunicationsProvider == null)
		    {
                InitializeCommunicationProvider();
		    }
			if (communicationName == null)
				return false;

			Communication comm = mCommunicationsProvider.GetCommunication(communicationName);
			if (comm == null)
			{
				Status = ReaderStatus.Offline;
				return false;
			}

			// Find out if this is the correct device.
            if (DetectDeviceOnPort(comm) != GetName())
			{
				comm.Dispose();
				Status = ReaderStatus.Offline;
				return false;
			}

			mComPort = comm;
			mRealComPort = comm;

			// Let the user connect to a simulated reader
			if (mComPort.Name.Equals("Mock Communication") || mComPort.Name.Equals("Simulation"))
			{
				IsSimulated = true;
				return true;
			}
          
        
            IsSimulated = false;
			OperationRunning = false;
			ReadInProgress = false;

            return true;
		}

        public override bool Initialize(Communication communication)
        {
            if (communication == null)
                return false;
            
            mComPort = communication;
            mRealComPort = communication;


            // Let the user connect to a simulated reader
            if (mComPort.Name.Equals("Mock Communication") || mComPort.Name.Equals("Simulation"))
            {
                IsSimulated = true;
                mComPort = communication;
                mRealComPort = communication;
                return true;
            }
            IsSimulated = false;
            OperationRunning = false;
            ReadInProgress = false;
            return true;
        }

        /// <summary>Needs to be called when the driver is being closed</summary>
		/// <returns>string - the name of the port the driver is using</returns>
        public override string Uninitialize()
		{
			UnsubscribeKeyboardEvents();

			// Remove event handler
			SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;

			// Indicate we want to clean up thread and break out of polling loop
			mSyncEvents.DisposeReaderModelEvent.Set();

			// Wait for thread to die gracefully.
			if (mInstrumentPollingThread != null && mInstrumentPollingThread.ThreadState != ThreadState.Unstarted)
			{
				// wait for the polling loop to die
				// Join() blocks indefinitely until thread exits.
				mInstrumentPollingThread.Join(); // Wait for polling thread to complete
				mInstrumentPollingThread = null;
			}

			if (mProcessDataThread != null && mProcessDataThread.ThreadState != ThreadState.Unstarted)
			{
				mProcessDataThread.Join();
				mProcessDataThread = null;
			}

		    string portName = string.Empty;

			if (mRealComPort != null)
			{
				// Store the name and type before releasing the port
				bool isRealComPort = mRealComPort.GetType().IsSubclassOf(typeof(ComPortBase));
				portName = mRealComPort.Name;

				// Release the port
				mCommunicationsProvider.ReleaseCommunication(portName);

				// If the reader was connected via a real com port,
				//	give the system a few extra milliseconds to release the port
				if (isRealComPort)
					Thread.Sleep(500);

				mRealComPort = null;
			}

            return portName;
		}

		public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
		{
			return new List<IReaderSettingsFactory>(); // no default settings widget factories
		}

		#endregion ReaderModelBase overrides

		#region Reader Command Handling
		
        /// <summary>Gets a reader command object</summary>
		/// <param name="commandEnum">the type of command to get</param>
		/// <returns>ReaderCommand</returns>
		protected internal ReaderCommand GetReaderCommand(ReaderCommandEnum commandEnum)
		{
			// Throws KeyNotFoundException for a command not added to mReaderCommands. The base
			// constructor registers only Options and Blank.
			return mReaderCommands[commandEnum];
		}
		#endregion Reader command handling

		#region Status Handling

        /// <summary>Handles updating the current command status of the reader driver and internal memebers.AllCommands</summary>
		/// <param name="oldStatus">the previous status</param>
		/// <param name="newStatus">the new status</param>
		private void HandleSpecialStatusTransitionsAndSetStatus(ReaderStatus oldStatus, ReaderStatus newStatus)
		{

		    if (mStatus != newStatus)
		        SmpLogger.Trace(TraceEventId.Readers, string.Format("[ReaderModel.HandleStatusTransitions] New status: {0}", newStatus), string.Empty);

			// Think of every transition that can happen, but all errors do not require special transition handling

			// Busy transitions
			if (newStatus == ReaderStatus.Busy)
			{
				// A Busy report with no read or operation running is treated as stray device
				// activity. The driver is reinitialized, except during air calibration, and the
				// status is not changed to Busy.
				if (!ReadInProgress && !OperationRunning)
				{
					// Non-polling Status change initiated, don't do anything if initiated by Air Cal
					if (IsAirCal == false)
					{
                        SmpLogger.Trace(TraceEventId.Readers, "[ReaderModel.HandleStatusTransitions] No change, busy", string.Empty);
						StopAllInstrumentOperationsAndReturnToIdle();
					}
					return;
				}
				else
				{
					// Don't allow the Status to change from stopping-busy to busy
					if (oldStatus == ReaderStatus.StoppingBusy)
					{
                        SmpLogger.Trace(TraceEventId.Readers, "[ReaderModel.HandleStatusTransitions] No change, stopping-busy", string.Empty);
						return;
					}
				}
				StatusChangedFromBusyToIdle = false;
			}
			else
			{
				// We went from busy to idle for the first time during read
				if (oldStatus == ReaderStatus.Busy && newStatus == ReaderStatus.Idle)
				{
					if (!StatusChangedFromBusyToIdle)
					{
						// This is the first Busy to Idle transition (indicates that device has Read in Progress)
                        SmpLogger.Trace(TraceEventId.Readers, "[ReaderModel.Status] Idle #1, No change: " + mStatus, string.Empty);

						// Next idle will be the real idle
						StatusChangedFromBusyToIdle = true;

						// Don't do anything else on this idle notificaion
						return;
					}
					// There was an unexpected complete because the device went from busy to idle because not all data was collected
                    if (!AllExpectedDataSetsHaveBeenReceived())
					{
                        SmpLogger.Trace(TraceEventId.Readers, "[ReaderModel.UnexpectedComplete] ReadType: " + mSettings.ReadType, string.Empty);

						// It was a fatal error that it did not return all the data
						if (mSettings.ReadType != ReadType.Kinetic)
						{
							// Zeroing the expected count makes the processing thread drop any
							// further queued data for this read.
							mExpectedNumberOfDataSets = 0;
							// mStatus is set before notifying, so handlers of the completion
							// events already see the new status.
							mStatus = newStatus;
							NotifyListenersThatReadWasCompletedUnexpectedly();
						}
					}
				}
				else
				{
					// Transition from busy to lost comms
					if ((oldStatus == ReaderStatus.Busy && newStatus == ReaderStatus.LostComms))
					{
						// Ensure the current dataset count is less than the total expected dataset count so that...
						// ...the CheckForReadCompletion() method returns false.
						mExpectedNumberOfDataSets = 0;
						mStatus = newStatus;
						NotifyListenersThatConnectionWasLostDuringRead();
					}
					else
					{
						// Transition from busy to error - All errors return from the busy state
						if (oldStatus == ReaderStatus.Busy && newStatus == ReaderStatus.Error)
						{
							mStatus = newStatus;
							HandleFatalErrorDuringRead();
						}
						else
						{
							// Transition from lost comms to anything but error or offline
							if (oldStatus == ReaderStatus.LostComms &&
								(newStatus != ReaderStatus.Error && newStatus != ReaderStatus.Offline))
							{
								// Restart the stopping process
								if (!IsSimulated)
									StopAllInstrumentOperationsAndReturnToIdle();
							}
							else
							{
								// Don't allow the Status to change from initializing to idle
								if (oldStatus == ReaderStatus.Initializing && newStatus == ReaderStatus.Idle && FirstStatusChangedFromReadInitializing)
								{
                                    SmpLogger.Trace(TraceEventId.Readers, "[ReaderModel.HandleStatusTransitions] No change, initializing-idle", string.Empty);

									// Don't set the status indicator here. Another status after initializing will be sent and be the real status.
									FirstStatusChangedFromReadInitializing = false;
									return;
								}
							}
						}
					}
				}
			}

			mStatus = newStatus;
		}

	    protected virtual void GetInitialReaderStatus()
		{
            ChangeStatusToIdleInternally();
		}

        protected void ChangeStatusToIdleInternally()
        {
            // Override any change and set the status 
            Status = ReaderStatus.StoppingBusy;
            Status = ReaderStatus.Idle;   // reset the status
        }

		public CommandResponse GoOffline(object parameters)
		{
			Status = ReaderStatus.Offline;

			return new CommandResponse { Result = CommandResult.Success };
		}

	    /// <summary>Gets the last error on the instrument</summary>
		protected virtual void GetLastInstrumentError()
		{
			LastErrorMessage = Resources.ErrorDefaultLastErrorMessage;
		}

		protected virtual void HandleFatalErrorDuringRead()
		{
            SmpLogger.Trace(TraceEventId.ReadTimings, "[ReaderModel.HandleFatalErrorDuringRead] Send read completed", string.Empty);
		    OnReadCompleted(null);
        }

		protected virtual void NotifyListenersThatReadWasCompletedUnexpectedly()
		{
			var readNotCompletedEventArgs = new ReaderMessageEventArgs(Resources.Readers_ReadNotCompleted);
			OnReaderMessage(readNotCompletedEventArgs);
			OnReadCompleted(null);
		}

		private void NotifyListenersThatConnectionWasLostDuringRead()
		{
			var readNotCompletedEventArgs = new ReaderMessageEventArgs(Resources.Readers_LostConnection);
			OnReaderMessage(readNotCompletedEventArgs);
            OnReadCompleted(null);
		}

	    #endregion Status handling

		#region Read handling
		/// <summary>Checks to see if all expected datasets have been received</summary>
	    protected internal bool AllExpectedDataSetsHaveBeenReceived()
	    {
	        // Compares a zero-based index with a count. For example, with 3 expected data sets,
	        // index 2 means complete. With an expected count of 0 or 1, any non-negative index
	        // counts as complete.
	        return mDataSetIndex >= mExpectedNumberOfDataSets - 1;
	    }

		private int GetExpectedNumberOfDataSets()
		{
			ReadType readType = mSettings.ReadType;

			// Spectrum reads count spectral samples; all other read types count time samples.
			if (readType == ReadType.Spectrum)
				return mSettings.NumberOfSpectralSamples;

			return mSettings.NumberOfTimeSamples;
		}

	    private void StopAllInstrumentOperationsAndReturnToIdle()
	    {
	        Initialize();
	    }

		protected void ClearCommandGroupQueue()
		{
			lock (((ICollection)mCommandsToSendQueue).SyncRoot)
			{
				mCommandsToSendQueue.Clear();
			}
		}
		#endregion Read handling

		#region Settings handling
		#endregion Settings handling

		#region Commands

        #region Read

	    protected virtual CommandResponse StartRefRead(object parameters)
		{
			mIsReadForCuvetteRef = true;
			return StartRead();
		}

		protected virtual CommandResponse StartRead(object parameters)
		{
			mIsReadForCuvetteRef = false;
			return StartRead();
		}

		protected virtual CommandResponse StartRead()
		{
			SmpLogger.Trace(TraceEventId.ReadTimings, "[ReaderModel] Read started using...", mComPort.GetType().ToString());

			// Bring instrument to initializing status
			Status = ReaderStatus.Initializing;
			var date = DateTime.Now.ToShortTimeString() + " " + DateTime.Now.ToShortDateString();

			// Send start event
			double setPoint = GetTemperatureSetPoint();
            OnReaderStarted(StartReadEventArgs.CreateStartReadEventArgs(Resources.InitializingStatusString, date, setPoint, null));

			FirstStatusChangedFromReadInitializing = true;

			// Update polling deleay based on current settings
			if (IsSimulated)
			{
				UpdateSimulatedPollingDelayFromCurrentSettings();
				((SimulatedMaxlineComPort)mComPort).SetCuvetteRefRead(mIsReadForCuvetteRef);
			}

			ClearCommandGroupQueue();
			// A failed pre-read step returns before ReadInProgress is set and before the
			// processing thread starts. In that case the status has already been set to
			// Initializing, and the start event has already been raised.
			if (PerformPreReadOperation() == false)
				return new CommandResponse {Result = CommandResult.Error};

			EnqueueStartReadCommands();

			// Notify device polling thread of starting read
			mSyncEvents.DataReadyEvent.Reset();
			mSyncEvents.StopReadEvent.Reset();

			// Start data processing thread
			mProcessDataThread = new Thread(ProcessDataThread);
			mProcessDataThread.Start();

			// Set before the start commands are sent so that the Busy status the polling thread
			// reports is accepted as a read, not treated as a stray Busy.
			ReadInProgress = true;

			SendStartReadCommands();

            SmpLogger.Trace(TraceEventId.ReadTimings, "[ReaderModel] Read started", "");
            return new CommandResponse { Response = CommandResult.Success };
		}

		protected string UpdateReadIndexString(int currentDataPointIndex)
		{
			string retVal = string.Empty;
			if (mSettings.ReadType == ReadType.Endpoint ||
				mSettings.ReadType == ReadType.Spectrum ||
				mSettings.ReadType == ReadType.Kinetic)
			{
				// The cast to ushort wraps values above 65535.
				ushort numDataPoints = (ushort)GetExpectedNumberOfDataSets();
				if (currentDataPointIndex > numDataPoints)
					currentDataPointIndex = numDataPoints;
                retVal = string.Format(CultureInfo.CurrentCulture, "Reading: {0} of {1}", currentDataPointIndex, numDataPoints);
			}
			else
			{
				if (mSettings.ReadType == ReadType.Pathlength)
					retVal = "Reading";
			}

			return retVal;
		}

		private void ProcessDataThread()
		{
			ClearDataQueue();
			// Loops only while the signalled handle is index 2 of ProcessDataThreadEvents; any
			// other handle (such as a dispose or stop event) ends the thread. WaitAny returns the
			// lowest signalled index, so earlier handles win when several are set together.
			while (WaitHandle.WaitAny(mSyncEvents.ProcessDataThreadEvents) == 2) // data ready
			{				
                bool onLastDataSet = false;
                
                // Reset before draining so data enqueued after this point signals again and is
                // picked up on the next pass instead of being lost.
                mSyncEvents.DataReadyEvent.Reset();
				lock (((ICollection)mReceivedDataQueue).SyncRoot)
				{
					while (mReceivedDataQueue.Count > 0)
					{
						var dataInfo = mReceivedDataQueue.Dequeue();
						int dataSetIndex = dataInfo.DataSetIndex;

						// Indicate read complete if appropriate
						if (dataSetIndex < mExpectedNumberOfDataSets)
						{
							// Make sure checksum is valid
							ChecksumResult checksumResult;
							float readTemperature;
			                var wavelengthDataList = ParseQueueData(dataInfo.Data, out checksumResult, out readTemperature, dataInfo.Time);

						    if (wavelengthDataList.Count > 0)
						    {

						        // Update read index status
						        string readItems = UpdateReadIndexString(dataInfo.DataSetIndex + 2); // Gen 5-291: To track with the initialization of status string as 1 of n

						        // Generate acquired data for the specific read type
						        var eventArgs = new DataReadyEventArgs(new ReadEventData(wavelengthDataList, dataInfo.DataSetIndex, dataInfo.Time,
						                                                                 readTemperature, checksumResult,
						                                                                 mCurrentSettingsType, readItems));

						        // Set the status bar to the number of reads completed
						        OnDataReady(eventArgs);

						        // Only a successfully parsed data set can mark the end of the
						        // read. If the last data set fails to parse, the loop keeps
						        // waiting for more data.
						        onLastDataSet = (dataSetIndex + 1) == mExpectedNumberOfDataSets;
						    }
						    else
						    {
						        // Not so good - something went wrong so log the data failure
						        string logInfo = string.Format(CultureInfo.InvariantCulture, "Dataset {0}", dataSetIndex);

						        SmpLogger.Trace(TraceEventId.ReadData, "[ReaderModel] Data processed failed", logInfo);
						        SmpLogger.Trace(TraceEventId.ReadData, "[ReaderModel] Data failure", dataInfo.Data);
						    }
						}
					}
				}

				// If we have read all the data 
				if (onLastDataSet)
				{
					// More command groups are still queued, so this finishes only one group of a
					// multi-group read. Status is forced back to idle, stale data is cleared, the
					// next group is started, and the thread keeps waiting without raising
					// completion.
					if (mCommandsToSendQueue.Count > 0)
					{
						ChangeStatusToIdleInternally();
						ClearDataQueue();
						SendStartReadCommands();
						continue;
					}

				    if (IsSimulated)
				    {
				        ChangeStatusToIdleInternally();
				    }
				    else
				    {
				        // We are done, turn off the data collecting
				        mBlockStatusChangeToIdle = true;
				        // Polls every 500 ms for up to 10000 ms. The result is only logged, so a
				        // timeout still continues to Idle and completion.
				        WaitResult waitResult = WaitForIdle(500, (int) 10*1000);
								SmpLogger.Trace(TraceEventId.ReadTimings, "[ReaderModel.ProcessDataThread] WaitForIdle", waitResult.ToString());

				        Status = ReaderStatus.StoppingBusy;

				        // Pause to give device time to recover from polling hit
				        Thread.Sleep(100);

				        mBlockStatusChangeToIdle = false;
				        Status = ReaderStatus.Idle;
				    }

					// Send completed event
                    SmpLogger.Trace(TraceEventId.ReadData, "[ReaderModel.ProcessDataThread] Send read completed", string.Empty);
					OnReadCompleted(null);
					break;
				}
			}
            SmpLogger.Trace(TraceEventId.ReadData, "[ReaderModel] Exiting ProcessDataThread", "");
		}

		protected void ClearDataQueue()
		{
			lock (((ICollection)mReceivedDataQueue).SyncRoot)
			{
				mReceivedDataQueue.Clear();
			}
		}
		#endregion Read
	    #endregion Commands

	    private void InitializeDriver()
		{
			// Start instrument polling to get instrument status
			mInstrumentPollingThread = new Thread(InstrumentPollingThread);
			mInstrumentPollingThread.Start();
		}

		public void StopPollingLoops()
		{
			mSyncEvents.DisposeReaderModelEvent.Set();

			if (mInstrumentPollingThread != null)
				mInstrumentPollingThread.Join();

			if (mProcessDataThread != null)
				mProcessDataThread.Join();
            SmpLogger.Trace(TraceEventId.Polling, "[ReaderModel] Stop polling loops", "");
        }

        protected override void OnReadCompleted(EventArgs e)
        {
            SmpLogger.Trace(TraceEventId.EventHandling, "[ReaderModel.OnReadCompleted] Event raised", string.Empty);

            // This is to filter out multiple delayed Read Complete events.
            if (ReadInProgress)
            {
                base.OnReadCompleted(e);
            }
            else
            {
                SmpLogger.Trace(TraceEventId.EventHandling, "[ReaderModel.OnReadCompleted] Multiple complete received", string.Empty);
            }
            // Cleared even when the event was suppressed, so every completion path ends the read.
            ReadInProgress = false;
            
        }

        #region Use new model driver commands
        // Any driver that implements using the new command interface needs to derive from this base class. This
        // provides the mechanics that allow for dynamic commands.
        #region DynamicButtons
        #region Dynamic command interface
		protected InternalReaderCommandsList InternalReaderCommandsList
		{
			get
			{
				// Built lazily on first use, which calls the derived CreateInternalCommandsList
				// once per instance.
				if (mInternalReaderCommandsList == null)
				{
					mInternalReaderCommandsList = new InternalReaderCommandsList();
					CreateInternalCommandsList();
				}
				return mInternalReaderCommandsList;
			}
		}

		public override IInternalReaderCommandsList GetCommandsList()
		{
			// Retried here because in the constructor there may be no main window yet. The
			// subscribed flag prevents duplicate handlers.
			SubscribeKeyboardEvents();
			return InternalReaderCommandsList;
		}

        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings")]
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings",
            Justification = "Strings are used intentionally to conform to the xaml command implementation.")]
		protected static InternalReaderCommand CreateNewReaderCommand(string name, string caption, ButtonSize size, 
            object commandClick, object commandDown, object commandUp,
			int position, double width, string smallImageUri, string largeImageUri)
		{
			var command = 
                new InternalReaderCommand(name, caption)
                {
				    LargeImage = largeImageUri, 
				    SmallImage = smallImageUri, 
				    ButtonSize = size, 
				    CommandExecute = commandClick, 
				    CommandStop = commandUp,
				    CommandStart = commandDown
				};
			command.CommandPosition = position;
			command.Width = width;
			return command;
		}

		#endregion Dynamic command interface

		#region Keyboard events

		// Subscribe to key events so that there can be global accelerators
		protected void SubscribeKeyboardEvents()
		{
			CallOnAppDispatcherIfPossible(() =>
				{
				if (!mKeyboardEventsSubscribed && Application.Current != null && Application.Current.MainWindow != null)
				{
					mKeyboardEventsSubscribed = true;
					Application.Current.MainWindow.KeyDown += MainWindow_KeyDown;
					Application.Current.MainWindow.KeyUp += MainWindow_KeyUp;
				}
                });
            
		}

		// Unsubscribe from the global accelerator key events
		protected void UnsubscribeKeyboardEvents()
		{
		    CallOnAppDispatcherIfPossible(() =>
			{
				if (mKeyboardEventsSubscribed && Application.Current != null && Application.Current.MainWindow != null)
				{
				    mKeyboardEventsSubscribed = false;
				    Application.Current.MainWindow.KeyDown -= MainWindow_KeyDown;
				    Application.Current.MainWindow.KeyUp -= MainWindow_KeyUp;
				}
			});
		}

        private static void CallOnAppDispatcherIfPossible(Action anyAction)
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                // Invoke runs the action synchronously on the UI thread, because window events
                // must be attached there. Calling this from a thread that the UI thread is waiting
                // on will deadlock.
                Application.Current.Dispatcher.Invoke(anyAction);
            }
            else
            {
                anyAction.Invoke();
            }
        }

        protected static bool IsCtrlKeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.LeftCtrl) || keyboardDevice.IsKeyDown(Key.RightCtrl);
        }

        protected static bool IsShiftKeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.LeftShift) || keyboardDevice.IsKeyDown(Key.RightShift);
        }

	    protected static bool IsAltKeyDown(KeyboardDevice keyboardDevice)
	    {
	        return keyboardDevice.IsKeyDown(Key.LeftAlt) || keyboardDevice.IsKeyDown(Key.RightAlt);
	    }

		protected static bool IsSupportedFunctionKey(Key key)
		{
            // Relies on F8 through F12 being contiguous in the WPF Key enumeration.
            return key >= Key.F8 && key <= Key.F12;
		}

        const string constChatWindowShortcut = "CtrlAltShiftSpace";

		private void MainWindow_KeyDown(object sender, KeyEventArgs e)
		{
            if (IsCtrlKeyDown(e.KeyboardDevice) &&
                IsShiftKeyDown(e.KeyboardDevice) &&
                IsAltKeyDown(e.KeyboardDevice))
            {
                SetIsVisibleForShortcut(constChatWindowShortcut, true);
            }
            else if(IsSupportedFunctionKey(e.Key))
			{
				StartActionForShortcut(e.Key.ToString());
			}

			// Left unhandled so other window handlers still receive the key.
			e.Handled = false;
		}

		private void MainWindow_KeyUp(object sender, KeyEventArgs e)
		{
			if (IsSupportedFunctionKey(e.Key))
			{
				EndActionForShortcut(e.Key.ToString());
			}
            else if(!IsCtrlKeyDown(e.KeyboardDevice) ||
                    !IsShiftKeyDown(e.KeyboardDevice) || 
                    !IsAltKeyDown(e.KeyboardDevice))
            {
                SetIsVisibleForShortcut(constChatWindowShortcut, false);
            }
            
			e.Handled = false;
		}

        /// <summary>
        /// Sets the IsVisible for the shortcut
        /// </summary>
        protected virtual void SetIsVisibleForShortcut(string shortcut, bool isVisible)
		{
			if (mInternalReaderCommandsList != null)
                mInternalReaderCommandsList.SetIsVisibleForShortcut(shortcut, isVisible);
		}

		/// <summary>
		/// Simulates a user click down on the given accelerator
		/// </summary>
		/// <param name="shortcut">The name of the accelerator (e.g., KeyDown)</param>
		protected virtual void StartActionForShortcut(string shortcut)
		{
			if (mInternalReaderCommandsList != null)
				mInternalReaderCommandsList.StartAction(shortcut);
		}

		/// <summary>
		/// Simulates a user click up on the given accelerator
		/// </summary>
		/// <param name="shortcut">The name of the accelerator (e.g., KeyDown)</param>
		protected virtual void EndActionForShortcut(string shortcut)
		{
			if (mInternalReaderCommandsList != null)
				mInternalReaderCommandsList.EndAction(shortcut);
		}

		#endregion Keyboard events

		#endregion DynamicButtons

		#region Setting command availability
        protected void SetCommandsState(ReaderStatus newStatus)
        {
            bool isIdle = newStatus == ReaderStatus.Idle;
            InternalReaderCommandsList.SetAllIsEnabled(isIdle);
        }
		#endregion Setting command availability
        #endregion Use new model driver commands

		#region Settings methods
		public override ReaderSettingsBase GetReaderSettings()
		{
			return mSettings;
		}

		public override bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings)
		{
			// A null result means this reader cannot build settings of that type.
			var compatSettings = NewReaderSettings(readerSettings.SettingsType) as SettingsModel.ISMPReaderSettings;
			if (compatSettings == null)
			{
				return false;
			}

			bool newResult = compatSettings.IsCompatibleWith(readerSettings);
			// Both checks run and a mismatch is only logged. The result of IsCompatibleWith is the
			// one returned.
			bool oldResult = compatSettings.IsExistingReaderSettingsValuesCompatible(readerSettings);

			if (newResult != oldResult)
			{
                SmpLogger.Trace(TraceEventId.InterfaceTrackingError, "[ReaderModel] Old vs new results", newResult.ToString());
			}
			return newResult;
		}

		public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
		{
            return new ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);
		}
		#endregion Settings methods

        #region default timing methods

        protected virtual void SetDefaultTimingsForSimulationMode() { }
        protected virtual void SetDefaultTimingsForRealReader() { }

        #endregion default timing methods

        public virtual bool ValidateSetTemperatureParameters(object parameters)
		{
			if (parameters is double)
			{
				var setPoint = (double)parameters;
				// A set point of 0.0 is always accepted regardless of the range. Any other value
				// must lie within the inclusive minimum and maximum, and non-double parameters are
				// rejected.
				return setPoint == 0.0 || 
                    (setPoint >= GetMinimumTemperature() && setPoint <= GetMaximumTemperature());
			}
			return false;
		}

        public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
        {
            bool deviceFound = false;
            List<ConnectedDevice> deviceFoundList = new List<ConnectedDevice>();
            SMPCommunicationsProvider devicePortCommunicationProvider = CreateNewCommunicationsProvider();
            foreach (Communication connection in devicePortCommunicationProvider.GetAvailableCommunications())
            {
                string detectedDeviceType = DetectDeviceOnPort(connection);
                // Ports where no device type is detected (null or empty) are skipped. All
                // available communications are released afterwards, including the ones reported.
                if ((detectedDeviceType != null) && (!string.IsNullOrEmpty(detectedDeviceType)))
                {
                    deviceFoundList.Add(new ConnectedDeviceInfo() { mCommunication = connection.Name, mReaderModel = detectedDeviceType});
                    deviceFound = true;
                }
            }
            devicePortCommunicationProvider.ReleaseAvailableCommunications();

            connectedDevices = deviceFoundList.ToArray();
            return deviceFound;
        }

        public virtual string DetectDeviceOnPort(Communication communication)
        {
            return null;
        }

        public override Uri GetReaderConnectedImageUri()
        {
            if (IsSimulated)
                return new Uri("/SoftMaxPro.Readers;component/Resources/ReaderSimulated.png", UriKind.RelativeOrAbsolute);

            switch (Status)
            {
                case ReaderStatus.Idle:
                case ReaderStatus.Initializing:
                case ReaderStatus.Busy:
                case ReaderStatus.StoppingBusy:
                    return new Uri("/SoftMaxPro.Readers;component/Resources/ReaderConnected.png", UriKind.RelativeOrAbsolute);
                case ReaderStatus.Error:
                case ReaderStatus.Offline:
                case ReaderStatus.LostComms:
                default:
                    return new Uri("/SoftMaxPro.Readers;component/Resources/ReaderDisconnected.png", UriKind.RelativeOrAbsolute);
            }
        }

        public override CommandResponse ExecuteCommand(DeviceCommand command, object parameters)
        {
            // Unknown commands and failed parameter checks both return Error, with no exception
            // raised.
            if (IsSupported(command) && ParametersAreValid(command, parameters))
            {
                return SupportedCommands[command].Execute(parameters);
            }

            // this should not happen, all commands are checked 
            return new CommandResponse { Result = CommandResult.Error };
        }

        private bool IsSupported(DeviceCommand command)
        {
            return SupportedCommands.ContainsKey(command);
        }

        private bool ParametersAreValid(DeviceCommand command, object parameters)
        {
            CommandExecutor executionDetails = SupportedCommands[command];

            // A command with no parameter check accepts any parameters, including null.
            return executionDetails.CheckParameters == null ? 
                true : executionDetails.CheckParameters(parameters);
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case PowerModes.Suspend:
                    SmpLogger.Trace(TraceEventId.Warning, "[ReaderModel] PowerModeChanged", Convert.ToString(e.Mode));
                    break;
                case PowerModes.Resume:
                    // After resume, the stop-read event is signalled, which the reader threads
                    // wait on, to end any read interrupted by the suspend.
                    mSyncEvents.StopReadEvent.Set();
                    SmpLogger.Trace(TraceEventId.Information, "[ReaderModel] PowerModeChanged", Convert.ToString(e.Mode));
                    break;
            }
        }

        #region IDisposable implementation
	    public void Dispose()
	    {
	        Dispose(true);
	        GC.SuppressFinalize(this);
	    }

	    ~ReaderModel()
	    {
	        Dispose(false);
	    }

	    private bool disposed;

	    protected virtual void Dispose(bool disposing)
	    {
	        // Only explicit disposal shuts down the threads and the port. The finalizer path does
	        // nothing but set the flag.
	        if (!disposed)
	        {
	            if (disposing)
	            {
                    // shut down all the timers and background plate reads that are running
                    Uninitialize();
	                mSyncEvents.Dispose();
	                // After this, StartRead, the setter of IsSimulated and StopPollingLoops would
	                // dereference a null mSyncEvents.
	                mSyncEvents = null;
	            }
	        }

	        disposed = true;
	    }
        #endregion IDisposable implementation

        /// <summary>
        /// Wraps one parsed data set for the DataReady event. Only the wavelength list backs the
        /// plate data; the container, well list and starting wavelength are not provided.
        /// </summary>
        protected class ReadEventData : AcquiredData
        {
            private readonly Collection<WavelengthData> mWavelengthDataList;
            private readonly int mDatasetIndex;
            private readonly float mTemperature;
            private readonly ChecksumResult mChecksumResult;
            private readonly SettingsType mAcquisitionType;
            private readonly string mReadItems;

            public ReadEventData(Collection<WavelengthData> wavelengthDataList, int dataSetIndex, double timeValue,
                                 float temperature, ChecksumResult checksumResult, SettingsType acquisitionType, string readItems)
            {
                mWavelengthDataList = wavelengthDataList;
                mDatasetIndex = dataSetIndex;
                mTemperature = temperature;
                mChecksumResult = checksumResult;
                mAcquisitionType = acquisitionType;
                mReadItems = readItems;
            }

            public override object AcquiredDataContainer
            {
                get
                {
                    return null;
                }
            }

            public override RowColumnBase[] GetWellsWithData()
            {
                return null;
            }

            public override int GetStartingWavelength()
            {
                return 0;
            }

            public override int GetNumberOfWavelengths()
            {
                return mWavelengthDataList.Count;
            }

            public override ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex)
            {
                // Indices go wavelength, then row, then column, and are not range-checked here.
                return mWavelengthDataList[wavelengthIndex][rowIndex][columnIndex];
            }

            public override int GetDataSetIndex()
            {
                return mDatasetIndex;
            }

            public override float GetReadTemperature()
            {
                return mTemperature;
            }

            public override ChecksumResult GetChecksumResult()
            {
                return mChecksumResult;
            }

            public override SettingsType GetAcquisitionType()
            {
                return mAcquisitionType;
            }

            public override string ReadItems()
            {
                return mReadItems;
            }
        }
	}
}
