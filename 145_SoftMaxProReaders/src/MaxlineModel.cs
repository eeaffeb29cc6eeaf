/*
 * Drives a serial-connected plate and cuvette reader through text commands that start with '!'. It
 * keeps a table of command templates, clones and extends them from the current settings into
 * ordered groups, and queues those groups. It sends them one command at a time under a shared
 * lock, stopping at the first timeout, FAIL reply or rejected response. A background polling loop
 * queries status on every pass and temperature on every second pass, and maps the reply's lines
 * onto ReaderStatus and drawer state. While a read runs, that loop asks how many data sets wait in
 * the instrument, pulls each one with !TRANSFER into the received-data queue, and sends the next
 * well-scan point until the expected count has arrived. Instrument calibration runs on its own
 * thread, follows the Status the polling loop keeps updating, and reports through
 * CalibrationStatusChanged and audit events, while the static MaxlineModeCommand builds !MODE from
 * settings alone.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using GALRARIX.DeviceInterface;
using GALRARIX.Utilities;
using SoftMaxPro.Logger;
using SoftMaxPro.Readers.ConfigUI;
using SoftMaxPro.Readers.ReaderUI;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Readers.Properties;
using System.Windows;
using CommonResources = SoftMaxPro.ReadersCommon.Properties.Resources;

#endregion

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Abstract base for concrete reader models: derived classes can override the virtual command
    /// builders (version, carriage speed, Y position, plate positions, cuvette and plate start
    /// sequences, path-check wavelengths, NVRAM list) and can assign StatusHandler to replace the
    /// default status mapping.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Needed for connection with UI")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Needed for connection with UI")]
    public abstract class MaxlineModel : ReaderModel, IDisposable
    {
        /// <summary>
        /// Real-mode polling wait, also reused as the one-second step between progress checks in
        /// Calibrate, as the sleep before Calibrate's final Success event, and as the value of
        /// MaxCalibrationRange.
        /// </summary>
        private const int constDefaultPollingInterval = 1000; 
        /// <summary>
        /// Each polling-loop pass waits this long on the dispose event, normally twice per pass;
        /// simulation sets it to 50 ms, or to half the simulated read interval once settings are
        /// known.
        /// </summary>
        protected int mPollingIntervalInMS = constDefaultPollingInterval; //general status; increased to one second for user interface
        /// <summary>
        /// Simulated default; CalculateSimulationPollingDelay halves it to 25 ms for read types
        /// other than kinetic, well scan and spectrum, and the simulated interval helpers reuse the
        /// same constant as a sample-count threshold of 50.
        /// </summary>
        private const int constDefaultSimulatedPollingInterval = 50;
        /// <summary>
        /// Real-mode pause after every well-scan mode query or change; the simulated branch of
        /// Calibrate also sleeps for this constant, even though simulation sets the field below to
        /// zero.
        /// </summary>
        private const int constDefaultWellScanDelayinMS = 2000;
        private int mWellScanDelayInMS = constDefaultWellScanDelayinMS;
        private const int constDefaultOpenDrawerDelayInMS = 2500;
        /// <summary>
        /// Used both as the settle time OpenDrawer sleeps after waiting for idle and as the
        /// one-shot timer delay before the next drawer command may go out; it is zero in
        /// simulation, so neither pause happens and the gate reopens at once.
        /// </summary>
        private int mOpenDrawerDelayInMS = constDefaultOpenDrawerDelayInMS;
        /// <summary>
        /// The empty string doubles as "not yet read": FirmwareVersion queries the device again
        /// while the cached value equals it, so a failed query is retried on the next access.
        /// </summary>
        private const string constUninitializedFirmwareVersion = "";
        private const string ErrorLogTarget = "ErrorLog";
        /// <summary>
        /// Shortcut string given to both hidden error-log commands, which are created with
        /// IsVisible false.
        /// </summary>
        private const string constChatWindowShortcut = "CtrlAltShiftSpace";
        /// <summary>
        /// SetTemperature reports temperature control as off only when the requested set point
        /// equals this value exactly.
        /// </summary>
        private const int TemperatureValueIndicatingOff = 0;

        #region Member data

        /// <summary>
        /// Guards every exchange with the port. A C# lock is re-entrant for the thread that holds
        /// it, so SendCommandToReader, SendCommandsToReader and the polling loop can call
        /// ComPortSendCommandEx, which locks again, without deadlocking; other threads wait until
        /// the whole sequence has finished.
        /// </summary>
        private readonly object mReaderLock = new object();
        private string mFirmwareVersion = constUninitializedFirmwareVersion;
        private MaxlineConfigUI mMaxlineConfigUI;
        private Thread mCalibrationThread;
        /// <summary>
        /// True while Calibrate runs; the polling loop then gives its status and temperature
        /// commands a 10000 ms CommandTimeout.
        /// </summary>
        private bool mCalibrating;
        public event EventHandler<CalibrationStatusEventArgs> CalibrationStatusChanged;
        /// <summary>
        /// Cleared before the calibration dialog opens and set when Calibrate starts, so
        /// InstrumentCalibration can tell after the dialog closes whether any calibration ran and
        /// otherwise raise the not-run audit event.
        /// </summary>
        private bool mIsCalibrationRun;
        /// <summary>
        /// Last wavelength parsed from an air-calibration status line by ParseStatusResponse on the
        /// polling thread; Calibrate and AirCalibrationStatusUpdate only report it, and
        /// StartCalibration resets it to 0.
        /// </summary>
        protected int mCalibratingWavelength;
        /// <summary>
        /// Tick carried from one parsed data set to the next: ParseQueueData passes it to
        /// PlateEndpointParser and stores the parser's value back, and SendStartReadCommands zeroes
        /// it for each new group.
        /// </summary>
        protected double mReadStartTick;
        /// <summary>
        /// Passed unchanged to PlateEndpointParser; no statement in this class assigns it, so it
        /// stays 0 unless a derived class sets it.
        /// </summary>
        protected int mRelativeStartRow;
        /// <summary>
        /// Gate for drawer commands: it starts signalled, is reset when a drawer command is
        /// admitted, and is set again by a one-shot timer after mOpenDrawerDelayInMS.
        /// </summary>
        private ManualResetEvent mDrawerOperationDoneEvent = new ManualResetEvent(true);
        /// <summary>
        /// Counts callers of CanSendNextDrawerCommand since the last admitted command; a second
        /// caller arriving while the first still waits on the gate raises it to 2 and is dropped.
        /// </summary>
        private int mDelayedDrawerCommandCount;
        /// <summary>
        /// Recomputed by every GetCalibrateCommand call: true when the read's calibration setting
        /// produces anything but OFF, which enables the air-calibration progress messages in
        /// AirCalibrationStatusUpdate.
        /// </summary>
        private bool mIsAirCalibrationRequired;
        /// <summary>
        /// Set when the polling loop sees an AIR status during a read, cleared when that status
        /// ends or StopRead runs; it lets AirCalibrationStatusUpdate detect the step out of air
        /// calibration.
        /// </summary>
        private bool mIsAirCalibrationInProgress;
        private bool disposed;
        /// <summary>
        /// View model of the most recent calibration dialog; CalibrationComplete, CalibrationNotRun
        /// and PlateCalibrationDate read its CalibratePlate and CalibrateCuvette flags for audit
        /// events, and Dispose disposes it.
        /// </summary>
        private InstrumentCalibrationViewModel mInstrumentCalibrationViewModelViewModel;
        /// <summary>
        /// Simulated total read time in milliseconds, divided by the number of samples to pace
        /// simulated reads; SetSimulatedReadRunTime overwrites it.
        /// </summary>
        protected double mMaxSimulatedReadTime = 10000.0;
        #endregion

        /// <summary>
        /// Signature of an optional status override: it receives the raw status reply, the parsed
        /// instrument status and the parsed drawer state, and returns the ReaderStatus the polling
        /// loop publishes.
        /// </summary>
        protected delegate ReaderStatus StatusHandlerDelegate(SerialCommandResponse statusCommandResponse,
            MaxlineReaderStatus spectraMaxM2Status,
            DrawerStatus drawerStatus);

        /// <summary>
        /// When null, the polling loop uses MapToReaderStatus; when set, its result replaces that
        /// mapping on every status poll.
        /// </summary>
        protected StatusHandlerDelegate StatusHandler;

        #region Constructors

        /// <summary>
        /// Builds the external command table, then the command templates. ConstructCommandList is
        /// virtual and is called here, so an override runs before any derived constructor body. The
        /// drawer counts as closed until the first status poll parses the real state.
        /// </summary>
        protected MaxlineModel()
        {
            ConstructExternalCommandList();
            ConstructCommandList();
            DrawerStatus = DrawerStatus.Closed;
        }
        #endregion

        #region MaxlineModel implementation of ReaderModel and IReaderModel

        /// <summary>
        /// Get the plug-in name. 
        /// </summary>
        public override string GetFamilyName()
        {
            return Resources.MaxlineModel_Maxline;
        }
        /// <summary>
        /// The assembly that contains this model, used as the source when the configuration and
        /// calibration UIs are created by reflection.
        /// </summary>
        public override Assembly ReaderAssembly
        {
            get
            {
                return Assembly.GetExecutingAssembly();
            }
        }

        /// <summary>
        /// GetName and DisplayName both return the fixed model name; the timeout recovery in
        /// ComPortSendCommandEx compares the name detected on the port against GetName.
        /// </summary>
        public override string GetName()
        {
            return GetModelName();
        }

        public override string DisplayName()
        {
            return GetModelName();
        }

        // Returns the name of the Plug-In
        public static string GetModelName()
        {
            return "Maxline";
        }

        public static string GetDisplayName()
        {
            return "Maxline";
        }

        #region Configuration

        /// <summary>
        /// Base handling runs first, then the enabled state of the commands follows the new status.
        /// Going from Connected to Idle clears the cached firmware version, so the next
        /// FirmwareVersion read queries the device again.
        /// </summary>
        protected override void OnStatusChanged(StatusChangedEventArgs e)
        {
            base.OnStatusChanged(e);

            SetCommandsState(e.NewReaderStatus);

            if (e.OldReaderStatus == ReaderStatus.Connected && e.NewReaderStatus == ReaderStatus.Idle)
            {
                mFirmwareVersion = constUninitializedFirmwareVersion; //force re-read of version
            }
        }
        protected override void OnCalibrationComplete(CalibrationCompleteEventArgs e)
        {
            base.OnCalibrationComplete(e);
           
        }
        /// <summary>
        /// Simulation mode talks to a SimulatedMaxlineComPort instead of a real port.
        /// </summary>
        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedMaxlineComPort();
        }
        /// <summary>
        /// After the base defaults, simulation removes the well-scan and drawer pauses and polls
        /// every 50 ms.
        /// </summary>
        protected override void SetDefaultTimingsForSimulationMode()
        {
            base.SetDefaultTimingsForSimulationMode();

            mWellScanDelayInMS = 0;
            mOpenDrawerDelayInMS = 0;
            mPollingIntervalInMS = constDefaultSimulatedPollingInterval;
        }

        /// <summary>
        /// Restores the real-instrument pauses (2000 ms well scan, 2500 ms drawer) and the 1000 ms
        /// polling interval after the base defaults.
        /// </summary>
        protected override void SetDefaultTimingsForRealReader()
        {
            base.SetDefaultTimingsForRealReader();

            mWellScanDelayInMS = constDefaultWellScanDelayinMS;
            mOpenDrawerDelayInMS = constDefaultOpenDrawerDelayInMS;
            mPollingIntervalInMS = constDefaultPollingInterval;
        }

        // Returns the model name, null if unrecognized,
        public override string DetectDeviceOnPort(Communication communication)
        {
            // Sends the blank command first and continues only on an Ok result; the options reply
            // then yields the model name from its third line, mapped by
            // MapNameFromOptionCommandToModelName. Any non-Ok result returns null, which
            // SendStringCommand and the timeout recovery in ComPortSendCommandEx treat as no
            // reader on the port.
            ReaderCommand GetReaderNameCommand = GetReaderCommand(ReaderCommandEnum.Blank);
            var response = communication.SendCommand(GetReaderNameCommand) as SerialCommandResponse;
            if (response.CommandResult == CommunicationResult.Ok)
            {
                ReaderCommand GetOptionsCommand = GetReaderCommand(ReaderCommandEnum.Options);
                response = communication.SendCommand(GetOptionsCommand) as SerialCommandResponse;

                if (response.CommandResult == CommunicationResult.Ok)
                {
                    var name = ParseReaderModelName(response.ResponseString);
                    return MapNameFromOptionCommandToModelName(name);
                }
            }
            return null;
        }

        /// <summary>
        /// Keys are upper-case because lookups upper-case the reported name with the invariant
        /// culture; three different reported names map to the same model name.
        /// </summary>
        private static readonly Dictionary<String, String> FirmwareModelNameMapping = new Dictionary<string, string>
        { {"VERSAMAXPLUS", "VersaMaxPLUS"}, {"OPTIMAX", "VersaMaxPLUS"}, {"VERSAMAX", "VersaMaxPLUS"} };


        /// <summary>
        /// The options reply is trimmed and split on line feeds, and its third line holds the model
        /// name. A reply with fewer than three lines makes the index throw
        /// IndexOutOfRangeException.
        /// </summary>
        private static string ParseReaderModelName(string response)
        {
            var inputOptions = response.Trim().Split('\n');

            return inputOptions[2].Trim();
        }

        /// <summary>
        /// Matching ignores case in effect, since a lower-case spelling of a key is upper-cased
        /// before the lookup. A name not in the table that contains "190" maps to a fixed name;
        /// anything else is returned as reported, without the upper-casing.
        /// </summary>
        private static string MapNameFromOptionCommandToModelName(string name)
        {
            var modelName = name.ToUpper(CultureInfo.InvariantCulture);
            if (FirmwareModelNameMapping.ContainsKey(modelName))
            {
                return FirmwareModelNameMapping[modelName];
            }

            if (name.Contains("190"))
                return "PLUS190PC";
                
            return name;
        }

        public override double GetMinimumTemperature()
        {
            return 15.0;
        }

        public override double GetMaximumTemperature()
        {
            return 45.0;
        }

        /// <summary>
        /// Virtual, so derived models can change the calibration range of 200 to 1000.
        /// </summary>
        public virtual int MinCalibrationRange
        {
            get { return 200; }
        }

        public virtual int MaxCalibrationRange
        {
            get { return constDefaultPollingInterval; }
        }

        /// <summary>
        /// Creates an empty settings object of the requested type. Incoming settings of exactly
        /// that runtime type are kept as they are; otherwise their values are copied across. The
        /// result is stored with "as IMaxlineSettings", so a type that does not implement that
        /// interface leaves mSettings null.
        /// </summary>
        public override void SetReaderSettings(ReaderSettingsBase inReaderSettings)
        {
            ISMPReaderSettings readerSettings = (ISMPReaderSettings)NewReaderSettings(inReaderSettings.SettingsType);

            mSettings = (( readerSettings.GetType() == inReaderSettings.GetType() ) ?
                         inReaderSettings : readerSettings.ExtractValuesFromExistingReaderSettings(inReaderSettings)) as IMaxlineSettings;
        }
        
        /// <summary>
        /// Queries !TEMP and reads the second formatted field as the set point; the polling loop
        /// reads the third as the current temperature. Fewer than two fields return NaN, and a
        /// non-numeric field makes Double.Parse throw.
        /// </summary>
        protected override double GetTemperatureSetPoint()
        {
            String ResponseString;
            ResponseString = GetTemperature(null).Response as String;
            string[] resultStrings;
            resultStrings = StringFormatter.RemoveFormattingCharactersFromResponseString(ResponseString);
            if(resultStrings.Length < 2)
            {
                return double.NaN;
            }
            double DesTemperature = Double.Parse(resultStrings[1], CultureInfo.InvariantCulture);
            return DesTemperature;
        }
        /// <summary>
        /// Converts the settings to this family's type before building the editor, then creates
        /// SettingsWindow by reflection with the converted object as its only constructor argument;
        /// the "as ISettingsEditor" cast yields null if the window does not implement that
        /// interface.
        /// </summary>
        public override ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify)
        {
            var thisReaderSettingsModel = NewReaderSettings(readerSettingsToModify.SettingsType);
            var settingsInThisReaderType = thisReaderSettingsModel.ExtractValuesFromExistingReaderSettings(readerSettingsToModify);

            return new ReaderSettingsUIWrapper(SettingsPaneClassType.Assembly.CreateInstance(SettingsPaneClassType.FullName,
                                                                                              false,
                                                                                              BindingFlags.CreateInstance,
                                                                                              null,
                                                                                              new object[] { settingsInThisReaderType },
                                                                                              null,
                                                                                              null)
                                                                                              as ISettingsEditor);
        }

        /// <summary>
        /// Only a MaxlineConfigUI can commit; any other object, or null, returns false and changes
        /// nothing.
        /// </summary>
        public override bool ApplyReaderConfig(object configUI)
        {
            var maxlineConfig = configUI as MaxlineConfigUI;
            return maxlineConfig != null && maxlineConfig.Commit(this);
        }

        /// <summary>
        /// Creates the configuration UI by reflection with this model as its constructor argument
        /// and keeps it in mMaxlineConfigUI; each call replaces the previous instance.
        /// </summary>
        public override Object GetReaderConfigUI()
        {
            mMaxlineConfigUI = (MaxlineConfigUI) ReaderAssembly.CreateInstance(
                typeof (MaxlineConfigUI).FullName,
                false,
                BindingFlags.CreateInstance,
                null,
                new object[]
                { 
                    this  
                },
                null,
                null);

            return mMaxlineConfigUI;
        }
        /// <summary>
        /// Same reflection pattern for the calibration UI, but the instance is not kept.
        /// </summary>
        public override Object GetReaderCalibrationUI()
        {
            return ReaderAssembly.CreateInstance(
                typeof(MaxlineCalibrationUI).FullName,
                false,
                BindingFlags.CreateInstance,
                null,
                new object[]
                { 
                    this  
                },
                null,
                null);
        }
         
        private Type SettingsPaneClassType
        {
            get { return typeof(SettingsWindow); }
        }

        public override string FirmwareVersion
        {
            get
            {
                if (mFirmwareVersion == constUninitializedFirmwareVersion)
                {
                    mFirmwareVersion = GetFirmwareVersion(); //just do this once on demand
                }
                return mFirmwareVersion;
            }
        }

        /// <summary>
        /// Sends the version command and parses the reply; a non-Ok result or a null reply string
        /// returns the empty sentinel, so the cached property tries again on its next read.
        /// </summary>
        private string GetFirmwareVersion()
        {
            ReaderCommand getVersionCommand = GetVersionCommand();
            var reply = ComPortSendCommandEx(getVersionCommand);
            if (reply.CommandResult == CommunicationResult.Ok)
            {
                if (reply.ResponseString == null)
                    return constUninitializedFirmwareVersion;

                return ParseFirmwareVersion(reply.ResponseString);
            }
             return constUninitializedFirmwareVersion;
        }

        /// <summary>
        /// The options command also serves device detection; derived models can use another
        /// command, together with a matching ParseFirmwareVersion override.
        /// </summary>
        protected virtual ReaderCommand GetVersionCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Options);
        }

        /// <summary>
        /// Replies with six or more lines carry the version on the sixth. Shorter replies take the
        /// last line, so a four-line reply returns its fourth line, trimmed.
        /// </summary>
        protected virtual string ParseFirmwareVersion(string optionsCommandResponse)
        {
            var items = optionsCommandResponse.Trim().Split('\n');
            if (items.Length >= 6)
                return items[5].Trim();        //this is the firmware version

            //this is the older firmware that only has four items in the return string
            return items[items.Length-1].Trim(); //this is the firmware version
        }

        /// <summary>
        /// Runs a free-text command entered by the user. Under the reader lock it refuses when
        /// there is no port, re-runs device detection before every command (two extra exchanges),
        /// and then sends the text as a new ReaderCommand. On failure Response holds the whole
        /// SerialCommandResponse; on success it holds only the reply string.
        /// </summary>
        protected CommandResponse SendStringCommand(object commandString)
        {
            lock (mReaderLock) //don't allow other threads to send commands to the reader while we are doing stuff.
            {
                if (mComPort == null)
                {
                    return new CommandResponse
                               {
                                   Result = CommandResult.Failed,
                                   Response = Resources.OfflineNoCommandSupport
                               };
                }

                if (DetectDeviceOnPort(mComPort) == null)
                {
                    return new CommandResponse
                               {
                                   Result = CommandResult.Failed,
                                   Response = Resources.NoReaderOnPort
                               };
                }
                SerialCommandBase parsedCommand = new ReaderCommand(commandString as string, 100);

                var response = ComPortSendCommandEx(parsedCommand);

                if (response.CommandResult != CommunicationResult.Ok)
                {
                    return new CommandResponse {Result = CommandResult.Failed, Response = response};
                }
                return new CommandResponse {Result = CommandResult.Success, Response = response.ResponseString};
            }
        }
        
        #endregion

        #region External commands

        /// <summary>
        /// SupportedCommands is cleared before it is filled, so this table replaces whatever was
        /// registered before. Each DeviceCommand maps to one executor, and only SetTemperature also
        /// has a parameter check.
        /// </summary>
        private void ConstructExternalCommandList()
        {
            SupportedCommands.Clear();

            // Send a user-supplied command string to the device.
            SupportedCommands.Add(
                DeviceCommand.SendCommand,
                new CommandExecutor
                {
                    Execute = SendStringCommand
                }
                );

            SupportedCommands.Add(
                DeviceCommand.StartRead,
                new CommandExecutor
                {
                    Execute = StartRead
                }
                );

            SupportedCommands.Add(
                DeviceCommand.StartRefRead,
                new CommandExecutor
                {
                    Execute = StartRefRead
                }
                );

            SupportedCommands.Add(
                DeviceCommand.StopRead,
                new CommandExecutor
                {
                    Execute = StopRead
                }
                );
            
            SupportedCommands.Add(
                DeviceCommand.StartShake,
                new CommandExecutor
                {
                    Execute = StartShake
                }
                );
            
            SupportedCommands.Add(
                DeviceCommand.StopShake,
                new CommandExecutor
                {
                    Execute = StopShake
                }
                );
            
            // The toggle and the explicit open and close commands further down all pass through
            // the same drawer gate in CanSendNextDrawerCommand.
            SupportedCommands.Add(
                DeviceCommand.OpenOrCloseDrawer,
                new CommandExecutor
                {
                    Execute = OpenOrCloseDrawer
                }
                );
            
            SupportedCommands.Add(
                DeviceCommand.GoOffline,
                new CommandExecutor
                {
                    Execute = GoOffline
                }
                );

            SupportedCommands.Add(
            DeviceCommand.SetTemperature,
             new CommandExecutor
            {
              Execute = SetTemperature,
              CheckParameters = ValidateSetTemperatureParameters
            }
            );

            SupportedCommands.Add(
            DeviceCommand.GetTemperature,
            new CommandExecutor
            {
                Execute = GetTemperature
            }
            );

            SupportedCommands.Add(
            DeviceCommand.OpenDrawer,
            new CommandExecutor
            {
                Execute = OpenDrawer
            }
            );

            SupportedCommands.Add(
            DeviceCommand.CloseDrawer,
            new CommandExecutor
            {
                Execute = CloseDrawer
            }
            );

            SupportedCommands.Add(
                DeviceCommand.NvramUpdate,
                new CommandExecutor
                {
                    Execute = NvramUpdate
                }
            );

            SupportedCommands.Add(
                DeviceCommand.GetNvramList,
                new CommandExecutor
                    {
                        Execute = GetNvramList
                    }
            );

            SupportedCommands.Add(
                DeviceCommand.CanReadCuvette,
                new CommandExecutor
                    {
                        Execute = GetCanReadCuvette
                    }
            );
        }

        /// <summary>
        /// Implements model specific commands that are displayed in the Device
        /// tab, the DeviceControl tab, and the RunStatusBarControl.
        /// This class constructor is called after the device model object
        /// creates the null base of Internal and External commands.
        /// Its very important to call a constructor on all derived classes that
        /// will add model specific commands to either (or both) lists.
        /// </summary>
        protected override void CreateInternalCommandsList()
        {
            // Only model specific command support is required here.
            // All other commands are created automatically by default.
            // Commands here that are also in the default list are replaced.
            // Do not attempt to create both Start and End command objects.
            // You can do all the command objects in one command and leave the end command null.

            // Read Error Log command
            InternalReaderCommand reader;
            // First of three model buttons at positions 1, 2 and 3 (read log, clear log,
            // calibration); each uses the same image for its small and large size.
            reader = CreateNewReaderCommand("ReadErrorLog",
                                                                        Resources.ReadErrorLogButtonToolCaption,
                                                                        ButtonSize.OneByOneSquare,
                                                                        new CommandExecutor
                                                                        {
                                                                            Execute = ReadErrorLog
                                                                        },
                                                                        null,
                                                                        null,
                                                                        1,
                                                                        0.0,
                                                                        "/SoftMaxPro.Readers;component/Resources/ErrorLog.png",
                                                                        "/SoftMaxPro.Readers;component/Resources/ErrorLog.png");
            // Only this command gets a CommandTarget; both log commands stay hidden and share the
            // same shortcut string.
            reader.CommandTarget = ErrorLogTarget;
            reader.Shortcut = constChatWindowShortcut;
            reader.IsVisible = false;


            reader.ToolTip = new CommandToolTip(
                Resources.ReadErrorLogButtonToolCaption, 
                Resources.ReadErrorLogButtonToolTipContent);
            
            this.InternalReaderCommandsList.AddInternalCommand(reader);

            // Clear Error Log command
            reader = CreateNewReaderCommand("ClearErrorLog",
                                                                        Resources.ClearErrorLogButtonToolCaption,
                                                                        ButtonSize.OneByOneSquare,
                                                                        new CommandExecutor
                                                                        {
                                                                            Execute = ClearErrorLog
                                                                        },
                                                                        null,
                                                                        null,
                                                                        2,
                                                                        0.0,
                                                                        "/SoftMaxPro.Readers;component/Resources/ClearLog.png",
                                                                        "/SoftMaxPro.Readers;component/Resources/ClearLog.png");
            reader.Shortcut = constChatWindowShortcut;
            reader.IsVisible = false;
            reader.ToolTip = new CommandToolTip(
                    Resources.ClearErrorLogButtonToolCaption, 
                    Resources.ClearErrorLogButtonToolTipContent);
            this.InternalReaderCommandsList.AddInternalCommand(reader);

            // Instrument calibration
            reader = CreateNewReaderCommand("Calibration", Resources.Calibration,
                                                                       ButtonSize.OneByOneSquare,
                                                                       new CommandExecutor
                                                                       {
                                                                           Execute = InstrumentCalibration
                                                                       },
                                                                       null,
                                                                       null,
                                                                       3,
                                                                       0.0,
                                                                       "/SoftMaxPro.Readers;component/Resources/Calibration.png",
                                                                       "/SoftMaxPro.Readers;component/Resources/Calibration.png");
            reader.ToolTip = new CommandToolTip(
                Resources.Calibration,
                Resources.CalibrationToolTipContent);
            this.InternalReaderCommandsList.AddInternalCommand(reader);
           
           //Seperator
            InternalReaderSeparator separator = new InternalReaderSeparator("Separator1")
            {
                CommandPosition = 0,
                Group = CommandGroup.Transport
            };

            // The separator and the incubator, shake and drawer buttons that follow all sit in the
            // Transport group at position 0.
            this.InternalReaderCommandsList.AddInternalCommand(separator);

            // Incubator
            reader = CreateNewReaderCommand("Incubator",
                                                                            CommonResources.Incubator,
                                                                            ButtonSize.OneByOneRoundedSquare,
                                                                            new CommandExecutor
                                                                            {
                                                                                Execute = TemperatureControl
                                                                            }, 
                                                                            null,
                                                                            null,
                                                                            position: 0,
                                                                            width: 90d,
                                                                            smallImageUri:"/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png",
                                                                            largeImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png");
            reader.Group = CommandGroup.Transport;
            reader.ToolTip = new CommandToolTip(
                CommonResources.Incubator,
                CommonResources.IncubatorToolTipContent);

            this.InternalReaderCommandsList.AddInternalCommand(reader);

            // Shake Internal
            reader = CreateNewReaderCommand("InternalShake",
                                                                            CommonResources.DrawerShake,
                                                                            ButtonSize.OneByOneRoundedSquare,
                                                                            null,
                                                                            new CommandExecutor
                                                                                {
                                                                                    Execute = StartShake
                                                                                },
                                                                            new CommandExecutor
                                                                                {
                                                                                    Execute = StopShake
                                                                                },
                                                                            0,
                                                                            90.0,
                                                                            "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png",
                                                                            "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png");
            // Shake is the only button built with a start and stop executor pair instead of a
            // single Execute: the first executor argument is null and StartShake and StopShake
            // fill the other two.
            reader.Group = CommandGroup.Transport;

            reader.ToolTip = new CommandToolTip(
                CommonResources.DrawerShake,
                Resources.ShakeToolTipContent);

            // The shortcut is stored as the key's name, "F8".
            reader.Shortcut = Key.F8.ToString();

            this.InternalReaderCommandsList.AddInternalCommand(reader);

            // Drawer
            reader = CreateNewReaderCommand("InternalDrawer",
                                                                            CommonResources.DrawerOpen,
                                                                            ButtonSize.OneByOneRoundedSquare,
                                                                            new CommandExecutor
                                                                                {
                                                                                    Execute = OpenOrCloseDrawer
                                                                                },
                                                                            null,
                                                                            null,
                                                                            position: 0,
                                                                            width: 90d,
                                                                            smallImageUri:"/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png",
                                                                            largeImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png");

            reader.Group = CommandGroup.Transport;
            reader.ToolTip = new CommandToolTip(
                CommonResources.DrawerOpen,
                CommonResources.OpenCloseDrawerToolTipContent);

            this.InternalReaderCommandsList.AddInternalCommand(reader);


            // Brings the enabled state of the new commands in line with the current Status, the
            // same call OnStatusChanged makes on every change.
            SetCommandsState(this.Status);
        }

        /// <summary>
        /// Creates Temperature Control dialog
        /// </summary>
        /// <returns>The command response returned by Temperature Control dialog.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "Needed for connection with UI")]
        private CommandResponse TemperatureControl(object parameters)
        {
            // Shows a modal dialog owned by the main window and disposes it after it closes; the
            // result is Success whatever the user did in it.
            var viewModel = new TemperatureControlViewModel(this);
            var dialog = new TemperatureControlDialog(viewModel)
                            {
                                Owner = Application.Current.MainWindow,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                            };
            
            dialog.ShowDialog();
            dialog.Dispose();
            return new CommandResponse
            {
                Result = CommandResult.Success
            };
        }
        
        /// <summary>
        /// A public method that will invoke the Instrument Calibration window
        /// </summary>
        /// <param name="parameters">this parameter can be ignored.</param>
        /// <returns>command response</returns>
        private CommandResponse InstrumentCalibration(object parameters)
        {
            // Reset before the modal dialog; Calibrate sets it when it starts, so a false value
            // after the dialog closes means no calibration ran and a not-run audit entry is
            // raised.
            mIsCalibrationRun = false; 
            // A fresh view model for each opening; the field keeps the latest one for the audit
            // helpers and for Dispose.
            mInstrumentCalibrationViewModelViewModel = new InstrumentCalibrationViewModel(this);
            var dialog = new InstrumentCalibrationDialog(mInstrumentCalibrationViewModelViewModel)
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            dialog.ShowDialog();
            dialog.Dispose();

            if (!mIsCalibrationRun)
            {
                CalibrationNotRun();
            }
            return new CommandResponse
            {
                Result = CommandResult.Success
            };
        }


        /// <summary>
        /// Read Error Log
        /// </summary>
        /// <param name="parameters">this parameter can be ignored.</param>
        /// <returns>command response</returns>
        protected CommandResponse ReadErrorLog(object parameters)
        {
            //need to clone error command since command send uses the full command
            ReaderCommand command = GetReaderCommand(ReaderCommandEnum.Error).Clone() as
                                    ReaderCommand;

            // Goes through ComPortSendCommandEx, so after a timeout the log is read only once the
            // device passes detection again.
            SerialCommandResponse reply = ComPortSendCommandEx(command);

            var response = new CommandResponse();

            // Report layout: local time in the invariant "G" format, the display name, then the
            // log body, separated by CR LF. The text is built even when the send failed; only
            // Result shows the failure.
            string errorLogReport = DateTime.Now.ToString("G",CultureInfo.InvariantCulture) +
                                     "\r\n" + DisplayName() +
                                    "\r\n" + ParseErrorLogResponse(reply.ResponseString);

            response.Response = errorLogReport;
            response.Result = (reply.CommandResult == CommunicationResult.Ok) ?
                               CommandResult.Success : CommandResult.Failed;

            return response;

        }

        /// <summary>
        /// Accepts only replies starting with "OK", tab, CR, LF and "&gt;" (six characters,
        /// case-insensitive). The body starts at index 6 and one trailing "&gt;" is dropped:
        /// "OK\t\r\n&gt;abc&gt;" has length 10, 10 − 7 = 3, giving "abc". Any other shape, or an
        /// empty body, returns an empty string.
        /// </summary>
        private static string ParseErrorLogResponse(string responseString)
        {
            if (responseString.StartsWith("OK\t\r\n>", StringComparison.OrdinalIgnoreCase))
            {
                int lengthOfRealReport = responseString.Length - (responseString.EndsWith(">", StringComparison.OrdinalIgnoreCase) ? 7 : 6);

                if (lengthOfRealReport > 0)
                {
                    return responseString.Substring(6, lengthOfRealReport);
                }
            }
            return string.Empty;

        }
        /// <summary>
        /// Clears the instrument error log.
        /// </summary>
        /// <param name="parameters">this parameter can be ignored.</param>
        /// <returns>command response</returns>
        protected CommandResponse ClearErrorLog(object parameters)
        {
            // Plain !CLEAR, without the DATA argument GetClearCommand appends; the reply is
            // ignored and Success is always returned.
            ReaderCommand command = GetReaderCommand(ReaderCommandEnum.Clear).Clone() as
                                    ReaderCommand;

            ComPortSendCommandEx(command);


            var response = new CommandResponse
            {
                Result = CommandResult.Success
            };
            return response;
        }

        public string PlateCalibrationDate 
        { 
            get
            {
                // Reading this property also raises a calibration-complete audit event carrying
                // the dialog's plate and cuvette flags and the fixed text "calibrationResult". Any
                // exception there, including one from a null view model, is logged and the date is
                // still returned.
                try
                {
                    var arg = new CalibrationCompleteEventArgs(new[] { mInstrumentCalibrationViewModelViewModel.CalibratePlate.ToString(CultureInfo.CurrentCulture),
                                mInstrumentCalibrationViewModelViewModel.CalibrateCuvette.ToString(CultureInfo.CurrentCulture),"calibrationResult" });

                    OnCalibrationComplete(arg);              
                }
                catch (Exception e)
                {
                    SmpLogger.Error("Error writing calibration audit trail. " + e.Message);
                }

                
                // User number slot 0 holds the plate calibration date written by
                // SetCalibrationDate; StringFormatter turns the raw reply into display text.
                return StringFormatter.FormatCalibrationDate(GetPlateCalibrationDate().Response as String);
            }
        }

        public string CuvetteCalibrationDate 
        { 
            get
            {
                // Slot 1 holds the cuvette calibration date.
                return StringFormatter.FormatCalibrationDate(CuvettePlateCalibrationDate().Response as String);
            }
        }

        private CommandResponse CuvettePlateCalibrationDate()
        {
            ReaderCommand command = GetUserNumberCommand(1);
            return SendCommandToReader(command);
        }

        private CommandResponse GetPlateCalibrationDate()
        {
            ReaderCommand command = GetUserNumberCommand(0);
            return SendCommandToReader(command);
        }

        /// <summary>
        /// This method will set the calibration date on SMR.
        /// </summary>
        /// <param name="type">Plate or cuvette</param>
        /// <returns>The command response returned by the reader.</returns>
        private CommandResponse SetCalibrationDate(CalibrationType type)
        {
            // Slot 0 for a plate calibration, slot 1 for any other type.
            var command = type == CalibrationType.Plate ? GetUserNumberCommand(0) : GetUserNumberCommand(1);
            
            // Packs the local date into one integer as month × 1000000 + day × 10000 + year. Month
            // 11 and day 5 give 11050000 plus the year, so the digits read 1105 followed by the
            // four-digit year; a single-digit month gives seven digits.
            int userNumber = DateTime.Now.Year;
            userNumber += DateTime.Now.Day * 10000;
            userNumber += DateTime.Now.Month * 1000000;
            command.CommandString += " ";
            command.CommandString += userNumber.ToString(CultureInfo.InvariantCulture);
            // Writing a value sets the terminator count to 1 and the command timeout to 10000 ms
            // on this clone.
            command.NumberOfTerminatingCharacters = 1;
            command.CommandTimeout = 10000;
           return SendCommandToReader(command);

        }

        /// <summary>
        /// This method will parse the error count response from SMR.
        /// </summary>
        /// <returns>The command integer response returned by SMR.</returns>
        private int GetErrorCount()
        {
            // "!ERROR COUNT" with two terminating characters. A failed send returns −1, so
            // Calibrate can tell a failure from a real count; otherwise whitespace and formatting
            // characters are stripped and int.Parse throws on any non-numeric text.
            ReaderCommand errorCommand = mReaderCommands[ReaderCommandEnum.Error].Clone() as
                                          ReaderCommand;

            errorCommand.CommandString += " COUNT";
            errorCommand.NumberOfTerminatingCharacters = 2;

            var response  = SendCommandToReader(errorCommand);
            if (response.Result != CommandResult.Success)
            {
                return -1;
            }
            return int.Parse(StringFormatter.StripAllWhiteSpaceAndExtraFormatChar(
                                                response.Response as string), CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// This method will send the calibration command for plate or cuvette.
        /// </summary>
        /// <returns>Has the command been sent.</returns>
        private bool SendCalibrationCommand(CalibrationType type)
        {
            ReaderCommand calibrationCommand;
            // A plate uses the !AIR_CAL template and any other type !REFERENCE 200 1000; success
            // depends only on SendCommandToReader's timeout and FAIL check.
            if (type == CalibrationType.Plate)
            {
                calibrationCommand = mReaderCommands[ReaderCommandEnum.PlateCalibration].Clone() as
                                                         ReaderCommand;
            }
            else
            {
                calibrationCommand = mReaderCommands[ReaderCommandEnum.CuvetteCalibration].Clone() as
                                                           ReaderCommand;
            }
                var response = SendCommandToReader(calibrationCommand);
            if (response.Result != CommandResult.Success)
                {
                    return false;
                }
            return true;
        }

        /// <summary>
        /// This method will copy the dark calibration coefficients in the volatile memory to NVRAM.
        /// </summary>
        /// <param name="type">Plate or cuvette</param>
        /// <returns>Has the command been sent.</returns>
        private bool SaveCalibrationData(CalibrationType type)
        {
            ReaderCommand saveCalibrationCommand =
                                            mReaderCommands[ReaderCommandEnum.Initialize].Clone() as
                                                       ReaderCommand;
            // The !INIT argument, PLATECAL or CUVCAL, selects which coefficient set is saved.
            if (type == CalibrationType.Plate)
            {
                saveCalibrationCommand.CommandString += " PLATECAL";
            }
            else
            {
                saveCalibrationCommand.CommandString += " CUVCAL";
            }

            var response = SendCommandToReader(saveCalibrationCommand);            
            if (response.Result != CommandResult.Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method will initiate the instrument calibration.
        /// </summary>
        /// <param name="type">Plate or cuvette</param>
        /// <returns>none</returns>
        public bool StartCalibration(CalibrationType type)
        {
            // Each call starts a new foreground thread running Calibrate and returns true at once;
            // the outcome arrives through CalibrationStatusChanged and the audit events.
            mCalibratingWavelength = 0;
            mCalibrationThread = new Thread(Calibrate);
            mCalibrationThread.Start(type);
            return true;
        }

        /// <summary>
        /// This method will execute the complex instrument calibration process.
        /// </summary>
        /// <param name="data">Plate or cuvette</param>
        /// <returns>none</returns>
        public void Calibrate(object data)
        {
            // Steps in order: baseline error count, send the calibration command, wait for the
            // instrument to leave Idle, wait for it to return to Idle, compare error counts, save
            // coefficients, clear data, write the date. A failure at any step raises one status
            // event, clears mCalibrating and, except on the 20-second path below, reports an
            // unsuccessful audit result.
            mCalibrating = true;
            mIsCalibrationRun = true;
            CalibrationType type = (CalibrationType)data;
            // Baseline for the check after calibration: any rise in the instrument's error count
            // fails the calibration even if it finished.
            int origErrorCount = GetErrorCount();
            if (origErrorCount == -1)
            {
               OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError,type, mCalibratingWavelength));
               mCalibrating =false;
               CalibrationComplete(type, true);
               return;
            }
            if (!SendCalibrationCommand(type))
            {
               OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, type, mCalibratingWavelength));
               mCalibrating = false;
               CalibrationComplete(type, true);
               return;
            }

            Stopwatch myWatchdogStopwatch = new Stopwatch();
            OperationRunning = true;
            // Real mode spins until the polling thread reports a status other than Idle. If that
            // has not happened after 20 seconds, a CommandError event is raised and the method
            // returns with OperationRunning cleared and no audit result.
            if(!IsSimulated)
            {
                myWatchdogStopwatch.Start();
                while (Status == ReaderStatus.Idle)
                {
                    TimeSpan elapsed;
                    elapsed = myWatchdogStopwatch.Elapsed;
                    if (elapsed.Seconds >= 20)
                    {
                        OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, type, mCalibratingWavelength));
                        mCalibrating = false;
                        OperationRunning = false;
                        return;
                    }
                }
            }
            else
            {
                // Simulation fakes the run: Busy for 2000 ms, then back to Idle.
                Status = ReaderStatus.Busy;
                Thread.Sleep(constDefaultWellScanDelayinMS);
                ChangeStatusToIdleInternally();
            }
            // In real mode the stopwatch is already running, and Start on a running Stopwatch has
            // no effect, so the 40-minute limit counts from the first Start; in simulation it
            // starts here.
            myWatchdogStopwatch.Start();
            bool isError = false;
            bool isDone = false;

            // Checks once per second: Timeout ends with an error, Idle ends normally, and any
            // other status sends a Wavelength progress event with the wavelength the polling
            // thread parsed last.
            while (!isDone)
            {
                Thread.Sleep(constDefaultPollingInterval);
                if (Status == ReaderStatus.Timeout)
                {
                    isDone = true;
                    isError = true;
                }
                if (Status == ReaderStatus.Idle)
                {
                    isDone = true;
                }
                else
                {
                    OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.Wavelength, type, mCalibratingWavelength));
                }
                if (myWatchdogStopwatch.Elapsed.Minutes >= 40)
                {
                    isDone = true;
                    isError = true;
                }
            }

            OperationRunning = false; //since ON CHANGED event not checked here.
            if (isError)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.Timeout, type, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(type, true);
                return;
            }
            // A −1 here means the count could not be read, which is reported as CommandError
            // rather than ErrorCount.
            int newErrorCount = GetErrorCount();
            if (newErrorCount == -1)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, type, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(type, true);
                return;
            }
            // A baseline of 3 and a final count of 4 fails with ErrorCount; equal counts pass.
            if (newErrorCount > origErrorCount)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.ErrorCount, type, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(type, true);
                return;
            }
            if (!SaveCalibrationData(type))
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, type, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(type, true);
                return;
            }
            // Measurement data is cleared with !CLEAR DATA before the date is written.
            ReaderCommand clearCommand = GetClearCommand();
            if (SendCommandToReader(clearCommand).Result != CommandResult.Success)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, type, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(type, true);
                return;
            }
            if (SetCalibrationDate(type).Result != CommandResult.Success)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, type, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(type, true);
                return;
            }
            // mCalibrating is cleared before the final sleep, so polling goes back to its normal
            // command timeouts.
            mCalibrating = false;
            Thread.Sleep(constDefaultPollingInterval); //Give other thred a chance to see the operationRunning in overall status.
            OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.Success, type, mCalibratingWavelength));
            CalibrationComplete(type, false);
        }

        /// <summary>
        /// This method constructs the calibration result to pass through audit trail.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isError"></param>
        private void CalibrationComplete(CalibrationType type, bool isError)
        {
            // The result text depends on type and outcome; any other CalibrationType leaves it
            // empty. The audit array always holds the plate flag, the cuvette flag and the result
            // text, in that order.
            string result =string.Empty;

            if (type == CalibrationType.Cuvette)
            {
               result = isError ? Resources.CalibrationCuvetteUnsuccessful : Resources.CalibrationCuvetteSuccessful;
            }
            if (type == CalibrationType.Plate)
            {
                result = isError ? Resources.CalibrationPlateUnsuccessful : Resources.CalibrationPlateSuccessful;
            }
            var arg = new CalibrationCompleteEventArgs(new[] { mInstrumentCalibrationViewModelViewModel.CalibratePlate.ToString(CultureInfo.CurrentCulture),
                                mInstrumentCalibrationViewModelViewModel.CalibrateCuvette.ToString(CultureInfo.CurrentCulture),result});

            OnCalibrationComplete(arg);
            
        }

        /// <summary>
        /// This method constructs the event args to pass through audit trail.
        /// </summary>
        private void CalibrationNotRun()
        {
            // Same three-entry layout as CalibrationComplete, with the not-run text as the result.
            var arg = new CalibrationCompleteEventArgs(new[] { mInstrumentCalibrationViewModelViewModel.CalibratePlate.ToString(CultureInfo.CurrentCulture),
                                mInstrumentCalibrationViewModelViewModel.CalibrateCuvette.ToString(CultureInfo.CurrentCulture),Resources.CalibrationNotRun});

            OnCalibrationComplete(arg);
        }
        /// <summary>
        /// This method sends the calibration status event from calibration thread of the model to the view model.
        /// </summary>
        /// <param name="arg">events arguments</param>
        private void OnCalibrationStatus(CalibrationStatusEventArgs arg)
        {
            // Only Calibrate calls this, so when it runs from StartCalibration the event is raised
            // on the calibration thread, not the UI thread.
            if (CalibrationStatusChanged != null)
            {
                CalibrationStatusChanged(this, arg);
            }
        }

        protected ReaderCommand GetWellScanModeCommand()
        {
            // The query form carries ParseAndHandleWellScanModeResponse as its response handler,
            // so sending it through SendCommandsToReader may switch the instrument's mode as a
            // side effect; a handler returning false stops the rest of the start-read group.
            var command = mReaderCommands[ReaderCommandEnum.WellScanMode].Clone() as ReaderCommand;
            if (command != null)
            {
                command.ResponseHandler = ParseAndHandleWellScanModeResponse;
            }
            return command;
        }

        /// <summary>
        /// Builds "!WELLSCANMODE ON" or "OFF" from any case of the argument and sets a terminator
        /// count of 1 for this set form.
        /// </summary>
        protected ReaderCommand GetWellScanModeCommand(string newMode)
        {
            var command = mReaderCommands[ReaderCommandEnum.WellScanMode].Clone() as ReaderCommand;
            if (command != null)
            {
                string appendCommand = command.CommandString +
                    String.Format(CultureInfo.InvariantCulture, " {0}", newMode.ToUpper(CultureInfo.InvariantCulture));
                command.CommandString = appendCommand;
                command.NumberOfTerminatingCharacters = 1;
            }
            return command;
        }

        /// <param name="response"></param>
        /// <returns>false if an error occured sending the command </returns>
        public bool ParseAndHandleWellScanModeResponse(string response)
        {
            // For a well-scan read the reply must contain lower-case "on", otherwise ON is sent;
            // for any other read type it must contain "off", otherwise OFF is sent. Every path
            // sleeps mWellScanDelayInMS (2000 ms real, 0 simulated), and a timeout or FAIL reply
            // to the change returns false.
            if (mSettings.ReadType == ReadType.WellScan) //toggle mode to on ?
            {
                if (!response.Contains("on")) //does the instrument need to assume well scan mode?
                {
                    var wellScanModeCommand = GetWellScanModeCommand("on");
                    var commandResponse = ComPortSendCommandEx(wellScanModeCommand);

                    Thread.Sleep(mWellScanDelayInMS);
                    // A change counts as done only if it neither timed out nor returned FAIL and
                    // its result is Ok.
                    if (IsCommandTimeoutOrFail(commandResponse, true))
                    {
                        return false;
                    }
                    return commandResponse.CommandResult == CommunicationResult.Ok;
                }

                Thread.Sleep(mWellScanDelayInMS);
                return true;
            }
                
            if (!response.Contains("off")) //does the instrument need to NOT assume well scan mode?
            {
                var wellScanModeCommand = GetWellScanModeCommand("off");
                var commandResponse = ComPortSendCommandEx(wellScanModeCommand);
                Thread.Sleep(mWellScanDelayInMS);
                if (IsCommandTimeoutOrFail(commandResponse, true))
                {
                    return false;
                }
                return commandResponse.CommandResult == CommunicationResult.Ok;
            }

            Thread.Sleep(mWellScanDelayInMS);
            return true;
        }

        protected Collection<ReaderCommand> GetWavelengthCommands()
        {
            // The read-mode object built from the settings accepts a visitor that collects that
            // mode's wavelength commands; the visitor is given this model.
            var readModeClass = ReadModeFactory.GetReadModeClass(mSettings.ReadMode, mSettings as MaxlineSettings);
            GetWaveLengthCommandsVisitor waveLengthVisitor = new GetWaveLengthCommandsVisitor(this);
            readModeClass.Accept(waveLengthVisitor);
            return waveLengthVisitor.GetCommands();
        }

        public Collection<ReaderCommand> GetLuminescenceWavelengthCommands()
        {
            var readerCommands = new Collection<ReaderCommand>();

            ReadType readType = mSettings.ReadType;
            // Spectrum reads get no emission list. Otherwise one !EMWAVELENGTH carries every
            // spectral sample, with an "All" entry sent as 0: samples 500 and All give
            // "!EMWAVELENGTH 500 0".
            if (readType != ReadType.Spectrum)
            {
                var emission =
                    mReaderCommands[ReaderCommandEnum.EmissionWavelength].Clone() as
                    ReaderCommand;

                var settings = mSettings.WavelengthSettings as MaxlineLuminescenceWavelengthSettings;

                for (int i = 0; i < settings.NumberOfSpectralSamples; ++i)
                {
                    double wavelength = settings.LuminescenceWavelengths[i].IsAll ? 0.0 : settings.LuminescenceWavelengths[i].Wavelength;
                    emission.CommandString += String.Format(CultureInfo.InvariantCulture, " {0}", wavelength);
                }
                readerCommands.Add(emission);
            }
            return readerCommands;
        }

        /// <summary>
        /// Spectrum reads get the sweep command set; every other read type gets the per-sample
        /// emission and excitation set.
        /// </summary>
        public Collection<ReaderCommand> GetFluorescenceWavelengthCommands()
        {
            ReadType readType = mSettings.ReadType;
            if (readType == ReadType.Spectrum)
            {
                return GetFluorescenceSpectrumWavelengthCommands();
            }
            //All and EndPoint Scan
            return GetFluorescenceKineticAndEndpointWavelengthCommands();

        }
        Collection<ReaderCommand> GetFluorescenceSpectrumWavelengthCommands()
        {
            // Sweep wavelength, automatic filter off and emission cutoff wheel position, plus the
            // excitation automatic filter off for an emission sweep. The three initializer entries
            // are added directly, while the fourth goes through AddCommandToList, which drops the
            // null returned for an excitation sweep.
            var commands = new Collection<ReaderCommand>
                          {
                              GetSpectrumWavelengthCommands(),
                              GetAutoFilterCommand(),
                              GetSpectrumEmissionFilterCommand()
                          };

            AddCommandToList(commands, GetExcitationAutoFilterCommand());

            return commands;
        }

        private Collection<ReaderCommand> GetFluorescenceKineticAndEndpointWavelengthCommands()
        {
            // Emission wavelengths, automatic filter off, one cutoff wheel position per sample,
            // then excitation wavelengths; each list has one value per spectral sample in the same
            // sample order.
            var commands = new Collection<ReaderCommand>
                          {   
                              GetEmissionWavelengthCommand(),
                              GetAutoFilterCommand(),
                              GetEmissionFilterCommand(),
                              GetExcitationWavelengthCommand()
                          };

            return commands;
        }

        public ReaderCommand GetAbsorbanceWavelengthCommand()
        {
            var emission =
                mReaderCommands[ReaderCommandEnum.Wavelength].Clone() as
                ReaderCommand;

            // Spectrum reads return null, which AddCommandToList skips. Otherwise each sample
            // wavelength is appended, followed by the path-check pair for endpoint absorbance with
            // path check: 405 and 620 with path check give "!WAVELENGTH 405 620 900 998".
            ReadType readType = mSettings.ReadType;
            if (readType == ReadType.Spectrum)
            {
                emission = null;
            }
            else
            {
                var settings = mSettings.WavelengthSettings as MaxlineAbsorbanceWavelengthSettings;
                string value = string.Empty;
                for (int i = 0; i < settings.NumberOfSpectralSamples; ++i)
                {
                    value += " " + settings.WavelengthList[i].Wavelength;
                }
                //For a Reference Read: Path Check = yes we need to add two additional wavelengths 900 and 998
                if (mSettings.ReadType == ReadType.Endpoint && mSettings.ReadMode == ReadMode.Absorbance
                    && (mSettings as MaxlineSettings).PathCheckSettings.IsPathCheckSelected)
                {
                    value += GetWavelengthValuesForPathCheck();
                }

                emission.CommandString += value;
            }
            return emission;
        }

        /// <summary>
        /// Starts with a space so it can be appended directly; an override also changes the cuvette
        /// reference wavelength command below.
        /// </summary>
        protected virtual string GetWavelengthValuesForPathCheck()
        {
            return " 900 998";
        }


        /// <summary>
        /// Reference command carrying only the path-check wavelengths, which is "!WAVELENGTH 900
        /// 998" with the default values.
        /// </summary>
        protected virtual ReaderCommand GetCuvetteRefWavelengthCommand()
        {
            var emission = mReaderCommands[ReaderCommandEnum.Wavelength].Clone() as ReaderCommand;
           
            string value = GetWavelengthValuesForPathCheck(); 
            emission.CommandString += value;

            return emission;
        }

        /// <summary>
        /// "!READTYPE ABSCUV": the path-check reference is always set up as an absorbance cuvette
        /// read, whatever the plate settings say.
        /// </summary>
        protected virtual ReaderCommand GetCuvetteRefReadTypeCommand()
        {
            var readType = mReaderCommands[ReaderCommandEnum.ReadType].Clone() as ReaderCommand;
            readType.CommandString += " ABSCUV";
            return readType;
        }

        /// <summary>
        /// Cloned so the DATA argument never sticks to the shared !CLEAR template, which
        /// ClearErrorLog sends bare.
        /// </summary>
        protected ReaderCommand GetClearCommand()
        {
            var command = mReaderCommands[ReaderCommandEnum.Clear].Clone() as ReaderCommand;
            command.CommandString += " DATA";
            return command;
        }

        /// <summary>
        /// The read type comes from a visitor over the read-mode object, which is handed the
        /// template table and the settings directly.
        /// </summary>
        protected virtual ReaderCommand GetReadTypeCommand()
        {
            var readModeClass = ReadModeFactory.GetReadModeClass(mSettings.ReadMode, mSettings as MaxlineSettings);
            GetReadTypeCommandVisitor readTypeVisitor = new GetReadTypeCommandVisitor(mReaderCommands, mSettings);
            readModeClass.Accept(readTypeVisitor);
            return readTypeVisitor.GetCommand();
        }

        /// <summary>
        /// Returned uncloned; the shown callers only add it to lists and never change it.
        /// </summary>
        protected ReaderCommand GetReadCommand()
        {
            return mReaderCommands[ReaderCommandEnum.Read];
        }

        /// <summary>
        /// The read type for !MODE: ENDPOINT, KINETIC with the interval in seconds and the number
        /// of reads, or a spectrum with its start, step and number of wavelengths (EXSPECTRUM or
        /// EMSPECTRUM for a fluorescence excitation or emission sweep).
        /// </summary>
        protected ReaderCommand GetModeCommand()
        {
            return MaxlineModeCommand.Build(mReaderCommands[ReaderCommandEnum.Mode], mSettings);
        }

        /// <summary>
        /// Normal carriage speed is sent as 8, any other setting as 1.
        /// </summary>
        protected virtual ReaderCommand GetCarriageSpeedCommand()
        {
            string speed = (mSettings as MaxlineSettings).MoreSettings.CarriageSpeed == SettingsModel.CarriageSpeed.Normal ? "8" : "1";
            var carriageSpeed =
                mReaderCommands[ReaderCommandEnum.CSpeed].Clone() as
                ReaderCommand;
            carriageSpeed.CommandString += " " + speed;
            return carriageSpeed;
        }

        /// <summary>
        /// Only absorbance reads get a !SPEED command: ON for spectrum, endpoint or kinetic reads
        /// when speed read is both supported and enabled, OFF otherwise. Other read modes return an
        /// empty list, which adds nothing to the group.
        /// </summary>
        protected Collection<ReaderCommand> GetSpeedCommand()
        {
            var commands = new Collection<ReaderCommand>();
            var command =
                mReaderCommands[ReaderCommandEnum.Speed].Clone() as
                ReaderCommand;

            if (mSettings.ReadMode == ReadMode.Absorbance)
            {
                switch (mSettings.ReadType)
                {
                    case ReadType.Spectrum:
                    case ReadType.Endpoint:
                    case ReadType.Kinetic:
                        var settings = mSettings as MaxlineSettings;
                        var sr = settings.SpeedReadSettings;
                        command.CommandString += (settings.IsSpeedReadSupported && sr.SpeedReadEnabled) ? " ON" : " OFF";
                        commands.Add(command);
                        break;
                    default:
                        command.CommandString += " OFF";
                        commands.Add(command);
                        break;
                }
            }
            return commands;
        }

        /// <summary>
        /// Spectrum and well-scan reads always use WAVELENGTH order; other read types follow the
        /// ReadOrder setting, COLUMN or WAVELENGTH.
        /// </summary>
        protected ReaderCommand GetOrderCommand()
        {
            var order =
                mReaderCommands[ReaderCommandEnum.Order].Clone() as
                ReaderCommand;

            switch (mSettings.ReadType)
            {
                case ReadType.Spectrum:
                case ReadType.WellScan:
                    order.CommandString += " " + "WAVELENGTH";
                    break;
                default:
                    string orderString = ((mSettings as MaxlineSettings).MoreSettings.ReadOrder == ReadOrder.Column) ?
                            " COLUMN" : " WAVELENGTH";
                    order.CommandString += orderString;
                    break;
            }
            return order;
        }

        /// <summary>
        /// Sends "!PMTCAL OFF" for every later data set, whatever the read mode.
        /// </summary>
        Collection<ReaderCommand> GetCalibrateOffCommand()
        {
            var calibrateOffCommands = new Collection<ReaderCommand>();
            var command =
                mReaderCommands[ReaderCommandEnum.PmtCalibration].Clone() as
                ReaderCommand;
            command.CommandString += " OFF";
            calibrateOffCommands.Add(command);

            return calibrateOffCommands;
        }
      
       
        protected Collection<ReaderCommand> GetCalibrateCommand()
        {
            // Recomputed on every call, so building a start group also decides whether
            // air-calibration progress messages appear for that read.
            mIsAirCalibrationRequired = false;
            var calibrationCommands = new Collection<ReaderCommand>();

            switch(mSettings.ReadMode)
            {
                case ReadMode.Absorbance:
                    ReaderCommand absCommand =
                mReaderCommands[ReaderCommandEnum.Calibration].Clone() as
                ReaderCommand;

                string absValue = string.Empty;
                var settings = mSettings as MaxlineSettings;
                // Absorbance: a spectrum sends OFF when calibration is off or speed read is on,
                // otherwise ONCE. Other read types send ON for kinetic and ONCE otherwise when the
                // setting is On, ONCE when it is Once, and OFF when it is Off. Any value but OFF
                // sets mIsAirCalibrationRequired.
                if (mSettings.ReadType == ReadType.Spectrum)
                {
                    if (settings.CalibrateInterval == CalibrationIntervalType.Off || settings.SpeedReadSettings.SpeedReadEnabled)
                    {
                        absValue = "OFF";
                    }
                    else
                    {
                        absValue = "ONCE";
                        mIsAirCalibrationRequired = true;
                    }
                }
                else
                {
                    if (settings.CalibrateInterval == CalibrationIntervalType.On)
                    {
                        absValue = (mSettings.ReadType == ReadType.Kinetic) ? "ON" : "ONCE";
                        mIsAirCalibrationRequired = true;
                    }
                    else if (settings.CalibrateInterval == CalibrationIntervalType.Once)
                    {
                        absValue = "ONCE";
                        mIsAirCalibrationRequired = true;
                    }
                    else
                    {
                        absValue = "OFF";
                    } 
                }
                absCommand.CommandString += " " + absValue;
                calibrationCommands.Add(absCommand);

                break;
            case ReadMode.Fluorescence:
            case ReadMode.Luminescence:
            case ReadMode.FluorescencePolarization:
                case ReadMode.TimeResolved:
                    ReaderCommand command =
                        mReaderCommands[ReaderCommandEnum.PmtCalibration].Clone() as
                        ReaderCommand;

                string value = string.Empty;
                var maxlineSettings = mSettings as MaxlineSettings;
                // PMT calibration uses a different mapping: On sends ON, Once sends ONCE for
                // kinetic reads but ON for the rest, and Off sends OFF. Read modes outside both
                // case groups return an empty list.
                if (maxlineSettings.CalibrateInterval == CalibrationIntervalType.On)
                {
                    value = "ON";
                    mIsAirCalibrationRequired = true;
                }
                else if (maxlineSettings.CalibrateInterval == CalibrationIntervalType.Once)
                {
                    value = (mSettings.ReadType == ReadType.Kinetic) ? "ONCE" : "ON";
                    mIsAirCalibrationRequired = true;
                }
                else 
                {
                    value = "OFF";
                }
                command.CommandString += " " + value;
                calibrationCommands.Add(command);
                break;
            }
            return calibrationCommands;
        }

        /// <summary>
        /// When the start group is built, EnqueueStartReadCommands has just set the index to −1, so
        /// the first point requested is 0; after the first transfer raises the index to 0, the next
        /// group asks for point 1.
        /// </summary>
        protected virtual Collection<ReaderCommand> GetPlatePositionCommands()
        {
                return new Collection<ReaderCommand>
                          {
                              GetXPosCommand(mDataSetIndex + 1), // on first read mDataSetIndex == 0, on second read mDataSetIndex == 1 and so on
                              GetYPosCommand(mDataSetIndex + 1)  // so we have to increment to align with the DataSetIndexes
                          };
        }

        protected ReaderCommand GetXPosCommand(int dataSetIndex)
        {
            PlateDescriptor plate = mSettings.Plate;

            int numberOfCols = plate.NumberOfCols;
            double x;
            var readType = mSettings.ReadType;
            // Well scans shift the first well's centre by the point's column in the scan pattern,
            // measured from the pattern's centre. With density 3 the centre index is (int)1.5 = 1,
            // so x indices 0, 1 and 2 shift by −1, 0 and +1 times PointSpacing; other read types
            // use the first well's centre.
            if (readType == ReadType.WellScan)
            {
                var settings = (((MaxlineSettings)GetReaderSettings()).TimeBasedSettings as MaxlineWellScanSettings);
                int xIndex = settings.GetWellScanPoint(dataSetIndex).XIndex;
                int center = (int)(.5 * settings.SelectedDensity);
                x = plate.CenterOfFirstWellX + (settings.PointSpacing * (xIndex - center));
            }
            else
            {
                x = plate.CenterOfFirstWellX;
            }
            // Appends start, well pitch and the plate's full column count, with the start in the
            // custom format "#.000" and the invariant culture; the strip command narrows the
            // columns.
            string xs = String.Format(
                CultureInfo.InvariantCulture,
                " {0:#.000} {1} {2}",
                x,
                plate.DistanceBetweenWellsX,
                numberOfCols);

            var xPosCommand =
                mReaderCommands[ReaderCommandEnum.XPos].Clone() as
                ReaderCommand;

            xPosCommand.CommandString += xs;

            return xPosCommand;
        }

        protected virtual ReaderCommand GetYPosCommand(int dataSetIndex)
        {
            PlateDescriptor plate = mSettings.Plate;

            ReadAreaSettings rs =
                (mSettings as MaxlineSettings).ReadAreaSettings;

            // Rows come from the read area, inclusive: zero-based rows 2 through 5 give 4.
            int numberOfRows = rs.EndingWell.RowIndex - rs.StartingWell.RowIndex + 1;
            double y;

            var readType = mSettings.ReadType;
            if (readType == ReadType.WellScan)
            {
                var settings = (((MaxlineSettings)GetReaderSettings()).TimeBasedSettings as MaxlineWellScanSettings);
                int yIndex = settings.GetWellScanPoint(dataSetIndex).YIndex;
                int center = (int)(.5 * settings.SelectedDensity);
                y = plate.CenterOfFirstWellY + (settings.PointSpacing * (yIndex - center));
            }
            else
            {
                y = plate.CenterOfFirstWellY;
            }
                // The start moves down by the pitch times the starting row, applied after any
                // well-scan offset: pitch 9 and starting row 2 add 18.
                double startingY = plate.DistanceBetweenWellsY * rs.StartingWell.RowIndex;
                y = y + startingY;

            string ys = String.Format(
                CultureInfo.InvariantCulture,
                " {0:#.000} {1} {2}",
                y,
                plate.DistanceBetweenWellsY,
                numberOfRows);

            var yPosCommand =
                mReaderCommands[ReaderCommandEnum.YPos].Clone() as
                ReaderCommand;
            yPosCommand.CommandString += ys;

            return yPosCommand;
        }

        protected ReaderCommand GetStripCommand()
        {
            ReadAreaSettings ras = (mSettings as MaxlineSettings).ReadAreaSettings;
            // Sends the first column one-based and the column count: zero-based columns 2 through
            // 5 give " 3 4".
            int numberOfColumns = ras.EndingWell.ColumnIndex - ras.StartingWell.ColumnIndex + 1;

            string str = String.Format(
                CultureInfo.InvariantCulture, " {0} {1}",
                ras.StartingWell.ColumnIndex + 1,
                numberOfColumns);

            var strip =
                mReaderCommands[ReaderCommandEnum.Strip].Clone() as
                ReaderCommand;

            strip.CommandString += str;

            return strip;
        }

        protected Collection<ReaderCommand> GetReadShakeCommands()
        {
            var readerSettings = (MaxlineSettings)GetReaderSettings();

            var automixSettings = readerSettings.AutomixSettings;
            // Five numbers always follow, in seconds: shake before first read, read interval,
            // delay, shake between reads and total reads, which stays 0 here.
            int beforeReadDuration = 0;
            int tReadDelay = 0;
            int tReadInterval = 0;
            int duringReadDuration = 0;
            int tTotalReads = 0;
            var readShakeCommand = GetShakeCommand(ShakeType.Off);

            // Shaking before the first read switches the mode to ON and sets the first number.
            if (automixSettings.BeforeFirstReadSelected)
            {
                beforeReadDuration = automixSettings.BeforeFirstReadDuration;
                readShakeCommand = GetShakeCommand(ShakeType.On);
            }

            var kineticSettings = readerSettings.AutomixSettings as KineticAutomixSettings;

            // Only kinetic reads fill in the interval and delay. An interval of 60 s with 5 s
            // shaking between reads and none before the first gives "!SHAKE ON" and then "!SHAKE 0
            // 60 55 5 0"; with only before-first-read shaking the mode is ONCE and the delay is
            // the whole interval.
            if (mSettings.ReadType == ReadType.Kinetic)
            {
                var timeBasedSettings = mSettings.TimeBasedSettings as MaxlineKineticSettings;
                if (kineticSettings.BetweenReadsSelected || automixSettings.BeforeFirstReadSelected)
                {
                    tReadInterval = (int)timeBasedSettings.TimeIntervalInSeconds;

                    if (kineticSettings.BetweenReadsSelected)
                    {
                        duringReadDuration = kineticSettings.BetweenReadsDuration;
                        readShakeCommand = GetShakeCommand(ShakeType.On);
                    }
                    else if (automixSettings.BeforeFirstReadSelected)
                    {
                        readShakeCommand = GetShakeCommand(ShakeType.Once);
                    }

                    tReadDelay = (int)timeBasedSettings.TimeIntervalInSeconds - duringReadDuration;
                }
            }

            // The mode command comes first, then the timing command.
            var shakeCommands = new Collection<ReaderCommand>();
            shakeCommands.Add(readShakeCommand);

            var shake = mReaderCommands[ReaderCommandEnum.Shake].Clone() as ReaderCommand;

            //Time in seconds
            shake.CommandString += " "
                          + beforeReadDuration + " "
                          + tReadInterval + " "
                          + tReadDelay + " "
                          + duringReadDuration + " "
                          + tTotalReads;
            shakeCommands.Add(shake);

            return shakeCommands;
        }

        /// <summary>
        /// "!USER_NUMBER" with the slot index; callers append a value to write the slot, or send it
        /// as is to read it.
        /// </summary>
        internal ReaderCommand GetUserNumberCommand(int index)
        {
            var command = mReaderCommands[ReaderCommandEnum.UserNumber].Clone() as
                                 ReaderCommand;
            command.CommandString += " ";
            command.CommandString += index.ToString(CultureInfo.InvariantCulture);
            return command;
        }

        /// <summary>
        /// Each case appends its keyword to the clone; an enum value outside the five cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal ReaderCommand GetShakeCommand(ShakeType shakeType)
        {
            var shake = mReaderCommands[ReaderCommandEnum.Shake].Clone() as
                                            ReaderCommand;

            ReaderCommand shakeCommand;
            switch (shakeType)
            {
                case ShakeType.Now:
                    shakeCommand = shake;
                    shakeCommand.CommandString += " NOW";
                    break;
                case ShakeType.Stop:
                    shakeCommand = shake;
                    shakeCommand.CommandString += " STOP";
                    break;
                case ShakeType.Off:
                    shakeCommand = shake;
                    shakeCommand.CommandString += " OFF";
                    break;
                case ShakeType.On:
                    shakeCommand = shake;
                    shakeCommand.CommandString += " ON";
                    break;
                case ShakeType.Once:
                    shakeCommand = shake;
                    shakeCommand.CommandString += " ONCE";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return shake;
        }

        protected Collection<ReaderCommand> GetFlashesPerWellCommand()
        {
            var commands = new Collection<ReaderCommand>();

            // Only fluorescence, luminescence, polarization and time-resolved reads get "!FPW n"
            // with the sensitivity setting's flashes per read; absorbance gets an empty list.
            switch (mSettings.ReadMode)
            {
                case ReadMode.Fluorescence:
                case ReadMode.Luminescence:
                case ReadMode.FluorescencePolarization:
                case ReadMode.TimeResolved:
                    var settings = mSettings as MaxlineSettings;
                    var sensitivitySettings = settings.SensitivitySettings;

                    var flashesPerWellCommand = mReaderCommands[ReaderCommandEnum.FlashesPerWell].Clone() as
                                            ReaderCommand;
                    flashesPerWellCommand.CommandString += String.Format(CultureInfo.InvariantCulture, " {0}", sensitivitySettings.FlashesPerRead);
                    commands.Add(flashesPerWellCommand);
                    break;
            }

            return commands;
        }

        protected Collection<ReaderCommand> GetReadFromTopCommand()
        {
            var commands = new Collection<ReaderCommand>();

            switch (mSettings.ReadMode)
            {
                case ReadMode.Fluorescence:
                case ReadMode.Luminescence:
                case ReadMode.FluorescencePolarization:
                case ReadMode.TimeResolved:
                    var readFromTopCommand = mReaderCommands[ReaderCommandEnum.ReadFromTop].Clone() as
                                            ReaderCommand;

                    // A plate that is not clear-bottom sends OFF and a clear-bottom plate sends
                    // ON; only the four non-absorbance modes get this command.
                    if (!mSettings.Plate.Microplate.PlateSpecification.IsClearBottom)
                    {
                        readFromTopCommand.CommandString += " OFF";
                    }
                    else
                    {
                        readFromTopCommand.CommandString += " ON";
                    }
                    commands.Add(readFromTopCommand);
                    break;
            }

            return commands;
        }

        protected Collection<ReaderCommand> GetPmtCommands()
        {
            var commands = new Collection<ReaderCommand>();

            switch (mSettings.ReadMode)
            {
                case ReadMode.Fluorescence:
                case ReadMode.Luminescence:
                case ReadMode.FluorescencePolarization:
                case ReadMode.TimeResolved:
                    var settings = mSettings as MaxlineSettings;
                    var sensitivitySettings = settings.SensitivitySettings;

                    // Nothing is sent unless the sensitivity settings support PMT commands.
                    // Dynamic gain sends only "!AUTOPMT ON"; any other setting sends "!AUTOPMT
                    // OFF" and then "!PMT" with HIGH, MED, LOW or, for anything else, the numeric
                    // voltage.
                    if (sensitivitySettings.IsPMTCommandsSupported)
                    {
                        if (sensitivitySettings.PmtGainSetting == PmtSettingType.Dynamic)
                        {
                            ReaderCommand autoCommand =
                                mReaderCommands[ReaderCommandEnum.AutoPmt].Clone() as
                                ReaderCommand;
                            autoCommand.CommandString += " ON";
                            commands.Add(autoCommand);
                        }
                        else
                        {
                            ReaderCommand autoCommand =
                                mReaderCommands[ReaderCommandEnum.AutoPmt].Clone() as
                                ReaderCommand;
                            autoCommand.CommandString += " OFF";
                            commands.Add(autoCommand);

                            string value;
                            switch (sensitivitySettings.PmtGainSetting)
                            {
                                case PmtSettingType.High:
                                    value = " HIGH";
                                    break;
                                case PmtSettingType.Medium:
                                    value = " MED";
                                    break;
                                case PmtSettingType.Low:
                                    value = " LOW";
                                    break;
                                default:
                                    value = String.Format(CultureInfo.InvariantCulture, " {0}",sensitivitySettings.PmtVoltage);
                                    break;
                            }
                            ReaderCommand pmtCommand =
                                mReaderCommands[ReaderCommandEnum.Pmt].Clone() as
                                ReaderCommand;
                            pmtCommand.CommandString += value;
                            commands.Add(pmtCommand);
                        }
                    }
                    break;
            }

            return commands;
        }

        /// <summary>
        /// Used by the absorbance, fluorescence (kinetic mode), and luminescence read modes to set the filter of the reader to off.
        /// </summary>
        /// <returns></returns>
        private ReaderCommand GetAutoFilterCommand()
        {
            var autoFilterCommand = mReaderCommands[ReaderCommandEnum.AutoFilter].Clone() as
                                  ReaderCommand;
            autoFilterCommand.CommandString += " " + "OFF";
            return autoFilterCommand;
        }

        /// <summary>
        /// Used by fluorescence (Spectrum mode) to set the excitation filter of the reader to off.
        /// </summary>
        /// <returns></returns>
        private ReaderCommand GetExcitationAutoFilterCommand()
        {
            ReaderCommand command = null;

            // Only an emission sweep gets "!AUTOFILTER EX OFF"; otherwise null is returned, and
            // the caller skips it.
            if ((mSettings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings).mExcitationEmissionType == ExcitationEmission.EmissionSweep)
            {
                command = mReaderCommands[ReaderCommandEnum.AutoFilter].Clone() as
                                     ReaderCommand;
                command.CommandString += " " + "EX OFF";
            }

            return command;
        }

        /// <summary>
        /// Used by fluorescence (spectrum mode) to set the filter position (cutoff).
        /// </summary>
        /// <returns></returns>
        private ReaderCommand GetSpectrumEmissionFilterCommand()
        {
            var command = mReaderCommands[ReaderCommandEnum.EmissionFilter].Clone() as
                                 ReaderCommand;
            var settings = mSettings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
            double cutoff; 
            // An excitation sweep uses CutoffFilter and an emission sweep EmissionCutoffFilter;
            // EmissionCutoff maps the cutoff to a wheel position for the configured filter type.
            if (settings.mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
            {
                cutoff = settings.CutoffFilter; 
            }
            else
            {
                cutoff = settings.EmissionCutoffFilter;
            }
            var cutoffWheel = new EmissionCutoff(mSettings.WavelengthSettings.CutoffFilterType);

            int emissionWheelPosition = cutoffWheel.MapCutoffFilterValueToFilterWheelPosition(cutoff);

            command.CommandString += String.Format(CultureInfo.InvariantCulture, " {0}", emissionWheelPosition);
            return command;
        }

        /// <summary>
        /// Used by all fluorescence modes (except spectrum) to set the filter position (cutoff).
        /// </summary>
        /// <returns></returns>
        private ReaderCommand GetEmissionFilterCommand()
        {
            var command = mReaderCommands[ReaderCommandEnum.EmissionFilter].Clone() as
                                          ReaderCommand;

            var settings = mSettings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;

            var cutoffWheel = new EmissionCutoff(mSettings.WavelengthSettings.CutoffFilterType);
            // One wheel position per spectral sample, in sample order.
            for (int i = 0; i < settings.NumberOfSpectralSamples; ++i)
            {
                double cutoff = settings.WavelengthList[i].CutoffFilter;
                int emissionWheelPosition = 
                    cutoffWheel.MapCutoffFilterValueToFilterWheelPosition(cutoff);
                command.CommandString += String.Format(CultureInfo.InvariantCulture, " {0}", emissionWheelPosition);
            }
            return command;
        }

        /// <summary>
        /// Used by all fluorescence read modes (except spectrum) to set the emission wavelength.
        /// </summary>
        /// <returns></returns>
        private ReaderCommand GetEmissionWavelengthCommand()
        {
            var command = mReaderCommands[ReaderCommandEnum.EmissionWavelength].Clone() as
                                    ReaderCommand;
            
            var settings = mSettings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;

            for (int i = 0; i < settings.NumberOfSpectralSamples; ++i)
            {
                double wavelength = settings.WavelengthList[i].EmissionWavelength;
                command.CommandString += String.Format(CultureInfo.InvariantCulture, " {0}", wavelength);
            }
            return command;
        }
             
        /// <summary>
        /// Used by all fluorescence read modes (except spectrum) to set the excitation wavelength.
        /// </summary>
        /// <returns></returns>
        private ReaderCommand GetExcitationWavelengthCommand()
        {
            var command = mReaderCommands[ReaderCommandEnum.ExcitationWavelength].Clone() as
                                    ReaderCommand;
            
            var settings = mSettings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;

            for (int i = 0; i < settings.NumberOfSpectralSamples; ++i)
            {
                double wavelength = settings.WavelengthList[i].ExcitationWavelength;
                command.CommandString += String.Format(CultureInfo.InvariantCulture, " {0}", wavelength);
            }
            return command;
        }

        /// <summary>
        /// Used by fluorescence spectrum mode to set the emission or excitation wavelength.
        /// </summary>
        /// <returns></returns>
        private ReaderCommand GetSpectrumWavelengthCommands()
        {
            var settings = mSettings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
            // The sweep type selects both command and value: an emission sweep sends
            // "!EMWAVELENGTH" with EmissionValue, an excitation sweep "!EXWAVELENGTH" with
            // ExcitationValue.
            var command = (settings.mExcitationEmissionType == ExcitationEmission.EmissionSweep) ? mReaderCommands[ReaderCommandEnum.EmissionWavelength].Clone() as
                                ReaderCommand :
                                mReaderCommands[ReaderCommandEnum.ExcitationWavelength].Clone() as
                                ReaderCommand;

            double wavelength = (settings.mExcitationEmissionType == ExcitationEmission.ExcitationSweep) ? settings.ExcitationValue : settings.EmissionValue;
            command.CommandString += String.Format(CultureInfo.InvariantCulture, " {0}", wavelength);

            return command;
        }

        protected ReaderCommand GetReadStageCommand()
        {
            var settings = (mSettings as MaxlineSettings).SensitivitySettings;
            // Null sensitivity settings give a null command, which the start group skips;
            // otherwise BOT or TOP follows IsReadFromBottom.
            if (settings != null)
            {
                var readStageCommand = mReaderCommands[ReaderCommandEnum.ReadStage].Clone() as
                                       ReaderCommand;

                readStageCommand.CommandString += (settings.IsReadFromBottom ? " BOT" : " TOP");
                return readStageCommand;
            }
            return null;
        }

        /// <summary>
        /// Uncloned template; the polling loop sends it once for each data set the queue reports.
        /// </summary>
        internal ReaderCommand GetTransferCommand()
        {
            return mReaderCommands[ReaderCommandEnum.Transfer];
        }

        public ReaderCommand GetNvramCommand()
        {
            // A fresh clone each call, so callers can append arguments without touching the
            // template.
            return mReaderCommands[ReaderCommandEnum.Nvram].Clone() as
                                  ReaderCommand;
        }


        internal Collection<ReaderCommand> GetInitializationCommands()
        {
            // Cancel any run, clear data, then open; Initialize waits for idle after each of them.
            var initializationCommands = new Collection<ReaderCommand>
                                                      {
                                                          GetReaderCommand(ReaderCommandEnum.Cancel),
                                                          GetClearCommand(),
                                                          GetReaderCommand(ReaderCommandEnum.Open)
                                                      };
            return initializationCommands;
        }

        internal Collection<ReaderCommand> GetStartReadCommands()
        {
            // Plate settings use the full plate sequence; any other settings type is treated as a
            // cuvette read.
            if (mSettings.SettingsType == SettingsType.Plate)
            {
                return GetPlateStartReadCommands();
            }
            else
            {
                return GetCuvetteStartReadCommands();
            }
        }

        protected virtual Collection<ReaderCommand> GetPathCheckCuvetteReferenceCommands()
        {
            // Clear, absorbance-cuvette read type, path-check wavelengths, mode from the current
            // settings, then read, in that order.
            var commands = new Collection<ReaderCommand>();
            AddCommandToList(commands, GetClearCommand());
            AddCommandToList(commands, GetCuvetteRefReadTypeCommand());
            AddCommandToList(commands, GetCuvetteRefWavelengthCommand());
            

            AddCommandToList(commands, GetModeCommand());
            AddCommandToList(commands, GetReadCommand());

            return commands;
        }

        protected virtual Collection<ReaderCommand> GetCuvetteStartReadCommands()
        {
                var commands = new Collection<ReaderCommand>();

                // Cuvette reads leave out positioning, shaking, strip, carriage speed, calibration
                // and order; null or empty parts are skipped by the Add helpers.
                AddCommandToList(commands, GetClearCommand());
                AddCommandToList(commands, GetReadTypeCommand());
                AddCommandsToList(commands, GetFlashesPerWellCommand());
                AddCommandsToList(commands, GetPmtCommands());
                AddCommandsToList(commands, GetWavelengthCommands()); 

                AddCommandToList(commands, GetModeCommand());
                AddCommandsToList(commands, GetSpeedCommand());
                AddCommandToList(commands, GetReadCommand());

                return commands;
        }

        protected virtual Collection<ReaderCommand> GetPlateStartReadCommands()
        {
            var commands = new Collection<ReaderCommand>();

            // The setting commands go out in this order and the group ends with !READ. The
            // well-scan mode query carries a response handler that may switch the mode
            // mid-sequence, and SendCommandsToReader stops at the first failing command, so
            // nothing after it, including !READ, is sent.
            AddCommandToList(commands, GetClearCommand());
            AddCommandToList(commands, GetReadTypeCommand());
            AddCommandToList(commands, GetReadStageCommand());
            AddCommandToList(commands, GetWellScanModeCommand());
            AddCommandsToList(commands, GetPlatePositionCommands());
            AddCommandsToList(commands, GetReadShakeCommands());
            AddCommandToList(commands, GetStripCommand());
            AddCommandToList(commands, GetCarriageSpeedCommand());
            AddCommandsToList(commands, GetReadFromTopCommand());
            AddCommandsToList(commands, GetFlashesPerWellCommand());
            AddCommandsToList(commands, GetPmtCommands());
            AddCommandsToList(commands, GetWavelengthCommands());
                //Must follow flashes per well command due to Luminescence limitations.
            AddCommandsToList(commands, GetCalibrateCommand());
            AddCommandToList(commands, GetModeCommand());
            AddCommandToList(commands, GetOrderCommand());
            AddCommandsToList(commands, GetSpeedCommand());
            AddCommandToList(commands, GetReadCommand());
            
            return commands;
        }

        internal Collection<ReaderCommand> GetReadNextDataSetCommands()
        {
            var commands = new Collection<ReaderCommand>();

            // Move to the next well-scan point, turn shaking and PMT calibration off, send the
            // same strip and read again; read type, wavelength and mode commands are not resent.
            AddCommandsToList(commands, GetPlatePositionCommands());
            AddCommandToList(commands, GetShakeCommand(ShakeType.Off)); //always turn off after the first read to save time
            AddCommandsToList(commands, GetCalibrateOffCommand()); 
            AddCommandToList(commands, GetStripCommand());
            AddCommandToList(commands, GetReadCommand());

            return commands;
        }

        protected static void AddCommandsToList(Collection<ReaderCommand> commands, Collection<ReaderCommand> commandsToAdd)
        {
            // Null entries are skipped, so builders can return null for "not applicable", and an
            // empty collection adds nothing; the collection itself must not be null, or foreach
            // throws.
            foreach (ReaderCommand commandItem in commandsToAdd)
            {
                if (commandItem != null)
                {
                    commands.Add(commandItem);
                }
            }
        }

        protected static void AddCommandToList(Collection<ReaderCommand> commands, ReaderCommand commandToAdd)
        {
            // Lets single-command builders return null when the command does not apply to the
            // current settings.
            if (commandToAdd != null)
            {
                commands.Add(commandToAdd);
            }
        }

        protected virtual void ConstructCommandList()
        {

            // Every template uses '>' as its only terminator character. Templates stay unchanged
            // in mReaderCommands; builders Clone them before appending arguments.
            char[] MaxlineTerminators = new char[] {'>'};
                        
            mReaderCommands.Add(ReaderCommandEnum.AutoFilter, new ReaderCommand("!AUTOFILTER", 10000, MaxlineTerminators , 1));
            mReaderCommands.Add(ReaderCommandEnum.AutoPmt, new ReaderCommand("!AUTOPMT", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Baud, new ReaderCommand("!BAUD", 10000, MaxlineTerminators, 1));
            
            
            mReaderCommands.Add(ReaderCommandEnum.Calibration, new ReaderCommand("!CALIBRATE", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Cancel, new ReaderCommand("!CANCEL", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Clear, new ReaderCommand("!CLEAR", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Close, new ReaderCommand("!CLOSE", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.CSpeed, new ReaderCommand("!CSPEED", 10000, MaxlineTerminators, 1));
            // The cuvette calibration template already carries its arguments, so
            // SendCalibrationCommand sends it without changes, as it does !AIR_CAL.
            mReaderCommands.Add(ReaderCommandEnum.CuvetteCalibration, new ReaderCommand("!REFERENCE 200 1000", 15000, MaxlineTerminators, 1));
            
            mReaderCommands.Add(ReaderCommandEnum.EmissionFilter, new ReaderCommand("!EMFILTER", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.EmissionWavelength, new ReaderCommand("!EMWAVELENGTH", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.Error, new ReaderCommand("!ERROR", 10000, MaxlineTerminators, 2));
            mReaderCommands.Add(ReaderCommandEnum.ExcitationWavelength, new ReaderCommand("!EXWAVELENGTH", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.FlashesPerWell, new ReaderCommand("!FPW", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.Initialize, new ReaderCommand("!INIT", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.Mode, new ReaderCommand("!MODE", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Nvram, new ReaderCommand("!NVRAM", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.Open, new ReaderCommand("!OPEN", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Order, new ReaderCommand("!ORDER", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.PlateCalibration, new ReaderCommand("!AIR_CAL", 15000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Pmt, new ReaderCommand("!PMT", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.PmtCalibration, new ReaderCommand("!PMTCAL", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.Queue, new ReaderCommand("!QUEUE", 5000, MaxlineTerminators, 2));

            mReaderCommands.Add(ReaderCommandEnum.Read, new ReaderCommand("!READ", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.ReadFromTop, new ReaderCommand("!TOP", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.ReadStage, new ReaderCommand("!READSTAGE", 20000, MaxlineTerminators, 2));
            mReaderCommands.Add(ReaderCommandEnum.ReadType, new ReaderCommand("!READTYPE", 10000, MaxlineTerminators, 2));
            mReaderCommands.Add(ReaderCommandEnum.Resend, new ReaderCommand("!RESEND", 10000, MaxlineTerminators , 1));
            mReaderCommands.Add(ReaderCommandEnum.Reset, new ReaderCommand("!RESET", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.Shake, new ReaderCommand("!SHAKE", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Speed, new ReaderCommand("!SPEED", 10000, MaxlineTerminators, 2));
            mReaderCommands.Add(ReaderCommandEnum.Status, new ReaderCommand("!STATUS", 5000, MaxlineTerminators, 2));
            mReaderCommands.Add(ReaderCommandEnum.Strip, new ReaderCommand("!STRIP", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Tag, new ReaderCommand("!TAG", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.Temp, new ReaderCommand("!TEMP", 10000, MaxlineTerminators, 2));
            mReaderCommands.Add(ReaderCommandEnum.Transfer, new ReaderCommand("!TRANSFER", 38000, MaxlineTerminators, 2));

            mReaderCommands.Add(ReaderCommandEnum.UserNumber, new ReaderCommand("!USER_NUMBER", 10000, MaxlineTerminators, 2));

            mReaderCommands.Add(ReaderCommandEnum.XPos, new ReaderCommand("!XPOS", 10000, MaxlineTerminators, 1));
            mReaderCommands.Add(ReaderCommandEnum.YPos, new ReaderCommand("!YPOS", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.Wavelength, new ReaderCommand("!WAVELENGTH", 10000, MaxlineTerminators, 1));

            mReaderCommands.Add(ReaderCommandEnum.WellScanMode, new ReaderCommand("!WELLSCANMODE", 12000, MaxlineTerminators, 2));
            mReaderCommands.Add(ReaderCommandEnum.PathCheckWaterConstant, new ReaderCommand("!PATHCAL", 10000, MaxlineTerminators, 2));
        }

        protected void EnqueuePathCheckCuvetteReferenceCommands()
        {
            var commands = GetPathCheckCuvetteReferenceCommands();
            // Queued as a cuvette group expecting one data set, so SendStartReadCommands switches
            // parsing to the cuvette parsers when it dequeues it. The SyncRoot lock is the same
            // one SendStartReadCommands takes.
            var group = new QueuedReaderCommandGroup(commands);
            group.PlateOrCuvetteSet = SettingsType.Cuvette;
            group.ExpectedNumberOfDataSets = 1;
            lock (((System.Collections.ICollection)mCommandsToSendQueue).SyncRoot)
            {
                mCommandsToSendQueue.Enqueue(group);
            }
        }

        override protected void EnqueueStartReadCommands()
        {
            // Index −1 means no data set has arrived yet; the commands are built right after, so
            // their position commands ask for point 0.
            mDataSetIndex = -1;

            var commands = GetStartReadCommands();
            var group = new QueuedReaderCommandGroup(commands);
            group.PlateOrCuvetteSet = mSettings.SettingsType;

            // A spectrum with 31 wavelengths expects 31 data sets and a kinetic read with 10 time
            // samples expects 10; the polling loop stops asking for data once that many have
            // arrived.
            if (mSettings.ReadType == ReadType.Spectrum)
                group.ExpectedNumberOfDataSets = GetReaderSettings().NumberOfSpectralSamples;
            else
                group.ExpectedNumberOfDataSets = GetReaderSettings().NumberOfTimeSamples;

            lock (((System.Collections.ICollection)mCommandsToSendQueue).SyncRoot)
            {
                mCommandsToSendQueue.Enqueue(group);
            }
        }

        override protected void  SendStartReadCommands()
        {
 	        Collection<ReaderCommand> commandsToSend= null;
 
            // Only one group is taken per call, so two queued groups take two calls.
            lock (((System.Collections.ICollection)mCommandsToSendQueue).SyncRoot)
            {
                if (mCommandsToSendQueue.Count > 0)
                {
                    mReadStartTick = 0;
                    QueuedReaderCommandGroup group = mCommandsToSendQueue.Dequeue();
                    // The group's settings type, not mSettings, selects the parser in
                    // ParseQueueData for the data this group produces.
                    mCurrentSettingsType = group.PlateOrCuvetteSet;
                    commandsToSend = group.CommandsToSend;
                    mExpectedNumberOfDataSets = group.ExpectedNumberOfDataSets;
                }
            }

            if (commandsToSend == null)
            {
                return;
            }

            mDataSetIndex = -1;
            // On success, StatusChangedFromBusyToIdle makes the polling loop look for data even
            // before the instrument reports Measuring; on failure the read ends at once with no
            // data.
            if (SendCommandsToReader(commandsToSend))
            {
                StatusChangedFromBusyToIdle = true;
            }
            else
            {
                SmpLogger.Trace(ReaderBase.MODEL, "[MaxlineModel.SendStartReadCommands] Send read completed", string.Empty); 
                OnReadCompleted(null);
            }
        }

        protected bool SendReadNextDataSetCommands()
        {
            var readType = mSettings.ReadType;

            // Only well scans send a new command group per data set; for other read types nothing
            // is sent and true is returned. After a well-scan group, clearing
            // StatusChangedFromBusyToIdle leaves further data checks to the Measuring status.
            if (readType == ReadType.WellScan)
            {
                Collection<ReaderCommand> commandsToSend = GetReadNextDataSetCommands();
                if (!SendCommandsToReader(commandsToSend))
                {
                    return false;
                }
                StatusChangedFromBusyToIdle = false;
            }
            return true;
        }

        override protected WaitResult WaitForIdle(int queryInterval, int timeout)
        {
            SmpLogger.Trace(ReaderBase.MODEL, "[MaxlineModel.WaitForIdle]", string.Empty); 

            // Polls at most timeout / queryInterval times, e.g. 5000 / 500 = 10. Each pass first
            // waits queryInterval on the dispose event and returns Error if it fires, then sends
            // !STATUS: a timeout or FAIL reply returns Disposed, an Idle mapping returns IsIdle,
            // and using up all passes returns NotIdle.
            WaitResult returnValue = WaitResult.NotIdle;
            int numberOfQueries = timeout / queryInterval;
            for (int i = 0; i < numberOfQueries; i++)
            {
                if (mSyncEvents.DisposeReaderModelEvent.WaitOne(queryInterval, false))
                {
                    return WaitResult.Error;
                }

                ReaderCommand getStatusCommand = GetReaderCommand(ReaderCommandEnum.Status);
                var statusCommandResponse = ComPortSendCommandEx(getStatusCommand);

                if (IsCommandTimeoutOrFail(statusCommandResponse, false))
                {
                    return WaitResult.Disposed;
                }

                MaxlineReaderStatus mappedReaderStatus = ParseStatusResponse(
                                                    statusCommandResponse.ResponseString);

                if (MapToReaderStatus(mappedReaderStatus) == ReaderStatus.Idle)
                {
                    returnValue = WaitResult.IsIdle;
                    break;
                }
            }

            return returnValue;
        }

        private CommandResponse StopRead(object parameters)
        {
            // Drops queued groups first so the polling path cannot start another, zeroes the
            // expected count, marks Cancelling and sends !CANCEL, then signals StopReadEvent and
            // ends the read with no data.
            ClearCommandGroupQueue();

            if (mIsAirCalibrationInProgress)
            {
                mIsAirCalibrationInProgress = false;
            }
            mExpectedNumberOfDataSets = 0;
            Status = ReaderStatus.Cancelling;
            SendCancelCommand();

            mSyncEvents.StopReadEvent.Set();

            OnReadCompleted(null);
            SmpLogger.Trace(ReaderBase.MODEL, "[ReaderModel] Stop read", "");

            return new CommandResponse { Result = CommandResult.Success };
        }

        /// <summary>
        /// Opens or close the drawer.
        /// </summary>
        /// <param name="parameters">ignored.</param>
        /// <returns>CommandResponse object.</returns>
        public CommandResponse OpenOrCloseDrawer(object parameters)
        {
            // Toggles on the drawer state last parsed from a status reply; opening through the
            // toggle skips the wait for idle.
            if (mDrawerStatus == DrawerStatus.Open)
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
        /// Opens the drawer.
        /// </summary>
        /// <param name="parameters">bool</param>
        /// <returns>CommandResponse object.</returns>
        public CommandResponse OpenDrawer(object parameters)
        {
            // Waits for idle unless the parameter is a boxed false: null, a non-bool value or true
            // all mean wait. Nothing is sent when the last parsed state is already Open.
            var waitOnCancel = (parameters == null) || (parameters.GetType() != typeof(bool)) || (bool)parameters;
            if (mDrawerStatus != DrawerStatus.Open)
            {
                OpenDrawer(waitOnCancel);
            }
            return new CommandResponse { Result = CommandResult.Success };
        }


        /// <summary>
        /// Closes the drawer.
        /// </summary>
        /// <param name="parameters">ignored.</param>
        /// <returns>CommandResponse object.</returns>
        public CommandResponse CloseDrawer(object parameters)
        {
            // Close is sent only when the last parsed state is not Closed.
            if (mDrawerStatus != DrawerStatus.Closed)
            {
                CloseDrawer();
            }
            return new CommandResponse { Result = CommandResult.Success };
        }
        protected virtual CommandResponse GetNvramList(object parameters)
        {
            // A fixed list of 13 register names, returned as Response with Success without talking
            // to the instrument; derived models can override it.
            var commandResponse = new CommandResponse { Result = CommandResult.Success };
            var response = new[]
                               {
                                   "Rev", "ExAcc", "ExGrateVal", "EmAcc", "EmGrateVal",
                                   "PMTResult", "PMTCoeff", "RFUScale",
                                   "ExAccBot", "ExGrateValBot", "EmAccBot", "EmGrateValBot", "RFUScaleBot" 
                               };

            commandResponse.Response = response;
            return commandResponse;
        }
        protected virtual CommandResponse NvramUpdate(object parameters)
        {
            // This family allows bottom-read registers, so true is passed on to the update window.
            return ShowNvramUpdate(parameters, true);
        }

        protected CommandResponse ShowNvramUpdate(object parameters, bool isBottomSupported)
        {
            // The parameter must be a Dictionary<string, string> of register values, or null.
            // Null, or a view model that rejects the protocol version, returns Failed without
            // showing a window; any other type makes the cast throw InvalidCastException.
            var registerValues = (Dictionary<string, string>) parameters;
            if (registerValues != null)
            {
                var nvramUpdateViewModel = new NvramUpdateViewModel(this, registerValues);
                if (nvramUpdateViewModel.IsCorrectProtocolVersion)
                {
                    nvramUpdateViewModel.IsBottomReadSupported = isBottomSupported;
                    Window nvramUpdateWindow = new NvramUpdateWindow(nvramUpdateViewModel)
                    {
                        Owner = Application.Current.MainWindow
                    };
                    nvramUpdateWindow.ShowDialog();
                    return new CommandResponse { Result = CommandResult.Success };
                }
            }
            return new CommandResponse { Result = CommandResult.Failed };
        }

        private CommandResponse GetCanReadCuvette(object parameters)
        {
            // Falls back to new plate settings when none are set; the answer is carried as a bool
            // in Response, while Result is always Failed.
            var settings = mSettings as MaxlineSettings ?? NewReaderSettings(SettingsType.Plate) as MaxlineSettings;
            return new CommandResponse {Response = settings != null && settings.IsCuvetteSupported, Result = CommandResult.Failed};
        }


        private CommandResponse StartShake(object parameters)
        {
            // Sends "!SHAKE NOW"; the send outcome is ignored and Success is always returned.
            var shakeCommands = new Collection<ReaderCommand>();

            var shakeCommand = GetShakeCommand(ShakeType.Now);
            shakeCommands.Add(shakeCommand);
            SendCommandsToReader(shakeCommands);

            return new CommandResponse
                       {
                           Result = CommandResult.Success
                       };
        }

        private CommandResponse StopShake(object parameters)
        {
            var shakeCommands = new Collection<ReaderCommand>();

            // Sends "!SHAKE STOP", again ignoring the outcome.
            var shakeCommand = GetShakeCommand(ShakeType.Stop);
            shakeCommands.Add(shakeCommand);
            SendCommandsToReader(shakeCommands);

            return new CommandResponse
                       {
                           Result = CommandResult.Success
                       };
        }

        /// <summary>
        /// Set the temperature to the parameters passed along from the MVC side.
        /// </summary>
        /// <param name="parameters"></param>
        internal CommandResponse SetTemperature(object parameters)
        {
            // The parameter is unboxed as double, so a boxed int or any other type throws
            // InvalidCastException. 37.5 sends "!TEMP 37.5" with one terminating character and
            // reports control on, while 0 reports it off; the change event is raised even if the
            // send failed.
            double temperatureValue = (double) parameters;
            var commands = new Collection<ReaderCommand>();
            
            var command = mReaderCommands[ReaderCommandEnum.Temp].Clone() as ReaderCommand;
            command.NumberOfTerminatingCharacters = 1;
            command.CommandString += " " + temperatureValue.ToString(CultureInfo.InvariantCulture);
            commands.Add(command);
            SendCommandsToReader(commands);
            OnTemperatureControlChanged(new TemperatureControlChangedEventArgs(temperatureValue != TemperatureValueIndicatingOff, temperatureValue));
            return new CommandResponse
                       {
                           Response = true,
                           Result = CommandResult.Success
                       };
        }

        /// <summary>
        /// Retrieves the temperature of the instrument.
        /// </summary>
        /// <param name="parameters">Parameters are ignored.</param>
        /// <returns>Returns the command response with the temperature value.</returns>
        internal CommandResponse GetTemperature(object parameters)
        {
            // Bare "!TEMP" is the query form; GetTemperatureSetPoint and the polling loop read
            // different fields of its reply.
            var command = GetReaderCommand(ReaderCommandEnum.Temp);
            return SendCommandToReader(command);
        }

        protected override void Initialize()
        {

            // Each command is followed by up to ten status polls 500 ms apart. A failed send, a
            // dispose signal or a status timeout stops the sequence, while NotIdle moves on to the
            // next command.
            foreach (ReaderCommand command in GetInitializationCommands())
            {
                var commandResponse = SendCommandToReader(command);

                if (commandResponse.Result != CommandResult.Success)
                {
                    break;
                }

                var result = WaitForIdle(queryInterval: 500, timeout: 5000); 

                if (result == WaitResult.Error)
                    break;

                if (result == WaitResult.Disposed)
                    break;
            }
            //there is a scenario where each of the commands in this list are sent and waitforidle returns a timeout,
            //particularly when reconnecting. Not clear if Status should be updated before returning trueideally should be in idle and not in busy, so we set it here
            StatusChangedFromBusyToIdle = false;
        }

        protected override void GetInitialReaderStatus()
        {
            lock (mReaderLock)
            {
                // The blank command tests the link through the plain send path first. Only a
                // timeout changes Status; any other failure returns and leaves Status as it was.
                ReaderCommand blankCommand = GetReaderCommand(ReaderCommandEnum.Blank);
                var badResponse = ComPortSendCommand(blankCommand);

                if (badResponse.CommandResult != CommunicationResult.Ok)
                {
                    if (badResponse.CommandResult == CommunicationResult.Timeout)
                    {
                        //cause POLL to reset command.
                        Status = ReaderStatus.Timeout;
                    }
                    return;
                }

                ReaderCommand statusCommand = GetReaderCommand(ReaderCommandEnum.Status);
                var statusCommandResponse = ComPortSendCommand(statusCommand);

                if (IsCommandTimeoutOrFail(statusCommandResponse, true))
                {
                    return;
                }
                if (!VerifyCommunicationResult(statusCommandResponse.CommandResult))
                {
                    return;
                }

                // One status reply gives both the instrument state (fourth line) and the drawer
                // state (third line).
                MaxlineReaderStatus mappedReaderStatus = ParseStatusResponse(statusCommandResponse.ResponseString);
                mDrawerStatus = ParseDrawerStatusResponse(statusCommandResponse.ResponseString);
                Status = MapToReaderStatus(mappedReaderStatus);

            }
        }

        private void SendCancelCommand()
        {
            // Sent through SendCommandsToReader, so a timeout or FAIL is logged like any group
            // command.
            var commandList = new Collection<ReaderCommand>
            {
                GetReaderCommand(ReaderCommandEnum.Cancel)
            };

            SendCommandsToReader(commandList);
        }

        internal CommandResponse SendCommandToReader(SerialCommandBase readCommand)
        {
            // Result starts as Success, and only a timeout or a FAIL reply turns it to Failed; a
            // reply with any other non-Ok result, or a null response, still reports Success.
            // Response holds the raw reply string.
            var returnValue = new CommandResponse
                                  {
                                      Result = CommandResult.Success
                                  };
            lock (mReaderLock)
            {
                SerialCommandResponse commandResponse = ComPortSendCommandEx(readCommand);
                if (commandResponse != null)
                {
                    returnValue.Response = commandResponse.ResponseString;
                    if (IsCommandTimeoutOrFail(commandResponse, true))
                    {
                        returnValue.Result = CommandResult.Failed;
                    }
                }
            }
            return returnValue;
        }
        protected virtual bool SendCommandsToReader(IEnumerable<ReaderCommand> readCommands)
        {
            // Stops at the first command that times out or returns FAIL, has a non-Ok result
            // (which sets Status to Error), or whose response handler returns false; later
            // commands are not sent and the cause is logged. It uses the plain send path, so there
            // is no timeout recovery between commands.
            bool result = true;
            lock (mReaderLock) // need to lock in here since SendMeasureCommand does stuff ALSO does lock.
            {
                foreach (var command in readCommands)
                {
                    var response = ComPortSendCommand(command);
                    if (IsCommandTimeoutOrFail(response, true))
                    {
                        result = false;
                        LogCommandDetails("SendCommandsToReader.TimeoutOrFail", command, response);
                        break;
                    }
                    if (response.CommandResult != CommunicationResult.Ok)
                    {
                        result = false;
                        Status = ReaderStatus.Error;
                        LogCommandDetails("SendCommandsToReader.NotOk", command, response);
                        break;
                    }
                    if (command.ResponseHandler != null && !command.ResponseHandler(response.ResponseString))
                    {
                        result = false;
                        LogCommandDetails("SendCommandsToReader.ResponseHandler", command, response);
                        break;
                    }
                }
            }
            return result;
        }
        private static void LogCommandDetails(string reason, ReaderCommand command, SerialCommandResponse response)
        {
            // Two trace lines: the reason with the command text, then the reply text with its
            // result.
            SmpLogger.Trace(ReaderBase.MODEL, "[MaxlineModel.LogCommandsDetails] " + reason, command.CommandString);
            SmpLogger.Trace(ReaderBase.MODEL,  response.ResponseString, response.CommandResult.ToString());
        }
        /// <summary>
        /// This is thread responsible for getting real time data.
        /// Handles the messages of Temperature, Status & Kinetic data
        /// </summary>
        public override void InstrumentPollingThread()
        {
            // Runs until a send reports NotConnected or the dispose event fires; the counter only
            // decides which passes also query temperature.
            uint counter = 0;
            while (true) //poll while the thread is running
            {
                // Temperature is queried when the incremented counter is even, so on passes 2, 4,
                // 6 and so on.
                if (++counter%2 == 0) //toggle between status and temperature
                {
                    //get temperature
                    var tempCommand = GetReaderCommand(ReaderCommandEnum.Temp);
                    if (mCalibrating)
                    {
                        tempCommand.CommandTimeout = 10000; //if calibrating we only poll on long cycle
                    }
                    var serialCommandResponse = ComPortSendCommandEx(tempCommand);
                    if (serialCommandResponse.CommandResult == CommunicationResult.NotConnected)
                    {
                        break; //kill the polling thread
                    }
                    // The third formatted field is the current temperature; shorter replies leave
                    // Temperature unchanged.
                    if (serialCommandResponse.ResponseString.Length != 0)
                    {
                        string[] resultStrings;
                        resultStrings = StringFormatter.RemoveFormattingCharactersFromResponseString(serialCommandResponse.ResponseString);
                        if (resultStrings.GetLength(0) > 2)
                        {
                            Temperature = resultStrings[2];
                        }
                    }
                }

                // Opening wait of each pass; it ends the loop once disposal is signalled.
                if (mSyncEvents.DisposeReaderModelEvent.WaitOne(mPollingIntervalInMS, false))
                {
                    break;  // exit.
                }
                lock (mReaderLock) //don't allow other threads to send commands to the reader while we are doing stuff.
                {
                    ReaderCommandEnum pollingCommandType =ReaderCommandEnum.Status;
                    var pollCommand = GetReaderCommand(pollingCommandType);
                    if (mCalibrating)
                    {
                        pollCommand.CommandTimeout = 10000; //if calibrating we only poll on long cycle
                    }
                    SerialCommandResponse serialCommandResponse = ComPortSendCommandEx(pollCommand);
                    if (serialCommandResponse.CommandResult == CommunicationResult.NotConnected)
                    {
                        break; //kill the polling thread
                    }
                    // A failed status exchange updates Status through VerifyCommunicationResult
                    // and skips the rest of the pass, including the closing wait.
                    if (!VerifyCommunicationResult(serialCommandResponse.CommandResult))
                        continue;




                    if (pollingCommandType == ReaderCommandEnum.Status) // need to check for plate dimming state
                    {
                        // store the current reader status before changing to new status
                        ReaderStatus currentInstrumentStatus = Status;

                        // parse the status message
                        ReaderStatus newInstrumentStatus;

                        MaxlineReaderStatus mappedInstrumentStatus =
                            ParseStatusResponse(serialCommandResponse.ResponseString);

                        // Drawer state comes from the third line of the same reply.
                        mDrawerStatus = ParseDrawerStatusResponse(serialCommandResponse.ResponseString);

                        if (StatusHandler == null)
                        {
                            newInstrumentStatus = MapToReaderStatus(mappedInstrumentStatus);
                        }
                        else
                        {
                            newInstrumentStatus = StatusHandler(serialCommandResponse,
                                                                mappedInstrumentStatus,
                                                                mDrawerStatus);
                        }

                        // Write new state to the UI
                        Status = newInstrumentStatus;

                        // Compares the status before and after this poll to raise calibration and
                        // read-progress messages.
                        AirCalibrationStatusUpdate(mappedInstrumentStatus, currentInstrumentStatus, newInstrumentStatus);

                        // Data is collected while the instrument reports Measuring and also right
                        // after a start group was sent, when StatusChangedFromBusyToIdle is set.
                        if (mappedInstrumentStatus == MaxlineReaderStatus.Measuring || StatusChangedFromBusyToIdle)
                        {
                            // Once the expected count has arrived the pass ends without querying
                            // the queue; continue inside the lock block releases the lock.
                            if(AllExpectedDataSetsHaveBeenReceived())
                            {
                                continue;
                            }

                            // get queue status
                            pollCommand = GetReaderCommand(ReaderCommandEnum.Queue);
                            var queueStatusResponse = ComPortSendCommandEx(pollCommand);

                            // A timeout or FAIL on the queue query ends the read unless Status is
                            // already Timeout.
                            if(IsCommandTimeoutOrFail(queueStatusResponse, false))
                            {
                                if(mStatus != ReaderStatus.Timeout)
                                {
                                    SmpLogger.Trace(ReaderBase.MODEL, "[MaxlineModel.Polling1] Send read completed", string.Empty); 
                                    OnReadCompleted(null);
                                }
                                continue;
                            }

                            if (!VerifyCommunicationResult(queueStatusResponse.CommandResult))
                                continue;

                            // The count of waiting data sets; one !TRANSFER is sent for each of
                            // them.
                            int queueData = ParseQueueResponse(queueStatusResponse.ResponseString);

                            if (queueData > 0)
                            {
                                for (int i = 0; i < queueData; i++)
                                {
                                    // Get Data if available
                                    pollCommand = GetTransferCommand();
                                    var response = ComPortSendCommandEx(pollCommand);

                                    // A failed transfer ends the read, but the loop still attempts
                                    // the remaining transfers.
                                    if(IsCommandTimeoutOrFail(response, false))
                                    {
                                        if(mStatus != ReaderStatus.Timeout)
                                        {
                                            SmpLogger.Trace(ReaderBase.MODEL, "[MaxlineModel.Polling2] Send read completed", string.Empty);
                                             OnReadCompleted(null);
                                        }
                                    }
                                    else if (response.CommandResult == CommunicationResult.Ok)
                                    {
                                        lock (((System.Collections.ICollection)mReceivedDataQueue).SyncRoot)
                                        {
                                            // The index rises only on successful transfers, so it
                                            // names the data set just received, starting at 0.
                                            mDataSetIndex++;

                                            var queueData1 = new ReadQueueData();
                                            queueData1.Data = response.ResponseString;
                                            queueData1.ReadType = mSettings.ReadType;

                                            switch (mSettings.ReadType)
                                            {
                                                case ReadType.Kinetic :
                                                    var timeBasedSettings = mSettings.TimeBasedSettings as MaxlineKineticSettings;
                                                    // Kinetic time is index times interval: data set 3
                                                    // of a 30 s kinetic read is stamped 90 s. Endpoint
                                                    // reads get neither index nor time here.
                                                    queueData1.Time = mDataSetIndex * timeBasedSettings.TimeIntervalInSeconds;
                                                    queueData1.DataSetIndex = mDataSetIndex;
                                                    break;
                                                case ReadType.Spectrum:
                                                case ReadType.WellScan:
                                                    queueData1.DataSetIndex = mDataSetIndex;
                                                    break;
                                            }

                                            string logMessage = string.Format(CultureInfo.InvariantCulture, "Dataset {0}", mDataSetIndex);
                                            SmpLogger.Trace(ReaderBase.PLUGIN, "[Plugin] Data received", logMessage);
                                            mReceivedDataQueue.Enqueue(queueData1);
                                            // Signals the consumer that a data set is queued; the
                                            // enqueue happens under the queue's SyncRoot.
                                            mSyncEvents.DataReadyEvent.Set();
                                        }
                                    }
                                }

                                //If all data has been received do not send read next dataset request as it only causes the instrument to take longer reads
                                if(!AllExpectedDataSetsHaveBeenReceived())
                                {
                                    // A well scan must finish its current point before the next
                                    // group goes out: up to 20 status polls 500 ms apart.
                                    if (mSettings.ReadType == ReadType.WellScan)
                                    {
                                        var waitResult = WaitForIdle(queryInterval: 500, timeout: 10000);
                                        if (waitResult == WaitResult.Error || waitResult == WaitResult.Disposed)
                                        {
                                            if (mStatus != ReaderStatus.Timeout)
                                            {
                                                SmpLogger.Trace(ReaderBase.MODEL, "[MaxlineModel.Polling3] Send read completed", string.Empty);
                                                OnReadCompleted(null);
                                            }
                                            continue;
                                        }
                                    }
                                    // For read types other than well scan this sends nothing and
                                    // returns true.
                                    if (!SendReadNextDataSetCommands())
                                    {
                                        if (mStatus != ReaderStatus.Timeout)
                                        {
                                            SmpLogger.Trace(ReaderBase.MODEL, "[MaxlineModel.Polling4] Send read completed", string.Empty);
                                            OnReadCompleted(null);
                                        }
                                    }
                                }
                                // Skips the closing wait, so the next pass begins at once with its
                                // opening wait.
                                continue;
                            }
                        }
                    }
                }

                //wait for polling interval
                if (mSyncEvents.DisposeReaderModelEvent.WaitOne(mPollingIntervalInMS, false))
                {
                    break;  // exit.
                }
            }
        }

        

        /*
         *  we need a max of 5 seconds   
         *  Air calibration will take at most 1+2+3+4+5 = 15 secs
         *  each wavelength will take at most 5 secs if it get stuck or taking longer. 
         */

        private void AirCalibrationStatusUpdate(MaxlineReaderStatus currentInstrumentStatus, ReaderStatus previousStatus, ReaderStatus currentStatus)
        {
            // Only reads that requested calibration report air-calibration progress. Ending and
            // starting cannot both match on one poll, since one needs the AIR status and the other
            // needs its absence.
            if(mIsAirCalibrationRequired)
            {
                if(IsCalibrationCompleting(currentInstrumentStatus))
                {
                    mIsAirCalibrationInProgress = false;
                    // mDataSetIndex + 2 is the one-based number of the read about to run: −1 + 2 =
                    // 1 before any data, 0 + 2 = 2 after the first data set.
                    OnStatusChanged(new StatusChangedEventArgs(Status, previousStatus){ReadStatusString = UpdateReadIndexString(mDataSetIndex + 2)});
                }
                if(IsCalibrationInProgress(currentInstrumentStatus))
                {
                    mIsAirCalibrationInProgress = true;
                    OnStatusChanged(new StatusChangedEventArgs(Status, previousStatus) { ReadStatusString = Resources.Calibrating + ": " + mCalibratingWavelength });
                }
            }  
            
            // A step from Connected to Busy during a read also announces the read number.
            if(IsInstrumentStartingToMeasure(previousStatus, currentStatus))
            {
                OnStatusChanged(new StatusChangedEventArgs(Status, previousStatus) { ReadStatusString = UpdateReadIndexString(mDataSetIndex + 2) });
            }
        }

        private bool IsInstrumentStartingToMeasure(ReaderStatus previousStatus, ReaderStatus currentStatus)
        {
            return (previousStatus == ReaderStatus.Connected && currentStatus == ReaderStatus.Busy && ReadInProgress);
        }

        private bool IsCalibrationInProgress(MaxlineReaderStatus currentInstrumentStatus)
        {
            return currentInstrumentStatus == MaxlineReaderStatus.AirCalibration && ReadInProgress;
        }

        /// <summary>
        /// True only while a phase is marked in progress and the instrument no longer reports AIR.
        /// </summary>
        private bool IsCalibrationCompleting(MaxlineReaderStatus currentInstrumentStatus)
        {
            return mIsAirCalibrationInProgress && currentInstrumentStatus != MaxlineReaderStatus.AirCalibration && ReadInProgress;
        }

        /// <summary>
        /// Sends a command to the com port. If the last command timed out, the device
        /// is first checked to still be present and of the same model.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private SerialCommandResponse ComPortSendCommandEx(SerialCommandBase command)
        {
            var retval = new SerialCommandResponse();

            lock (mReaderLock) //don't allow other threads to send commands to the reader while we are doing stuff.
            {
                try
                {
                    // In Debug status every command text is traced.
                    if (Status == ReaderStatus.Debug)
                    {
                        SmpLogger.Trace(ReaderBase.PLUGIN, "[Plugin] ComPortSendCommandEx", command.CommandString);
                    }
                    // After a timeout, the next command first re-tests the link with the blank
                    // command and re-runs detection. No answer or no recognised model keeps a
                    // Timeout result without sending the original command; a different model
                    // raises ReaderModelChanged and returns NotConnected, which ends the polling
                    // loop; the same model lets the original command through.
                    if (Status == ReaderStatus.Timeout)
                    {

                        // if we are trying to send a message after a timeout has occured then we first need to make sure the device is not offline
                        ReaderCommand getReaderNameCommand = GetReaderCommand(ReaderCommandEnum.Blank);
                        var badResponse = mComPort.SendCommand(getReaderNameCommand) as SerialCommandResponse;

                        if (badResponse.CommandResult == CommunicationResult.Ok)
                        {
                            //then we need to make sure that the model type didn't change
                            string currentModelName = DetectDeviceOnPort(mComPort);

                            if (currentModelName == null)
                            {
                                retval.ResponseString = string.Empty;
                                retval.CommandResult = CommunicationResult.Timeout;
                            }
                            else if (!currentModelName.Equals(GetName()))
                            {
                                var readerModelChangedEventArgs = new ReaderModelChangedEventArgs(currentModelName, mComPort.Name);
                                OnReaderModelChanged(readerModelChangedEventArgs);

                                retval.CommandResult = CommunicationResult.NotConnected;
                                retval.ResponseString = string.Empty;
                                return retval;
                            }
                            else
                            {
                                //It wasn't a model type issue. Send the original command
                                retval = mComPort.SendCommand(command) as SerialCommandResponse;
                            }
                        }
                        else
                        {
                            retval.ResponseString = string.Empty;
                            retval.CommandResult = CommunicationResult.Timeout;
                        }
                    }
                    else
                    {
                        // send the supplied command to the device
                        if (mComPort != null)
                        {
                            retval = mComPort.SendCommand(command) as SerialCommandResponse;
                        }

                        // Timeouts are traced with the command text and whatever reply text
                        // arrived.
                        if (retval.CommandResult == CommunicationResult.Timeout)
                        {
                            SmpLogger.Trace(ReaderBase.PLUGIN, "Command that timed out: " + command.CommandString, "Response received: " + retval.ResponseString);
                        }
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // A refused port access is reported as a timeout with an empty reply, which
                    // IsCommandTimeoutOrFail turns into Status Timeout.
                    retval.ResponseString = "";
                    retval.CommandResult = CommunicationResult.Timeout;
                }
            }

            return retval;
        }

        private SerialCommandResponse ComPortSendCommand(SerialCommandBase command)
        {
           // Plain send with no lock and no timeout recovery; callers that need exclusive use hold
           // mReaderLock themselves. Without a port the reply text is the offline message and the
           // result keeps its default value.
           SerialCommandResponse retval = new SerialCommandResponse();

            if (Status == ReaderStatus.Debug)
            {
                SmpLogger.Trace(ReaderBase.PLUGIN, "[Plugin] ComPortSendCommand", command.CommandString);
            }
            try
            {
                if (mComPort == null)
                {
                    retval.ResponseString = Resources.OfflineNoCommandSupport;
                }
                else
                {
                    retval = mComPort.SendCommand(command) as SerialCommandResponse;
                }
            }
            catch (UnauthorizedAccessException)
            {
                retval.ResponseString = "";
                retval.CommandResult = CommunicationResult.Timeout;
            }

            return retval;
       }
        /// <summary>
        /// Verifies the response returned from the reader.
        /// </summary>
        /// <param name="sendResult">Response to the command.</param>
        /// <returns>If result is ok return true, otherwise false</returns>
        private bool VerifyCommunicationResult(CommunicationResult sendResult)
        {
            // NotConnected, Timeout and PortInUse all set Status to Timeout, and NotOk sets Error;
            // any other result returns false without touching Status.
            bool result = false;
            switch (sendResult)
            {
                case CommunicationResult.Ok:
                    result = true;
                    break;
                case CommunicationResult.NotConnected:
                case CommunicationResult.Timeout:
                case CommunicationResult.PortInUse: 
                    Status = ReaderStatus.Timeout;
                    break;
                case CommunicationResult.NotOk:
                    Status = ReaderStatus.Error;
                    break;
            }
            return result;
        }


        /// <summary>
        /// This method maps the reader status returned from the device to the ReaderStatus
        /// returned from the instrument model. If the reader has a fatal error
        /// then this method returns Error.
        /// </summary>
        /// <param name="spectraMaxM2Status">Current instrument status.</param>
        /// <returns>The ReaderStatus code (used extensively throughout this file).</returns>
        protected ReaderStatus MapToReaderStatus(MaxlineReaderStatus spectraMaxM2Status)
        {

            // IsAirCal is cleared on every call and set again only for the AIR status. An invalid
            // reply keeps the current Status, so one garbled poll does not switch the reader to
            // Idle; any unlisted status maps to Idle.
            IsAirCal = false;
            var mappedReaderStatus = ReaderStatus.Idle;

            switch (spectraMaxM2Status)
            {
                    case MaxlineReaderStatus.Measuring:
                    mappedReaderStatus = ReaderStatus.Busy;
                    break;
                    case MaxlineReaderStatus.AirCalibration:
                    mappedReaderStatus = ReaderStatus.Busy;
                    IsAirCal = true;
                        break;
                    case MaxlineReaderStatus.Idle:
                    mappedReaderStatus = ReaderStatus.Idle;
                    break;
                    case MaxlineReaderStatus.Fatal:
                case MaxlineReaderStatus.FatalDoorOpen:
                    mappedReaderStatus = ReaderStatus.Error;
                    break;
                case MaxlineReaderStatus.InvalidResponse:
                   //base.Status does not retain the current state, so set that to the old one
                    mappedReaderStatus = Status;
                    break;
            }

            return mappedReaderStatus;
        }

       
        protected MaxlineReaderStatus ParseStatusResponse(string statusResponse)
        {
            // The status is the fourth line of the trimmed reply; null, empty or fewer than four
            // lines give InvalidResponse. For an AIR line the text after the first tab is parsed
            // as the wavelength, so "\t450" stores 450, and an unparseable value leaves the
            // previous wavelength.
            if (string.IsNullOrEmpty(statusResponse))
            {
                return MaxlineReaderStatus.InvalidResponse;
            }
            string[] items = statusResponse.Trim().Split('\n');
            if (items.Length > 3)
            {
                string rawStatus = items[3].Trim();
                var newStatus = ConvertStatusStringToMaxlineReaderStatus(rawStatus);
                if (newStatus == MaxlineReaderStatus.AirCalibration)
                {
                    //the status is followed by the current wavelength, separated by a tab
                    string[] statStr = rawStatus.Split('\t');
                    int waveLen;
                    if (statStr.Length > 1 && Int32.TryParse(statStr[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out waveLen))
                    {
                        mCalibratingWavelength = waveLen;
                    }
                }
                return newStatus;
            }
            return MaxlineReaderStatus.InvalidResponse;
        }

        private static int ParseErrorCountResponse(string statusResponse)
        {
            // Needs at least four lines and reads the count from the third; shorter replies give
            // 0, and non-numeric text makes int.Parse throw.
            var inputOptions = statusResponse.Trim().Split('\n');

            if (inputOptions.Length > 3)
            {
                return int.Parse(inputOptions[2].Trim(), CultureInfo.InvariantCulture);
            }
            return 0;
        }

        private static string ParseErrorDetailResponse(string statusResponse)
        {
            //the string is usually of form "XXXX	ExplanationOfError"
            var items = statusResponse.Trim().Split('\n');
            // Third line of a reply with four or more lines, cut before the first "(": "ABC text
            // (xyz)" gives "ABC text ". Shorter replies give an empty string.
            if (items.Length > 3)
            {
                var fullerrdetail = items[2].Trim();
                var tablePos = fullerrdetail.IndexOf("(", StringComparison.Ordinal);
                return tablePos > -1 ? fullerrdetail.Substring(0, tablePos) : fullerrdetail;
            }

            return "";
        }

        private static string ParseFailResponseForErrorId(string response)
        {
            // Text between the first and second tab of the trimmed reply; a reply without a tab
            // gives an empty string, which selects the message without a code.
            var items = response.Trim().Split('\t');
            return (items.Length > 1) ? items[1] : string.Empty; //got an error message back from SMR
        }


        /// <summary>
        /// The method handles the fatal error during kinetics reading.
        /// </summary>
        protected override void HandleFatalErrorDuringRead()
        {
            // Cancels on the instrument before the base handling runs.
            SendCancelCommand();
            base.HandleFatalErrorDuringRead();
        }

        public static bool ParseWaterConstantResponse(string pathCheckResponseString, out double pCal1, out double pCal2)
        {
            // Both outputs are zeroed first, so callers get 0.0 on any failure. At least three
            // formatted fields are needed, and the second and third must both parse as invariant
            // floats or nothing is stored.
            bool success = false;
            pCal1 = 0.0;
            pCal2 = 0.0;
            if (!string.IsNullOrEmpty(pathCheckResponseString))
            {
                
                string[] resultStrings = StringFormatter.RemoveFormattingCharactersFromResponseString(pathCheckResponseString);
                if (resultStrings.Length > 2)
                {
                    double temppCal1, temppCal2;
                    if (double.TryParse(resultStrings[1], NumberStyles.Float, CultureInfo.InvariantCulture, out temppCal1) &&
                        double.TryParse(resultStrings[2], NumberStyles.Float, CultureInfo.InvariantCulture, out temppCal2))
                    {
                        pCal1 = temppCal1;
                        pCal2 = temppCal2;
                        success = true;
                    }
                }
            }
            return success;
        }

        private static DrawerStatus ParseDrawerStatusResponse(string statusResponse)
        {
            // Third line of the status reply; fewer than three lines, or text starting with
            // anything other than OPE or CLO, count as Closed.
            var inputOptions = statusResponse.Trim().Split('\n');
            if (inputOptions.Length > 2)
            {
                return ConvertStatusStringToDrawerStatusEnum(inputOptions[2].Trim());
            }
            return DrawerStatus.Closed;
        }

        private static int ParseQueueResponse(string response)
        {
            // Third line parsed as an integer; an unparseable value is traced and, like a short
            // reply, counts as 0 waiting data sets.
            var items = response.Trim().Split('\n');

            if (items.Length > 2)
            {
                int queueStatus;
                if (int.TryParse(items[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out queueStatus))
                {
                    return queueStatus;
                }
                SmpLogger.Trace(ReaderBase.PLUGIN, "[MaxlineModel.ParseQueue] Invalid Queue Response.", "Response: " + items[2]);
            }
            return 0;
        }

        protected override Collection<WavelengthData> ParseQueueData(string dataString, out ChecksumResult result, out float readTemperature, double startTime)
        {
            EndpointParser parser;

            // Uses the settings type of the group being read, set when it was dequeued, so a
            // cuvette reference group is parsed as cuvette data even while mSettings describe a
            // plate read.
            var settingsType = mCurrentSettingsType;
            if (settingsType == SettingsType.Plate)
            {
                parser = new PlateEndpointParser(dataString, GetReaderSettings().GetWellsToRead(),
                                                 mReadStartTick, mRelativeStartRow, startTime);
            }
            else
                if (mSettings.ReadMode == ReadMode.Absorbance)
                {
                    parser = new CuvetteAbsorbanceEndpointParser(dataString, startTime);
                }
                else
                {
                    parser = new CuvetteFluorescenceEndpointParser(dataString, startTime);
                }
            
            // Stores the parser's start tick, so the next data set of the same group continues
            // from it.
            mReadStartTick = parser.ReadStartTick;
            readTemperature = parser.ReadTemperature;
            var data = parser.ParsedData;
            result = parser.Checksum;
            return data;
        }



        protected override bool PerformPreReadOperation()
        {
            var settings = mSettings as MaxlineSettings;
            
            // Path check runs only when it is both requested and supported. With
            // IsWaterConstOrCuvetteRef set, two constants are fetched with !PATHCAL and published
            // at once as cuvette data, and a failed fetch returns false. Otherwise the drawer is
            // closed and a cuvette reference read group is queued.
            if (mSettings.IsPathCheckUsed && settings.IsPathCheckSupported)
            {
                mCurrentSettingsType = SettingsType.Cuvette;
                if (settings.PathCheckSettings.IsWaterConstOrCuvetteRef)
                {
                    double pCal1;
                    double pCal2;
                    if (!GetWaterConstantValuesFromInstrument(out pCal1, out pCal2))
                    {
                        return false;
                    }
                    SendWaterConstantValuesAsDataEvent(pCal1,pCal2);
                }
                else
                {
                    if (mDrawerStatus == DrawerStatus.Open)
                    {
                        CloseDrawer();
                    }
                    EnqueuePathCheckCuvetteReferenceCommands();
                }
                
            }
            return true;
        }

        private bool GetWaterConstantValuesFromInstrument(out double wavelength900, out double wavelength998)
        {
            bool bRet = true;
            SerialCommandResponse response;
            var pathCheckCommand = GetReaderCommand(ReaderCommandEnum.PathCheckWaterConstant);
            // Sends !PATHCAL under the reader lock; a timeout or FAIL returns false with both
            // outputs 0.0, otherwise the parser decides.
            lock (mReaderLock)
            {
                response = ComPortSendCommandEx(pathCheckCommand);
                if (IsCommandTimeoutOrFail(response, true))
                {
                    wavelength900 = 0.0;
                    wavelength998 = 0.0;
                    bRet = false;
                    return bRet;
                }
                bRet = ParseWaterConstantResponse(response.ResponseString, out wavelength900, out wavelength998);
            }
            
            return bRet;
        }

        private void SendWaterConstantValuesAsDataEvent(double wavelength900, double wavelength998)
        {
            // Publishes the two constants as wavelengths named "900" and "998", each with a single
            // well at plate index 0, in one cuvette data event with a passing checksum.
            var wavelengthDataCollection = new Collection<WavelengthData>
                                                               {
                                                                   GenerateSingleWavelengthData("900",
                                                                                                new ReadData
                                                                                                    {
                                                                                                        Value =
                                                                                                            wavelength900
                                                                                                    }),
                                                                   GenerateSingleWavelengthData("998",
                                                                                                new ReadData
                                                                                                    {
                                                                                                        Value =
                                                                                                            wavelength998
                                                                                                    })
                                                               };
            var data = new ReadEventData(wavelengthDataCollection, 0, 0.0, 0, ChecksumResult.Pass, SettingsType.Cuvette, string.Empty);

            var arg = new DataReadyEventArgs(data);
            OnDataReady(arg);
        }

        private static WavelengthData GenerateSingleWavelengthData(string name, ReadData value)
        {
            // Plate index 0 maps well key 0 to the single value.
            var result = new WavelengthData(name);
            var plateValues = new Dictionary<int, ReadData> { { 0, value } };
            result.Add(0, plateValues);
            return result;
        }

        protected static MaxlineReaderStatus ConvertStatusStringToMaxlineReaderStatus(string statusString)
        {
            MaxlineReaderStatus currentState = MaxlineReaderStatus.InvalidResponse;
            // Only the first three characters decide, ignoring case; strings shorter than three
            // characters, or starting with anything else, give InvalidResponse. "Fatal Door Open"
            // starts with FAT and ends with DOOR OPEN, so it maps to FatalDoorOpen.
            if (string.IsNullOrEmpty(statusString) || statusString.Length < 3)
            {
                return currentState;
            }

            switch (statusString.Substring(0, 3).ToUpper(CultureInfo.InvariantCulture))
            {
                //MAXLINE = Measuring, Idle, Fatal
                case ("MEA"):
                    currentState = MaxlineReaderStatus.Measuring;
                    break;
                case ("IDL"):
                    currentState = MaxlineReaderStatus.Idle;
                    break;
                case ("FAT"):  //includes Fatal and Fatal Door Open
                    currentState = statusString.ToUpper(CultureInfo.InvariantCulture)
                        .EndsWith("DOOR OPEN", StringComparison.Ordinal) ?
                                   MaxlineReaderStatus.FatalDoorOpen :
                                   MaxlineReaderStatus.Fatal;
                    break;
                case ("AIR"):  //AirCalibration
                    currentState = MaxlineReaderStatus.AirCalibration;
                    break;
            }
            return currentState;
        }

        protected static DrawerStatus ConvertStatusStringToDrawerStatusEnum(string statusString)
        {
            var drawerStatus = DrawerStatus.Closed;
            // Short or unrecognised text defaults to Closed.
            if (string.IsNullOrEmpty(statusString) || statusString.Length < 3)
            {
                return drawerStatus;
            }
            switch (statusString.Substring(0, 3).ToUpper(CultureInfo.InvariantCulture))
            {
                //Open=opened, Clo=closed
                case ("OPE"):
                    drawerStatus = DrawerStatus.Open;
                    break;
                case ("CLO"):
                    drawerStatus = DrawerStatus.Closed;
                    break;
            }
            return drawerStatus; 
        }

        private void OpenDrawer(bool waitOnCancel)
        {
            // The drawer gate is taken first; a refused gate or a reader in Timeout drops the
            // request silently.
            if (!CanSendNextDrawerCommand() || Status == ReaderStatus.Timeout)
            {
                return;
            }

            WaitResult result = WaitResult.IsIdle;
            // With a delay configured, it waits up to 5 s for idle and then pauses for the whole
            // delay; in simulation the delay is 0, so neither happens and result stays IsIdle.
            if(waitOnCancel)
            {
                if(mOpenDrawerDelayInMS > 0)
                {
                    result = WaitForIdle(queryInterval: 500, timeout: 5000);
                    Thread.Sleep(mOpenDrawerDelayInMS); //SMR side pauses roughly 2500 after cancel to spin
                }
            }

            // If the reader is not idle after the wait, the open command is not sent; the gate is
            // already taken, so the next drawer command still waits for the timer.
            if (result != WaitResult.IsIdle)
            {
                return;
            }

            var commandList = new List<ReaderCommand>();

            var commandToSend = GetReaderCommand(ReaderCommandEnum.Open);

            commandList.Add(commandToSend);
            SendCommandsToReader(commandList);
        }

        public void CloseDrawer()
        {
            // Same gate and Timeout check as opening, but with no wait for idle.
            if (!CanSendNextDrawerCommand() || Status == ReaderStatus.Timeout)
            {
                return;
            }

            var commandList = new List<ReaderCommand>();

            var commandToSend = GetReaderCommand(ReaderCommandEnum.Close);

            commandList.Add(commandToSend);
            SendCommandsToReader(commandList);
        }

        private bool CanSendNextDrawerCommand()
        {
            if (++mDelayedDrawerCommandCount > 1) // Overlapping open/close sequence. Hence do not proceed further.
            {
                return false;
            }
            // Blocks until the previous command's timer has fired, then closes the gate again and
            // arms a new timer, so drawer commands go out at least mOpenDrawerDelayInMS apart.
            mDrawerOperationDoneEvent.WaitOne();
            mDrawerOperationDoneEvent.Reset();
            mDelayedDrawerCommandCount = 0;
            StartTimerToSetDrawerOperationEvent();

            return true;
        }

        private void StartTimerToSetDrawerOperationEvent()
        {
            // The one-argument Timer constructor passes the timer itself as the callback state,
            // which SetDrawerDoneProc uses to dispose it; a period of 0 makes it fire once.
            var timer = new Timer(SetDrawerDoneProc);
            timer.Change(mOpenDrawerDelayInMS, 0);
        }

        private void SetDrawerDoneProc(Object state)
        {
            ((Timer) state).Dispose();
            // Dispose sets disposed and nulls the event, so a timer that fires after disposal does
            // nothing.
            if (!disposed && mDrawerOperationDoneEvent != null)
            {
                mDrawerOperationDoneEvent.Set();
            }
        }

        protected override void GetLastInstrumentError()
        {
            lock (mReaderLock)
            {

                // Two steps under the lock: "!ERROR COUNT" gives the count, then "!ERROR n" with
                // that count fetches that entry, whose detail line becomes LastErrorMessage. A
                // failure at either step sets Status through VerifyCommunicationResult and leaves
                // the message unchanged.
                var errorCommand = GetReaderCommand(ReaderCommandEnum.Error).Clone() as ReaderCommand;

                errorCommand.CommandString += " COUNT"; //new firmware allows us to see just a count first
                var response = ComPortSendCommandEx(errorCommand);

                if (VerifyCommunicationResult(response.CommandResult))
                {
                    int errorCount = ParseErrorCountResponse(response.ResponseString);
                    errorCommand = GetReaderCommand(ReaderCommandEnum.Error).Clone() as ReaderCommand;
                    errorCommand.CommandString += String.Format(CultureInfo.InvariantCulture, " {0}", errorCount);
                    response = ComPortSendCommandEx(errorCommand);

                    if (VerifyCommunicationResult(response.CommandResult))
                    {
                        LastErrorMessage = ParseErrorDetailResponse(response.ResponseString);
                    }
                }
            }
        }

        private bool IsCommandTimeoutOrFail(SerialCommandResponse commandResponse, bool displayMessageOnTimeout)
        {
            var retval = false;

            // A timeout sets Status to Timeout and notifies only when asked. A reply containing
            // FAIL anywhere, in any case, always notifies, with the code after the tab when there
            // is one, but leaves Status alone. Both return true; anything else returns false.
            if (commandResponse.CommandResult == CommunicationResult.Timeout)
            {
                Status = ReaderStatus.Timeout;
                if (displayMessageOnTimeout)
                {
                    var notification = new ReaderMessageEventArgs(Resources.ErrorSendCommandTimeout);
                    OnReaderMessage(notification);
                }
                retval = true;
            }
            else if (commandResponse.ResponseString.IndexOf("FAIL", StringComparison.OrdinalIgnoreCase) > -1)
            {
                string errorId = ParseFailResponseForErrorId(commandResponse.ResponseString);
                string message = string.IsNullOrEmpty(errorId) ?
                          Resources.ErrorSendCommandFail :
                String.Format(CultureInfo.InvariantCulture,
                                Resources.ErrorSendCommandFailWithCode, errorId.Trim());
                var notification = new ReaderMessageEventArgs(message);
                OnReaderMessage(notification);


                retval = true;
            }

            return retval;
        }

        /// <summary>
        /// Plugins implement this method to fake the timing of a read. Only used in simulation mode.
        /// Value of 0 milliseconds allows the real command/response time to be used which can result in high speed kinetics etc.
        /// Unvalid on devices which we have real protocols defined.
        /// </summary>
        /// <param name="runTimeInMilliseconds"></param>
        public override void SetSimulatedReadRunTime(int runTimeInMilliseconds)
        {
            mMaxSimulatedReadTime = runTimeInMilliseconds;
        }

        protected override void UpdateSimulatedPollingDelayFromCurrentSettings()
        {
            // Replaces the polling interval with one derived from the current read settings.
            mPollingIntervalInMS = CalculateSimulationPollingDelay();
        }

        protected int CalculateSimulationPollingDelay()
        {
            // A kinetic interval of 1000 ms gives a 500 ms polling delay; endpoint and other read
            // types give 50 / 2 = 25 ms.
            int interval = constDefaultSimulatedPollingInterval;
            switch (mSettings.ReadType)
            {
                case ReadType.Kinetic:
                case ReadType.WellScan:
                    interval = (int)GetSimulatedKineticReadInterval();
                    break;
                case ReadType.Spectrum:
                    interval = (int)GetSimulatedSpectralReadInterval();
                    break;
            }

            return interval/2; //turns out sampling this fast helps to make the counter work more accurately.
        }

        private double GetSimulatedKineticReadInterval()
        {
            // The base interval is the total simulated time divided by the time samples, e.g.
            // 10000 / 10 = 1000 ms.
            var numberOfSamples = mSettings.NumberOfTimeSamples;
            var numberOfSpectralSamples = mSettings.NumberOfSpectralSamples;

            //calculate the read interval for a 96-well kinetic read
            var readInterval = mMaxSimulatedReadTime / numberOfSamples; 
            // Four wavelengths multiply by 0.5 × 4 = 2, so 1000 becomes 2000; one or two
            // wavelengths leave it unchanged.
            if (numberOfSpectralSamples > 2)//add 50% longer read for every wavelength read over 1 below 4, and
            {//When the number of wavelengths is a lot, say we are doing a full range scan repeatedly, scale the read interval with # of wavelength
                //else we are flooding the model and causing it to crash
                readInterval *= 0.5 * numberOfSpectralSamples;
            }
            var plateCapacity = mSettings.PlateNumberOfColumns * mSettings.PlateNumberOfRows;
            // A 384-well plate scales by 384 / 96 = 4.
            if (plateCapacity > 96)
            {
                readInterval = readInterval * plateCapacity / 96; //times read interval by plate capacity difference
            }
            // A well scan below 35 is replaced by 35 plus 20 per wavelength, so 2 wavelengths give
            // 75. Otherwise more than 500 samples fix it at 750, and 51 to 500 samples scale it by
            // samples / 50.
            if (mSettings.ReadType == ReadType.WellScan && readInterval < 35)
            {               
                readInterval = 35 + (numberOfSpectralSamples * 20);//minimum read time for a 384 plate kinetic is ~35sec                  
            }
            else if (numberOfSamples > 500) //kinetic read ~ 50 min so real fast
            {
                readInterval = 750.0; 
            }
            else if (numberOfSamples > constDefaultSimulatedPollingInterval)//kinetic read ~ 100 min so fast
            {
                readInterval *= (numberOfSamples / 50.0);
            }
            //the following will slow down the simulated read if the mode and settings create longer runs on real reader.
            if (mSettings.ReadMode == ReadMode.Luminescence)//luminescence read takes twice as long to account for filter wheel re-positioning
            {
                readInterval *= 2.0;
            }
            // Capped at 3000 ms: the 384-well example, 1000 × 4 = 4000, becomes 3000.
            if (readInterval > 3000)              {readInterval = 3000;}
            return readInterval;
        }

        private double GetSimulatedSpectralReadInterval()
        {
            //calculate the read interval for a 96-well kinetic read
            var numberOfSpectralSamples = mSettings.NumberOfSpectralSamples;

            // 10000 / 20 wavelengths = 500 ms. 100 wavelengths give 100 ms, then 100 × 100 / 50 =
            // 200 ms; above 500 wavelengths it is fixed at 750 ms, and the cap is 3000 ms.
            var readInterval = mMaxSimulatedReadTime / numberOfSpectralSamples; 


            var plateCapacity = mSettings.PlateNumberOfColumns * mSettings.PlateNumberOfRows;
            if (plateCapacity > 96)
            {
                readInterval = readInterval * plateCapacity / 96; //times read interval by plate capacity difference
            }

            if (numberOfSpectralSamples > 500) //spectrum read ~ 600 sec so real fast
            {
                readInterval = 750.0; 
            }
            else if (numberOfSpectralSamples > constDefaultSimulatedPollingInterval)//spectrum read ~ 100 sec so fast
            {
                readInterval *= (numberOfSpectralSamples / 50.0);
            }


            if (readInterval > 3000)              {readInterval = 3000;}
            return readInterval;
        }

        #endregion

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // Runs once. Managed cleanup closes and nulls the drawer gate, which the timer
            // callback checks, and disposes the calibration view model; disposed is set before
            // base disposal, which runs in finally even if cleanup throws.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        mDrawerOperationDoneEvent.Close();
                        mDrawerOperationDoneEvent = null;
                        if (mInstrumentCalibrationViewModelViewModel != null)
                        {
                            mInstrumentCalibrationViewModelViewModel.Dispose();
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

    /// <summary>
    /// Stateless: it reads only the settings and clones the template it is given, so the template
    /// passed in is never changed.
    /// </summary>
    public static class MaxlineModeCommand
    {
        /// <summary>
        /// Builds !MODE from the registered command and the settings, for the Maxline model and the
        /// Flex3 command builder (a class of its own, so that callers do not load the model's WPF fields).
        /// </summary>
        public static ReaderCommand Build(ReaderCommand modeCommand, SettingsModel.ISMPReaderSettings settings)
        {
            var command = modeCommand.Clone() as ReaderCommand;
            switch (settings.ReadType)
            {
                // A 30 s interval with 10 time samples appends " KINETIC 30 10" to the template
                // text.
                case ReadType.Kinetic:
                    var kineticSettings = settings.TimeBasedSettings as MaxlineKineticSettings;
                    command.CommandString += string.Format(CultureInfo.InvariantCulture, " KINETIC {0} {1}",
                        kineticSettings.TimeIntervalInSeconds, settings.NumberOfTimeSamples);
                    break;
                case ReadType.Spectrum:
                    double start, step;
                    int steps;
                    settings.GetSpectralWavelengthRange(out start, out step, out steps);
                    var sweep = settings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
                    // Settings that are not fluorescence spectrum settings give SPECTRUM: start
                    // 400, step 10 and 31 steps append " SPECTRUM 400 10 31".
                    string mode = sweep == null ? "SPECTRUM" :
                        sweep.mExcitationEmissionType == ExcitationEmission.ExcitationSweep ? "EXSPECTRUM" : "EMSPECTRUM";
                    command.CommandString += string.Format(CultureInfo.InvariantCulture, " {0} {1} {2} {3}", mode, start, step, steps);
                    break;
                // Endpoint, well scan and every other read type send ENDPOINT.
                default:
                    command.CommandString += " ENDPOINT";
                    break;
            }
            return command;
        }
    }
}
