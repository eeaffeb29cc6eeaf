/*
 * A WPF view model that drives an imaging instrument through a plugin. The constructor loads the
 * first IImagingConnection plugin found under the Plugins folder, and ConnectCommand then uses it
 * to reach Server:Port, obtaining the IImagingSystem and its IImageProcessing and subscribing to
 * their events. Commands such as Initialize, CreateExperiment and StopExperiment call into those
 * two objects, and results, event notifications and exceptions are appended to the timestamped
 * Response log. Each NotifyPropertyChanged call also posts a CanExecute refresh of the registered
 * commands, so button states follow flags like IsConnected and _IsExperimentRunning. Disconnecting
 * unsubscribes the handlers before the instrument reference is dropped.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using GalaSoft.MvvmLight.Command;

using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using GALRARIX.CommonComponents.PlateUtility;
using System.Threading.Tasks;

namespace Pellalin.ImageProcessingClientTestApp
{
    internal class MainViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Created by AsyncOperationManager, so it holds the SynchronizationContext current at
        /// construction; NotifyPropertyChanged posts command refreshes through it so they run on
        /// that context even when raised from instrument event threads.
        /// </summary>
        readonly AsyncOperation _asyncOperation;
        /// <summary>
        /// Connection factory created from the loaded plugin in _InitializeClass; _ConnectToServer
        /// calls it to open the instrument connection.
        /// </summary>
        private IImagingConnection _automationClient;
        /// <summary>
        /// True only while a connect attempt is in progress; IsNotConnected reads it to keep
        /// ConnectCommand disabled during that time.
        /// </summary>
        private bool _connecting;
        /// <summary>
        /// Null whenever there is no connection; IsConnected reports false while this is null,
        /// whatever _isConnected holds.
        /// </summary>
        private IImagingSystem _instrument;
        private IImageProcessing _imageProcessing;
        private bool _isConnected;
        /// <summary>
        /// Set by _InitializeClass once a plugin instance exists, and by _Initialize when the
        /// instrument accepts initialization; connect failures clear it.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Backing text of the log; the Response setter only appends to it, and _ClearResponse is
        /// what empties it.
        /// </summary>
        private string _mResponse;
        private string _connectionStatus;
        private Experiment _currentExperiment;
        /// <summary>
        /// Paths picked in OnSelectFiles; FilePath joins them for display.
        /// </summary>
        private string[] _fileNames;
        private NewDatasetParams _currentDataset;
        private string _experimentName;
        /// <summary>
        /// All commands, refreshed together by NotifyPropertyChanged; it stays null until
        /// InstantiateCommands runs at the end of the constructor.
        /// </summary>
        private List<RelayCommand> _commands;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string SetupName { get; set; }
        public ExperimentDetailsModel ExperimentDetails { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Experiment SelectedExperiment { get; set; }
        public string ExperimentName
        {
            get { return _experimentName; }
            set
            {
                if (_experimentName != value)
                {
                    _experimentName = value;
                    NotifyPropertyChanged("ExperimentName");
                }
            }
        }

        public string Server { get; set; }
        public int Port { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public uint RepeatTimes { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsError { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public ImageDataSets WellImageDatasets { get; private set; }
        public Experiments PlateExperiments { get; private set; }
        /// <summary>
        /// Set by _CreateExperiment and cleared by an accepted stop or an ExperimentDone event; it
        /// enables Stop and disables Create.
        /// </summary>
        private bool _IsExperimentRunning { get; set; }
        /// <summary>
        /// Set once an ExperimentDone event arrives, enabling ShowExperimentDataCommand.
        /// </summary>
        private bool _CanShowExperimentData { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public RelayCommand ConnectCommand { get; private set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public RelayCommand DisconnectCommand { get; private set; }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public RelayCommand InitializeCommand { get; private set; }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public RelayCommand GetInstrumentInfoCommand { get; private set; }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public RelayCommand GetInstrumentStatusCommand { get; private set; }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public RelayCommand CreateExperimentCommand { get; private set; }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public RelayCommand StopExperimentCommand { get; private set; }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public RelayCommand ClearResponseCommand { get; private set; }
        public RelayCommand SetExperimentDetailsCommand { get; private set; }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public RelayCommand ShowExperimentDataCommand { get; private set; }
        public MainViewModel()
        {
            // Must be created first: _SetExperimentDetails and the ConnectionStatus setter below
            // both call NotifyPropertyChanged, which posts through this object.
            _asyncOperation = AsyncOperationManager.CreateOperation(null);

            ExperimentDetails = new ExperimentDetailsModel();
            // Copies the default experiment name from ExperimentDetails into ExperimentName before
            // any command exists.
            _SetExperimentDetails();

            // Assembly load requests that fail normally are answered with an already-loaded
            // assembly of the same full name.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainAssemblyResolve;

            AssemblyErrorHelper.RegisterDomainComponents(true);
            ConnectionStatus = "Disconnected";
            IsError = false;
            // Port comes from application settings; the server defaults to the name of this
            // machine.
            Port = Properties.Settings.Default.ServerConnectionPort;
            Server = Environment.MachineName;

            RepeatTimes = 1;

            // The boolean result is not used here; exceptions during plugin loading end up in
            // Response.
            _InitializeClass();
            WellImageDatasets = new ImageDataSets();
            PlateExperiments = new Experiments();

            // Runs last, so notifications raised earlier in the constructor find _commands null
            // and skip the refresh.
            InstantiateCommands();
        }

        /// <summary>
        /// Each command pairs an action with a CanExecute predicate over view-model state. Every
        /// command is also added to _commands, and only commands in that list are refreshed by
        /// NotifyPropertyChanged.
        /// </summary>
        private void InstantiateCommands()
        {
            _commands = new List<RelayCommand>();
            _commands.Add(ConnectCommand = new RelayCommand(_ConnectToServer, () => IsNotConnected));
            _commands.Add(DisconnectCommand = new RelayCommand(_DisconnectFromServer, () => IsConnected));
            _commands.Add(InitializeCommand = new RelayCommand(_Initialize, () => CanInitialize));
            _commands.Add(GetInstrumentInfoCommand = new RelayCommand(_GetInstrumentInfo, () => IsConnected));
            _commands.Add(GetInstrumentStatusCommand = new RelayCommand(_GetInstrumentStatus, () => IsConnected));
            _commands.Add(CreateExperimentCommand = new RelayCommand(_CreateExperiment, () => CanRunExperiment));
            _commands.Add(StopExperimentCommand = new RelayCommand(_StopExperiment, () => _IsExperimentRunning));
            // Clearing is enabled only when the log holds text.
            _commands.Add(ClearResponseCommand = new RelayCommand(_ClearResponse, () => !string.IsNullOrEmpty(Response)));
            _commands.Add(SetExperimentDetailsCommand = new RelayCommand(_SetExperimentDetails, () => IsConnected));
            _commands.Add(ShowExperimentDataCommand = new RelayCommand(_ShowExperimentData, () => _CanShowExperimentData));
        }

        /// <summary>
        /// Returns the first loaded assembly whose full name matches the request exactly, or null
        /// when there is none, which leaves the load failure to the runtime.
        /// </summary>
        private static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var domain = AppDomain.CurrentDomain;
            var resultAssembly = domain.GetAssemblies().FirstOrDefault(it => it.FullName == args.Name);
            return resultAssembly;
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string FilePath
        {
            get
            {
                if (_fileNames == null)
                    return string.Empty;
                // Each name is followed by "; ", so {"a.tif", "b.tif"} gives "a.tif; b.tif; ".
                return _fileNames.Aggregate("", (current, fileName) => current + fileName + "; ");
            }
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public NewDatasetParams CurrentDataset
        {
            get { return _currentDataset; }
            set
            {
                if (_currentDataset != value)
                {
                    _currentDataset = value;
                    NotifyPropertyChanged("CurrentDataset");
                }
            }
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Experiment CurrentExperiment
        {
            get
            {
                return _currentExperiment;
            }
            set
            {
                if (_currentExperiment != value)
                {
                    _currentExperiment = value;
                    // A notification for the name "Experiments" is raised as well as the one for
                    // CurrentExperiment.
                    NotifyPropertyChanged("Experiments");
                    NotifyPropertyChanged("CurrentExperiment");
                }
            }
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsInitialized
        {
            get
            {
                if (IsConnected && _isInitialized && _instrument != null)
                    return true;
                if (IsError && IsConnected)
                    return true;
                return (!_isInitialized && IsConnected);
            }
        }
        public bool CanInitialize
        {
            // IsConnected already requires a non-null instrument, so the second check repeats that
            // condition.
            get { return IsConnected && _instrument != null; }
        }

        private bool CanRunExperiment
        {
            get
            {
                // Only one experiment may run at a time; creating one sets the flag that disables
                // this command.
                return IsConnected && !_IsExperimentRunning;
            }
        }

        public string Response
        {
            get { return _mResponse; }
            set
            {
                // Each assignment appends instead of replacing. The new text is prefixed with
                // minute.second.millisecond, without padding or hour, e.g. "ok" set at
                // 14:07:03.250 adds "7.3.250: ok", on a new line unless the log was empty.
                if (!string.IsNullOrEmpty(_mResponse))
                    _mResponse = _mResponse + "\r\n" + DateTime.Now.Minute + "." + DateTime.Now.Second + "." + DateTime.Now.Millisecond + ": " + value;
                else
                    _mResponse = string.Empty + DateTime.Now.Minute + "." + DateTime.Now.Second + "." + DateTime.Now.Millisecond + ": " + value;
                // With no argument the name sent is the empty string, which WPF bindings treat as
                // a change to every property.
                NotifyPropertyChanged();
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string ConnectionStatus
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsConnected
        {
            get
            {
                // Connection is reported only while an instrument object exists, so the backing
                // flag alone cannot make this true.
                return null == _instrument ? false : _isConnected;
            }
            set { _isConnected = value; }
        }

        public bool IsNotConnected
        {
            // Both conditions are needed so Connect stays disabled during an in-flight attempt as
            // well as after success.
            get { return !IsConnected && !_connecting; }
        }
        #region NotifyPropertyChange
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Writes the field directly because going through the Response setter would add a
        /// timestamped entry instead of clearing the log.
        /// </summary>
        public void _ClearResponse()
        {
            _mResponse = "";
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Does two things: it posts a CanExecute refresh of every command to the captured context,
        /// because instrument events can arrive on other threads, and it raises PropertyChanged
        /// synchronously on the calling thread.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName = "")
        {
            //Raise CanExecute:
            _asyncOperation.Post(s =>
                {
                    // Null while the constructor is still running, before InstantiateCommands.
                    if (_commands != null)
                        _commands.ForEach(cmd => cmd.RaiseCanExecuteChanged());
                }, null);
            // PropertyChanged could go null (even during call execution!)
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion NotifyPropertyChange
        /// <summary>
        /// Instantiates and initializes the main class.
        /// </summary>
        /// <returns>true is initialization successful</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool _InitializeClass()
        {
            // Once a plugin instance exists, later calls return immediately.
            if (_isInitialized)
                return _isInitialized;
            try
            {
                if (_automationClient == null)
                {
                    // Plugins are looked up in Plugins\ImagingServicePlugIn under the folder of
                    // the executing assembly.
                    string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    var pluginPath = directory + "\\Plugins\\ImagingServicePlugIn\\";
                    // Loads IImagingConnection plugins from the *.dll files in that folder.
                    var imagingPlugs = PluginManagerFactory.OfType<IImagingConnection>().LoadPlugins("GoldenEyeImagingSystem", pluginPath, "*.dll", false);
                    IEnumerable<IImagingConnection> _imagingPluginsList = from i in imagingPlugs select i.CreatePluginInstance();
                    // The query is lazy, so FirstOrDefault creates an instance of the first plugin
                    // only; finding none returns false and leaves _isInitialized unset.
                    _automationClient = _imagingPluginsList.FirstOrDefault();
                    if (_automationClient == null)
                        return false;
                }
                _isInitialized = true;
                return true;
            }
            catch (Exception ex)
            {
                Response += ex;
                return false;
            }
        }

        /// <summary>
        /// The reported state is read but not used; the handler refreshes every binding and command
        /// state.
        /// </summary>
        void MAutomationClientEventInstrumentStatusChanged(object sender, ImagingSystemStatusArgs e)
        {
            if (e != null)
            {
                var status = e.State;
            }
            NotifyPropertyChanged("");
        }
        /// <summary>
        /// Info notifications from the instrument go straight into the log.
        /// </summary>
        private void _WarningNotification(object sender, NotificationArgs e)
        {
            Response = e.WarningMessage;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _GetInstrumentStatus()
        {
            try
            {
                var result = _instrument.GetInstrumentStatus();
                Response = "GetStatus executed successfully. Status:\r\n Info: " + result.Info;
            }
            catch (Exception ex)
            {
                // Two entries are appended: the failure line, then the text produced by
                // ExceptionHelper for the exception.
                Response = "GetInstrumentStatus command failed";
                Response = ExceptionHelper.ProcessException(ex);
            }
            finally
            {
                // Runs on success and failure alike, so command states are re-evaluated either
                // way.
                NotifyPropertyChanged("");
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void OnSelectFiles()
        {
            // Several files may be picked; cancelling returns before _fileNames changes, keeping
            // any earlier selection.
            var openFileDialog = new OpenFileDialog { Multiselect = true };
            var result = openFileDialog.ShowDialog();
            if (result != DialogResult.OK)
                return;
            _fileNames = openFileDialog.FileNames;
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Channel 1 is always present, and channel 2 is added only when IsChannel2 is set. Each
        /// name is the wavelength written in invariant culture, e.g. wavelength 520 gives the name
        /// "520".
        /// </summary>
        private List<ChannelInfo> GetChannelList()
        {
            List<ChannelInfo> channelList = new List<ChannelInfo>
                {
                    new ChannelInfo { ChannelName = ExperimentDetails.Channel1.ToString(CultureInfo.InvariantCulture), EmissionWavelength = ExperimentDetails.Channel1 }
       
                };
            if (ExperimentDetails.IsChannel2)
            {
                channelList.Add(new ChannelInfo { ChannelName = ExperimentDetails.Channel2.ToString(CultureInfo.InvariantCulture), EmissionWavelength = ExperimentDetails.Channel2 });
            }
            return channelList;
        }
        /// <summary>
        /// Builds one description per well, X site, Y site and channel, nested in that order with
        /// the channel innermost. For example, 3 selected wells, 2 by 2 sites and 2 channels give
        /// 3·2·2·2 = 24 entries, each with a fixed exposure of 500.
        /// </summary>
        private List<ImageDescription> GetImageList()
        {
            List<ImageDescription> imageDescriptionList = new List<ImageDescription>();

            var channelList = GetChannelList();

            var selectedWells = ExperimentDetails.SelectedWells();
            for (int wellNumber = 0; wellNumber < selectedWells.Count; wellNumber++)
            {
                for (int siteX = 0; siteX < ExperimentDetails.XSiteCount; siteX++)
                {
                    for (int siteY = 0; siteY < ExperimentDetails.YSiteCount; siteY++)
                    {
                        for (int channelNumber = 0; channelNumber < channelList.Count; channelNumber++)
                        {
                            var imageDescription = new ImageDescription();
                            var siteWell = new WellSite();
                            siteWell.WellX = selectedWells[wellNumber].WellX;
                            siteWell.WellY = selectedWells[wellNumber].WellY;
                            siteWell.SiteX = siteX;
                            siteWell.SiteY = siteY;

                            imageDescription.SiteInfo = siteWell;
                            imageDescription.ExposureTime = 500;
                            // The index stays below channelList.Count, so this always returns one
                            // of the ChannelInfo objects from the list built above.
                            imageDescription.Channel = channelList.ElementAtOrDefault(channelNumber);
                            imageDescriptionList.Add(imageDescription);
                        }
                    }
                }
            }
            return imageDescriptionList;
        }
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _CreateExperiment()
        {
            try
            {
                var createExperimentParams = new CreateExperimentParams();
                // First candidate folder: the name as typed, under the default base directory.
                var initialFileName = Path.Combine(createExperimentParams.ExperimentInfo.BaseDirectory, ExperimentName);
                // Splits off trailing digits: element 0 is the text before them and element 1 the
                // captured digits, e.g. "Plate07" gives "Plate" and "07", and "Run" gives "Run"
                // and "".
                var initialPath = Regex.Split(ExperimentName, @"([0-9]*)$");
                var experimentNumberString = initialPath[0];
                var experimentNumber = 1;
                // With no trailing digits, numbering starts at 1. A digit run too large for Int32
                // makes Parse throw, which the catch below logs.
                if (!string.IsNullOrEmpty(initialPath[1]))
                {
                    experimentNumber = Int32.Parse(initialPath[1], CultureInfo.CurrentCulture);
                }
                var experimentName = ExperimentName;
                // Tries names until a folder does not exist, padding to at least two digits. If
                // "Run" exists it tries "Run01", "Run02" and so on; if "Plate07" exists it first
                // rebuilds "Plate07", then tries "Plate08".
                while (Directory.Exists(initialFileName))
                {
                    experimentName = string.Format(CultureInfo.InvariantCulture, "{0}{1:D2}",experimentNumberString, experimentNumber);
                    initialFileName = Path.Combine(createExperimentParams.ExperimentInfo.BaseDirectory, experimentName);
                    experimentNumber++;
                }
                // Assigned through the property so the UI shows the name actually used.
                ExperimentName = experimentName;

                // Creating the folder now means a later run with the same name finds it and moves
                // to the next suffix.
                Directory.CreateDirectory(initialFileName);
                // From here BaseDirectory points at the new experiment folder instead of the
                // default base.
                createExperimentParams.ExperimentInfo.BaseDirectory = initialFileName;

                var analysisParams = new AnalysisParams();

                // This text is replaced below by the contents of the analysis config file.
                analysisParams.SerializedData = "Analysis data test";
                createExperimentParams.AnalysisInfo = analysisParams;
                createExperimentParams.ExperimentInfo.Name = ExperimentName;

                var acqInfo = new ImageAcquisitionParams();
                acqInfo.ImageDescriptionList = GetImageList();
                createExperimentParams.AcquisitionInfo = acqInfo;
                // A second call builds new ChannelInfo objects, separate from those referenced by
                // the image descriptions.
                createExperimentParams.AcquisitionInfo.Channels = GetChannelList();
                // The path is relative, so it resolves against the current working directory; a
                // missing file throws, the catch logs it, and no experiment is created.
                using (var sr = File.OpenText("TestAppConfig\\AnalysisConfig.xml"))
                {
                    createExperimentParams.AnalysisInfo.SerializedData = sr.ReadToEnd();
                    sr.Close();
                }
                // The out parameter supplies the experiment path. The returned state is only
                // written to the log before the experiment is recorded and marked running.
                var state = _imageProcessing.CreateExperiement(createExperimentParams, out NewExperimentParams experimentParams);
                // Assigned to the field, so no CurrentExperiment change notification is raised.
                _currentExperiment = new Experiment(createExperimentParams, experimentParams);
                PlateExperiments.Add(_currentExperiment);
                _IsExperimentRunning = true;
                Response = "Create Experiment : Path " + experimentParams.ExperimentPath + " :" + state;
            }
            catch (Exception ex)
            {
                Response = "Error been thrown. Description: " + ex;
            }
        }

        private void _StopExperiment()
        {
            // Stop is sent only while an experiment runs; any state other than Accepted leaves the
            // flag set, so Stop stays available.
            if (_IsExperimentRunning)
            {
                var result = _imageProcessing.StopExperiment();
                if (result == ImagingCommandState.Accepted)
                    _IsExperimentRunning = false;
                // The result is logged whether or not it was Accepted.
                Response = "Experiment stop command status: " + result;
            }
        }
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _GetInstrumentInfo()
        {
            try
            {
                var info = _instrument.GetInstrumentInfo();
                Response = string.Format(CultureInfo.InvariantCulture, "GetInstrumentInfo returns: \r\n Application Name {0} \r\n ApplicationVersion: {1} ", info.ApplicationName, info.ApplicationVersion);
            }
            catch (Exception ex)
            {
                Response = "GetInstrumentInfo command failed";
                Response = ExceptionHelper.ProcessException(ex);
            }
            finally
            {
                NotifyPropertyChanged("");
            }
        }

        #region Instrument Events

        /// <summary>
        /// Clears the running flag, which enables Create again, and enables Show Experiment Data. A
        /// null argument logs "notification is empty"; null Results logs the same text with a
        /// leading space.
        /// </summary>
        private void InstrumentEventExperimentDone(object sender, ExperimentDoneEventArgs e)
        {
            _IsExperimentRunning = false;
            Response = "Experiment Done notification received: " + (e != null ? e.Results != null ? "Experiment Name: " + e.Results.ExperimentInfo.Name : " notification is empty" : "notification is empty");
            _CanShowExperimentData = true;
        }

        private void OnInstrumentEventDatasetResults(object sender, DatasetProcessingResultsEventArgs e)
        {
            if (e == null || e.Results == null)
            {
                Response = "Dataset received with no info";
                return;
            }
            // Datasets are attached to the experiment most recently created by _CreateExperiment.
            _currentExperiment.AddDataset(e.Results);
            Response = "Dataset created. Well X: " + e.Results.WellX + ", WellY: " + e.Results.WellY + ", Experiment ID: " + e.Results.ExperimentID +
                "";
        }

        /// <summary>
        /// Only State and Progress responses are logged. A State response shows its state only when
        /// it is an ImagingCommandStateParams; other response types are ignored.
        /// </summary>
        private void InstrumentEventCommandResponse(object sender, ImagingCommandResponseEventArgs e)
        {
            if (e.ResponseParams == null)
            {
                Response = "response received with no info";
                return;
            }
            switch (e.ResponseParams.ResponseType)
            {
                case CommandResponseType.State:
                    {
                        var response = e.ResponseParams as ImagingCommandStateParams;
                        if (response == null)
                        {
                            Response = "response received but cannot process state";
                            break;
                        }
                        Response = "response received with state: " + response.State;
                    }
                    break;
                case CommandResponseType.Progress:
                    Response = "progress response received ";
                    break;
                default:
                    break;
            }
        }
        #endregion Instrument Events
        /// <summary>
        /// The connection is opened on a pool task, but task.Wait blocks the calling thread until
        /// it finishes. On success the flags are set after the wait; failures reach the
        /// AggregateException handler below.
        /// </summary>
        private void _ConnectToServer()
        {
            Task connectTask;
            try
            {
                // Does nothing when already connected.
                if (_instrument != null && IsConnected)
                    return;
                _connecting = true;
                ConnectionStatus = "Connecting. Please wait...";
                _isConnected = false;


                // Handlers are attached as soon as the instrument object exists, and the
                // image-processing interface is obtained from it in the same task.
                connectTask = Task.Factory.StartNew(() =>
                {
                    _instrument = _automationClient.ConnectToInstrument(Server, Port);
                    _instrument.EventInstrumentStatusChanged += MAutomationClientEventInstrumentStatusChanged;
                    _instrument.EventCommandResponse += InstrumentEventCommandResponse;
                    _instrument.ImagingSystemEventError += InstrumentImagingSystemEventError;
                    _instrument.EventInfoNotification += _WarningNotification;

                    _imageProcessing = _instrument.GetImageProcessing();
                    _imageProcessing.EventDatasetResults += OnInstrumentEventDatasetResults;
                    _imageProcessing.EventExperimentDone += InstrumentEventExperimentDone;
                });
                // When the connect task faults, the continuation rethrows its inner exception, so
                // Wait raises an AggregateException that wraps the original exception.
                var task = connectTask.ContinueWith((t) =>
                {
                    // if connection error throw exception:
                    if (connectTask.Exception != null)
                        throw connectTask.Exception.InnerException;
                });
                task.Wait();

                // if we are here, connected!
                _isConnected = true;
                _connecting = false;
                ConnectionStatus = "Connected";
            }
            catch(AggregateException taskEx)
            {
                // The handler returns true for every inner exception, so none is rethrown. Each
                // branch clears _connecting and _isInitialized. In the first and third branches
                // the inner-exception message is immediately overwritten by "Disconnected"; the
                // timeout branch keeps it.
                taskEx.Handle((ex) =>
                    {
                        if (ex is ImagingCommunicationException)
                        {
                            Response = ExceptionHelper.ProcessException(ex);
                            if (ex.InnerException != null)
                                ConnectionStatus = ex.InnerException.Message;
                            ConnectionStatus = "Disconnected";
                            _connecting = false;
                            _isInitialized = false;
                        }
                        else if (ex is ImagingTimeoutException)
                        {
                            Response = ExceptionHelper.ProcessException(ex);
                            if (ex.InnerException != null)
                                ConnectionStatus = ex.InnerException.Message;
                            else
                                ConnectionStatus = "Disconnected";
                            _isInitialized = false;
                            _connecting = false;
                        }
                        else
                        {
                            _isInitialized = false;
                            // Only this branch clears the backing connection flag.
                            IsConnected = false;
                            _connecting = false;

                            if (ex.InnerException != null)
                                ConnectionStatus = ex.InnerException.Message;
                            Response = ExceptionHelper.ProcessException(ex);
                            ConnectionStatus = "Disconnected";
                        }

                        return true;
                    });
            }
        }


        /// <summary>
        /// Sets IsError, which IsInitialized reads; a null error text is logged as an empty
        /// description.
        /// </summary>
        private void InstrumentImagingSystemEventError(object sender, ErrorArgs e)
        {
            IsError = true;
            string errorMsg = "";
            if (e.Error != null)
                errorMsg = e.Error;
            Response = "Error event received. Error Description: " + errorMsg;
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Unsubscribes the same handlers that _ConnectToServer attached, then disconnects.
        /// Clearing _instrument makes IsConnected read false.
        /// </summary>
        private void DisposeInstrument()
        {
            if (_instrument == null)
                return;
            _instrument.ImagingSystemEventError -= InstrumentImagingSystemEventError;

            _instrument.EventInstrumentStatusChanged -= MAutomationClientEventInstrumentStatusChanged;
            _instrument.EventCommandResponse -= InstrumentEventCommandResponse;
            _instrument.EventInfoNotification -= _WarningNotification;
            _imageProcessing.EventDatasetResults -= OnInstrumentEventDatasetResults;
            _imageProcessing.EventExperimentDone -= InstrumentEventExperimentDone;

            _instrument.Disconnect();
            _instrument = null;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _Initialize()
        {
            // Both flags are cleared first, so only an Accepted result leaves the instrument
            // marked initialized.
            IsError = false;
            _isInitialized = false;
            try
            {
                var result = _instrument.Initialize();
                if (result == ImagingCommandState.Accepted)
                    _isInitialized = true;
                Response = "Initialize: " + result;
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and _isInitialized stays false.
                Response = ExceptionHelper.ProcessException(ex);
            }
            NotifyPropertyChanged();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _DisconnectFromServer()
        {
            try
            {
                if (_instrument == null || !IsConnected)
                    return;
                _instrument.Disconnect();
                DisposeInstrument();
                // Also clears the backing flag, not only the instrument reference.
                IsConnected = false;
            }
            catch (ImagingCommunicationException cex)
            {
                Response = ExceptionHelper.ProcessException(cex);
            }
            catch (ImagingTimeoutException tex)
            {
                Response = ExceptionHelper.ProcessException(tex);
            }
            catch (Exception ex)
            {
                IsConnected = true;
                if (ex.InnerException != null)
                    ConnectionStatus = ex.InnerException.Message;
                Response = ex.Message;
                return;
            }
            finally
            {
                ConnectionStatus = "Disconnected";
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Takes the experiment name from ExperimentDetails and refreshes every binding and command
        /// state.
        /// </summary>
        private void _SetExperimentDetails()
        {
            ExperimentName = ExperimentDetails.ExperimentName;
            List<string> wellNames = ExperimentDetails.WellNamesList();
            int totalwellsCount = wellNames.Count();

            NotifyPropertyChanged("");
        }

        private void _ShowExperimentData()
        {
            // Nothing opens when no experiment is selected.
            if (SelectedExperiment == null)
                return;
            var vm = new ExperimentViewModel(SelectedExperiment);
            // The window is modal and owned by the application's main window, so ShowDialog blocks
            // until it closes.
            var view = new ExperimentView(vm) { Owner = System.Windows.Application.Current.MainWindow };
            view.ShowDialog();
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void OnSelectDataset()
        {
            // A dataset can be selected only after an experiment has been created in this session.
            if (_currentExperiment == null)
            {
                Response = "OnSelectDataset::Experiment has not been created yet.";
                return;
            }
            var experimentParams = new NewExperimentParams { ExperimentPath = _currentDataset.ExperimentPath };
        }

        /// <summary>
        /// Detaches the assembly resolver registered in the constructor.
        /// </summary>
        public void Dispose()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomainAssemblyResolve;
        }
    }
}
