/*
 * Adapts a multi-mode reader device to the host's reader-model contract. The constructor builds
 * three toolbar commands and an offline reader. Initialize swaps in an online reader when given a
 * port name, and ExecuteCommand dispatches host requests such as starting and stopping reads. A
 * read is generated from the current settings, and its data, completion and failure events are
 * relayed to the host through the base-class On methods while Status moves from Busy to Running,
 * then to Idle, Success or Offline. Every Status assignment raises a change event and enables the
 * commands only when the new status is Idle.
 */
using GALRARIX.DeviceInterface;
using GALRARIX.ExceptionLogging;
using GALRARIX.MultiModeDeviceWrapper;
using GALRARIX.MultiModeDeviceWrapper.DataHandling;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.ReadersEmaxPlusGui;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using SoftMaxPro.Logger;
using SoftMaxPro.ReadersEmaxPlus.Properties;
using SoftMaxPro.ReadersEmaxPlus.Settings;


namespace SoftMaxPro.ReadersEmaxPlus
{
    public sealed class EMaxPlusModel : ReaderModelBase
    {
        #region constructor

        public EMaxPlusModel()
        {
            // The command list is filled first, and because mStatus starts as Busy,
            // SetCommandsState at its end leaves every command disabled.
            CreateInternalCommandsList();
            // The status returned here is discarded, so Status stays Busy and no status event is
            // raised during construction.
            CreateOfflineReader();
        }

        #endregion

        #region private fields

        /// <summary>
        /// Tags the hidden instrument-settings command; the key handlers pass this same string to
        /// SetIsVisibleForShortcut to show or hide it.
        /// </summary>
        private const string ConstChatWindowShortcut = "CtrlAltShiftSpace";

        /// <summary>
        /// Set through DeviceCommand.SetAutomated; when true, error pop-ups are suppressed and
        /// OpenDrawer homes the transport.
        /// </summary>
        private bool mAutomated;
        /// <summary>
        /// Replaced by each StartRead; StopRead does nothing while it is still null.
        /// </summary>
        private IMultiModeRead mCurrentRead;
        /// <summary>
        /// Set by SetReaderSettings, and null when that was given another settings type; StartRead
        /// needs it to be non-null.
        /// </summary>
        private EmaxPlusSettings mCurrentReaderSettings;
        /// <summary>
        /// Changed only by drawer and reset commands in ExecuteCommand; no device state is read
        /// into it.
        /// </summary>
        private DrawerStatus mDrawerStatus;
        /// <summary>
        /// Keeps the main-window key handlers attached at most once across repeated GetCommandsList
        /// calls.
        /// </summary>
        private bool mKeyboardEventsSubscribed;
        /// <summary>
        /// Offline reader after construction, online reader after Initialize with a non-empty port
        /// name.
        /// </summary>
        private IMultiModeReader mReader;
        private readonly InternalReaderCommandsList mInternalReaderCommandsList = new InternalReaderCommandsList(); 
        /// <summary>
        /// Stored by Initialize, returned by Uninitialize, and checked by the IsSimulated setter.
        /// </summary>
        private string mCommunicationPort = string.Empty;
        private ReaderStatus mStatus = ReaderStatus.Busy;
        private bool mIsSimulated;

        #endregion

        #region public properties

        private static Type SettingsPaneClassType
        {
            get { return typeof(Readers.SettingsUI.SettingsWindow); }
        }

        public override string FirmwareVersion
        {
            // In simulation a resource string is returned without touching mReader.
            get { return IsSimulated ? Resources.Simulated : mReader.Configuration.FirmwareVersion; }
        }

        public override Assembly ReaderAssembly
        {
            get { return Assembly.GetExecutingAssembly(); }
        }

        public override ReaderStatus Status
        {
            get { return mStatus; }
            // The event args take the new and old value before the field is overwritten; the event
            // fires even when the value is unchanged, and the command states follow afterwards.
            protected set
            {
                var statusChangedEventArgs = new StatusChangedEventArgs(value, mStatus);
                mStatus = value;
                OnStatusChanged(statusChangedEventArgs);
                SetCommandsState(mStatus);
            }
        }

        private void SetCommandsState(ReaderStatus newStatus)
        {
            // Only Idle enables commands, so Busy, Running, Success and Offline all disable them.
            bool isEnabled = newStatus == ReaderStatus.Idle;
            mInternalReaderCommandsList.SetAllIsEnabled(isEnabled);
        }

        public override string Temperature { get; protected set; }

        public override DrawerStatus DrawerStatus
        {
            get { return mDrawerStatus; }
            protected set { mDrawerStatus = value; }
        }

        public static string GetModelName()
        {
            return Resources.EmaxPlus;
        }

        #endregion

        #region public methods

        public override string GetName()
        {
            return Resources.EmaxPlus;
        }

        public override string GetFamilyName()
        {
            return Resources.EmaxPlusFamily;
        }

        /// <summary>
        /// Returns operating EMaxPlus devices
        /// </summary>
        public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
        {
            // A fresh factory is asked for its connected readers; those whose ReaderType equals
            // the model name become ConnectedDeviceInfo entries carrying their port.
            var devices = MultiModeReaderFactory.Generate()
                .ConnectedReaders.Where(item => item.ReaderType.Equals(GetModelName()))
                .Select(item => new ConnectedDeviceInfo
                {
                    mCommunication = item.Port,
                    mReaderModel = GetName()
                }).Cast<ConnectedDevice>().ToList();
            connectedDevices = devices.ToArray();
            // The out array is empty, not null, when nothing matches.
            return devices.Count > 0;
        }

        //Since the keys are accessible through two keys on the keyboard we need to test and see if both are not pressed
        private static bool IsCtrlKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftCtrl) || keyBoardDevice.IsKeyDown(Key.RightCtrl);
        }

        private static bool IsShiftKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftShift) || keyBoardDevice.IsKeyDown(Key.RightShift);
        }

        private static bool IsAltKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftAlt) || keyBoardDevice.IsKeyDown(Key.RightAlt);
        }


        private void SetIsVisibleForShortcut(string shortcut, bool isVisible)
        {
            // Guards the shortcut lookup before the command list is touched.
            if (mInternalReaderCommandsList != null)
            {
                mInternalReaderCommandsList.SetIsVisibleForShortcut(shortcut, isVisible);
            }
        }

        private void MainWindowKeyDown(object sender, KeyEventArgs e)
        {
            // The hidden command appears only while all three modifiers are held; Handled stays
            // false so other handlers still see the key.
            if (IsCtrlKeyDown(e.KeyboardDevice) && IsShiftKeyDown(e.KeyboardDevice) && IsAltKeyDown(e.KeyboardDevice))
            {
                SetIsVisibleForShortcut(ConstChatWindowShortcut, true);
            }
            e.Handled = false;
        }

        private void MainWindowKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any one of the three modifiers hides the command again.
            if (!(IsCtrlKeyDown(e.KeyboardDevice) && IsShiftKeyDown(e.KeyboardDevice) && IsAltKeyDown(e.KeyboardDevice)))
            {
                SetIsVisibleForShortcut(ConstChatWindowShortcut, false);
            }
            e.Handled = false;
        }

        public override IInternalReaderCommandsList GetCommandsList()
        {
            // Subscription happens here rather than in the constructor; if no application or main
            // window exists yet, the flag stays false and a later call retries.
            SubscribeKeyboardEvents();
            return mInternalReaderCommandsList;
        }

        /// <summary>
        /// The base class stores the communication for use in uninitialize
        /// </summary>
        public override string Uninitialize()
        {
            // Handlers are detached and the reader disconnected before Status goes Offline; the
            // returned port is empty if Initialize never stored one.
            UnsubscribeKeyboardEvents();
            if (mReader != null)
            {
                mReader.Disconnect();
            }
            Status = ReaderStatus.Offline;
            return mCommunicationPort;
        }

        private void SubscribeKeyboardEvents()
        {
            // The flag is set only when the handlers are actually attached.
            if ((!mKeyboardEventsSubscribed) && (Application.Current != null) && (Application.Current.MainWindow != null))
            {
                mKeyboardEventsSubscribed = true;
                Application.Current.MainWindow.KeyDown += MainWindowKeyDown;
                Application.Current.MainWindow.KeyUp += MainWindowKeyUp;
            }
        }

        private void UnsubscribeKeyboardEvents()
        {
            // With no main window available nothing is detached and the flag stays set.
            if (mKeyboardEventsSubscribed && (Application.Current != null) && (Application.Current.MainWindow != null))
            {
                mKeyboardEventsSubscribed = false;
                Application.Current.MainWindow.KeyDown -= MainWindowKeyDown;
                Application.Current.MainWindow.KeyUp -= MainWindowKeyUp;
            }
        }

        public override string DisplayName()
        {
            return Resources.EmaxPlus;
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // One factory, producing EmaxPlusSettings instances.
            return new List<IReaderSettingsFactory> { new BasicReaderSettingsFactory<EmaxPlusSettings>() };
        }


        public override bool Initialize(Communication communication)
        {
            // Reports success without connecting; connection happens only through the string
            // overload.
            return true;
        }

        public override bool Initialize(string communicationName)
        {
            try
            {
                // Going Offline first disables all commands while the reader is replaced.
                Status = ReaderStatus.Offline;
                // The constructor has already added the commands to the list, so they are not
                // added again here.
                mCommunicationPort = communicationName;

                // A non-empty name yields an online reader and Idle; a null or empty name yields a
                // new offline reader and Offline. If either throws, Status stays Offline while the
                // port name is already updated.
                Status = !string.IsNullOrEmpty(communicationName) ? CreateOnlineReader(communicationName) : CreateOfflineReader();
                return true;
            }
            catch (Exception ex)
            {
                // Failures are traced and logged, and the caller gets false instead of an
                // exception.
                Trace.WriteLine("Error on Connect: " + ex.Message);
                ExceptionLogger.LogException(ex);
                return false;
            }
        }

        private ReaderStatus CreateOfflineReader()
        {
            var readerFactory = MultiModeReaderFactory.Generate();
            mReader = readerFactory.GenerateOfflineReader(GetModelName());
            return ReaderStatus.Offline;
        }

        private ReaderStatus CreateOnlineReader(string communicationName)
        {
            var readerFactory = MultiModeReaderFactory.Generate();
            mReader = readerFactory.GenerateOnlineReader(GetModelName(), communicationName);
            // A null reader from the factory becomes an InvalidOperationException with a resource
            // message, which Initialize catches.
            if (string.IsNullOrEmpty(communicationName) || (mReader == null))
            {
                throw new InvalidOperationException(Resources.ConnectionError);
            }
            // With the port already stored, setting IsSimulated to false keeps the current Offline
            // status, and Initialize then assigns the Idle returned here.
            mReader.Connect();
            IsSimulated = false;
            return ReaderStatus.Idle;
        }

        /// <summary>
        /// Homing errors are only traced, and the caller sees a Failed result.
        /// </summary>
        private CommandResponse HomeTransport()
        {
            try
            {
                mReader.Home();
                return new CommandResponse
                {
                    Result = CommandResult.Success
                };
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error homing transport: " + ex.Message);
            }
            return new CommandResponse
            {
                Result = CommandResult.Failed
            };
        }

        public override bool IsSimulated
        {
            get { return mIsSimulated; }
            set
            {
                mIsSimulated = value;
                // Simulation forces Idle. Otherwise a stored port that is non-empty and not the
                // text "Offline" keeps the current status, reassigned so the event fires again. An
                // empty port gives Offline.
                Status = mIsSimulated
                    ? ReaderStatus.Idle
                    : ((!string.IsNullOrEmpty(mCommunicationPort)) && (mCommunicationPort != ReaderStatus.Offline.ToString()))
                        ? Status
                        : ReaderStatus.Offline;
            }
        }

        public override CommandResponse ExecuteCommand(DeviceCommand command, object parameters)
        {
            // Commands that break out of the switch, and any command not listed, return this
            // Success response.
            var response = new CommandResponse { Result = CommandResult.Success };
            switch (command)
            {
                case DeviceCommand.StartRead:
                    // StartRead supplies its own Success or Failed response.
                    return StartRead();
                case DeviceCommand.StopRead:
                    StopRead();
                    break;
                case DeviceCommand.OpenDrawer:
                    //(automated run) try a transport home to confirm connection 
                    mDrawerStatus = DrawerStatus.None;
                    // In automated runs the result of a homing attempt replaces the default
                    // success; otherwise the drawer state is only cleared.
                    if (mAutomated)
                    {
                        mDrawerStatus = DrawerStatus.None;
                        return HomeTransport();
                    }
                    break;
                case DeviceCommand.CloseDrawer:
                    // Sets the tracked drawer state to Open and reports success without any device
                    // call.
                    mDrawerStatus = DrawerStatus.Open;
                    return response;

                case DeviceCommand.Reset:
                    // Toggles between None and Open; any other value becomes None.
                    mDrawerStatus = (mDrawerStatus == DrawerStatus.None) ? DrawerStatus.Open : DrawerStatus.None;
                    return response;

                case DeviceCommand.CloseDevice:
                    // Only a live, non-simulated reader is closed; Status goes Offline before
                    // Disconnect, so the commands are disabled first.
                    if (Status != ReaderStatus.Offline && !IsSimulated)
                    {
                        Status = ReaderStatus.Offline;
                        mReader.Disconnect();
                    }
                    break;
                case DeviceCommand.GetCommandsList:
                    // Returns the same list as GetCommandsList but does not attach the keyboard
                    // handlers.
                    response.Response = mInternalReaderCommandsList;
                    break;
                case DeviceCommand.IsReaderSupported:
                    response.Response = false;
                    return response;
                case DeviceCommand.SetAutomated:
                    // parameters must be a boxed bool; any other value makes the cast throw to the
                    // caller.
                    mAutomated = (bool)parameters;
                    break;
                case DeviceCommand.IsSettingSupported:// return false for all other settings that are not directly supported by the reader
                    // Unsupported requests report both a false response and a Failed result.
                    return new CommandResponse { Response = false, Result = CommandResult.Failed };
                case DeviceCommand.SendPrint: //return false because it is not supported by the reader
                    return new CommandResponse { Response = false, Result = CommandResult.Failed };
            }
            return response;
        }

        public override Uri GetReaderConnectedImageUri()
        {
            // Simulation shows the gray image whatever the status is.
            if (IsSimulated)
                return new Uri("/SoftMaxPro.ReadersEmaxPlus;component/Resources/EmaxPlus_gray.png", UriKind.RelativeOrAbsolute);

            // Idle, Busy, Running and Success show the on image; Offline and any other status show
            // the off image.
            switch (Status)
            {
                case ReaderStatus.Idle:
                case ReaderStatus.Busy:
                case ReaderStatus.Running:
                case ReaderStatus.Success:
                    return new Uri("/SoftMaxPro.ReadersEmaxPlus;component/Resources/EmaxPlus_on.png", UriKind.RelativeOrAbsolute);
                default:
                    return new Uri("/SoftMaxPro.ReadersEmaxPlus;component/Resources/EmaxPlus_off.png", UriKind.RelativeOrAbsolute);
            }
        }



        public override double GetMinimumTemperature()
        {
            // Both temperature bounds are 0.0.
            return 0.0;
        }

        public override double GetMaximumTemperature()
        {
            return 0.0;
        }

        public override bool ApplyReaderConfig(object configUI)
        {
            // Other objects are ignored, and the method reports true in every case.
            if (configUI is EmaxPlusConfigUI cu)
                IsSimulated = cu.EnableSimulation;
            return true;
        }

        private CommandResponse StartRead()
        {
            StartReadEventWithInfoArgs writeStartReadArgsInfo;
            try
            {
                // Busy disables the commands while the read is being set up.
                Status = ReaderStatus.Busy;

                // Needs non-null mReader and mCurrentReaderSettings; a null here throws, and the
                // catch handles it like a failed read.
                mCurrentRead = mReader.GenerateRead(mCurrentReaderSettings);
                // The handlers are attached before StartRead is called, so events raised during
                // the start are delivered.
                mCurrentRead.ReadCompleted += CurrentReadOnReadCompleted;
                mCurrentRead.ReadFailed += CurrentReadOnReadFailed;

                // The handler type follows the settings' read type, and its DataReady events are
                // forwarded to the host.
                var dataHandler = MultiModeReadDataHandler.Generate(mCurrentReaderSettings.ReadType);
                dataHandler.DataReady += DataHandlerOnDataReady;
                mCurrentRead.StartRead(dataHandler);

                Status = ReaderStatus.Running;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("StartRead failed: " + ex.Message);
                // Goes through the same Success then Idle or Offline sequence as a read that fails
                // later.
                ProcessOnReadFailedException(ex);
                return new CommandResponse
                {
                    Result = CommandResult.Failed
                };
            }

            //this is to set run time parameters only after protocol generation
            mCurrentReaderSettings.UpdateRunTimeParameters(mReader);

            // These steps run outside the try, so an exception here or from the started event
            // reaches the caller and Status is not reset.
            writeStartReadArgsInfo = StartReadEventWithInfoArgs.CreateStartReadEventWithInfoArgs(
                    Resources.Initialization,
                    null,
                    DateTime.Now.ToShortTimeString() + " " + DateTime.Now.ToShortDateString(),
                    double.NaN,
                    mCurrentReaderSettings.GetReaderAccessorParameters());

            OnReaderStarted(writeStartReadArgsInfo);

            return new CommandResponse
            {
                Result = CommandResult.Success
            };
        }

        private void DataHandlerOnDataReady(object sender, DataReadyEventArgs dataReadyEventArgs)
        {
            // Traces the hand-off, then passes the same event args to the host.
            SmpLogger.Trace(TraceEventId.EMaxRead, Resources.DataReadyEvent, Resources.PushingDataFromPlugInToSMP);
            OnDataReady(dataReadyEventArgs);
        }

        private void StopRead()
        {
            // With no read ever started, stopping does nothing.
            if (mCurrentRead == null)
            {
                return;
            }

            mCurrentRead.StopRead();

            // If the read later raises ReadCompleted, its handler moves Status on to Idle.
            Status = ReaderStatus.Success;
        }


        private void CurrentReadOnReadFailed(object sender, RunErrorEventArgs runErrorEventArgs)
        {
            // Failures raised by the running read take the same path as failures while starting.
            ProcessOnReadFailedException(runErrorEventArgs.Error);
        }

        private void ProcessOnReadFailedException(Exception exception)
        {
            // The user message and LastErrorMessage are skipped in automated runs and for messages
            // containing "Command canceled" (case-sensitive match); logging still happens.
            if (!mAutomated && !exception.Message.Contains("Command canceled"))
            {
                OnReaderMessage(new ReaderErrorMessageEventArgs(exception.Message));
                LastErrorMessage = exception.Message;
            }

            ExceptionLogger.LogException(exception);
            // Passes through Success before the completion event; the null args distinguish a
            // failed read from the EventArgs.Empty of a normal completion.
            Status = ReaderStatus.Success;
            OnReadCompleted(null);

            // A disconnect, detected by exception type or by message text, gives Offline with the
            // commands disabled; any other error gives Idle with them enabled.
            Status = (exception is DeviceDisconnectedException) || DeviceDisconnectedException.IsDisconnectedMessage(exception.Message)
                ? ReaderStatus.Offline
                : ReaderStatus.Idle;
        }

        private void CurrentReadOnReadCompleted(object sender, EventArgs eventArgs)
        {
            // The host is told of completion before Idle re-enables the commands.
            OnReadCompleted(EventArgs.Empty);
            Status = ReaderStatus.Idle;
        }

        private static InternalReaderCommand CreateNewReaderCommand(
            string name,
            string caption,
            object commandClick,
            int position,
            string smallImageUri)
        {
            // Both image sizes use the same URI, there are no start or stop commands, and the
            // width is 0.
            var actionCommand = new InternalReaderCommand(name, caption)
            {
                LargeImage = smallImageUri,
                SmallImage = smallImageUri,
                ButtonSize = ButtonSize.None,
                CommandExecute = commandClick,
                CommandStop = null,
                CommandStart = null,
                CommandPosition = position,
                Width = 0
            };
            return actionCommand;
        }

        /// <summary>
        /// Ignores its argument and reports success with no other action.
        /// </summary>
        private static CommandResponse OpenInstrumentSettings(object parameters)
        {
            return new CommandResponse
            {
                Result = CommandResult.Success
            };
        }

        private void CreateInternalCommandsList()
        {
            // The settings command is tagged with the shortcut and starts hidden, so it appears
            // only through the Ctrl+Alt+Shift key handlers.
            var chatCommandAction = CreateNewReaderCommand(
                Resources.OpenSettings,
                Resources.Instrument,
                new CommandExecutor { Execute = OpenInstrumentSettings },
                1,
                "/SoftMaxPro.ReadersCommon;component/Resources/Settings.png");
            chatCommandAction.Shortcut = ConstChatWindowShortcut;
            chatCommandAction.IsVisible = false;
            mInternalReaderCommandsList.AddInternalCommand(chatCommandAction);

            // Shares position 1 with the hidden settings command.
            var clickCommandAction = CreateNewReaderCommand(
                Resources.Configuration,
                Resources.ConfigurationActionCaption,
                new CommandExecutor { Execute = InvokeFilterConfiguration },
                1,
                "/SoftMaxPro.ReadersEmaxPlus;component/Resources/filter32.png");
            clickCommandAction.SuppressSetAllIsEnabled = false;
            clickCommandAction.ToolTip = new CommandToolTip(Resources.Configuration, Resources.FiltersToolTipContent);
            clickCommandAction.Group = CommandGroup.CommandButton;
            mInternalReaderCommandsList.AddInternalCommand(clickCommandAction);

            var initializationCommand = CreateNewReaderCommand(
                Resources.Initialization,
                Resources.InitializationActionCaption,
                new CommandExecutor { Execute = InvokeInit },
                0,
                @"/SoftMaxPro.ReadersEmaxPlus;component/Resources/Refresh.png");
            initializationCommand.SuppressSetAllIsEnabled = false;
            initializationCommand.Group = CommandGroup.CommandButton;

            initializationCommand.ToolTip = new CommandToolTip(Resources.Initialization, Resources.InitializationToolTip);
            mInternalReaderCommandsList.AddInternalCommand(initializationCommand);
            // mStatus is still Busy at this point, so all three commands start disabled.
            SetCommandsState(mStatus);
        }

        public CommandResponse InvokeInit(object parameter)
        {
            // The saved status is restored in finally. On success, Idle goes to Busy and then back
            // to Idle. Disconnect and invalid-operation errors replace the saved status with
            // Offline, and other errors restore it unchanged.
            var currentStatus = Status;
            try
            {
                Status = ReaderStatus.Busy;
                mReader.Home();
                return new CommandResponse
                {
                    Result = CommandResult.Success
                };
            }
            catch (DeviceDisconnectedException ex) //error
            {
                // Error pop-ups are suppressed in automated runs.
                if (!mAutomated)
                {
                    OnReaderMessage(new ReaderErrorMessageEventArgs(ex.Message));
                }
                currentStatus = ReaderStatus.Offline;
            }
            catch (InvalidOperationException ex) //error
            {
                Trace.WriteLine(ex.Message);
                if (!mAutomated)
                {
                    OnReaderMessage(new ReaderErrorMessageEventArgs(ex.Message));
                }
                currentStatus = ReaderStatus.Offline;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                if (!mAutomated)
                {
                    OnReaderMessage(new ReaderErrorMessageEventArgs(ex.Message));
                }
            }
            finally
            {
                Status = currentStatus;
            }
            return new CommandResponse
            {
                Result = CommandResult.Failed
            };
        }


        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            switch (settingsType)
            {
                case SettingsType.Extended:
                    // Only Extended settings are built; they carry the reader's current filter
                    // configuration, which is null when there is no reader.
                    return new EmaxPlusSettings() { CurrentFilterConfiguration = CurrentFilterConfiguration };
                default:
                    // Any other settings type throws.
                    throw new InvalidOperationException();
            }
        }

        public override ReaderSettingsBase GetReaderSettings()
        {
            return mCurrentReaderSettings;
        }

        public override void SetReaderSettings(ReaderSettingsBase inReaderSettings)
        {
            // A settings object of another type leaves the field null.
            mCurrentReaderSettings = inReaderSettings as EmaxPlusSettings;
        }

        public override ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify)
        {
            // The incoming settings must be Extended, or NewReaderSettings throws; the new object
            // is filled from them and then given the current filter configuration.
            var wavelengthControlSettings = NewReaderSettings(readerSettingsToModify.SettingsType)
                .ExtractValuesFromExistingReaderSettings(readerSettingsToModify);

            if (wavelengthControlSettings is EmaxPlusSettings)
                (wavelengthControlSettings as EmaxPlusSettings).CurrentFilterConfiguration = CurrentFilterConfiguration;
            // The settings window is created by reflection with the settings object as its only
            // constructor argument and cast to ISettingsEditor.
            return new ReaderSettingsUIWrapper(
                (ISettingsEditor)SettingsPaneClassType.Assembly.CreateInstance(
                    SettingsPaneClassType.FullName, false,
                    BindingFlags.CreateInstance, null,
                    new object[] { wavelengthControlSettings }, null, null));

        }

        public override bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings)
        {
            return (readerSettings is EmaxPlusSettings);
        }

        public override object GetReaderConfigUI()
        {
            // The config UI is created by reflection with the current IsSimulated;
            // ApplyReaderConfig later reads its EnableSimulation back.
            return Assembly.GetAssembly(typeof(EmaxPlusConfigUI)).CreateInstance(typeof(EmaxPlusConfigUI).FullName, false, BindingFlags.CreateInstance, null, new object[] { IsSimulated }, null, null);
        }

        public override object GetReaderCalibrationUI()
        {
            return null;
        }

        public override void SetSimulatedReadRunTime(int runTimeInMilliseconds)
        {
        }

        public static string GetDisplayName()
        {
            return Resources.EmaxPlus;
        }

        public FilterConfiguration CurrentFilterConfiguration
        {
            // Null when no reader exists.
            get { return mReader?.Configuration.FilterConfiguration.Configuration; }
        }

        public CommandResponse InvokeFilterConfiguration(object parameters)
        {
            // The dialog's view model is built over the reader's configuration and the simulation
            // flag.
            var vm = EmaxPlusInstrumentViewModel.Generate(mReader.Configuration, IsSimulated);
            var dialog = new InstrumentInfoUI(vm)
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            try
            {
                // Only a true dialog result counts as success; false, null or an exception gives
                // Failed.
                if (dialog.ShowDialog() == true)
                    return new CommandResponse
                    {
                        Result = CommandResult.Success
                    };
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                // A device error seen by the dialog sends Status to Offline, which disables the
                // commands; the dialog is disposed in every case.
                if (vm.IsDeviceError)
                {
                    Status = ReaderStatus.Offline;
                }
                dialog.Dispose();
            }
            return new CommandResponse
            {
                Result = CommandResult.Failed
            };
        }
        #endregion

    }
}
