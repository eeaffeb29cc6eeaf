/*
 * Drives a Vmax plate reader over a serial link by sending short Series1 text commands. Command
 * templates are built once in a dictionary and cloned for each send, and all port traffic passes
 * through one lock. StartRead sends remote, shake and wavelength commands and then arms a timer.
 * Each timer tick sends the read commands for one data set, parses the reply bytes into
 * tab-separated values and queues them for the base model. A polling thread returns the reader to
 * local mode between reads, and manual-reset events hold off shake and drawer commands for fixed
 * durations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

using GALRARIX.DeviceInterface;

using SoftMaxPro.Logger;
using SoftMaxPro.Readers.ConfigUI;
using SoftMaxPro.Readers.Properties;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.ReaderUI;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.Utilities;
using System.Windows;
using CommonResources = SoftMaxPro.ReadersCommon.Properties.Resources;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Represents a Vmax
    /// </summary>
    [PluginModuleExclusion(PluginModule.DistributionFile5X)]
    [PluginModuleExclusion(PluginModule.PluginCalculations)]
    public class VMaxModel : ReaderModel, IDisposable
    {
        #region Private Member Fields

        /// <summary>
        /// Serializes every exchange with the COM port. ComPortSendCommandEx, SendCommandToReader,
        /// SendCommandsToReader and SendStringCommand all take it, and because Monitor locks are
        /// reentrant the nested acquisitions on one thread do not block. Holding it for a whole
        /// batch keeps the polling thread's Local command from landing between a read's setup
        /// commands.
        /// </summary>
        readonly object mReaderLock = new object();
        /// <summary>
        /// Wait used between passes of InstrumentPollingThread. It is 2000 ms normally and drops to
        /// 50 ms in simulation mode through SetDefaultTimingsForSimulationMode.
        /// </summary>
        int mPollingIntervalInMS = constDefaultPollingInterval;
        const int constDefaultPollingInterval = 2000;
        const int constDefaultSimulatedPollingInterval = 50;
        /// <summary>
        /// Counts drawer requests that arrive while a drawer move is still timing out.
        /// CanSendNextDrawerCommand refuses once the count passes 1, so at most one request waits
        /// behind a running move and any further ones are dropped.
        /// </summary>
        int mDelayedDrawerCommandCount;

        /// <summary>
        /// Starts signalled so the first drawer command runs at once. It is reset when a drawer
        /// command goes out and set again by a one-shot timer after mOpenDrawerDelayInMS.
        /// </summary>
        ManualResetEvent mDrawerOperationDoneEvent = new ManualResetEvent(true);
        const int constDefaultOpenDrawerDelayInMS = 2500;
        /// <summary>
        /// Used both as the pause before an externally requested open and as the drawer lockout
        /// time. A value of 0 in simulation skips the sleep and lets the lockout timer fire
        /// immediately.
        /// </summary>
        int mOpenDrawerDelayInMS = constDefaultOpenDrawerDelayInMS;

        /// <summary>
        /// Signalled means no shake is running. StartTimerToShakeOperationEvent resets it for
        /// mShakeDurationInMs. The polling thread, StartShake and SendStringCommand test it with
        /// WaitOne(0), which does not block, and skip their sends while it is unsignalled.
        /// </summary>
        ManualResetEvent mShakeOperationDoneEvent = new ManualResetEvent(true);
        /// <summary>
        /// Length of the lockout after a shake. The same amount is added to both timeouts of the
        /// Local command sent after the shake. It is 0 in simulation mode.
        /// </summary>
        int mShakeDurationInMs = 5000;

        /// <summary>
        /// Volatile because it is read from timer callbacks, from StopRead and from Dispose on
        /// different threads. It fires SendReadCommandProc once per data set.
        /// </summary>
        private volatile Timer mSendReadCommandsTimer;
        /// <summary>
        /// Held while one data set is sent and mDataSetIndex is advanced, so overlapping timer
        /// callbacks cannot interleave their command sequences or skip an index.
        /// </summary>
        private object mSendReadCommandsLocker = new object();
        /// <summary>
        /// Shared by the load and the save of the filter configuration file, so a save cannot
        /// overlap a load on another thread.
        /// </summary>
        private readonly object mSerializeLocker = new object();

        /// <summary>
        /// Cache that CurrentFilterConfiguration fills on first access; it is not reloaded
        /// afterwards.
        /// </summary>
        private FilterConfiguration mCurrentFilterConfiguration;
        /// <summary>
        /// Passed by SendCommandToReader as the trace switch for timeouts. DisplayMessage clears it
        /// after showing a read error, so the timeouts that follow are not traced, and the next
        /// response that is neither Timeout nor NotOk sets it back in IsCommandTimeoutOrFail.
        /// </summary>
        private bool mDisplayErrorMessage = true;
        /// <summary>
        /// Decides which way OpenOrCloseDrawer moves next. It is set before the Open or Close
        /// command is sent and is never taken from a reply.
        /// </summary>
        private bool mDrawerOpened;
        /// <summary>
        /// Period in ms of the read timer during kinetic runs. The cast happens before the
        /// multiply, so an interval of 2.5 s becomes 2 × 1000 = 2000 ms. In simulation it is
        /// replaced by CalculateSimulationPollingDelay.
        /// </summary>
        private int mKineticReadTimeInterval = 1000;
        /// <summary>
        /// Total simulated run time in ms that GetSimulatedKineticReadInterval spreads over the
        /// samples. SetSimulatedReadRunTime replaces the 10000 ms default.
        /// </summary>
        private double mMaxSimulatedReadTime = 10000;

        /// <summary>
        /// Resource keys indexed by the error type that CheckForErrorPattern reports in a read
        /// reply. Entry 0 is a placeholder because only positive types are looked up. Several error
        /// types share one key.
        /// </summary>
        private readonly string[] ErrorNames = new[]
                                               {
                                                   string.Empty, "S1Error1", "S1Error2", "S1Error2", "S1Error4",
                                                   "S1Error2", "S1Error6", "S1Error7", "S1Error7", "S1Error9", "S1Error9",
                                                   "S1Error2", "S1Error2", "S1Error2", "S1Error2"
                                               };

        /// <summary>
        /// Template commands filled once by ConstructCommandList. Callers receive clones from
        /// GetSeries1ReaderCommand, so per-send edits such as appended wavelength numbers,
        /// lengthened timeouts or a changed ExpectedDataLength never reach the templates.
        /// </summary>
        private Dictionary<Series1ReaderCommandEnum, Series1ReaderCommand> mSeries1Commands;

        /// <summary>
        /// time out for read command is 30s
        /// </summary>
        const int mReadTimeout = 30000;
        /// <summary>
        /// length of data from read command. <DataSet>-255\20830\21138\21413\21625\21973\22171\22280\22365\22484\22595\22640\22524\22346\22196\22305
        /// </summary>
        const int mDataLength = 196;
        /// <summary>
        /// Extra attempts after the first send in SendCommandsToReader, so each start-read command
        /// is sent at most 4 times.
        /// </summary>
        private const int MaximumRetries = 3;
        /// <summary>
        /// Upper bound in ms on the simulated kinetic interval, applied last in
        /// GetSimulatedKineticReadInterval.
        /// </summary>
        private const int mMaximumSimulationIntervalTimeInMs = 3000;

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        bool disposed;

        #endregion

        #region Public Constructor

        /// <summary>
        /// Public constructor to instantiate this reader model
        /// </summary>
        public VMaxModel()
        {
            // The command dictionary must exist before any detection or initialization code calls
            // GetSeries1ReaderCommand, which indexes it directly.
            mCommunicationsProvider = new Series1CommunicationsProvider();
            ConstructCommandList();
            ConstructExternalCommandList();
            // With only a callback and no due time the timer stays idle until
            // StartSendReadCommandTimer calls Change. The timer is kept for the model's lifetime
            // and suspended rather than recreated between reads.
            mSendReadCommandsTimer = new Timer(SendReadCommandProc);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Fixed text; no version query is sent to the device for it.
        /// </summary>
        public override string FirmwareVersion => IsSimulated ? Series1Resources.Simulator : "ROM ---";
        public override Assembly ReaderAssembly => Assembly.GetExecutingAssembly();
        static Type SettingsPaneClassType => typeof(SettingsWindow);

        /// <summary>
        /// Determines the support of cuvette reading for Vmax device
        /// Vmax device doesn't support cuvette reading.
        /// </summary>
        public override bool IsCuvetteSupported => false;
        #endregion

        #region Public Methods

        /// <summary>
        /// Sends each initialization command, which here is only the carriage-return buffer clear,
        /// and after each one waits for idle. The loop stops at the first failed send, at disposal,
        /// or when idle is not reached. The busy-to-idle flag is cleared last so that a status
        /// change caused by initialization is not reported as the end of a read.
        /// </summary>
        protected override void Initialize()
        {
            foreach (Series1ReaderCommand initializationCommand in this.GetInitializationCommands())
            {
                var result = this.SendCommandToReader(initializationCommand);
                if (result.Result != CommandResult.Success)
                {
                    break;
                }

                // 5000 / 500 gives 10 checks, each waiting 500 ms on the dispose event, so this
                // returns within about 5 s.
                WaitResult waitResult = this.WaitForIdle(500, 5000);
                if (waitResult == WaitResult.Disposed)
                {
                    break;
                }
                if (waitResult == WaitResult.NotIdle)
                {
                    break;
                }
            }

            this.StatusChangedFromBusyToIdle = false;
        }

        public override string GetFamilyName()
        {
            return Series1Resources.Series1;
        }

        public override string GetName()
        {
            return GetModelName();
        }

        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedVMaxComPort();
        }

        public static string GetDisplayName()
        {
            return Series1Resources.Vmax;
        }

        public override string DisplayName()
        {
            return Series1Resources.Vmax;
        }

        public static string GetModelName()
        {
            return "Vmax";
        }

        protected override SMPCommunicationsProvider CreateNewCommunicationsProvider()
        {
            return new Series1CommunicationsProvider();
        }

        /// <summary>
        ///  Use 3X commands to identify the device
        ///  Returns the name of the model
        /// </summary>
        /// <param name="communication"></param>
        /// <returns></returns>
        public override string DetectDeviceOnPort(Communication communication)
        {
            // Before probing, the instrument buffer must either answer a lone carriage return with
            // a lone carriage return or be drained within 5 tries. Otherwise the port is treated
            // as holding no Vmax.
            if (IsInstrumentBufferClear(communication) 
                || ClearInstrumentBufferCommand(communication, 5))
            {
                // The "!" probe tells another device family apart. A device that echoes it, or
                // whose reply matches the check in IsEchoDevice, makes detection return null
                // before any Series1 command is tried.
                Series1ReaderCommand echoDeviceProbeCommand = GetSeries1ReaderCommand(Series1ReaderCommandEnum.EchoDeviceProbe);
                Series1SerialCommandResponse echoDeviceProbeResponse = communication.SendCommand(echoDeviceProbeCommand) as Series1SerialCommandResponse;
                if (echoDeviceProbeResponse != null && IsEchoDevice(echoDeviceProbeResponse))
                {
                    return null;
                }

                if (IsInstrumentBufferClear(communication))
                {
                    // VER is then sent with FailOnNoEcho off. Only a reply whose echo did not
                    // succeed continues down the Series1 path; a successful echo or a null
                    // response falls through to null.
                    Series1ReaderCommand versionCommand = GetSeries1ReaderCommand(Series1ReaderCommandEnum.Version);
                    Series1SerialCommandResponse versionCommandResponse = communication.SendCommand(versionCommand) as Series1SerialCommandResponse;
                    if (versionCommandResponse != null && !versionCommandResponse.IsCommandEchoSuccessful)
                    {
                        if (!IsInstrumentBufferClear(communication))
                        {
                            return null;
                        }

                        // SHK separates the two Series1 models: an Ok result names a Vmax and any
                        // other result names an Emax. The buffer is then checked or drained again,
                        // and the model is returned only if that succeeds.
                        Series1ReaderCommand shakeCommand = GetSeries1ReaderCommand(Series1ReaderCommandEnum.Shake);
                        SerialCommandResponse communicationResponse = communication.SendCommand(shakeCommand) as SerialCommandResponse;
                        if (communicationResponse != null)
                        {
                            string model = communicationResponse.CommandResult == CommunicationResult.Ok? Series1Resources.Vmax : Series1Resources.Emax;
                            return (IsInstrumentBufferClear(communication) || ClearInstrumentBufferCommand(communication, 5)) ? model : null;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A successful echo of the probe is enough on its own. Otherwise a non-empty reply is
        /// tested through the concatenation of its response bytes.
        /// </summary>
        private static bool IsEchoDevice(Series1SerialCommandResponse series1SerialCommandResponse)
        {
            return series1SerialCommandResponse.IsCommandEchoSuccessful ||
                ((series1SerialCommandResponse.ResponseBytes.Length >= 1) &&
                 string.Concat(series1SerialCommandResponse.ResponseBytes).StartsWith("!", StringComparison.Ordinal));
        }

        /// <summary>
        /// Sends a lone carriage return with ExpectedDataLength lowered from the template's
        /// int.MaxValue to 1, so the exchange ends after one byte. The buffer counts as clear only
        /// when the result is Ok and that byte is '\r'.
        /// </summary>
        private bool IsInstrumentBufferClear(Communication communication)
        {
            Series1ReaderCommand clearInstrumentBufferCommand = GetSeries1ReaderCommand(Series1ReaderCommandEnum.ClearInstrumentBuffer);
            clearInstrumentBufferCommand.ExpectedDataLength = 1;
            Series1SerialCommandResponse clearInstrumentBufferResponse = communication.SendCommand(clearInstrumentBufferCommand) as Series1SerialCommandResponse;
            if (clearInstrumentBufferResponse != null && 
                clearInstrumentBufferResponse.CommandResult == CommunicationResult.Ok &&
                (clearInstrumentBufferResponse.ResponseBytes.Length == 1 && clearInstrumentBufferResponse.ResponseBytes[0] == '\r'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the template's int.MaxValue expected length, so each send reads until the 200 ms
        /// timeout and a Timeout result is the normal outcome. An empty reply means nothing
        /// answered and returns false at once. A single '\r' means the buffer is now empty. Any
        /// other reply or result tries again, up to maxRetries sends, then gives false.
        /// </summary>
        private bool ClearInstrumentBufferCommand(Communication communication, int maxRetries)
        {
            Series1ReaderCommand clearInstrumentBufferCommand = GetSeries1ReaderCommand(Series1ReaderCommandEnum.ClearInstrumentBuffer);
            for (int i = 0; i < maxRetries; i++)
            {
                Series1SerialCommandResponse clearInstrumentBufferResponse = communication.SendCommand(clearInstrumentBufferCommand) as Series1SerialCommandResponse;
                if (clearInstrumentBufferResponse != null && 
                    clearInstrumentBufferResponse.CommandResult == CommunicationResult.Timeout)
                {
                    if (clearInstrumentBufferResponse.ResponseBytes.Length == 0)
                    {
                        return false;
                    }
                    if (clearInstrumentBufferResponse.ResponseBytes.Length == 1 && clearInstrumentBufferResponse.ResponseBytes[0] == '\r')
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the Vmax plate settings factory to whatever the base model supplies.
        /// </summary>
        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
            {
                new BasicReaderSettingsFactory<VmaxSettings>()
            };
        }

        /// <summary>
        /// Lower bound that ValidateSetTemperatureParameters checks against.
        /// </summary>
        public override double GetMinimumTemperature()
        {
            return 15;
        }

        /// <summary>
        /// Upper bound for the same check; the model itself never sends a temperature command.
        /// </summary>
        public override double GetMaximumTemperature()
        {
            return 45;
        }

        /// <summary>
        /// Null signals that no calibration UI is offered.
        /// </summary>
        public override object GetReaderCalibrationUI()
        {
            return null;
        }

        /// <summary>
        /// The base handling runs first, and then the enabled state of the reader's commands is
        /// brought in line with the new status.
        /// </summary>
        protected override void OnStatusChanged(StatusChangedEventArgs e)
        {
            base.OnStatusChanged(e);
            SetCommandsState(e.NewReaderStatus);
        }

        /// <summary>
        /// Only plate settings exist for this reader; every other type throws. New settings carry
        /// the current filter configuration, which may load the config file on first use.
        /// </summary>
        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            if (settingsType == SettingsType.Plate)
            {
                var settings = new VmaxSettings { CurrentFilterConfiguration = CurrentFilterConfiguration };
                return settings;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Cuvette settings are ignored. Settings already of the same runtime type as a fresh
        /// VmaxSettings are stored as the same instance. Any other type is converted into a new
        /// VmaxSettings through ExtractValuesFromExistingReaderSettings.
        /// </summary>
        public override void SetReaderSettings(ReaderSettingsBase inReaderSettings)
        {
            if (inReaderSettings.SettingsType == SettingsType.Cuvette)
            {
                // not used anymore
                return;
            }

            ISMPReaderSettings settingsNew = (ISMPReaderSettings)this.NewReaderSettings(inReaderSettings.SettingsType);
            mSettings = (settingsNew.GetType() == inReaderSettings.GetType()
                ? inReaderSettings
                : settingsNew.ExtractValuesFromExistingReaderSettings(inReaderSettings)) as VmaxSettings;
        }

        /// <summary>
        /// The editor works on a converted copy, not on the caller's object, and the copy is given
        /// the filter list. SettingsWindow is then created by reflection with that copy as its only
        /// constructor argument.
        /// </summary>
        public override ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify)
        {
            ReaderSettingsBase settings = NewReaderSettings(readerSettingsToModify.SettingsType).ExtractValuesFromExistingReaderSettings(readerSettingsToModify);

            if (settings is VmaxSettings)
            {
                (settings as VmaxSettings).CurrentFilterConfiguration = CurrentFilterConfiguration;
            }

            return new ReaderSettingsUIWrapper(SettingsPaneClassType.Assembly.CreateInstance(SettingsPaneClassType.FullName, false, BindingFlags.CreateInstance, null, new object[] { settings }, null, null) as ISettingsEditor);
        }

        /// <summary>
        /// The config UI is built by reflection with this model as its constructor argument.
        /// ApplyReaderConfig commits only an object of that exact type and returns false for
        /// anything else.
        /// </summary>
        public override object GetReaderConfigUI()
        {
            return ReaderAssembly.CreateInstance(typeof(Series1ConfigUI).FullName, false, BindingFlags.CreateInstance, null, new object[] { this }, null, null);
        }

        public override bool ApplyReaderConfig(object configUI)
        {
            Series1ConfigUI series1ConfigUI = configUI as Series1ConfigUI;
            return series1ConfigUI != null && series1ConfigUI.Commit(this);
        }

        /// <summary>
        /// Shows a modal filter dialog centred on the WPF main window, so it has to run on the UI
        /// thread. The cached configuration object is passed in, and only an OK result writes that
        /// object back to the file. Success is returned even when the dialog is cancelled.
        /// </summary>
        public CommandResponse InvokeFilterConfiguration(object parameters)
        {

            Series1FilterConfigDialog configDialog = new Series1FilterConfigDialog(CurrentFilterConfiguration);
            configDialog.Owner = Application.Current.MainWindow;
            configDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (configDialog.ShowDialog() == true)
            {
                SerializeFilterConfig(CurrentFilterConfiguration);
            }

            configDialog.Dispose();
            return new CommandResponse { Result = CommandResult.Success };
        }

        /// <summary>
        /// Loaded lazily. The first get reads the file and later gets return the same object, which
        /// is also the one the filter dialog edits.
        /// </summary>
        public FilterConfiguration CurrentFilterConfiguration
        {
            get
            {
                return mCurrentFilterConfiguration ??
                       (mCurrentFilterConfiguration = this.DeserializeFilterConfig());
            }
        }

        /// <summary>
        /// Writes to the path from ConfigFileName under mSerializeLocker, so a save and a load
        /// never overlap.
        /// </summary>
        public void SerializeFilterConfig(FilterConfiguration filterConfiguration)
        {
            lock (this.mSerializeLocker)
            {
                FilterConfigurationSerializationManager.SerializeFilterConfiguration(filterConfiguration, this.ConfigFileName);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Whatever the file holds, the wavelength limits are forced to 400 and 750 after loading,
        /// so they always reflect this reader.
        /// </summary>
        private FilterConfiguration DeserializeFilterConfig()
        {
            lock (this.mSerializeLocker)
            {
                FilterConfiguration newFilterConfiguration;

                newFilterConfiguration = FilterConfigurationSerializationManager.DeserializeFilterConfiguration(this.ConfigFileName);

                newFilterConfiguration.MinimumFilterWavelength = 400;
                newFilterConfiguration.MaximumFilterWavelength = 750;

                return newFilterConfiguration;
            }
        }

        /// <summary>
        /// Internal and virtual so that a derived model can point at a different file name inside
        /// the same folder.
        /// </summary>
        internal virtual string GetFilterConfigurationFileName()
        {
            return "Series1Filters.cfg";
        }

        /// <summary>
        /// Recomputed on each access: the program data folder from SettingsPersistence joined with
        /// the file name.
        /// </summary>
        private string ConfigFileName
        {
            get
            {
                string pluginConfigurationDataFolder = String.Empty;

                pluginConfigurationDataFolder = SettingsPersistence.GetProgramDataFolder();

                return Path.Combine(pluginConfigurationDataFolder, this.GetFilterConfigurationFileName());
            }
        }

        /// <summary>
        /// For each command: one send, then resends while the result is not Ok, up to maxRetries
        /// more. With 3 that is at most 4 sends. A final Timeout or NotOk stops the batch, and a
        /// Timeout also sets Error inside IsCommandTimeoutOrFail. Any other non-Ok result sets
        /// Error here. Commands after the failing one are not sent, and the whole batch runs under
        /// the port lock.
        /// </summary>
        private bool SendCommandsToReader(IEnumerable<SerialCommandBase> readCommands, int maxRetries)
        {
            bool success = true;
            lock (mReaderLock)
            {
                foreach (SerialCommandBase cmd in readCommands)
                {
                    int retry = 0;
                    SerialCommandResponse response = this.ComPortSendCommandEx(cmd);
                    while (response.CommandResult != CommunicationResult.Ok && retry < maxRetries)
                    {
                        retry++;
                        response = this.ComPortSendCommandEx(cmd);
                    }

                    if (IsCommandTimeoutOrFail(response))
                    {
                        success = false;
                        break;
                    }
                    if (response.CommandResult != CommunicationResult.Ok)
                    {
                        success = false;
                        Status = ReaderStatus.Error;
                        break;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Always yields a response object, and Success unless the reply was a Timeout or NotOk. A
        /// null reply still counts as Success and carries no response text.
        /// </summary>
        private CommandResponse SendCommandToReader(SerialCommandBase readCommand)
        {
            CommandResponse cmdResponse;
            lock (mReaderLock)
            {
                SerialCommandResponse response = this.ComPortSendCommandEx(readCommand);
                cmdResponse = new CommandResponse { Result = CommandResult.Success };
                if (response != null)
                {
                    cmdResponse.Response = response.ResponseString;
                    if (IsCommandTimeoutOrFail(response, mDisplayErrorMessage))
                    {
                        cmdResponse.Result = CommandResult.Failed;
                    }
                }
            }

            return cmdResponse;
        }

        /// <summary>
        /// All sends funnel through here under the port lock. In Error status the device is
        /// detected again before anything is sent. No device gives a Timeout response without
        /// sending. A different model raises ReaderModelChanged and returns InvalidHardware. The
        /// same model restores Idle and then sends. An UnauthorizedAccessException from the port is
        /// reported as a Timeout with an empty response.
        /// </summary>
        private SerialCommandResponse ComPortSendCommandEx(SerialCommandBase command)
        {
            SerialCommandResponse response = new SerialCommandResponse();
            lock (mReaderLock)
            {
                try
                {
                    // In Offline status the command is only traced here and is still sent below.
                    if (this.Status == ReaderStatus.Offline)
                    {
                        SmpLogger.Trace(TraceEventId.Readers, "[VMaxModel] ComPortSendCommandEx", command.CommandString);
                    }
                    // if device is in error state, check model. uses system commands
                    if (this.Status == ReaderStatus.Error)
                    {
                        string model = this.DetectDeviceOnPort(mComPort);
                        if (string.IsNullOrEmpty(model))
                        {
                            return new SerialCommandResponse { CommandResult = CommunicationResult.Timeout };
                        }
                        if (!model.Equals(this.GetName()))
                        {
                            ReaderModelChangedEventArgs args = new ReaderModelChangedEventArgs(model, mComPort.Name);

                            this.OnReaderModelChanged(args);
                            response.CommandResult = CommunicationResult.InvalidHardware;
                            response.ResponseString = string.Empty;
                            return response;
                        }
                        else if (this.Status == ReaderStatus.Error)
                        {
                            // Writes the field and raises the event directly instead of using the
                            // Status setter, with Idle as the new status and Error as the old one.
                            mStatus = ReaderStatus.Idle;
                            OnStatusChanged(new StatusChangedEventArgs(mStatus, ReaderStatus.Error));
                        }
                        response = mComPort.SendCommand(command) as SerialCommandResponse;
                    }
                    else
                    {
                        if (mComPort != null)
                        {
                            response = mComPort.SendCommand(command) as SerialCommandResponse;
                        }

                        // Timeouts are only traced here. Turning them into Error status is left to
                        // IsCommandTimeoutOrFail at the caller.
                        if (response.CommandResult == CommunicationResult.Timeout)
                        {
                            SmpLogger.Trace(TraceEventId.ComPortErrors, "Command that timed out: " + command.CommandString, "Response received: " + response.ResponseString);
                        }
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    response.ResponseString = "";
                    response.CommandResult = CommunicationResult.Timeout;
                }
            }
            return response;
        }
        #endregion

        #region Setting Commands and timings

        /// <summary>
        /// Maps each external device command to its handler. The table is cleared first so it holds
        /// exactly these entries. Only SetTemperature has a parameter check.
        /// </summary>
        private void ConstructExternalCommandList()
        {
            this.SupportedCommands.Clear();
            this.SupportedCommands.Add(DeviceCommand.SendCommand, new CommandExecutor { Execute = SendStringCommand });
            this.SupportedCommands.Add(DeviceCommand.StartRead, new CommandExecutor { Execute = this.StartRead });
            this.SupportedCommands.Add(DeviceCommand.StopRead, new CommandExecutor { Execute = StopRead });
            this.SupportedCommands.Add(DeviceCommand.StartShake, new CommandExecutor { Execute = StartShake });
            this.SupportedCommands.Add(DeviceCommand.StopShake, new CommandExecutor { Execute = StopShake });
            this.SupportedCommands.Add(DeviceCommand.OpenOrCloseDrawer, new CommandExecutor { Execute = OpenOrCloseDrawer });
            this.SupportedCommands.Add(DeviceCommand.GoOffline, new CommandExecutor { Execute = this.GoOffline });
            this.SupportedCommands.Add(DeviceCommand.SetTemperature, new CommandExecutor { Execute = SetTemperature, CheckParameters = this.ValidateSetTemperatureParameters });
            this.SupportedCommands.Add(DeviceCommand.GetTemperature, new CommandExecutor { Execute = GetTemperature });
            this.SupportedCommands.Add(DeviceCommand.OpenDrawer, new CommandExecutor { Execute = OpenDrawer });
            this.SupportedCommands.Add(DeviceCommand.CloseDrawer, new CommandExecutor { Execute = CloseDrawer });
            this.SupportedCommands.Add(DeviceCommand.CanReadCuvette, new CommandExecutor { Execute = GetCanReadCuvette });
        }

        /// <summary>
        /// Sends free-form command text. Empty or non-string input fails; everything else returns
        /// Success. The text is uppercased with invariant rules. When it names one of the read
        /// commands, Remote is sent first and the command is given the read timeout and data length
        /// so that the data block is collected. The command is skipped while a shake is running, in
        /// which case the reply is only the prefix.
        /// </summary>
        private CommandResponse SendStringCommand(object command)
        {
            string cmd = command as string;
            if (string.IsNullOrEmpty(cmd))
            {
                return new CommandResponse
                {
                    Result = CommandResult.Failed
                };
            }
            cmd = cmd.ToUpper(CultureInfo.InvariantCulture);
            bool isSendCommand = mSendCommandStrings.Contains(cmd);
            var series1ReaderCommand = new Series1ReaderCommand
            {
                CommandString = cmd
            };

            Series1SerialCommandResponse response = null;
            lock (mReaderLock)
            {
                if (isSendCommand)
                {
                    //send remote command to protect it if not in error state
                    this.ComPortSendCommandEx(this.GetSeries1ReaderCommand(Series1ReaderCommandEnum.Remote));

                    series1ReaderCommand.CommandTimeout = mReadTimeout;
                    series1ReaderCommand.ExpectedDataLength = mDataLength;
                }

                // WaitOne(0) only tests the event, so a running shake makes this call skip the
                // send instead of waiting for it.
                if (mShakeOperationDoneEvent.WaitOne(0))
                {
                    response = this.ComPortSendCommandEx(series1ReaderCommand) as Series1SerialCommandResponse;
                }

                // Any text starting with SKO is handled like ShakeNow: the shake lockout starts
                // and a Local command with lengthened timeouts follows, even when the command
                // itself was skipped.
                if (cmd.StartsWith("SKO", StringComparison.OrdinalIgnoreCase))
                {
                    StartTimerToShakeOperationEvent();
                    SendExtraLocalCommandAfterShakeCommand();
                }
            }

            string commandResponse = Series1Resources.Series1Colon;
            if (response != null)
            {
                if (isSendCommand)
                {
                    // Data bytes from offset 4 are turned into 16-bit values, and their tab
                    // separators become ", ". Two values would read as "12, 340" after the prefix.
                    commandResponse += ParseSeries1BytesIntoString(response.ResponseBytes, 4 /*start index of data*/).Replace("\t", ", ");
                }
                else
                {
                    commandResponse += response.CommandResult == CommunicationResult.Ok ? Series1Resources.Ok : Series1Resources.Fail;
                }
            }

            return new CommandResponse
            {
                Result = CommandResult.Success,
                Response = commandResponse
            };
        }

        /// <summary>
        /// The kinetic interval is set before the base start-read logic runs. The read timer is
        /// armed only if every start command succeeded. The result is Success either way, because
        /// failure is reported through OnReadCompleted and the Idle status.
        /// </summary>
        protected override CommandResponse StartRead(object parameters)
        {
            this.SetKineticReadTimeInterval();
            base.StartRead(parameters);

            if (this.SendSeries1StartReadCommands())
            {
                this.StartSendReadCommandTimer();
            }

            return new CommandResponse { Result = CommandResult.Success };
        }

        /// <summary>
        /// NaN tells the base model that there is no temperature set point.
        /// </summary>
        protected override double GetTemperatureSetPoint()
        {
            return double.NaN;
        }

        /// <summary>
        /// The timer is stopped first so that no new data set starts after cancelling. The expected
        /// count is then zeroed and the stop event set, and completion is raised with null data.
        /// Nothing is sent to the instrument.
        /// </summary>
        private CommandResponse StopRead(object parameters)
        {
            this.StopSendReadCommandsTimer();

            mExpectedNumberOfDataSets = 0;
            Status = ReaderStatus.Cancelling;
            mSyncEvents.StopReadEvent.Set();
            this.OnReadCompleted(null);

            SmpLogger.Trace(TraceEventId.ReadStop, "[VMaxModel] Stop read");
            return new CommandResponse { Result = CommandResult.Success };
        }

        /// <summary>
        /// Runs only when DisplayName matches the Vmax resource; otherwise Failed. A request made
        /// while a shake is still running is ignored but still reports Success. The lockout starts
        /// before ShakeNow is sent, so the polling thread stops sending Local during the shake.
        /// </summary>
        private CommandResponse StartShake(object parameters)
        {
            if (string.Equals(this.DisplayName(), Series1Resources.Vmax, StringComparison.CurrentCulture))
            {
                if (mShakeOperationDoneEvent.WaitOne(0))
                {
                    StartTimerToShakeOperationEvent();
                    SendCommandToReader(GetSeries1ReaderCommand(Series1ReaderCommandEnum.ShakeNow));
                    SendExtraLocalCommandAfterShakeCommand();
                }
                return new CommandResponse { Result = CommandResult.Success };
            }
            return new CommandResponse { Result = CommandResult.Failed };
        }

        /// <summary>
        /// Local follows every shake, with its char-echo and overall timeouts each increased by the
        /// shake duration. For the 5000 ms default both grow by 5000, so the command waits through
        /// the shake instead of timing out.
        /// </summary>
        private void SendExtraLocalCommandAfterShakeCommand()
        {
            var localCommand = GetSeries1ReaderCommand(Series1ReaderCommandEnum.Local);
            IncreaseCommandTiming(localCommand, mShakeDurationInMs);
            this.ComPortSendCommandEx(localCommand);
        }

        /// <summary>
        /// Nothing to stop; the shake lockout ends on its own timer.
        /// </summary>
        private CommandResponse StopShake(object parameters)
        {
            return new CommandResponse { Result = CommandResult.Success };
        }

        /// <summary>
        /// The one-argument Timer constructor passes the timer itself as the callback state, which
        /// lets SetShakeDoneProc dispose it without a field keeping it. Change(duration, Infinite)
        /// makes it fire once.
        /// </summary>
        private void StartTimerToShakeOperationEvent()
        {
            mShakeOperationDoneEvent.Reset();
            Timer shakeTimer = new Timer(SetShakeDoneProc);
            shakeTimer.Change(mShakeDurationInMs, Timeout.Infinite);
        }

        private void SetShakeDoneProc(object state)
        {
            ((Timer)state).Dispose();
            mShakeOperationDoneEvent.Set();
        }
        /// <summary>
        /// Toggles on mDrawerOpened. Opening from here passes false, so there is no pre-open pause.
        /// </summary>
        protected CommandResponse OpenOrCloseDrawer(object parameters)
        {
            if (mDrawerOpened)
            {
                CloseDrawer();
            }
            else
            {
                OpenDrawer(false);
            }
            return new CommandResponse { Result = CommandResult.Success };
        }
        /// <summary>
        /// An external open request pauses for mOpenDrawerDelayInMS before opening.
        /// </summary>
        private CommandResponse OpenDrawer(object parameters)
        {
            OpenDrawer(true);
            return new CommandResponse { Result = CommandResult.Success };
        }

        private CommandResponse CloseDrawer(object parameters)
        {
            CloseDrawer();
            return new CommandResponse { Result = CommandResult.Success };
        }

        /// <summary>
        /// Skipped when another drawer request is already waiting or the reader is in Error. Remote
        /// is sent before Close, and the flag changes before either send.
        /// </summary>
        private void CloseDrawer()
        {
            if (!CanSendNextDrawerCommand() || Status == ReaderStatus.Error)
            {
                return;
            }

            mDrawerOpened = false;
            this.SendCommandToReader(GetSeries1ReaderCommand(Series1ReaderCommandEnum.Remote));
            this.SendCommandToReader(GetSeries1ReaderCommand(Series1ReaderCommandEnum.Close));
        }
        /// <summary>
        /// Thread.Sleep blocks the calling thread for the whole delay while it still holds the
        /// drawer lockout.
        /// </summary>
        private void OpenDrawer(bool waitOnCancel)
        {
            if (!CanSendNextDrawerCommand() || Status == ReaderStatus.Error)
            {
                return;
            }

            if (waitOnCancel && mOpenDrawerDelayInMS > 0)
            {
                Thread.Sleep(mOpenDrawerDelayInMS);
            }

            mDrawerOpened = true;
            this.SendCommandToReader(GetSeries1ReaderCommand(Series1ReaderCommandEnum.Remote));
            this.SendCommandToReader(GetSeries1ReaderCommand(Series1ReaderCommandEnum.Open));
        }

        /// <summary>
        /// With three quick calls, the first finds the event set, resets the count to 0 and
        /// proceeds. The second counts 1 and blocks in WaitOne until the previous move's timer
        /// fires. The third counts 2 and is refused. Each caller that gets through resets the event
        /// and arms a fresh lockout timer.
        /// </summary>
        private bool CanSendNextDrawerCommand()
        {
            if (++mDelayedDrawerCommandCount > 1)
            {
                return false;
            }
            mDrawerOperationDoneEvent.WaitOne();
            mDrawerOperationDoneEvent.Reset();
            mDelayedDrawerCommandCount = 0;
            StartTimerToSetDrawerOperationEvent();
            return true;
        }

        /// <summary>
        /// Period 0 disables repeats, so the timer fires once after mOpenDrawerDelayInMS. The timer
        /// is passed to its own callback, as with the shake timer.
        /// </summary>
        private void StartTimerToSetDrawerOperationEvent()
        {
            Timer shakeTimer = new Timer(SetDrawerDoneProc);
            shakeTimer.Change(mOpenDrawerDelayInMS, 0);
        }

        private void SetDrawerDoneProc(object state)
        {
            ((Timer)state).Dispose();
            mDrawerOperationDoneEvent.Set();
        }

        /// <summary>
        /// Temperature control is not available; this always fails.
        /// </summary>
        private static CommandResponse SetTemperature(object parameters)
        {
            return new CommandResponse { Response = false, Result = CommandResult.Failed };
        }

        /// <summary>
        /// Accepts 0 or any double from 15 to 45 inclusive: 37 passes, 10 and 46 fail. A boxed int
        /// is rejected because the check needs a boxed double.
        /// </summary>
        public override bool ValidateSetTemperatureParameters(object parameters)
        {
            if (parameters is double)
            {
                var temp = (double)parameters;
                return temp == 0 || (temp >= this.GetMinimumTemperature() && temp <= this.GetMaximumTemperature());
            }
            return false;
        }

        /// <summary>
        /// Reports failure because reading the temperature is not supported.
        /// </summary>
        private static CommandResponse GetTemperature(object parameters)
        {
            return new CommandResponse
            {
                Response = false,
                Result = CommandResult.Failed
            };
        }

        /// <summary>
        /// Reports failure, in line with IsCuvetteSupported being false.
        /// </summary>
        private static CommandResponse GetCanReadCuvette(object parameters)
        {
            return new CommandResponse
            {
                Response = false,
                Result = CommandResult.Failed
            };
        }

        /// <summary>
        /// Builds the instrument toolbar: a large filter button, a separator, a shake button with
        /// start and stop handlers, and a drawer button with a single toggle handler. The filter
        /// button is marked enabled with its bulk-enable suppression flag set. The last step
        /// applies the current status to the new commands.
        /// </summary>
        protected override void CreateInternalCommandsList()
        {
            // create command to access filter configuration tool
            InternalReaderCommand filterConfiguration = CreateNewReaderCommand("FilterConfig", Series1Resources.Filters, ButtonSize.Large, new CommandExecutor
            {
                Execute = InvokeFilterConfiguration
            }, null, null, 1, 0.0, "/SoftMaxPro.ReadersSeries1;component/Resources/filter32.png", "/SoftMaxPro.ReadersSeries1;component/Resources/filter32.png");

            filterConfiguration.IsEnabled = true;
            filterConfiguration.SuppressSetAllIsEnabled = true;

            filterConfiguration.ToolTip = new CommandToolTip(
                Series1Resources.Filters,
                Series1Resources.FiltersToolTipContent);
            this.InternalReaderCommandsList.AddInternalCommand(filterConfiguration);

            InternalReaderSeparator separator = new InternalReaderSeparator("Separator1") { CommandPosition = 0, Group = CommandGroup.Instrument };
            this.InternalReaderCommandsList.AddInternalCommand(separator);

            // create command to shake the drawer
            InternalReaderCommand internalDrawerShake = CreateNewReaderCommand("InternalShake", CommonResources.DrawerShake, ButtonSize.Small, null, new CommandExecutor
            {
                Execute = StartShake
            }, new CommandExecutor
            {
                Execute = StopShake
            }, 0, 90.0, "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png", "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png");
            internalDrawerShake.Group = CommandGroup.Instrument;
            internalDrawerShake.ToolTip = new CommandToolTip(CommonResources.DrawerShake, Properties.Resources.ShakeToolTipContent);
            this.InternalReaderCommandsList.AddInternalCommand(internalDrawerShake);

            // create command to move the drawer  in or out - plate in/ plate out
            InternalReaderCommand internalDrawerOpen = CreateNewReaderCommand("InternalDrawer", CommonResources.DrawerOpen, ButtonSize.Small, new CommandExecutor
            {
                Execute = OpenOrCloseDrawer
            }, null, null, 0, 90.0, "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png", "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png");
            internalDrawerOpen.Group = CommandGroup.Instrument;
            internalDrawerOpen.ToolTip = new CommandToolTip(CommonResources.DrawerOpen, CommonResources.OpenCloseDrawerToolTipContent);
            this.InternalReaderCommandsList.AddInternalCommand(internalDrawerOpen);

            this.SetCommandsState(mStatus);
        }

        /// <summary>
        /// Returns a clone so callers can change it freely. An enum value missing from the
        /// dictionary throws KeyNotFoundException. A clone that is not a Series1ReaderCommand is
        /// replaced by an empty command.
        /// </summary>
        public Series1ReaderCommand GetSeries1ReaderCommand(Series1ReaderCommandEnum commandEnum)
        {
            var command = mSeries1Commands[commandEnum].Clone() as Series1ReaderCommand;
            if (command == null)
            {
                command = new Series1ReaderCommand();
                command.CommandString = "";
            }
            return command;
        }

        /// <summary>
        /// Adds the same amount to both the per-character echo timeout and the overall command
        /// timeout.
        /// </summary>
        private static void IncreaseCommandTiming(Series1ReaderCommand command, int addTimeInMs)
        {
            command.CharEchoTimeout += addTimeInMs;
            command.CommandTimeout += addTimeInMs;
        }

        private void ConstructCommandList()
        {
            // Templates leave every property they do not set at the Series1ReaderCommand default.
            // The buffer clear sends a bare carriage return with a 200 ms timeout and an
            // int.MaxValue expected length. Every read command gets the 30 s timeout, the 196-byte
            // length and a single attempt.
            mSeries1Commands = new Dictionary<Series1ReaderCommandEnum, Series1ReaderCommand>();

            // clear instrument read buffer
            mSeries1Commands.Add(Series1ReaderCommandEnum.ClearInstrumentBuffer, new Series1ReaderCommand
            {
                CommandString = "\r",
                CommandTimeout = 200,
                CharEchoTimeout = 0,
                ShortEchoTimeout = 0,
                MaximumRetries = 1,
                ExpectedDataLength = int.MaxValue,  //Other Readers clear all instrument buffer
                ReadUntilEndOfData = false,
                EndOfDataTimeout = 0,
                FailOnNoEcho = true
            });

            // open
            mSeries1Commands.Add(Series1ReaderCommandEnum.Open, new Series1ReaderCommand
            {
                CommandString = "OPN"
            });

            // close
            mSeries1Commands.Add(Series1ReaderCommandEnum.Close, new Series1ReaderCommand
            {
                CommandString = "CLS"
            });

            // remote mode
            mSeries1Commands.Add(Series1ReaderCommandEnum.Remote, new Series1ReaderCommand
            {
                CommandString = "RMT"
            });

            //local mode
            mSeries1Commands.Add(Series1ReaderCommandEnum.Local, new Series1ReaderCommand
            {
                CommandString = "LCL"
            });

            // read instrument status
            mSeries1Commands.Add(Series1ReaderCommandEnum.Status, new Series1ReaderCommand
            {
                // Character to send with no CR
                CommandString = "STS"
            });

            // read plate command
            mSeries1Commands.Add(Series1ReaderCommandEnum.ReadPlateEject, new Series1ReaderCommand
            {
                CommandString = "RNE",
                CommandTimeout = mReadTimeout,
                ExpectedDataLength = mDataLength,
                MaximumRetries = 1  // to avoid warning in series 1, need to return fastest
            });

            // read plate calibrate
            mSeries1Commands.Add(Series1ReaderCommandEnum.CalibrateReadPlateEject, new Series1ReaderCommand
            {
                CommandString = "RDP",
                CommandTimeout = mReadTimeout,
                ExpectedDataLength = mDataLength,
                MaximumRetries = 1  // to avoid warning in series 1, need to return fastest
            });

            // single wavelength setting command  - no return
            mSeries1Commands.Add(Series1ReaderCommandEnum.SingleWavelength, new Series1ReaderCommand
            {
                CommandString = "SWV",
            });

            // start of kinetic read - new start instead of next, no return
            mSeries1Commands.Add(Series1ReaderCommandEnum.CalibrateStartKinetic, new Series1ReaderCommand
            {
                CommandString = "STK",
                CommandTimeout = mReadTimeout,
                ExpectedDataLength = mDataLength,
                MaximumRetries = 1  // to avoid warning in series 1, need to return fastest
            });

            // next reading of kinetic run, no return - any '1'.
            mSeries1Commands.Add(Series1ReaderCommandEnum.NextKinetic, new Series1ReaderCommand
            {
                CommandString = "NXK",
                CommandTimeout = mReadTimeout,
                ExpectedDataLength = mDataLength,
                MaximumRetries = 1  // to avoid warning in series 1, need to return fastest
            });

            // dual wavelength setting command  - no return
            mSeries1Commands.Add(Series1ReaderCommandEnum.DualWavelength, new Series1ReaderCommand
            {
                CommandString = "DWV",
            });


            // read plate calibrate
            mSeries1Commands.Add(Series1ReaderCommandEnum.CalibrateReadPlate, new Series1ReaderCommand
            {
                CommandString = "RDR",
                CommandTimeout = mReadTimeout,
                ExpectedDataLength = mDataLength,
                MaximumRetries = 1  // to avoid warning in series 1, need to return fastest
            });

            // read plate command
            mSeries1Commands.Add(Series1ReaderCommandEnum.ReadPlate, new Series1ReaderCommand
            {
                CommandString = "RNR",
                CommandTimeout = mReadTimeout,
                ExpectedDataLength = mDataLength,
                MaximumRetries = 1  // to avoid warning in series 1, need to return fastest
            });

            //shake now
            mSeries1Commands.Add(Series1ReaderCommandEnum.Shake, new Series1ReaderCommand
            {
                CommandString = "SHK",
                CharEchoTimeout = 1000
            });

            // Sent in place of SHK when shaking is not selected, so that the command list keeps
            // the same shape.
            mSeries1Commands.Add(Series1ReaderCommandEnum.NoShake, new Series1ReaderCommand
            {
                // Character to send with no CR
                CommandString = "DSH"
            });

            // shake command
            mSeries1Commands.Add(Series1ReaderCommandEnum.ShakeNow, new Series1ReaderCommand
            {
                // Character to send with no CR
                CommandString = "SKO3"
            });

            // set temperature
            mSeries1Commands.Add(Series1ReaderCommandEnum.SetTemperature, new Series1ReaderCommand
            {
                CommandString = "TMP"
            });

            // read temperature
            mSeries1Commands.Add(Series1ReaderCommandEnum.ReadTemperature, new Series1ReaderCommand
            {
                CommandString = "RDT"
            });

            // Registered with the other temperature commands, although this model's temperature
            // handlers never send it.
            mSeries1Commands.Add(Series1ReaderCommandEnum.ReadSetTemperature, new Series1ReaderCommand
            {
                CommandString = "RDS"
            });
            //incubator control on
            mSeries1Commands.Add(Series1ReaderCommandEnum.IncubatorOn, new Series1ReaderCommand
            {
                CommandString = "CON"
            });

            // incubator off
            mSeries1Commands.Add(Series1ReaderCommandEnum.IncubatorOff, new Series1ReaderCommand
            {
                CommandString = "CFF"
            });

            // get firmware version
            mSeries1Commands.Add(Series1ReaderCommandEnum.Version, new Series1ReaderCommand
            {
                CommandString = "VER",
                CommandTimeout = 1000,
                CharEchoTimeout = 1000,
                MaximumRetries = 1,
                FailOnNoEcho = false,
                ExpectedDataLength = 6,
                EndOfDataTimeout = 0,
                ReadUntilEndOfData = false
            });

            // Probe used only by DetectDeviceOnPort: 4 expected bytes, a 1 s timeout and no
            // failure on a missing echo, so a silent port still yields a response to examine.
            mSeries1Commands.Add(Series1ReaderCommandEnum.EchoDeviceProbe, new Series1ReaderCommand
            {
                CommandString = "!",
                CommandTimeout = 1000,
                CharEchoTimeout = 1000,
                MaximumRetries = 1,
                FailOnNoEcho = false,
                ExpectedDataLength = 4,
                EndOfDataTimeout = 0,
                ReadUntilEndOfData = false
            });

            // cancel command
            mSeries1Commands.Add(Series1ReaderCommandEnum.Cancel, new Series1ReaderCommand
            {
                CommandString = "R\r",
                CharEchoTimeout = 1000,
                ShortEchoTimeout = 150,
                MaximumRetries = 2
            });
        }

        #region Polling function to update graphical interface changes
        /// <summary>
        /// Runs until DisposeReaderModelEvent is signalled, waiting mPollingIntervalInMS between
        /// passes. A pass that finds no read and no shake sends Local and sets Idle unless the
        /// status is Error. On every second such pass the temperature text is cleared: ctr values
        /// 1, 3, 5 trigger it, because ctr advances only on passes that do work.
        /// </summary>
        public override void InstrumentPollingThread()
        {
            uint ctr = 0;
            do
            {
                if (!ReadInProgress && mShakeOperationDoneEvent.WaitOne(0))
                {
                    SendCommandToReader(this.GetSeries1ReaderCommand(Series1ReaderCommandEnum.Local));
                    if (Status != ReaderStatus.Error)
                    {
                        Status = ReaderStatus.Idle;
                    }

                    if (ctr++ % 2 != 0)
                    {
                        Temperature = string.Empty;
                    }
                }
            } while (!mSyncEvents.DisposeReaderModelEvent.WaitOne(mPollingIntervalInMS, false));
        }
        #endregion

        /// <summary>
        /// Read polling to check reader status for read finished event
        /// </summary>
        /// <param name="queryInterval"></param>
        /// <param name="timeout"></param>
        /// <returns>Idle if the read is finished, Shutdown if the model is being disposed, otherwise Busy</returns>
        protected override WaitResult WaitForIdle(int queryInterval, int timeout)
        {
            SmpLogger.Trace(TraceEventId.ReadStart, "[VMaxModel.WaitForIdle]");
            WaitResult success = WaitResult.NotIdle;
            // 5000 / 500 gives 10 checks. A timeout shorter than the interval gives 0 checks and
            // returns NotIdle at once. Each check's wait on the dispose event also serves as the
            // pause between checks.
            int maxNumQueries = timeout / queryInterval;
            for (int cnt = 0; cnt < maxNumQueries; cnt++)
            {
                if (mSyncEvents.DisposeReaderModelEvent.WaitOne(queryInterval, false))
                {
                    return WaitResult.Disposed;
                }

                // Idle when no read is running or every expected data set has arrived.
                if (!ReadInProgress || this.AllExpectedDataSetsHaveBeenReceived())
                {
                    success = WaitResult.IsIdle;
                    break;
                }
            }
            return success;
        }

        # region StartRead Command Building

        /// <summary>
        /// No preparation is needed before a read.
        /// </summary>
        protected override bool PerformPreReadOperation()
        {
            return true;
        }

        /// <summary>
        /// Left empty because this model builds and sends its start commands in
        /// SendSeries1StartReadCommands.
        /// </summary>
        protected override void EnqueueStartReadCommands()
        {
        }

        /// <summary>
        /// Left empty for the same reason; StartRead calls SendSeries1StartReadCommands directly.
        /// </summary>
        protected override void SendStartReadCommands()
        {
        }

        /// <summary>
        /// On success the plate id is taken from UpdateReadIndexString(1), the start time is
        /// stamped as local time and date, ReaderStarted is raised and the status becomes Busy. On
        /// failure completion is raised with null data and the status returns to Idle.
        /// </summary>
        private bool SendSeries1StartReadCommands()
        {
            if (this.SendCommandsToReader(GetStartReadCommands(), MaximumRetries))
            {
                string plateId = base.UpdateReadIndexString(1);
                string startTime = DateTime.Now.ToShortTimeString() + " " + DateTime.Now.ToShortDateString();
                this.OnReaderStarted(StartReadEventArgs.CreateStartReadEventArgs(plateId, startTime, double.NaN, null));
                this.Status = ReaderStatus.Busy;
                return true;
            }
            SmpLogger.Trace(TraceEventId.ReadStart, "[VMaxModel.SendSeriesStartReadCommands] Send read completed");
            this.OnReadCompleted(null);
            this.Status = ReaderStatus.Idle;
            return false;
        }

        /// <summary>
        /// Only kinetic reads change the interval; an endpoint read keeps whatever value was there
        /// before.
        /// </summary>
        private void SetKineticReadTimeInterval()
        {
            if (mSettings.ReadType == ReadType.Kinetic)
            {
                mKineticReadTimeInterval = (int)mSettings.TimeIntervalInSeconds * 1000;
            }
        }

        /// <summary>
        /// Change(Infinite, Infinite) suspends the timer without disposing it, so a later read can
        /// arm it again.
        /// </summary>
        private void StopSendReadCommandsTimer()
        {
            if (mSendReadCommandsTimer != null)
            {
                mSendReadCommandsTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Due time 0 fires the first data set at once. Endpoint reads and single-sample runs fire
        /// once. Otherwise it repeats: a kinetic run with 5 samples 30 s apart fires at 0, 30, 60,
        /// 90 and 120 s.
        /// </summary>
        private void StartSendReadCommandTimer()
        {
            mExpectedNumberOfDataSets = mSettings.NumberOfTimeSamples;

            mDataSetIndex = 0;

            int period = (mSettings.ReadType == ReadType.Endpoint || mExpectedNumberOfDataSets == 1) ? System.Threading.Timeout.Infinite : mKineticReadTimeInterval;
            mSendReadCommandsTimer.Change(0, period);
        }

        private void SendReadCommandProc(object state)
        {
            // Checked before sending. With 5 expected sets, index 4 meets 4 >= 4, so the timer
            // stops and that fifth set is still sent below.
            if (mDataSetIndex >= (mExpectedNumberOfDataSets - 1))
            {
                StopSendReadCommandsTimer();
            }
            lock (mSendReadCommandsLocker)
            {
                this.SendReadCommandForOneDataSet();
                mDataSetIndex++;
            }
        }

        /// <summary>
        /// Every command but the last goes through SendCommandToReader; for the second kinetic set
        /// that is the shake or no-shake command. The last is sent directly so its raw bytes are
        /// available. For a one-command list the count is 0 and the loop is skipped.
        /// </summary>
        private void SendReadCommandForOneDataSet()
        {
            var readCommands = GetReadCommands();
            int commandsListCountBeforeReading = readCommands.Count - 1;
            for (int i = 0; i < commandsListCountBeforeReading; i++)
            {
                this.SendCommandToReader(readCommands[i]);
            }
            var finalReadCommand = readCommands[commandsListCountBeforeReading];
            var readData = this.ComPortSendCommandEx(finalReadCommand) as Series1SerialCommandResponse;
            if (readData != null && !this.IsCommandTimeoutOrFail(readData))
            {
                // A mismatched echo is only traced; the data is still used.
                string echo = readData.GetEchoedChars(finalReadCommand.CommandString.Length);
                if (!finalReadCommand.CommandString.Equals(echo))
                {
                    string message = string.Format(CultureInfo.InvariantCulture, Series1Resources.CommandStringsAreDifferent, finalReadCommand.CommandString, echo);
                    SmpLogger.Trace(TraceEventId.DataReceived, message, string.Empty);
                }

                int readDataLength = readData.ResponseBytes.Length;
                int errorType;
                // When an error pattern is found, the timer stops, a known error type is shown as
                // a message, the status goes to Idle and completion is raised with null. Otherwise
                // the data from offset 4 is queued.
                if (ComPortSeries1.CheckForErrorPattern(readData.ResponseBytes, readDataLength, readDataLength, out errorType))
                {
                    this.StopSendReadCommandsTimer();

                    if ((errorType > 0) && (errorType <= 15))
                    {
                        string errorName = ErrorNames[errorType];
                        string errorMessage = Series1Resources.ResourceManager.GetString(errorName);
                        SmpLogger.Trace(TraceEventId.DataReceived, "[VMaxModel.SendReadCommandForOneDataSet]", errorMessage);
                        this.DisplayMessage(errorMessage);
                    }

                    this.ChangeStatusToIdleInternally();
                    this.OnReadCompleted(null);
                }
                else
                {
                    string dataString = ParseSeries1BytesIntoString(readData.ResponseBytes, 4 /*start index of data*/);
                    // The queue is locked through its SyncRoot while an item is added, and
                    // DataReadyEvent is set afterwards to wake the consumer.
                    lock (((ICollection)mReceivedDataQueue).SyncRoot)
                    {
                        var readQueueData = new ReadQueueData { Data = dataString, ReadType = mSettings.ReadType };
                        if (mSettings.ReadType == ReadType.Kinetic)
                        {
                            var settings = this.mSettings.TimeBasedSettings as MaxlineKineticSettings;
                            // Elapsed time equals the set index times the interval: index 3 with
                            // 30 s gives 90 s.
                            readQueueData.Time = this.mDataSetIndex * settings.TimeIntervalInSeconds;
                            readQueueData.DataSetIndex = this.mDataSetIndex;
                        }

                        var dataSetEnqueuedMessage = String.Format(CultureInfo.InvariantCulture, "Dataset {0}", mDataSetIndex);
                        SmpLogger.Trace(TraceEventId.DataReceived, "[VMaxModel] Data received", dataSetEnqueuedMessage);
                        mReceivedDataQueue.Enqueue(readQueueData);
                        mSyncEvents.DataReadyEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// A Timeout sets Error status and is traced only when the flag allows it. NotOk fails
        /// without a status change and is always traced. Any other result, InvalidHardware
        /// included, is not a failure and turns error tracing back on.
        /// </summary>
        private bool IsCommandTimeoutOrFail(SerialCommandResponse commandResponse, bool displayMessageOnError = true)
        {
            bool fail = false;
            if (commandResponse.CommandResult == CommunicationResult.Timeout)
            {
                Status = ReaderStatus.Error;
                fail = true;
                if (displayMessageOnError)
                {
                    SmpLogger.Trace(TraceEventId.Readers, Properties.Resources.ErrorSendCommandTimeout, string.Empty);
                }
            }
            else if (commandResponse.CommandResult == CommunicationResult.NotOk)
            {
                fail = true;
                SmpLogger.Trace(TraceEventId.Readers, Properties.Resources.ErrorSendCommandFail, string.Empty);
            }
            else
            {
                mDisplayErrorMessage = true;
            }
            return fail;
        }

        /// <summary>
        /// Clears the trace flag first, so the timeouts that follow the error message stay quiet
        /// until a good response arrives.
        /// </summary>
        private void DisplayMessage(string message)
        {
            mDisplayErrorMessage = false;
            ReaderMessageEventArgs msgArgs = new ReaderMessageEventArgs(message);
            OnReaderMessage(msgArgs);
        }

        /// <summary>
        /// Endpoint reads and the first kinetic set use one first-read command. The second kinetic
        /// set adds Shake or NoShake, chosen by the between-reads automix setting, before the
        /// next-read command. Later sets send only the next-read command. Non-Vmax settings yield
        /// null.
        /// </summary>
        private Collection<SerialCommandBase> GetReadCommands()
        {
            if (!(mSettings is VmaxSettings))
            {
                return null;
            }

            Collection<SerialCommandBase> commands = new Collection<SerialCommandBase>();
            if (mSettings.ReadType == ReadType.Endpoint || mDataSetIndex == 0)
            {
                Series1ReaderCommand readCommand = this.GetReadFirstCommand() as Series1ReaderCommand;
                readCommand.ExpectedDataLength = mDataLength;
                readCommand.CommandTimeout = mReadTimeout;
                commands.Add(readCommand);
            }
            else
            {
                if (mDataSetIndex == 1)
                {
                    var settings = ((mSettings as VmaxSettings).AutomixSettings as KineticAutomixSettings);
                    bool isShakeCommand = (mSettings as VmaxSettings).IsShakeSupported && settings.BetweenReadsSelected && settings.BetweenReadsDuration > 0;
                    AddCommandToList(commands, GetShakeCommand(isShakeCommand));
                }

                Series1ReaderCommand readCommand = this.GetReadNextCommand() as Series1ReaderCommand;
                readCommand.ExpectedDataLength = mDataLength;
                readCommand.CommandTimeout = mReadTimeout;
                AddCommandToList(commands, readCommand);
            }

            return commands;
        }

        /// <summary>
        /// Command for single reading
        /// </summary>
        /// <returns></returns>
        private SerialCommandBase GetReadFirstCommand()
        {
            // Endpoint reads use RDP when calibration is on and RNE otherwise. A kinetic start
            // uses RDR for wavelength-minus-reference and STK otherwise.
            var settings = mSettings as MaxlineSettings;
            if (mSettings.ReadType == ReadType.Endpoint)
            {
                return this.GetSeries1ReaderCommand(settings.MoreSettings.Calibrate ?
                                                        Series1ReaderCommandEnum.CalibrateReadPlateEject :
                                                        Series1ReaderCommandEnum.ReadPlateEject);
            }

            if ((mSettings.WavelengthSettings as Series1WavelengthSettings).IsWavelengthMinusRef)
            {
                return this.GetSeries1ReaderCommand(Series1ReaderCommandEnum.CalibrateReadPlate);
            }

            return this.GetSeries1ReaderCommand(Series1ReaderCommandEnum.CalibrateStartKinetic);
        }

        /// <summary>
        /// Later kinetic sets use RNR for wavelength-minus-reference and NXK otherwise, matching
        /// the first command's choice.
        /// </summary>
        private SerialCommandBase GetReadNextCommand()
        {
            if ((mSettings.WavelengthSettings as Series1WavelengthSettings).IsWavelengthMinusRef)
            {
                return this.GetSeries1ReaderCommand(Series1ReaderCommandEnum.ReadPlate);
            }

            return this.GetSeries1ReaderCommand(Series1ReaderCommandEnum.NextKinetic);
        }

        /// <summary>
        /// Builds Remote, then Shake or NoShake from the before-first-read setting, then the
        /// wavelength command. The shake command is always sent because AddCommandToList drops only
        /// nulls. Non-Vmax settings yield null.
        /// </summary>
        private Collection<SerialCommandBase> GetStartReadCommands()
        {
            VmaxSettings settings = mSettings as VmaxSettings;
            if (settings == null)
            {
                return null;
            }

            Collection<SerialCommandBase> commands = new Collection<SerialCommandBase>
            {
                GetSeries1ReaderCommand(Series1ReaderCommandEnum.Remote)
            };

            bool isShakeCommand = settings.IsShakeSupported && settings.AutomixSettings.BeforeFirstReadSelected && settings.AutomixSettings.BeforeFirstReadDuration > 0;
            AddCommandToList(commands, GetShakeCommand(isShakeCommand));

            // now send wavelength chosen
            AddCommandToList(commands, GetWaveLengthCommand());

            return commands;
        }

        /// <summary>
        /// Picks Shake when the flag is set and NoShake otherwise, as a fresh clone each time.
        /// </summary>
        private SerialCommandBase GetShakeCommand(bool isShake)
        {
            return GetSeries1ReaderCommand(isShake ? Series1ReaderCommandEnum.Shake : Series1ReaderCommandEnum.NoShake);
        }

        /// <summary>
        /// The wavelength number is the 1-based position in the filter list. With filters 405, 450,
        /// 490, 650, choosing 450 gives "SWV2", and 450 against reference 650 gives "DWV2,4". A
        /// wavelength missing from the list gives IndexOf -1, which becomes 0.
        /// </summary>
        private SerialCommandBase GetWaveLengthCommand()
        {
            SerialCommandBase readCommand = null;
            var series1Setting = mSettings.WavelengthSettings as Series1WavelengthSettings;
            int wavelengthCommandNumber = CurrentFilterConfiguration.FilterList.IndexOf(series1Setting.Wavelength) + 1;
            if (series1Setting != null)
            {
                if (series1Setting.IsWavelengthMinusRef)
                {
                    readCommand = this.GetSeries1ReaderCommand(Series1ReaderCommandEnum.DualWavelength);
                    int refWavelengthCommandNumber = CurrentFilterConfiguration.FilterList.IndexOf(series1Setting.RefWavelength) + 1;
                    readCommand.CommandString += string.Format(CultureInfo.InvariantCulture, "{0},{1}", wavelengthCommandNumber, refWavelengthCommandNumber);
                }
                else
                {
                    readCommand = this.GetSeries1ReaderCommand(Series1ReaderCommandEnum.SingleWavelength);
                    readCommand.CommandString += wavelengthCommandNumber.ToString(CultureInfo.InvariantCulture);
                }
            }
            return readCommand;
        }

        /// <summary>
        /// Adds the command only when it is not null.
        /// </summary>
        protected static void AddCommandToList(Collection<SerialCommandBase> commands, SerialCommandBase commandToAdd)
        {
            if (commandToAdd != null)
            {
                commands.Add(commandToAdd);
            }
        }

        /// <summary>
        /// Command words whose replies carry a data block. SendStringCommand uses this list to
        /// decide whether to send Remote first and how to parse the reply. The entries match the
        /// templates that use the 30 s timeout and 196-byte length.
        /// </summary>
        static Collection<string> mSendCommandStrings = new Collection<string>{
                                                                        "RDP",
                                                                        "RNE",
                                                                        "STK",
                                                                        "NXK",
                                                                        "RDR",
                                                                        "RNR"
                                                                    };
        /// <summary>
        /// Initialization consists only of clearing the instrument buffer.
        /// </summary>
        private IEnumerable<Series1ReaderCommand> GetInitializationCommands()
        {
            return new Collection<Series1ReaderCommand> { GetSeries1ReaderCommand(Series1ReaderCommandEnum.ClearInstrumentBuffer) };
        }

        /// <summary>
        /// Skips byteOffset header bytes and reads 2-byte values with BitConverter in the machine's
        /// byte order. A 196-byte reply with offset 4 gives (196 − 4) / 2 = 96 values, and an odd
        /// trailing byte is ignored. Values are joined by tabs in current-culture format, and the
        /// trailing tab is trimmed.
        /// </summary>
        private static string ParseSeries1BytesIntoString(byte[] readerByteArray, int byteOffset)
        {
            StringBuilder s = new StringBuilder();

            const int valueSizeInBytes = 2;
            int totalNumberOfValues = (readerByteArray.Length - byteOffset) / valueSizeInBytes;
            for (int count = 0; count < totalNumberOfValues; count++)
            {
                short transmittedValue = BitConverter.ToInt16(readerByteArray, (count * valueSizeInBytes) + byteOffset);
                s.Append(String.Format(CultureInfo.CurrentCulture, "{0}\t", transmittedValue));
            }

            return s.ToString().Trim('\t');
        }

        /// <summary>
        /// No checksum or temperature comes with this reader's data, so those outputs are set to
        /// NotAvailable and NaN. The tab-separated text is parsed against the wells the current
        /// settings read.
        /// </summary>
        protected override Collection<WavelengthData> ParseQueueData(string dataString, out ChecksumResult result, out float readTemperature, double startTime)
        {
            result = ChecksumResult.NotAvailable;
            readTemperature = float.NaN;

            Series1PlateEndpointParser Parser = new Series1PlateEndpointParser(dataString,
                                                                                GetReaderSettings().GetWellsToRead(),
                                                                                startTime);
            return Parser.ParsedData;
        }
        #endregion
        #endregion

        #region Simulation Mode

        /// <summary>
        /// Simulation removes the drawer and shake delays and polls every 50 ms, so simulated runs
        /// are not slowed by real-time waits.
        /// </summary>
        protected override void SetDefaultTimingsForSimulationMode()
        {
            base.SetDefaultTimingsForSimulationMode();
            mOpenDrawerDelayInMS = 0;
            mShakeDurationInMs = 0;
            mPollingIntervalInMS = constDefaultSimulatedPollingInterval;
        }

        /// <summary>
        /// Only stored here; it takes effect when the simulated interval is next computed.
        /// </summary>
        public override void SetSimulatedReadRunTime(int runTimeInMilliseconds)
        {
            mMaxSimulatedReadTime = runTimeInMilliseconds;
        }

        /// <summary>
        /// In simulation the read timer period is the computed delay instead of the configured
        /// interval.
        /// </summary>
        protected override void UpdateSimulatedPollingDelayFromCurrentSettings()
        {
            mKineticReadTimeInterval = this.CalculateSimulationPollingDelay();
        }

        /// <summary>
        /// Endpoint reads use 50 ms; kinetic reads use the spread-out interval.
        /// </summary>
        private int CalculateSimulationPollingDelay()
        {
            int simulationDelay = constDefaultSimulatedPollingInterval;
            if (mSettings.ReadType == ReadType.Kinetic)
            {
                simulationDelay = (int)GetSimulatedKineticReadInterval();
            }
            return simulationDelay;
        }

        /// <summary>
        /// Starts from the run time divided by the sample count: 10000 ms over 20 samples is 500
        /// ms. From 51 to 500 samples the value is scaled by count / 50, so 100 samples give 100 ×
        /// 100 / 50 = 200 ms. Above 500 samples it is fixed at 750 ms. The result is capped at
        /// 3000, so 2 samples give 3000. A count of 0 divides to infinity and is capped to 3000.
        /// </summary>
        private double GetSimulatedKineticReadInterval()
        {
            int numberOfTimeSamples = mSettings.NumberOfTimeSamples;
            double delayForEachSample = mMaxSimulatedReadTime / numberOfTimeSamples;
            if (numberOfTimeSamples > 500)
            {
                delayForEachSample = 750;
            }
            else if (numberOfTimeSamples > constDefaultSimulatedPollingInterval)
            {
                delayForEachSample = delayForEachSample * numberOfTimeSamples / constDefaultSimulatedPollingInterval;
            }

            if (delayForEachSample > mMaximumSimulationIntervalTimeInMs)
            {
                delayForEachSample = mMaximumSimulationIntervalTimeInMs;
            }
            return delayForEachSample;
        }
        #endregion

        #region 5X Reader Settings Migration
        /// <summary>
        /// Cuvette settings and failed conversions both return null; only a successful plate
        /// conversion returns new VmaxSettings.
        /// </summary>
        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            if (settings5X.IsForCuvetteRead())
            {
                return null;
            }

            var legacySettings = new Legacy5XReaderSettings(settings5X);
            var settings = new VmaxSettings();

            if (settings.ConvertFrom5XReaderSettings(legacySettings))
            {
                return settings;
            }
            
            return null;
        }
        #endregion

        #region Dispose of disposables and free unmanaged resources
        /// <summary>
        /// Runs its cleanup only once. When called with disposing set, it closes both wait handles,
        /// and it suspends the read timer before disposing it so no callback is scheduled. The flag
        /// is set before base.Dispose runs, and the finally block makes sure base.Dispose runs even
        /// if a close throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Dispose of disposables here
                        if (mDrawerOperationDoneEvent != null)
                        {
                            mDrawerOperationDoneEvent.Close();
                        }

                        if (mShakeOperationDoneEvent != null)
                        {
                            mShakeOperationDoneEvent.Close();
                        }

                        if (mSendReadCommandsTimer != null)
                        {
                            mSendReadCommandsTimer.Change(Timeout.Infinite, Timeout.Infinite);
                            mSendReadCommandsTimer.Dispose();
                        }
                    }

                    disposed = true;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
