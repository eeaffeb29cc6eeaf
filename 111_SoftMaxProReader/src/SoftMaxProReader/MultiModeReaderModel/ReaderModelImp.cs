/*
 * Adapts a reader device and an instrument descriptor to the application's reader-model
 * interfaces. GenerateReadModel builds an instance and takes the first reader-class factory found
 * for the instrument. That factory supplies three collaborators, a read engine, a settings handler
 * and a general model, each created around the same device. Names come from the descriptor;
 * connection, status and configuration go to the device; reads go to the engine and settings work
 * to the settings handler. Events from the read engine, plus the device's status changes, are
 * raised again with this object as sender, some synchronously and some on thread-pool threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using ReaderInterface = SoftMaxPro.ReaderInterface;

using GALRARIX.DeviceInterface;

using SoftMaxPro.MultiModeReadersInterfaces;

namespace SoftMaxProReader.MultiModeReaderModel
{
    /// <summary>
    /// Thrown by GenerateReadModel when either the device or the instrument descriptor is null; the
    /// protected constructor lets this [Serializable] exception be rebuilt from serialized data.
    /// </summary>
    [Serializable]
    public class ReadDeviceNotSupportedException : Exception
    {
        public ReadDeviceNotSupportedException()
            : base()
        {
        }

        public ReadDeviceNotSupportedException(string message)
            : base(message)
        {
        }

        public ReadDeviceNotSupportedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ReadDeviceNotSupportedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Have several overloads, since all the target platforms use 
    /// different versions
    /// </summary>
    public class ReaderModelImp : ReaderInterface.IReaderModelVersion2, ReaderInterface.IReaderSettings5XConverter
    {
        #region All Private
        private IInstrumentDescriptor _instrumentDescriptor;
        /// <summary>
        /// The device is shared: every generator in SetClassFactories receives it, and connection,
        /// status and configuration calls go to it directly.
        /// </summary>
        private IReaderDevice _readerDevice;
        /// <summary>
        /// The read engine, settings handler and general model stay null until SetClassFactories
        /// runs.
        /// </summary>
        private IRead _read;
        private IReadSettings _readSettings;
        private IReaderModelGeneral _readerModelGeneral;
        #endregion

        #region Internal Static
        internal static ReaderInterface.IReaderModelVersion2 GenerateReadModel
            (IReaderDevice readerDevice, IInstrumentDescriptor currentInstrument)
        {
            // Null arguments fail before the plugin lookup and its loading work.
            if (readerDevice == null || currentInstrument == null)
            {
                throw new ReadDeviceNotSupportedException();
            }

            // Factories are looked up by the instrument's name through the process-wide provider.
            IEnumerable<IReaderClassesFactory> classFactories =
                ReaderClassesProvider.GetDevices(currentInstrument);
            ReaderModelImp readerModel = new  ReaderModelImp(readerDevice, currentInstrument);
            // The private constructor only stores references; the collaborators and event links
            // are created here, so a model from this method is fully wired.
            readerModel.SetClassFactories(classFactories);
            return readerModel;
        }
        #endregion

        #region Helper Functions
        private ReaderModelImp(IReaderDevice readerDevice, IInstrumentDescriptor currentInstrument)
        {
            _readerDevice = readerDevice;
            _instrumentDescriptor = currentInstrument;
        }

        private void SetClassFactories(IEnumerable<IReaderClassesFactory> classFactories)
        {
            // Detaching from any earlier read engine first means a repeated call leaves no
            // handlers on the old engine and never forwards an event twice.
            UnsubscribeFromReadEvents();
            // Only the first factory is used; any further factories returned for the same
            // instrument are ignored.
            IReaderClassesFactory readerClass = classFactories.FirstOrDefault();
            // Each generator receives the same device, so the three collaborators act on one
            // device instance.
            _read = readerClass.GenerateRead(GetReaderDevice);
            _readSettings = readerClass.GenerateSettings(GetReaderDevice);
            _readerModelGeneral = readerClass.GenerateModel(GetReaderDevice);
            // Subscribing last attaches the handlers to the newly generated engine.
            SubscribeForReadEvents();
        }        
        #endregion

        #region Private Read Write Properties
        private IInstrumentDescriptor _InstrumentDescriptor 
        { 
            get 
            { 
                return _instrumentDescriptor; 
            } 
        }

        /// <summary>
        /// Unlike the neighbouring accessors this one is public, exposing the wrapped device to
        /// callers.
        /// </summary>
        public IReaderDevice GetReaderDevice 
        { 
            get 
            { 
                return _readerDevice; 
            } 
        }

        private IRead _Read
        {
            get
            {
                return _read;
            }
        }

        private IReadSettings _ReadSettings
        {
            get
            {
                return _readSettings;
            }
        }

        private IReaderModelGeneral _ReaderModelGeneral
        {
            get
            {
                return _readerModelGeneral;
            }
        }
        #endregion

        #region ReaderModelBase        
        /// <summary>
        /// Name, family name and display name come from the descriptor, not from the device.
        /// </summary>
        public string GetName()
        {
            return _InstrumentDescriptor.GetName();
        }

        public string GetFamilyName()
        {
            return _InstrumentDescriptor.GetFamilyName();
        }

        public bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
        {
            return GetReaderDevice.IsDeviceConnected(out connectedDevices);
        }
        
        public string Uninitialize()
        {
            GetReaderDevice.UninitializeDevice();
            // The device is uninitialized first, then the name of the communication port it used
            // is returned to the caller.
            return GetReaderDevice.CommPort;
        }

        #endregion

        #region DeviceModelBase

        public string DisplayName()
        {
            return _InstrumentDescriptor.GetDisplayName();
        }

        #endregion

        #region Interface IReaderModel Implementation
        public event EventHandler<ReaderInterface.StartReadEventArgs> ReaderStarted;
        public event EventHandler ReadCompleted;
        public event EventHandler<ReaderInterface.DataReadyEventArgs> DataReady;
        public event EventHandler<ReaderInterface.StatusChangedEventArgs> StatusChanged;
        public event EventHandler<ReaderInterface.TemperatureChangedEventArgs> TemperatureChanged;
        public event EventHandler<ReaderInterface.DiagnosticsModeEventArgs> DiagnosticsModeChanged;
        public event EventHandler<ReaderInterface.TemperatureControlChangedEventArgs> TemperatureControlChanged;
        public event EventHandler<ReaderInterface.ReaderMessageEventArgs> ReaderMessage;
        public event EventHandler<ReaderInterface.ReaderMessageEventArgs> ConfirmReaderMessage;
        public event EventHandler<ReaderInterface.ReaderModelChangedEventArgs> ReaderModelChanged;
        public event EventHandler<ReaderInterface.CalibrationCompleteEventArgs> CalibrationCompleteEvent;

        /// <summary>
        /// Without a read engine nothing is wired, and that includes the device's StatusChanged, so
        /// status forwarding also depends on an engine being present.
        /// </summary>
        private void SubscribeForReadEvents()
        {
            if (null == _Read)
            {
                return;
            }

            _Read.ReadCompleted += _read_ReadCompleted;
            _Read.ReaderMessage += _read_ReaderMessage;
            _Read.DataReady += _read_DataReady;
            GetReaderDevice.StatusChanged += _read_StatusChanged;
            _Read.ReaderStarted += _read_ReaderStarted;
            _Read.TemperatureChanged += _read_TemperatureChanged;
            _Read.ConfirmReaderMessage += _read_ConfirmReaderMessage;
            _Read.ReaderModelChanged += _read_ReaderModelChanged;
            _Read.CalibrationCompleteEvent += _read_CalibrationCompleteEvent;
            _Read.DiagnosticsModeChanged += _read_DiagnosticsModeChanged;
        }

        private void UnsubscribeFromReadEvents()
        {
            if (null == _read)
            {
                return;
            }

            _Read.ReadCompleted -= _read_ReadCompleted;
            _Read.ReaderMessage -= _read_ReaderMessage;
            _Read.DataReady -= _read_DataReady;
            GetReaderDevice.StatusChanged -= _read_StatusChanged;
            _Read.ReaderStarted -= _read_ReaderStarted;
            _Read.TemperatureChanged -= _read_TemperatureChanged;
            _Read.ConfirmReaderMessage -= _read_ConfirmReaderMessage;
            _Read.ReaderModelChanged -= _read_ReaderModelChanged;
            _Read.CalibrationCompleteEvent -= _read_CalibrationCompleteEvent;
            _Read.DiagnosticsModeChanged -= _read_DiagnosticsModeChanged;
        }

        private void _read_CalibrationCompleteEvent(object sender, ReaderInterface.CalibrationCompleteEventArgs e)
        {
            if (null != CalibrationCompleteEvent)
            {
                // BeginInvoke runs the handlers on a thread-pool thread and returns without
                // waiting, so subscribers must not assume the driver's thread. Each subscriber is
                // started separately, so any number of handlers may subscribe.
                foreach (EventHandler<ReaderInterface.CalibrationCompleteEventArgs> handler in CalibrationCompleteEvent.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        private void _read_ReaderModelChanged(object sender, ReaderInterface.ReaderModelChangedEventArgs e)
        {
            if (null != ReaderModelChanged)
            {
                foreach (EventHandler<ReaderInterface.ReaderModelChangedEventArgs> handler in ReaderModelChanged.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// Confirmation requests run synchronously on the raising thread, so the read engine's
        /// raise call returns only after every subscriber has returned.
        /// </summary>
        private void _read_ConfirmReaderMessage(object sender, ReaderInterface.ReaderMessageEventArgs e)
        {
            if (null != ConfirmReaderMessage)
            {
                ConfirmReaderMessage(this, e);
            }
        }

        private void _read_DiagnosticsModeChanged(object sender, ReaderInterface.DiagnosticsModeEventArgs e)
        {
            if (null != DiagnosticsModeChanged)
            {
                foreach (EventHandler<ReaderInterface.DiagnosticsModeEventArgs> handler in DiagnosticsModeChanged.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        private void _read_TemperatureChanged(object sender, ReaderInterface.TemperatureChangedEventArgs e)
        {
            if (null != TemperatureChanged)
            {
                foreach (EventHandler<ReaderInterface.TemperatureChangedEventArgs> handler in TemperatureChanged.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// Copying the delegate to a local before the null test stops a subscriber removed between
        /// the test and the call from causing a null invocation. This event has no counterpart on
        /// the read engine and is raised only through this method.
        /// </summary>
        protected virtual void OnTemperatureControlChanged(ReaderInterface.TemperatureControlChangedEventArgs e)
        {
            EventHandler<ReaderInterface.TemperatureControlChangedEventArgs> handler = TemperatureControlChanged;
            if(null != handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Read start, status, data and message events are forwarded synchronously, with this model
        /// as sender in place of the engine or device.
        /// </summary>
        private void _read_ReaderStarted(object sender, ReaderInterface.StartReadEventArgs e)
        {
            if (null != ReaderStarted)
            {
                ReaderStarted(this, e);
            }
        }

        private void _read_StatusChanged(object sender, ReaderInterface.StatusChangedEventArgs e)
        {
            if (null != StatusChanged)
            {
                StatusChanged(this, e);
            }
        }

        private void _read_DataReady(object sender, ReaderInterface.DataReadyEventArgs e)
        {
            if (null != DataReady)
            {
                DataReady(this, e);
            }
        }

        private void _read_ReaderMessage(object sender, ReaderInterface.ReaderMessageEventArgs e)
        {
            if (null != ReaderMessage)
            {
                ReaderMessage(this, e);
            }
        }

        /// <summary>
        /// Completion is dispatched asynchronously, so ReadCompleted handlers may still be running
        /// when later synchronous events arrive.
        /// </summary>
        private void _read_ReadCompleted(object sender, EventArgs e)
        {
            if (null != ReadCompleted)
            {
                foreach (EventHandler handler in ReadCompleted.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        #endregion

        #region Read Model

        /// <summary>
        /// Simulation mode is stored on the device, not in this wrapper.
        /// </summary>
        public bool IsSimulated 
        { 
            get 
            { 
                return GetReaderDevice.IsSimulated; 
            } 
            set 
            { 
                GetReaderDevice.IsSimulated = value; 
            } 
        }

        public string FirmwareVersion
        {
            get
            {
                return GetReaderDevice.FirmwareVersion;
            }
        }

        public Assembly ReaderAssembly 
        { 
            get 
            { 
                return null;
            } 
        }

        /// <summary>
        /// Like every member that goes to the read engine, this needs SetClassFactories to have
        /// produced an engine.
        /// </summary>
        public string LastErrorMessage
        {
            get
            {
                return _Read.LastErrorMessage;
            }
        }

        public IEnumerable<ReaderInterface.IReaderSettingsFactory> GetSettingsFactories() 
        {
            return _ReadSettings.GetSettingsFactories();
        }

        #endregion

        #region Device Model
        public ReaderInterface.ReaderStatus Status
        {
            get
            {
                return GetReaderDevice.Status;
            }
            // Only derived classes may set the status, and the value is written straight to the
            // device.
            protected set
            {
                GetReaderDevice.Status = value;
            }
        }

        public string Temperature
        {
            get
            {
                return GetReaderDevice.Temperature;
            }
        }

        #endregion

        #region IReaderModelVersion2
        /// <summary>
        /// Both overloads end in the device's Initialize with a communication name; this one takes
        /// the name from the Communication object.
        /// </summary>
        public bool Initialize(Communication communication)
        {
            return GetReaderDevice.Initialize(communication.Name);
        }

        public bool Initialize(string communicationName)
        {
            return GetReaderDevice.Initialize(communicationName);
        }       

        /// <summary>
        /// Commands go to the read engine rather than straight to the device, and its response is
        /// returned unchanged.
        /// </summary>
        public ReaderInterface.CommandResponse ExecuteCommand(ReaderInterface.DeviceCommand command, object parameters)
        {
            return _Read.ExecuteCommand(command, parameters);
        }

        public Uri GetReaderConnectedImageUri()
        {
            return _ReaderModelGeneral.GetReaderConnectedImageUri();
        }

        public ReaderInterface.DrawerStatus DrawerStatus
        {
            get
            {
                return GetReaderDevice.DrawerStatus;
            }
        }

        /// <summary>
        /// Temperature limits come from the read engine, while the current temperature is read from
        /// the device.
        /// </summary>
        public double GetMinimumTemperature()
        {
            return _Read.GetMinimumTemperature();
        }

        public double GetMaximumTemperature()
        {
            return _Read.GetMaximumTemperature();
        }

        public ReaderInterface.ReaderSettingsBase NewReaderSettings(ReaderInterface.SettingsType settingsType)
        {
            return _ReadSettings.GenerateReadSettings();
        }

        public ReaderInterface.ReaderSettingsBase GetReaderSettings()         
        {
            return _ReadSettings.GetReaderSettings();
        }

        public void SetReaderSettings(ReaderInterface.ReaderSettingsBase inReaderSettings)
        {
            _Read.SetReaderSettings(inReaderSettings);
        }

        public ReaderInterface.ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderInterface.ReaderSettingsBase readerSettingsToModify)
        {
            return _ReadSettings.GetReaderSettingsUI(readerSettingsToModify);
        }

        public bool IsReaderSettingsCompatibleForRead(ReaderInterface.ReaderSettingsBase readerSettings)
        {
            return _Read.IsReaderSettingsCompatibleForRead(readerSettings);
        }

        /// <summary>
        /// Configuration UI and applying it go to the device, while the calibration UI comes from
        /// the read engine.
        /// </summary>
        public object GetReaderConfigUI()
        {
            return GetReaderDevice.GetReaderConfigUI();
        }

        public object GetReaderCalibrationUI()
        {
            return _Read.GetReaderCalibrationUI();
        }

        public bool ApplyReaderConfig(object configUI)        
        {
            return GetReaderDevice.ApplyReaderConfig(configUI);
        }

        public bool ImportPlateType(string fileName)
        {
            return _ReadSettings.ImportPlateType(fileName);
        }

        public void SetSimulatedReadRunTime(int runTimeInMilliseconds)
        {
            _Read.SetSimulatedReadRunTime(runTimeInMilliseconds);
        }

        public ReaderInterface.IInternalReaderCommandsList GetCommandsList()
        {
            return GetReaderDevice.GetCommandsList();
        }

        /// <summary>
        /// Overload that also passes plate information to the settings handler.
        /// </summary>
        public ReaderInterface.ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderInterface.ReaderSettingsBase readerSettingsToModify, ReaderInterface.IPlateInfo info)
        {
            return _ReadSettings.GetReaderSettingsUI(readerSettingsToModify, info);
        }

        public bool CanStartRead { get { return GetReaderDevice.CanStartRead; } }

        public bool IsOnline { get { return GetReaderDevice.IsOnline; } }

        public ReaderInterface.IReadSpaceRequirements ReadSpaceRequirements(ReaderInterface.ReaderSettingsBase settings)
        {
            return _Read.GetReadSpaceRequirements(settings);
        }
        #endregion

        #region ReaderSettings5XConverter
        /// <summary>
        /// The 5.x converter members go to the settings handler, the same object that serves the
        /// settings calls above.
        /// </summary>
        public void OneTimeIntialize()
        {
            _ReadSettings.OneTimeIntialize();
        }

        public ReaderInterface.ReaderSettingsBase ConvertFromReaderSettings5X(ReaderInterface.IReaderSettings5x settings5X)
        {
            return _ReadSettings.ConvertFromReaderSettings5X(settings5X);
        }
        #endregion
    }
}
