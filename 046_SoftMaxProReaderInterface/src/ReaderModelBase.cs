using System;
using System.Collections.Generic;
using System.Reflection;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Status of a reader.
    /// </summary>
    public enum ReaderStatus
    {
        /// <summary>
        /// Each value has an explicit number. Renumbering or reordering changes what any stored or
        /// compared integer means.
        /// </summary>
        NotConnected = 0,
        LampActive = 1,
        Calibrating = 2,
        MeasurementRunning = 3,
        Shaking = 4,
        WriteOperateBusy = 5,
        ReadyWithLampOn = 6,
        ReadyWithLampOff = 7,
        NotReady = 8,
        UpdatingData = 9,
        FirmwareDownload = 10,
        CommunicationError = 11,
        DeviceNotConfigured = 12,
        DuckChecking = 13,
        FirmwareExceptionOccurred = 14,
        InitializingDevice = 15,
        IsReaderInitialized = 16,
        /// <summary>
        /// The values from here on are used only by the SELVOVAN readers.
        /// </summary>
        ReadException = 17,     // Added especially for SELVOVAN readers
        ImagingMode = 18,       // Added especially for SELVOVAN readers
        NotInitialized = 19,
        Reading = 20,
        ReadFailed = 21,
        /// <summary>
        /// The values from here on are used by the serial (Maxline) readers and their simulators.
        /// </summary>
        Idle = 22,
        Busy = 23,
        Error = 24,
        Offline = 25,
        Timeout = 26,
        Initializing = 27,
        StoppingBusy = 28,
        LostComms = 29,
        Connected = 30,
        Debug = 31,
        Cancelling = 32,
        Calibrate = 33,
        PlateCalibrate = 34,
        Measuring = 35,
        Moving = 36,
        CalTableOff = 38,
        Disconnected = 39,
        // Names the view controller (040) uses.
        ReaderStopped = 40,
        Started = 41,
        Stopping = 42,
        Failed = 43,
        UserPaused = 44,
        // Connection and firmware check done (038).
        FINISHED = 46,
        // Names the Paradigm plug-in (086) uses.
        InitializationError = 50,
        NotBusy = 51,
        Success = 52,
        // Names the view controller (040) uses.
        Ready = 1000,
        InternalReadingState,
        NotLoggedIn,
        REMOTELYOFFLINE,
        Starting,
        Warning,
        // Names the EmaxPlus model (183) uses.
        Running,
        // Names the SpecL model (137) uses.
        Exiting = 53,
        OkReadStarted = 54,
        ComponentsNotDetected = 55,
        Ok = 56,
        ExitCommTaskToOkIdle = 57,
        Waiting = 59,
        ExecutingMeasurement = 60,
        // Names the Flex3 model (143) uses.
        ReadInitializing = 2001,
        PlateDrawerInitializing = 2002,
        // Names the LMB plug-in (075) uses.
        Simulation = 2003,
        Online = 2004,
        BarcodeReading = 2005,
        AfscPaused = 2006,
        // Names the Gimli plug-in (131) uses.
        Disabled = 2101
    }

    /// <summary>
    /// Status of the reader drawer.
    /// </summary>
    public enum DrawerStatus
    {
        /// <summary>
        /// Numbering starts at 1, so default(DrawerStatus), which is 0, matches no named value.
        /// </summary>
        Empty = 1,
        PlateInsufficientEmptyForCal = 2,
        Ready = 3,
        /// <summary>
        /// Drawer position reported by the serial readers.
        /// </summary>
        Closed = 4,
        Open = 5,
        // Names the Paradigm plug-in (086) uses.
        Unknown = 6,
        // Name the EmaxPlus model (183) uses.
        None = 7,
    }

    /// <summary>
    /// Both values are stored as given and may be null.
    /// </summary>
    public class ReaderModelChangedEventArgs : EventArgs
    {
        public ReaderModelChangedEventArgs(String newReaderModel, String comPort)
        {
            ReaderModelName = newReaderModel;
            CommunicationName = comPort;
        }

        public String ReaderModelName { get; set; }
        public String CommunicationName { get; set; }
    }

    public class StatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// With only a new status given, the old status is set to the same value, so the pair does
        /// not show a transition.
        /// </summary>
        public StatusChangedEventArgs(ReaderStatus newStatus)
        {
            NewReaderStatus = newStatus;
            OldReaderStatus = newStatus;
        }

        public StatusChangedEventArgs(ReaderStatus newStatus, ReaderStatus oldStatus)
        {
            NewReaderStatus = newStatus;
            OldReaderStatus = oldStatus;
        }

        public ReaderStatus OldReaderStatus { get; private set; }
        public ReaderStatus NewReaderStatus { get; private set; }
        /// <summary>
        /// Not set by either constructor, so it is null until assigned.
        /// </summary>
        public String ReadStatusString { get; set; }
    }

    public class TemperatureChangedEventArgs : EventArgs
    {
        public TemperatureChangedEventArgs(String newTemperature)
        {
            NewTemperatureStatus = newTemperature;
        }

        /// <summary>
        /// The temperature is passed as a string, not a number, and is not parsed here.
        /// </summary>
        public String NewTemperatureStatus { get; set; }
    }

    public class DiagnosticsModeEventArgs : EventArgs
    {
        public DiagnosticsModeEventArgs(Boolean newDiagnosticsModeEnabled)
        {
            NewDiagnosticsModeEnabled = newDiagnosticsModeEnabled;
        }

        public Boolean NewDiagnosticsModeEnabled { get; set; }
    }

    public class TemperatureControlChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor to enable temperatue control events
        /// </summary>
        /// <param name="isTemperatureControlOn">true if temperatue control on, false otherwise</param>
        /// <param name="temperatureControlValue">returns the temperature control value</param>
        public TemperatureControlChangedEventArgs(Boolean isTemperatureControlOn, Double temperatureControlValue)
        {
            IsTemperatureControlOn = isTemperatureControlOn;
            TemperatureControlValue = temperatureControlValue;
        }

        /// <summary>
        /// Property to get and set temperatue control state
        /// </summary>
        public Boolean IsTemperatureControlOn { get; private set; }

        /// <summary>
        /// Property to get and set temperatue control value
        /// </summary>
        public Double TemperatureControlValue { get; private set; }
    }

    public class ReaderMessageEventArgs : EventArgs
    {
        /// <summary>
        /// The payload is any object. Receivers must check its type before using it.
        /// </summary>
        public ReaderMessageEventArgs(object message)
        {
            Message = message;
        }

        /// <summary>
        /// The message object is the payload sent back to the Target object.
        /// </summary>
        public Object Message { get; set; }
    }

    public class ReaderErrorMessageEventArgs : ReaderMessageEventArgs
    {
        public ReaderErrorMessageEventArgs(object message)
            : base(message)
        { }
    }

    public class CalibrationCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// The array is kept by reference. Message returns the same array, so changes by the caller
        /// or a handler are shared.
        /// </summary>
        string[] mMessage;

        public CalibrationCompleteEventArgs(string[] message)
        {
            mMessage = message;
        }

        public string[] Message()
        {
            return mMessage;
        }
    }

    /// <summary>
    /// Event data for a finished read, telling whether it was canceled or interrupted.
    /// </summary>
    public class ReadCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// The single-argument form always reports the read as not interrupted.
        /// </summary>
        public ReadCompletedEventArgs(bool canceled)
        {
            Canceled = canceled;
            Interrupted = false;
        }

        public ReadCompletedEventArgs(bool canceled, bool interrupted)
        {
            Canceled = canceled;
            Interrupted = interrupted;
        }

        /// <summary>
        /// Both values are get-only and fixed at construction.
        /// </summary>
        public bool Canceled { get; }
        public bool Interrupted { get; }
    }

    /// <summary>
    /// Base class that takes care of actually instantiating the data providing object of type
    /// "ReaderSettingsBase" that must be implemented and is typically designed for use in
    /// serialization.
    /// </summary>
    public abstract class ReaderModelBase : DeviceModelBase, IReaderSettings5XConverter, IReaderModel
    {
        /// <summary>
        /// A base for driver models. Derived classes implement the abstract members and raise the
        /// events through the protected On methods.
        /// </summary>
        protected ReaderModelBase()
            : base() { }

        #region Abstract Methods

        /// <summary>
        /// Gets the firmware version of the reader.
        /// </summary>
        public abstract string FirmwareVersion { get; }

        /// <summary>
        /// Gets the assembly that implements the reader.
        /// </summary>
        public abstract Assembly ReaderAssembly { get; }

        /// <summary>
        /// Gets a collection of settings factories that can be used to create the default settings for this
        /// reader model. This should return an IEnumerable that list the settings factories in order from best
        /// to worst (in the case of an Imager, this should be from Hi-res imaging to Speed optimized imaging).
        /// </summary>
        public abstract IEnumerable<IReaderSettingsFactory> GetSettingsFactories();

        /// <summary>
        /// Should return the status for the Reader.
        /// </summary>
        public abstract ReaderStatus Status { get; protected set; }

        /// <summary>
        /// Should return the current temperature of the reader.
        /// </summary>
        public abstract string Temperature { get; protected set; }

        /// <summary>
        /// Initializes the reader with the given communication.
        /// </summary>
        /// <param name="communication"></param>
        /// <returns></returns>
        public abstract bool Initialize(Communication communication);

        /// <summary>
        /// Initializes the reader with the given communication name.
        /// </summary>
        /// <returns></returns>
        public abstract bool Initialize(String communicationName);

        /// <summary>
        /// Executes a device command.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public abstract CommandResponse ExecuteCommand(DeviceCommand command, object parameters);

        /// <summary>
        /// Gets the URI for the picture of the the reader.
        /// </summary>
        public abstract Uri GetReaderConnectedImageUri();

        /// <summary>
        /// Gets the status of the drawer.
        /// </summary>
        public abstract DrawerStatus DrawerStatus { get; protected set; }

        /// <summary>
        /// Gets the minimum temperature.
        /// </summary>
        /// <returns></returns>
        public abstract double GetMinimumTemperature();

        /// <summary>
        /// Gets the maximum temperature.
        /// </summary>
        /// <returns></returns>
        public abstract double GetMaximumTemperature();

        /// <summary>
        /// Gets new reader settings based on given settings Type.
        /// </summary>
        /// <param name="settingsType"></param>
        /// <returns></returns>
        public abstract ReaderSettingsBase NewReaderSettings(SettingsType settingsType);

        /// <summary>
        /// Gets the current selected reader settings from the a persisted memory.
        /// </summary>
        public abstract ReaderSettingsBase GetReaderSettings();

        /// <summary>
        /// Here to update - substitute values into reader's settings.
        /// Args: current reader settings
        /// </summary>
        public abstract void SetReaderSettings(ReaderSettingsBase inReaderSettings);

        /// <summary>
        /// Creates and returns a new UI with key accessors in place for when
        /// normal start measurement is called the normal command should occur.
        /// This UI should not have a title bar IF return UI is usable.
        /// </summary>
        public abstract ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify);

        /// <summary>
        /// Determines if the given reader settings values are compatible with the readers settings constraints.
        /// Args: reader settings info to be verified for compatibility
        /// </summary>
        public abstract bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings);

        /// <summary>
        /// Returns reader configuration UI if any. Returns null if no such UI associated with this model.
        /// </summary>
        public abstract object GetReaderConfigUI();

        /// <summary>
        /// Returns reader calibration UI if any. Returns null if no such UI associated with this model.
        /// </summary>
        public abstract object GetReaderCalibrationUI();

        /// <summary>
        /// Used for unit testing.
        /// </summary>
        /// <param name="runTimeInMilliseconds"></param>
        public abstract void SetSimulatedReadRunTime(int runTimeInMilliseconds);

        #endregion Abstract Methods

        #region Overridable Methods

        /// <summary>
        /// Tells whether the reader in simulated mode.
        /// </summary>
        public virtual bool IsSimulated { get; set; }

        /// <summary>
        /// Contains information on the last error thrown.
        /// Only present in SELVOVAN drivers.
        /// </summary>
        public virtual string LastErrorMessage { get; protected set; }

        /// <summary>
        /// Used to apply the configuration to the driver.
        /// Only present in SELVOVAN drivers.
        /// </summary>
        /// <returns>True if configuration applied successfully, false otherwise</returns>
        public virtual bool ApplyReaderConfig(object configUI)
        {
            // The default reports success without doing anything. Drivers that take configuration
            // override it.
            return true;
        }

        /// <summary>
        /// Used to import a machine specific plate file
        /// Only present in SELVOVAN drivers.
        /// </summary>
        /// <param name="fileName">Machine specific plate file</param>
        /// <returns>True if import is successful. False otherwise</returns>
        public virtual bool ImportPlateType(String fileName)
        {
            // The default reports that the import failed. Only drivers that override it can import
            // plate files.
            return false;
        }
        #endregion // Overridable Methods

        #region Virtual Methods

        /// <summary>
        /// Gets the list of internal reader commands.
        /// </summary>
        /// <returns></returns>
        public virtual IInternalReaderCommandsList GetCommandsList()
        {
            // The default is null, so callers must handle a null list.
            return null;  // We probably can't return for non-reader models and composite drivers.
        }

        /// <summary>
        /// Converts legacy reader settings into reader settings of this model.
        /// </summary>
        /// <param name="settings5X"></param>
        /// <returns></returns>
        public virtual ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            // The default returns null, meaning no conversion is available. Callers must check for
            // null.
            return null;
        }

        #endregion // Virtual Methods

        #region Events

        /// <summary>
        /// Delegate declaration.
        /// </summary>
        public event EventHandler<StartReadEventArgs> ReaderStarted;

        /// <summary>
        /// Fires this event delegate and invokes callers eventhandler.
        /// </summary>
        /// <param name="e">A class derived from EventArgs that has meta-data that relates to an entire read session.</param>
        protected virtual void OnReaderStarted(StartReadEventArgs e)
        {
            // The handlers run synchronously on the thread that raises the event.
            if (ReaderStarted != null)
            {
                ReaderStarted(this, e);
            }
        }

        /// <summary>
        /// Class to supply an event to notifiy interested users that the read completed.
        /// </summary>
        public event EventHandler ReadCompleted;

        /// <summary>
        /// Fires this event delegate and invokes callers eventhandler.
        /// </summary>
        /// <param name="e">Generic derived class</param>
        protected virtual void OnReadCompleted(EventArgs e)
        {
            // The handlers run synchronously. Only the base EventArgs type is declared, so
            // handlers that need to know about cancellation must cast to ReadCompletedEventArgs.
            if (ReadCompleted != null)
            {
                ReadCompleted(this, e);
            }
        }

        /// <summary>
        /// Class to supply an event to notifiy interested users that data is ready.
        /// </summary>
        public event EventHandler<DataReadyEventArgs> DataReady;

        /// <summary>
        /// Fires this event delegate and invokes callers eventhandler.
        /// </summary>
        /// <param name="e">Unspecified derived class</param>
        protected virtual void OnDataReady(DataReadyEventArgs e)
        {
            // The handlers run synchronously on the raising thread, before this method returns.
            if (DataReady != null)
            {
                DataReady(this, e);
            }
        }

        /// <summary>
        /// Delegate declaration.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// Raises the event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnStatusChanged(StatusChangedEventArgs e)
        {
            // The handlers run synchronously on the raising thread.
            if (StatusChanged != null)
            {
                StatusChanged(this, e);
            }
        }

        /// <summary>
        /// Delegate declaration.
        /// </summary>
        public event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;
        
        /// <summary>
        /// Delegate declaration.
        /// </summary>
        public event EventHandler<DiagnosticsModeEventArgs> DiagnosticsModeChanged;

        /// <summary>
        /// Delegate declaration.
        /// </summary>
        public event EventHandler<TemperatureControlChangedEventArgs> TemperatureControlChanged;

        /// <summary>
        /// Delegate declaration.
        /// </summary>
        public event EventHandler<ReaderMessageEventArgs> ReaderMessage;
        /// <summary>
        /// Only OnConfirmReaderMessage raises this. It has no documented difference in its payload
        /// from ReaderMessage.
        /// </summary>
        public event EventHandler<ReaderMessageEventArgs> ConfirmReaderMessage;

        /// <summary>
        /// Raises the event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnConfirmReaderMessage(ReaderMessageEventArgs e)
        {
            // The handlers run synchronously, so the raiser waits for every confirmation handler
            // to return.
            if (ConfirmReaderMessage != null)
            {
                ConfirmReaderMessage(this, e);
            }
        }

        protected virtual void OnReaderMessage(ReaderMessageEventArgs e)
        {
            // The handlers run synchronously on the raising thread.
            if (ReaderMessage != null)
            {
                ReaderMessage(this, e);
            }
        }

        /// <summary>
        /// Raises the event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnTemperatureChanged(TemperatureChangedEventArgs e)
        {
            if (TemperatureChanged != null)
            {
                // BeginInvoke runs the handler on a thread-pool thread, so the raiser does not
                // wait and WPF handlers must marshal to the UI thread. Each subscriber is started
                // separately, so any number of handlers may subscribe.
                foreach (EventHandler<TemperatureChangedEventArgs> handler in TemperatureChanged.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// Occurs, when Reader Model Changed
        /// </summary>
        public event EventHandler<ReaderModelChangedEventArgs> ReaderModelChanged;

        /// <summary>
        /// Raises the event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnReaderModelChanged(ReaderModelChangedEventArgs e)
        {
            if (ReaderModelChanged != null)
            {
                // Raised asynchronously through BeginInvoke for each subscriber, with the same
                // thread-pool threading as OnTemperatureChanged.
                foreach (EventHandler<ReaderModelChangedEventArgs> handler in ReaderModelChanged.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// Occurs, when Calibration Complete
        /// </summary>
        public event EventHandler<CalibrationCompleteEventArgs> CalibrationCompleteEvent;

        /// <summary>
        /// Raises the event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnCalibrationComplete(CalibrationCompleteEventArgs e)
        {
            if (CalibrationCompleteEvent != null)
            {
                // Raised asynchronously on a thread-pool thread for each subscriber. The message
                // array is shared with the handlers.
                foreach (EventHandler<CalibrationCompleteEventArgs> handler in CalibrationCompleteEvent.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// Raises the event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnTemperatureControlChanged(TemperatureControlChangedEventArgs e)
        {
            // Copying the handler to a local means that an unsubscribe happening between the check
            // and the call cannot leave a null delegate to invoke.
            EventHandler<TemperatureControlChangedEventArgs> handler = TemperatureControlChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion Events


    }
}
