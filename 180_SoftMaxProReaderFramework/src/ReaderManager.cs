namespace SoftMaxPro.ReaderFramework
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using GALRARIX.DeviceInterface;
    using GALRARIX.DeviceDetection;
    using Utilities;
    using ReaderInterface;

    /// <summary>
    /// Instantiates Reader instances for actual instruments attached to the PC, as well as
    /// simulated instruments for testing purposes.
    /// </summary>
    public class ReaderManager : DeviceManager
    {
        // reader settings class type map
        private static readonly Dictionary<string, IReaderSettingsFactory> SettingsFactories = new Dictionary<string, IReaderSettingsFactory>();

        /// <summary>
        /// Gets the ReaderSettingsBase object using the settings type name.
        /// </summary>
        /// <param name="typeName">The settings type name.</param>
        /// <returns>The new ReaderSettingsBase object for the given settings type name.</returns>
        public static ReaderSettingsBase BuildReaderSettings(string typeName)
        {
            // An unknown type name fails here with a clear message instead of a
            // KeyNotFoundException from the indexer below.
            if (!SettingsFactories.ContainsKey(typeName))
            {
                throw new ApplicationException(typeName + " reader settings type cannot be build, its not available.");
            }

            // Each call asks the factory to build, so the settings object is not shared between
            // callers through this map.
            return SettingsFactories[typeName].Build();
        }

        public static void AddReaderSettingsFactory(IReaderSettingsFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            // Keyed on FullTypeName, so a later factory for the same type replaces the earlier one
            // instead of throwing on a duplicate key.
            SettingsFactories[factory.FullTypeName] = factory;
        }

        // default directory path to search for reader dll's
        private const string DefaultPluginDirectoryPath = "Readers";

        /// <summary>
        /// Single shared instance; it is cleared when ReadersFolder changes or devices are
        /// uninitialized, so the next Instance access rebuilds it.
        /// </summary>
        protected static ReaderManager sReaderManager;

        private static string _readersFolder;

        private IReaderPlugin _currentReader;

        public bool IsAutoDetectInstruments
        {
            get {
                // Falls back to true when the setting is missing; an unparsable value makes
                // TryParse set false.
                bool isAutoDetect = true;
                Boolean.TryParse(SettingsUtility.GetAppSetting("AutoDetect", "true"), out isAutoDetect);
                return isAutoDetect;
            }
        }

        protected ReaderManager(string readerPluginDirectoryPath) :
            base(PluginBasedDeviceModelManagerFactory.Build(new DevicePluginDirectory(readerPluginDirectoryPath)))
        {
            // Settings factories are registered before the last reader is restored, so saved
            // settings types can be built straight away.
            InitializeSettingsClassTypes();
            GetLastReaderFromAppConfig();
        }

        public static CommunicationsProvider CommunicationsProvider { get; set; }

        public static string ReadersFolder
        {
            get { return _readersFolder; }
            set
            {
                _readersFolder = value;
                // Uninitializing also saves the last reader and port, so the old folder's choice
                // is persisted before the instance is dropped.
                if (sReaderManager != null) // ReSharper disable once PossibleNullReferenceException
                    sReaderManager.UninitializeAllDevices();
                // Setting the folder forces the next Instance access to load plugins from the new
                // directory.
                sReaderManager = null;
            }
        }

        /// <summary>
        /// Uninitialized and dereferences the previous DeviceManager instance.
        /// </summary>
        public override void UninitializeAllDevices()
        {
            // Saved before the base uninitialize so the current port and model are written while
            // they are still known.
            SaveLastReaderToAppConfig();
            base.UninitializeAllDevices();

            // Dropping the singleton here means any later Instance access builds a new manager and
            // reloads plugins.
            if (sReaderManager != null) // ReSharper disable once PossibleNullReferenceException
                sReaderManager = null;
        }

        public static ReaderManager Instance
        {
            get
            {
                // This lazy creation has no lock, so the first access is expected to come from a
                // single thread.
                if (sReaderManager == null)
                    if (ReadersFolder != null)
                        sReaderManager = new ReaderManager(ReadersFolder);
                    else
                        sReaderManager = new ReaderManager(DefaultPluginDirectoryPath);

                return sReaderManager;
            }
        }
        public void InitializeInstrumentConnection(bool synchronizedDeviceDetection)
        {
            // Restores the saved port and model first, so a reader exists even when auto-detect is
            // off.
            var savedComPortName = CurrentComPortName;
            SetNewPortAndReaderModel(savedComPortName, CurrentReaderModelName);

            if (!IsAutoDetectInstruments)
                return;

            // Detection runs only when the restored reader is not offline and did not initialize
            // on its saved port.
            if (!savedComPortName.Equals(ReaderFrameworkResourceHelper.GetString("Offline")) && CurrentReader.Status == ReaderStatus.NotInitialized)
            {
                AutoDetect();
                foreach (var device in DeviceConnectionNames)
                {
                    SetNewPortAndReaderModel(device.CommunicationName, device.Device.GetName());
                    // Only the first detected device is used; any further detections are ignored.
                    break; //there will be only one
                }
            }
        }
        ///<summary>
        /// Gets the current reader object.
        ///</summary>
        public IReaderPlugin GetCurrentReaderObject()
        {
            return CurrentReader;
        }
        /// <summary>
        /// Gets the model name from the current reader object.
        /// </summary>
        public string GetConnectedReaderModelDisplayName()
        {
            return CurrentReader != null ? CurrentReader.ModelName : null;
        }

        /// <summary>
        /// Gets a new offline reader object.
        /// </summary>
        public virtual IReaderPlugin GetNewOfflineReaderObject(string readerModelName)
        {
            bool isReaderOffline;
            // The offline port name is passed, so the plugin is built without a live connection.
            var reader = CreateReader(ReaderFrameworkResourceHelper.GetString("Offline"), readerModelName, out isReaderOffline);
            reader.GoOffline();
            return reader;
        }


        /// <summary>
        /// Sets the current reader object.
        /// </summary>
        public void SetCurrentReaderToNewOfflineReader(IReaderPlugin thisReader)
        {
            if (thisReader == null)
                return;

            // if this reader isn't index 0, uninitialize the other readers
            if (CurrentReader != null && !CurrentReader.Equals(thisReader))
                UninitializeCurrentReader();

            // store the reader object
            CurrentReader = thisReader;

            // if this isn't a simulated reader, uninitialize it
            if (!CurrentReader.ReaderModel.IsSimulated)
                CurrentReader.Uninitialize();

            // store the reader use values
            SetReaderAsCurrent(ReaderFrameworkResourceHelper.GetString("Offline"), CurrentReader.ReaderModel.GetName());
        }


        public IEnumerable<AvailablePlugins> GetPluginData()
        {
            return ModelManager.GetPluginData();
        }

        /// <summary>
        /// Sets the new com port and reader model used for readers.
        /// </summary>
        /// <param name="communicationName">New com port name.</param>
        /// <param name="readerModelName">New reader model name.</param>
        public void SetNewPortAndReaderModel(string communicationName, string readerModelName)
        {
            // An unsupported model falls back to the current model and the offline port rather
            // than failing.
            if (!SupportedModelNames().Contains(readerModelName))
            {
                readerModelName = CurrentReaderModelName;
                communicationName = ReaderFrameworkResourceHelper.GetString("Offline");
            }
            
            // Nothing is done when the same port and model are requested again, which avoids
            // recreating a working reader.
            if (CurrentReader != null && communicationName.Equals(CurrentComPortName) && readerModelName.Equals(CurrentReaderModelName))
                return;

            //if no new reader has been assigned, uninitialize the current reader
            UninitializeCurrentReader();

            // instantiate new reader object,
            // but if simulated, set to offline
            bool isReaderOffline;
            // Assigning CurrentReader disposes the previous reader when it is a different object.
            CurrentReader = CreateReader(communicationName, readerModelName, out isReaderOffline);
            // Simulated models are always put offline, whatever port was asked for.
            if (communicationName == ReaderFrameworkResourceHelper.GetString("Offline") || isReaderOffline)
                CurrentReader.GoOffline();
            
            // set this reader as the current reader, 
            // but if the reader is no status
            if (isReaderOffline || CurrentReader.Status == ReaderStatus.NotInitialized)
                communicationName = ReaderFrameworkResourceHelper.GetString("Offline");

            // The remembered port becomes offline when the reader could not start, so an
            // unreachable port is not reused later.
            SetReaderAsCurrent(communicationName, readerModelName);
        }

        private IReaderPlugin CreateReader(string communicationName, string readerModelName, out bool isReaderOffline)
        {
            // This may return null for an unknown model, and ReaderPlugin then receives a null
            // model.
            var readerModel = GetReaderModel(readerModelName);

            Communication communication = null;
            // Without a provider the reader is built with a null communication.
            if (CommunicationsProvider != null)
                communication = CommunicationsProvider.GetCommunication(communicationName);

            var reader = new ReaderPlugin(readerModel, communicationName, communication);
            // A simulated model is reported as offline to the caller.
            isReaderOffline = reader.ReaderModel.IsSimulated;
            return reader;
        }

        private IReaderPlugin CurrentReader
        {
            get { return _currentReader; }
            set
            {
                // The outgoing reader is disposed on replacement; assigning the same object again
                // does not dispose it.
                if (_currentReader != null && _currentReader != value)
                    _currentReader.Dispose();
                _currentReader = value;
            }
        }

        public string CurrentComPortName
        {
            get { return mCurrentComPortName; }
            set { mCurrentComPortName = value; }
        }

        public string CurrentReaderModelName
        {
            get { return mCurrentReaderModelName; }
            set { mCurrentReaderModelName = value; }
        }

        public IReaderModel GetReaderModel(string readerModelName)
        {
            // get device
            var deviceModel = GetDeviceModel(readerModelName) as IReaderModel;
            // A model that is not an IReaderModel yields null, and its factories are not
            // registered.
            if (deviceModel == null)
                return null;

            // getting the device model loads the plugin
            // so we can gather the settings class info
            AddClassTypesToReaderSettingsClassTypes(deviceModel);

            return deviceModel;
        }

        private void InitializeSettingsClassTypes()
        {
            foreach (var readerModelName in SupportedModelNames())
            {
                var readerModel = GetDeviceModel(readerModelName) as IReaderModel;
                if (readerModel != null)
                    AddClassTypesToReaderSettingsClassTypes(readerModel);
            }
        }

        private void SetReaderAsCurrent(string communicationName, string readerModelName)
        {
            CurrentReaderModelName = readerModelName;
            CurrentComPortName = communicationName;
        }

        private void UninitializeCurrentReader()
        {
            if (CurrentReader != null)
                CurrentReader.Uninitialize();
        }

        private static void AddClassTypesToReaderSettingsClassTypes(IReaderModel readerModel)
        {
            foreach (var factory in readerModel.GetSettingsFactories())
            {
                AddReaderSettingsFactory(factory);
            }
        }

        private void GetLastReaderFromAppConfig()
        {
            mCurrentComPortName = SettingsUtility.GetAppSetting("LastComPort", mCurrentComPortName);
            mCurrentReaderModelName = SettingsUtility.GetAppSetting("LastReaderModel", mCurrentReaderModelName);
            // Materialized once because the names are searched and then read again.
            var supportedModelNames = SupportedModelNames().ToList();
            if (!supportedModelNames.Contains(mCurrentReaderModelName))
            {
                //if the reader model doesn't match any of the supported models
                //see if the default reader model is present
                if (supportedModelNames.Any())
                    mCurrentReaderModelName = supportedModelNames.First();
            }
        }

        private void SaveLastReaderToAppConfig()
        {
            // Writes back the effective auto-detect value, so a missing setting is stored as true.
            SettingsUtility.AddOrUpdateAppSetting("AutoDetect", IsAutoDetectInstruments.ToString());
            SettingsUtility.AddOrUpdateAppSetting("LastComPort", mCurrentComPortName);
            SettingsUtility.AddOrUpdateAppSetting("LastReaderModel", mCurrentReaderModelName);
        }

        /// <summary>
        /// Used only when no LastComPort setting has been saved.
        /// </summary>
        private string mCurrentComPortName = "COM1";

        private string mCurrentReaderModelName = "SPECTRAmax M2";
    }
}
