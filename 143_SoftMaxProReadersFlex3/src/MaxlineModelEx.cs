using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;


using GALRARIX.DeviceInterface;
using GALRARIX.Utilities;

using SoftMaxPro.Logger;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;

using SoftMaxPro.ReadersFlex3.ConfigUI;
using SoftMaxPro.ReadersFlex3.MaxlineUI;
using SoftMaxPro.ReaderInterface;

using System.Diagnostics.CodeAnalysis;


namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// Abstract reader model that also acts as temperature controller, calibrator and NVRAM updater
    /// for these readers; subclasses override the virtual commands, ranges and GetVersionCommand,
    /// while this class owns the shared send, poll and calibration logic.
    /// </summary>
    public abstract class MaxlineModelEx : ReaderModel, ITemperatureControl, ICalibrator, INvramUpdater
    {
        /// <summary>
        /// CommandTarget given to the hidden read-error-log toolbar command.
        /// </summary>
        private const string ErrorLogTarget = "ErrorLog";
        /// <summary>
        /// Both hidden error-log commands are given this same shortcut string.
        /// </summary>
        private const string constChatWindowShortcut = "CtrlAltShiftSpace";       // Keyboard shortcut for command window
        /// <summary>
        /// Set point that SetTemperature treats as off when raising TemperatureControlChanged;
        /// ValidateSetTemperatureParameters accepts it alongside the 15 to 45 range.
        /// </summary>
        private const int TemperatureValueIndicatingOff = 0;

        /// <summary>
        /// Real-reader polling interval; Calibrate also sleeps this long between its status checks,
        /// whether simulated or not.
        /// </summary>
        protected const int constDefaultPollingInterval = 1000; // Default
        /// <summary>
        /// Simulated polling interval, and also the time-point and spectral-sample threshold above
        /// which the simulated interval formulas scale up.
        /// </summary>
        private const int constDefaultSimulatedPollingInterval = 50;
        /// <summary>
        /// Wait between polling passes, applied after each temperature query and at the bottom of
        /// the polling loop; reset by the SetDefaultTimings methods and, in simulation, recomputed
        /// from the settings.
        /// </summary>
        protected int mPollingIntervalInMS = constDefaultPollingInterval;

        // Timers related to Real Reader only
        private const int constDefaultWellScanDelayinMS = 2000;
        /// <summary>
        /// Sleep after each well-scan mode check in ParseAndHandleWellScanModeResponse; zero in
        /// simulation.
        /// </summary>
        private int mWellScanDelayInMS = constDefaultWellScanDelayinMS;
        private const int constDefaultOpenDrawerDelayInMS = 2500;
        /// <summary>
        /// Minimum spacing between drawer commands, enforced by the one-shot timer, and the pause
        /// OpenPlateDrawer takes after waiting for idle; zero in simulation, which makes the timer
        /// fire at once and skips that wait.
        /// </summary>
        protected int mOpenDrawerDelayInMS = constDefaultOpenDrawerDelayInMS;

        /// <summary>
        /// Serializes all port traffic. ComPortSendCommandEx takes it again inside callers that
        /// already hold it, which works because C# locks are reentrant for the owning thread.
        /// </summary>
        protected readonly object mReaderLock = new object();

        /// <summary>
        /// Last config UI handed out by GetReaderConfigUI.
        /// </summary>
        private MaxlineConfigUI mMaxlineConfigUI;
        /// <summary>
        /// Cached firmware version; holds the uninitialized sentinel until a successful query
        /// replaces it.
        /// </summary>
        private string mFirmwareVersion = constUninitializedFirmwareVersion;

        /// <summary>
        /// Registers the external command map first and assumes a closed drawer until the first
        /// status reply. It then builds the command builder over the base class's mSettings and
        /// gives it ParseAndHandleWellScanModeResponse as its well-scan mode handler.
        /// </summary>
        protected MaxlineModelEx()
            : base()
        {
            ConstructExternalCommandList();
            DrawerStatus = ReaderInterface.DrawerStatus.Closed;

            mMaxlineCommandBuilder = new MaxlineCommandBuilder(mSettings);
            mMaxlineCommandBuilder.WellScanModeResponseHandler = ParseAndHandleWellScanModeResponse;
        }

        /// <summary>
        /// Gets the command builder for Maxline.
        /// </summary>
        /// <value>
        /// The command builder for Maxline.
        /// </value>
        public MaxlineCommandBuilder MaxlineCommandBuilder
        {
            get { return mMaxlineCommandBuilder; }
        }

        public override string GetFamilyName()
        {
            return SoftMaxPro.Readers.Properties.Resources.MaxlineModel_Maxline;
        }

        // Do not localize
        public override Uri GetReaderConnectedImageUri()
        {
            // Simulation always shows the simulated image whatever the status. Otherwise
            // Connected, Idle, Cancelling and Busy count as connected, and every other status,
            // such as Timeout or Error, shows the disconnected image.
            if (IsSimulated)
            {
                return new Uri("/SoftMaxPro.ReadersFlex3;component/Resources/ReaderSimulated.png", UriKind.RelativeOrAbsolute);
            }

            switch (Status)
            {
                case ReaderStatus.Connected:
                case ReaderStatus.Idle:
                case ReaderStatus.Cancelling:
                case ReaderStatus.Busy:
                    return new Uri("/SoftMaxPro.ReadersFlex3;component/Resources/ReaderConnected.png", UriKind.RelativeOrAbsolute);
                default:
                    return new Uri("/SoftMaxPro.ReadersFlex3;component/Resources/ReaderDisconnected.png", UriKind.RelativeOrAbsolute);
            }
        }

        /// <summary>
        /// Resolved from typeof(MaxlineModelEx), so it is the assembly declaring this base class
        /// even when called on a subclass.
        /// </summary>
        public override Assembly ReaderAssembly { get { return Assembly.GetAssembly(typeof(MaxlineModelEx)); } }

        /// <summary>
        /// GetName and DisplayName both return the static model name; ComPortSendCommandEx compares
        /// GetName with a freshly detected model name to tell whether the instrument was swapped.
        /// </summary>
        public override string GetName()
        {
            return GetModelName();
        }

        public override string DisplayName()
        {
            return GetModelName();
        }

        // Static method for reader plugin selection dialog.
        public static string GetModelName()
        {
            return "Maxline";
        }

        // Static method for reader plugin selection dialog.
        public static string GetDisplayName()
        {
            return "Maxline";
        }

        /// <summary>
        /// Lets the base class publish the change first, then updates toolbar command states for
        /// the new status before ReaderStatusChanged listeners hear of it.
        /// </summary>
        protected override void OnStatusChanged(StatusChangedEventArgs e)
        {
            base.OnStatusChanged(e);
            SetCommandsState(e.NewReaderStatus);
            if (ReaderStatusChanged != null)
            {
                ReaderStatusChanged(this, e);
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
        /// This gets called when we go into simulation mode.  Directly set all timers to the simulation defaults
        /// </summary>
        protected override void SetDefaultTimingsForSimulationMode()
        {
            // Base defaults are applied first so these assignments take effect.
            base.SetDefaultTimingsForSimulationMode();

            // Zero delays also make the drawer gate timer fire immediately and let OpenPlateDrawer
            // skip its idle wait.
            mWellScanDelayInMS = 0;
            mOpenDrawerDelayInMS = 0;
            mPollingIntervalInMS = constDefaultSimulatedPollingInterval;

        }

        /// <summary>
        /// This gets called when we come out of simulation mode (back to real reader mode).  Directly set all timers to
        /// the default values for a real live reader.
        /// </summary>
        protected override void SetDefaultTimingsForRealReader()
        {
            // Restores the values the fields were initialized with.
            base.SetDefaultTimingsForRealReader();

            mWellScanDelayInMS = constDefaultWellScanDelayinMS;
            mOpenDrawerDelayInMS = constDefaultOpenDrawerDelayInMS;
            mPollingIntervalInMS = constDefaultPollingInterval;
        }

        /// <summary>
        /// Called by Plugin Helper Application (PluginFinder) to determine if any readers of this type
        /// are plugged into this com port.
        /// </summary>
        /// <param name="communication"></param>
        /// <returns>This method should return the Reader Model Name plugged into this com port or null</returns>
        public override string DetectDeviceOnPort(Communication communication)
        {
            // Probes first and asks for the options reply only when the probe succeeds; a failure
            // at either step returns null, meaning no reader of this family.
            ReaderCommand command = MaxlineCommandBuilder.GetProbeCommand();

            var port = communication;
            SerialCommandResponse response = (port.SendCommand(command) as SerialCommandResponse);
            if (response.CommandResult == CommunicationResult.Ok)
            {
                command = MaxlineCommandBuilder.GetOptionsCommand();
                response = (port.SendCommand(command) as SerialCommandResponse);
                if(response.CommandResult == CommunicationResult.Ok)
                {
                    // The model name parsed from the options reply is normalized by
                    // MapNameFromOptionCommandToModelName, so callers can compare it with GetName.
                    return MapNameFromOptionCommandToModelName(MaxlineModelParsers.ParseReaderModelName(response.ResponseString));
                }
            }
            
            return null;
        }

        /// <summary>
        /// Upper-cases with the invariant culture only for the table lookup, because the table keys
        /// are upper case. A name not in the table but containing "190" gets the fixed name below;
        /// any other name comes back unchanged in its original case, e.g. "Abc" stays "Abc".
        /// </summary>
        protected static string MapNameFromOptionCommandToModelName(string name)
        {
            //Map OPTIMAX, versamax, versamaxplus to VersaMaxPLUS and return
            string modelName = name.ToUpper(CultureInfo.InvariantCulture);

            if (FirmwareModelNameMapping.ContainsKey(modelName))
            {
                return FirmwareModelNameMapping[modelName];
            }

            //PLUS190PC firmware version is named PLUS(190) Instruments
            if (name.Contains("190"))
            {
                return "PLUS190PC";
            }

            return name;
        }
    
        /// <summary>
        /// Bounds used by ValidateSetTemperatureParameters; a set point of 0 is accepted separately
        /// as off.
        /// </summary>
        public override double GetMinimumTemperature()
        {
            return 15;
        }

        public override double GetMaximumTemperature()
        {
            return 45;
        }

        /// <summary>
        /// Virtual so subclasses can set their own calibration range.
        /// </summary>
        public virtual int MinCalibrationRange
        {
            get { return 200; }
        }

        public virtual int MaxCalibrationRange
        {
            get { return 1000; }
        }

        /// <summary>
        /// Get temperature set point
        /// </summary>
        /// <returns></returns>
        protected override double GetTemperatureSetPoint()
        {
            // The temperature reply is split into tokens with formatting removed. The set point is
            // the second token, while the polling thread reads the current temperature from the
            // third. Fewer than two tokens yield NaN, and parsing uses the invariant culture, the
            // same culture SetTemperature uses when sending a value.
            string[] resp = StringFormatter.RemoveFormattingCharactersFromResponseString(GetTemperature(null).Response as string);
            if (resp.Length < 2)
            {
                return Double.NaN;
            }
            return double.Parse(resp[1], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Settings of this reader's own type are taken as they are, others are converted first. The
        /// command builder reads the same settings.
        /// </summary>
        public override void SetReaderSettings(ReaderSettingsBase inReaderSettings)
        {
            // The settings object is created for the incoming SettingsType. An exact runtime type
            // match means the incoming object is used as is, while any other type, including a
            // subclass, is converted through ExtractValuesFromExistingReaderSettings.
            var readerSettings = NewReaderSettings(inReaderSettings.SettingsType);
            mSettings = (readerSettings.GetType() == inReaderSettings.GetType() ?
                         inReaderSettings : readerSettings.ExtractValuesFromExistingReaderSettings(inReaderSettings)) as ISMPReaderSettings;
            // The builder keeps its own reference, so it must be updated whenever mSettings
            // changes, or commands would be built from the old settings.
            mMaxlineCommandBuilder.Settings = mSettings;
        }

        public override ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify)
        {
            // The editor gets a settings object created for this reader and filled from the one to
            // modify.
            var newSettings = NewReaderSettings(readerSettingsToModify.SettingsType).ExtractValuesFromExistingReaderSettings(readerSettingsToModify);
            // SettingsWindow is instantiated by reflection with that settings object as its only
            // constructor argument and wrapped as an ISettingsEditor.
            return new ReaderSettingsUIWrapper(SettingsPaneClassType.Assembly.CreateInstance(
                SettingsPaneClassType.FullName,
                false,
                BindingFlags.CreateInstance,
                null,
                new object[] { newSettings },
                null,
                null) as ISettingsEditor);
        }

        public override bool ApplyReaderConfig(object configUI)
        {
            // Anything other than a MaxlineConfigUI is rejected; otherwise the UI commits itself
            // against this model and its result is returned.
            var maxlineConfigUI = configUI as MaxlineConfigUI;
            return maxlineConfigUI != null && maxlineConfigUI.Commit(this);
        }

        public override Object GetReaderConfigUI()
        {
            // Each call creates a new config UI bound to this model and keeps it in
            // mMaxlineConfigUI.
            mMaxlineConfigUI = (MaxlineConfigUI)typeof(MaxlineConfigUI).Assembly.CreateInstance(
                typeof(MaxlineConfigUI).FullName,
                false,
                BindingFlags.CreateInstance,
                null,
                new object[] { this },
                null,
                null);
            return mMaxlineConfigUI;
        }

        public override Object GetReaderCalibrationUI()
        {
            // Created the same way as the config UI but not retained.
            return typeof(MaxlineCalibrationUI).Assembly.CreateInstance(
                typeof(MaxlineCalibrationUI).FullName,
                false,
                BindingFlags.CreateInstance,
                null,
                new object[] { this },
                null,
                null);
        }

        private Type SettingsPaneClassType { get { return (typeof(SettingsWindow)); } }


        public override string FirmwareVersion
        {
            get
            {
                // Queried lazily on first access; a failed query returns the sentinel, so the next
                // access queries the reader again.
                if (mFirmwareVersion == constUninitializedFirmwareVersion)
                {
                    mFirmwareVersion = GetFirmwareVersion();
                }
                return mFirmwareVersion;
            }
        }

        private string GetFirmwareVersion()
        {
            // Subclasses choose the version command through GetVersionCommand; the default uses
            // the options command.
            ReaderCommand command = GetVersionCommand();
            SerialCommandResponse response = ComPortSendCommandEx(command);
            if (response.CommandResult == CommunicationResult.Ok)
            {
                return MaxlineModelParsers.ParseFirmwareVersion(response.ResponseString);
            } 
            else
            {
                return constUninitializedFirmwareVersion;
            }
        }

        /// <summary>
        /// Obtains a command built that is appropriate to retrieve the firmware version from this reader.
        /// VersaMax (all) need to use the options command to get the firmware version.  All other readers use
        /// a different command to get the firmware version (User3 command).
        /// </summary>
        /// <returns></returns>
        protected virtual ReaderCommand GetVersionCommand()
        {
            return MaxlineCommandBuilder.GetOptionsCommand();
        }

        /// <summary>
        /// This method sends string commands directly to the instrument itself straight through without
        /// validation.  The responses are handled and reported back as close to raw as possible as well.
        /// </summary>
        /// <param name="commandString">The string to send to the instrument.</param>
        /// <returns>Response from the instrument.</returns>
        protected CommandResponse SendStringCommand(Object commandString)
        {
            // Holding mReaderLock keeps polling and other senders off the port between the device
            // check and the raw command.
            lock (mReaderLock)
            {
                if (mComPort == null)
                {
                    // Simulation does not support raw commands via string commands
                    return new CommandResponse() { Result = CommandResult.Failed, Response = SoftMaxPro.Readers.Properties.Resources.OfflineNoCommandSupport };
                }

                // Every raw command first re-runs DetectDeviceOnPort, costing two extra round
                // trips, and fails if no reader of this family answers.
                if (DetectDeviceOnPort(mComPort) == null)
                {
                    return new CommandResponse() { Result = CommandResult.Failed, Response = SoftMaxPro.Readers.Properties.Resources.NoReaderOnPort }; // no instrument on com port
                }

                string cmd = commandString as string;
                var spectraMaxCommand = new ReaderCommand(cmd, 100);

                // A command starting with "baud ", in any letter case, gets a 5000 ms timeout.
                if (cmd.StartsWith("baud ", StringComparison.CurrentCultureIgnoreCase))
                {
                    spectraMaxCommand.CommandTimeout = 5000;
                }

                SerialCommandResponse response = ComPortSendCommandEx(spectraMaxCommand);
                // On failure the whole SerialCommandResponse is returned as Response; on success
                // only its ResponseString.
                if (response.CommandResult != CommunicationResult.Ok)
                {
                    return new CommandResponse() { Result = CommandResult.Failed, Response = response };
                }

                return new CommandResponse() { Result = CommandResult.Success, Response = response.ResponseString };
            }
        }

        /// <summary>
        /// Constructs the list of supported commands that can be sent to this instrument. The purpose of this function is to
        /// provide a lookup table that maps the DeviceCommands to approved methods that can be performed on the instrument.
        /// This creates the mapping to those approved methods.  In addition, we construct pointers to defined methods for
        /// obtaining and performing a command and then checking to see if that command was allowed.
        /// </summary>
        private void ConstructExternalCommandList()
        {
            // Clearing first makes the map hold exactly these fifteen entries. Only SetTemperature
            // has a CheckParameters validator; the others receive their parameters unchecked.
            // Called from the constructor, so the map is filled before any external dispatch.
            SupportedCommands.Clear();
            SupportedCommands.Add(DeviceCommand.SendCommand, new CommandExecutor() { Execute = SendStringCommand });
            SupportedCommands.Add(DeviceCommand.StartRead, new CommandExecutor{Execute = StartRead});
            SupportedCommands.Add(DeviceCommand.StartRefRead, new CommandExecutor { Execute = StartRefRead });
            SupportedCommands.Add(DeviceCommand.StopRead, new CommandExecutor { Execute = StopRead });
            SupportedCommands.Add(DeviceCommand.StartShake, new CommandExecutor { Execute = StartShake});
            SupportedCommands.Add(DeviceCommand.StopShake, new CommandExecutor { Execute = StopShake });
            SupportedCommands.Add(DeviceCommand.OpenOrCloseDrawer, new CommandExecutor { Execute = OpenOrCloseDrawer });
            SupportedCommands.Add(DeviceCommand.GoOffline, new CommandExecutor { Execute = GoOffline });
            SupportedCommands.Add(DeviceCommand.SetTemperature, new CommandExecutor { Execute = SetTemperature, CheckParameters = ValidateSetTemperatureParameters });
            SupportedCommands.Add(DeviceCommand.GetTemperature, new CommandExecutor { Execute = GetTemperature });
            SupportedCommands.Add(DeviceCommand.OpenDrawer, new CommandExecutor { Execute = OpenDrawer });
            SupportedCommands.Add(DeviceCommand.CloseDrawer, new CommandExecutor { Execute = CloseDrawer });
            SupportedCommands.Add(DeviceCommand.NvramUpdate, new CommandExecutor() { Execute = NvramUpdate });
            SupportedCommands.Add(DeviceCommand.GetNvramList, new CommandExecutor() { Execute = GetNvramList });
            SupportedCommands.Add(DeviceCommand.GetCanReadCuvette, new CommandExecutor() { Execute = GetCanReadCuvette });
        }

        /// <summary>
        /// Constructs the internal command list which plugin provides a set of instrument commands to be available as
        /// toolbar items in addition to standard supported instrument commands.
        /// </summary>
        protected override void CreateInternalCommandsList()
        {
            // Read Error Log
            var command = CreateNewReaderCommand(
                "ReadErrorLog",
                SoftMaxPro.Readers.Properties.Resources.ReadErrorLogButtonToolCaption,
                ButtonSize.Small,
                new CommandExecutor { Execute = ReadErrorLog },
                null,
                null,
                1,
                0,
                "/SoftMaxPro.Readers;component/Resources/ErrorLog.png",
                "/SoftMaxPro.Readers;component/Resources/ErrorLog.png");
            // The error-log commands are hidden from the toolbar and share
            // constChatWindowShortcut.
            command.CommandTarget = ErrorLogTarget;
            command.IsVisible = false;
            command.Shortcut = constChatWindowShortcut;
            command.ToolTip = new CommandToolTip(SoftMaxPro.Readers.Properties.Resources.ReadErrorLogButtonToolCaption, SoftMaxPro.Readers.Properties.Resources.ReadErrorLogButtonToolTipContent);

            // Each command object is added right after it is configured; command is then
            // reassigned for the next entry.
            InternalReaderCommandsList.AddInternalCommand(command);

            // Clear Error Log
            command = CreateNewReaderCommand(
                "ClearErrorLog",
                SoftMaxPro.Readers.Properties.Resources.ClearErrorLogButtonToolCaption,
                ButtonSize.Small,
                new CommandExecutor {Execute = ClearErrorLog},
                null,
                null,
                2,
                0,
                "/SoftMaxPro.Readers;component/Resources/ClearLog.png",
                "/SoftMaxPro.Readers;component/Resources/ClearLog.png");
            command.Shortcut = constChatWindowShortcut;
            command.IsVisible = false;
            command.ToolTip = new CommandToolTip(SoftMaxPro.Readers.Properties.Resources.ClearErrorLogButtonToolCaption, SoftMaxPro.Readers.Properties.Resources.ClearErrorLogButtonToolTipContent);

            InternalReaderCommandsList.AddInternalCommand(command);

            // Calibration
            command = CreateNewReaderCommand(
                "Calibration",
                SoftMaxPro.Readers.Properties.Resources.Calibration,
                ButtonSize.Small,
               new CommandExecutor { Execute = InstrumentCalibration },
                null,
                null,
                3,
                0,
                "/SoftMaxPro.Readers;component/Resources/Calibration.png",
                "/SoftMaxPro.Readers;component/Resources/Calibration.png");
            // Calibration stays visible and keeps the default group.
            command.ToolTip = new CommandToolTip(SoftMaxPro.Readers.Properties.Resources.Calibration, SoftMaxPro.Readers.Properties.Resources.CalibrationToolTipContent);

            InternalReaderCommandsList.AddInternalCommand(command);

            // Separator
            var separator = new InternalReaderSeparator("Separator1")
                    {
                        CommandPosition = 0,
                        Group = CommandGroup.Instrument,
                    };
            // Separator added to the Instrument group before the three large instrument commands
            // are added.
            InternalReaderCommandsList.AddInternalCommand(separator);

            // Temperature Control
            command = CreateNewReaderCommand(
                "Incubator",
                SoftMaxPro.ReadersCommon.Properties.Resources.Incubator,
                ButtonSize.Large,
                new CommandExecutor { Execute = TemperatureControl },
                null,
                null,
                0,
                90,
                "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png",
                "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png");
            command.Group = CommandGroup.Instrument;
            command.ToolTip = new CommandToolTip(SoftMaxPro.ReadersCommon.Properties.Resources.Incubator, SoftMaxPro.ReadersCommon.Properties.Resources.IncubatorToolTipContent);

            InternalReaderCommandsList.AddInternalCommand(command);
        
            // Shake
            command = CreateNewReaderCommand(
                "InternalShake",
                SoftMaxPro.ReadersCommon.Properties.Resources.DrawerShake,
                ButtonSize.Large,
                null,
                new CommandExecutor { Execute = StartShake },
                new CommandExecutor { Execute = StopShake },
                0,
                90,
                "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png",
                "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png");

            // The shake command passes no single executor; StartShake and StopShake fill the two
            // executor slots after it instead. F8 is its shortcut.
            command.Group = CommandGroup.Instrument;
            command.Shortcut = Key.F8.ToString();
            command.ToolTip = new CommandToolTip(SoftMaxPro.ReadersCommon.Properties.Resources.DrawerShake, SoftMaxPro.Readers.Properties.Resources.ShakeToolTipContent);
            
            InternalReaderCommandsList.AddInternalCommand(command);

            // Drawer Open Close
            command = CreateNewReaderCommand(
                "InternalDrawer",
                SoftMaxPro.ReadersCommon.Properties.Resources.DrawerOpen,
                ButtonSize.Large,
               new CommandExecutor { Execute = OpenOrCloseDrawer },
                null,
                null,
                0,
                90,
                "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png",
                "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png");
            command.Group = CommandGroup.Instrument;
            command.ToolTip = new CommandToolTip(SoftMaxPro.ReadersCommon.Properties.Resources.DrawerOpen, SoftMaxPro.ReadersCommon.Properties.Resources.OpenCloseDrawerToolTipContent);

            InternalReaderCommandsList.AddInternalCommand(command);

            // Applies the current status to the freshly built commands, as OnStatusChanged does on
            // every later change.
            SetCommandsState(Status);
        }

        private CommandResponse TemperatureControl(object parameters)
        {
            // Modal dialog owned by the main window; it is disposed once closed, and the command
            // always reports Success.
            var temperatureControlDialog = new MaxlineTemperatureControlDialog(new MaxlineTemperatureControlViewModel(this))
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            temperatureControlDialog.ShowDialog();
            temperatureControlDialog.Dispose();

            return new CommandResponse { Result = CommandResult.Success };
        }

        protected virtual CommandResponse InstrumentCalibration(object parameters)
        {
            // Cleared before the dialog opens; Calibrate sets it when a calibration begins, so a
            // dialog closed without starting one reports not run.
            mIsCalibrationRun = false;
            // A new view model per dialog. CalibrationComplete and CalibrationNotRun read its
            // CalibratePlate and CalibrateCuvette values, so this must exist before any
            // calibration reports.
            mInstrumentCalibrationViewModelViewModel = new MaxlineInstrumentCalibrationViewModel(this);
            var instrumentCalibrationDialog = new MaxlineInstrumentCalibrationDialog(mInstrumentCalibrationViewModelViewModel)
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            instrumentCalibrationDialog.ShowDialog();
            instrumentCalibrationDialog.Dispose();

            if (!mIsCalibrationRun)
                CalibrationNotRun();

            return new CommandResponse { Result = CommandResult.Success };
        }

        /// <summary>
        /// Read the Error Log - Yes/No dialog, with a possible second dialog to display error log contents
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected CommandResponse ReadErrorLog(Object parameters)
        {
            ReaderCommand command = MaxlineCommandBuilder.GetErrorCommand().Clone() as ReaderCommand;
            SerialCommandResponse response = ComPortSendCommandEx(command);
            CommandResponse notice = new CommandResponse();
            // The notice text joins an invariant-culture general timestamp, the display name and
            // the parsed log with CRLF; Result follows only the communication result, not the log
            // contents.
            notice.Response = DateTime.Now.ToString("G", CultureInfo.InvariantCulture) + "\r\n" + DisplayName() + "\r\n" + MaxlineModelParsers.ParseErrorLogResponse(response.ResponseString);
            notice.Result = response.CommandResult == CommunicationResult.Ok ? CommandResult.Success : CommandResult.Failed;
            return notice;
        }

        /// <summary>
        /// Clear Instrument Error Log
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected CommandResponse ClearErrorLog(Object parameters)
        {
            // The clear command is sent without checking the reply; Success is always returned.
            ReaderCommand command = MaxlineCommandBuilder.GetClearCommand().Clone() as ReaderCommand;
            ComPortSendCommandEx(command);
            return new CommandResponse() { Result = CommandResult.Success };
        }

        public string PlateCalibrationDate
        {
            // Plate and cuvette calibration dates are read from user numbers 0 and 1 respectively
            // and passed to StringFormatter for display.
            get { return StringFormatter.FormatCalibrationDate(GetPlateCalibrationDate().Response as string); }
        }

        public string CuvetteCalibrationDate
        {
            get { return StringFormatter.FormatCalibrationDate(CuvettePlateCalibrationDate().Response as string); }
        }

        private CommandResponse CuvettePlateCalibrationDate()
        {
            ReaderCommand command = MaxlineCommandBuilder.GetUserNumberCommand(1);
            var commandResponse = SendCommandToReader(command);
            return commandResponse;
        }

        private CommandResponse GetPlateCalibrationDate()
        {
            ReaderCommand command = MaxlineCommandBuilder.GetUserNumberCommand(0);
            var commandResponse = SendCommandToReader(command);
            return commandResponse;
        }

        private CommandResponse SetCalibrationDate(CalibrationType type)
        {
            // Same user number slots as the readers: 0 for plate, 1 for cuvette.
            var dateCommand = (type == CalibrationType.Plate ? MaxlineCommandBuilder.GetUserNumberCommand(0) : MaxlineCommandBuilder.GetUserNumberCommand(1));
            // Packs the current date as month*1000000 + day*10000 + year, so the digits read
            // month, two-digit day, four-digit year, with a one-digit month left unpadded.
            int date = DateTime.Now.Year;
            date += (DateTime.Now.Day * 10000);
            date += (DateTime.Now.Month * 1000000);

            // The value is appended after a space to the user number command, which expects one
            // terminating character and gets a 10 s timeout.
            dateCommand.CommandString += " ";
            dateCommand.CommandString += date.ToString(CultureInfo.InvariantCulture);
            dateCommand.NumberOfTerminatingCharacters = 1;
            dateCommand.CommandTimeout = 10000;

            return SendCommandToReader(dateCommand);
        }

        private int GetErrorCount()
        {
            // Get initial error count
            ReaderCommand command = MaxlineCommandBuilder.GetErrorCommand().Clone() as ReaderCommand;
            // Appending " COUNT" to a clone leaves the command returned by the builder unchanged.
            command.CommandString += " COUNT";
            command.NumberOfTerminatingCharacters = 2;
            CommandResponse response = SendCommandToReader(command);

            // Returns -1 when the command fails; otherwise the whole reply, stripped of whitespace
            // and format characters, is parsed as an invariant-culture integer. Calibrate treats
            // -1 as a command error.
            return (response.Result != CommandResult.Success) ? -1 : int.Parse(StringFormatter.StripAllWhiteSpaceAndExtraFormatChar(response.Response as string), CultureInfo.InvariantCulture);
        }

        private bool SendCalibrationCommand(CalibrationType type)
        {
            ReaderCommand command;

            // Clones the plate or cuvette calibration command; success means SendCommandToReader
            // saw no timeout or FAIL text.
            if (type == CalibrationType.Plate)
            {
                command = (MaxlineCommandBuilder.GetPlateCalibrationCommand().Clone() as ReaderCommand);
            }
            else
            {
                command = (MaxlineCommandBuilder.GetCuvetteCalibrationCommand().Clone() as ReaderCommand);
            }

            return (SendCommandToReader(command).Result == CommandResult.Success);
        }

        private bool SaveCalibrationData(CalibrationType type)
        {
            ReaderCommand command = MaxlineCommandBuilder.GetInitializeCommand().Clone() as ReaderCommand;
            // Appends " PLATECAL" or " CUVCAL" to a clone of the initialize command to save the
            // new calibration.
            command.CommandString += (type == CalibrationType.Plate ? " PLATECAL" : " CUVCAL");

            return (SendCommandToReader(command).Result == CommandResult.Success);
        }

        public bool StartCalibration(CalibrationType type)
        {
            // Resets the wavelength counter that status parsing updates during calibration, then
            // runs Calibrate on a new thread with the type as its argument. The call returns true
            // at once, and progress arrives through CalibrationStatusChanged.
            mCalibratingWavelength = 0;

            // Start thread for calibration
            mCalibrationThread = new Thread(Calibrate);
            mCalibrationThread.Start(type);
            return true;
        }

        // The steps of the calibration:
        //
        // Get an intial error count to use for a comparison later
        // Send the plate or cuvette cal command
        // Wait for the instrument to change from idle
        // Wait for the instrument to change to idle
        // Retrieve the error count and compare with the initial error count
        // Send the copy NV RAM command to save the cal
        // Send the clear command to zero out the NV RAM calibration values
        // Send the user command to stamp the NV RAM with the date of the cal
        public void Calibrate(Object data)
        {
            // Set before any command so the polling thread raises its temperature and status
            // command timeouts to 10 s; every exit below clears mCalibrating again.
            mCalibrating = true;
            mIsCalibrationRun = true;
            CalibrationType calType = (CalibrationType)data;

            // Baseline for the final comparison; a later count above it means the instrument
            // logged new errors during calibration.
            int initalErrorCount = GetErrorCount();

            if (initalErrorCount == -1)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, calType, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(calType, true);
                return;
            }

            if (!SendCalibrationCommand(calType))
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, calType, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(calType, true);
                return;
            }

            Stopwatch calibrationStopwatch = new Stopwatch();

            // Set once the calibration command has been accepted, and cleared again on every exit
            // from the waits below.
            OperationRunning = true;

            if (!IsSimulated)
            {
                calibrationStopwatch.Start();
                // wait to go into busy mode, then wait for idle mode, fail if timeout
                while (Status == ReaderStatus.Idle)
                {
                    if (calibrationStopwatch.Elapsed.Seconds >= 20)
                    {
                        OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, calType, mCalibratingWavelength));
                        mCalibrating = false;
                        OperationRunning = false;
                        return;
                    }
                }
            }
            else
            {
                // The simulated path fakes the busy period: Busy, a 2000 ms sleep, then an
                // internal switch back to Idle, so the wait loop below ends on its first check.
                Status = ReaderStatus.Busy;
                Thread.Sleep(constDefaultWellScanDelayinMS);
                ChangeStatusToIdleInternally();
            }


            // On a real reader the stopwatch is already running, so Start has no effect and the
            // 40-minute limit counts from the calibration command; in simulation it starts here.
            calibrationStopwatch.Start();
            bool done = false;
            bool bad = false;
            while (!done)
            {
                // Checks once per constDefaultPollingInterval; Status is maintained by the polling
                // thread.
                Thread.Sleep(constDefaultPollingInterval);

                // A Timeout status ends the wait as a failure; because Timeout is not Idle, one
                // more wavelength event is still raised on that pass.
                if (Status == ReaderStatus.Timeout)
                {
                    done = true;
                    bad = true;
                }

                // Every non-idle pass raises a wavelength event carrying mCalibratingWavelength as
                // last parsed from a status reply.
                if (Status != ReaderStatus.Idle)
                {
                    // using busy state to count wl in calibration when we have wl reporting in status.
                    OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.Wavelength, calType, mCalibratingWavelength));
                }
                else
                {
                    done = true;
                }
                // Timeout after forty minutes
                if (calibrationStopwatch.Elapsed.Minutes >= 40)
                {
                    done = true;
                    bad = true;
                }
            }

            // Cleared before the outcome is reported, whether the wait succeeded or not.
            OperationRunning = false;

            if (bad)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.Timeout, calType, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(calType, true);
                return;
            }

            // Compared with the baseline; an equal or lower count passes.
            int finalErrorCount = GetErrorCount();

            if (finalErrorCount == -1)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, calType, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(calType, true);
                return;
            }

            // More errors during calibration than expected
            if (finalErrorCount > initalErrorCount)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.ErrorCount, calType, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(calType, true);
                return;
            }

            // Save, clear and date stamp run in this order; any failing step reports a command
            // error and stops before the later ones.
            if (!SaveCalibrationData(calType))
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, calType, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(calType, true);
                return;
            }

            // Clear our stored calibration data because it is now 
            // stored in NVRAM.
            ReaderCommand clearDataCommand = MaxlineCommandBuilder.GetClearDataCommand();
            if (SendCommandToReader(clearDataCommand).Result != CommandResult.Success)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, calType, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(calType, true);
                return;
            }

            if (SetCalibrationDate(calType).Result != CommandResult.Success)
            {
                OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.CommandError, calType, mCalibratingWavelength));
                mCalibrating = false;
                CalibrationComplete(calType, true);
                return;
            }

            // Cleared before the final pause so polling returns to normal timeouts; the success
            // event follows one polling interval later.
            mCalibrating = false;

            Thread.Sleep(constDefaultPollingInterval);
            OnCalibrationStatus(new CalibrationStatusEventArgs(CalibrationStatus.Success, calType, mCalibratingWavelength));

            CalibrationComplete(calType, false);
        }
        
        private void CalibrationComplete(CalibrationType type, bool isError)
        {
            // Builds the outcome message for the type; any type other than Plate or Cuvette leaves
            // it empty.
            string calibrationmsg = String.Empty;

            if(type == CalibrationType.Cuvette)
                calibrationmsg = isError ? SoftMaxPro.Readers.Properties.Resources.CalibrationCuvetteUnsuccessful : SoftMaxPro.Readers.Properties.Resources.CalibrationCuvetteSuccessful;

            if (type == CalibrationType.Plate)
                calibrationmsg = isError ? SoftMaxPro.Readers.Properties.Resources.CalibrationPlateUnsuccessful : SoftMaxPro.Readers.Properties.Resources.CalibrationPlateSuccessful;

            // The event carries three strings: the view model's CalibratePlate and
            // CalibrateCuvette values in the current culture, then the message. It relies on the
            // view model created by InstrumentCalibration.
            var calibrationCompletedArgs = new CalibrationCompleteEventArgs(new string[] { mInstrumentCalibrationViewModelViewModel.CalibratePlate.ToString(CultureInfo.CurrentCulture),
                mInstrumentCalibrationViewModelViewModel.CalibrateCuvette.ToString(CultureInfo.CurrentCulture), calibrationmsg });

            OnCalibrationComplete(calibrationCompletedArgs);
        }

        private void CalibrationNotRun()
        {
            // Same three-string layout as CalibrationComplete, with the not-run message.
            var calibrationCompletedArgs = new CalibrationCompleteEventArgs(new string[] { mInstrumentCalibrationViewModelViewModel.CalibratePlate.ToString(CultureInfo.CurrentCulture),
                mInstrumentCalibrationViewModelViewModel.CalibrateCuvette.ToString(CultureInfo.CurrentCulture),
                SoftMaxPro.Readers.Properties.Resources.CalibrationNotRun });

            OnCalibrationComplete(calibrationCompletedArgs);
        }

        private void OnCalibrationStatus(CalibrationStatusEventArgs arg)
        {
            // When Calibrate runs through StartCalibration, this is raised on the calibration
            // thread, so handlers run there rather than on the UI thread.
            if (CalibrationStatusChanged != null)
            {
                CalibrationStatusChanged(this, arg);
            }
        }

        /// <summary>
        /// Raised from OnStatusChanged after command states are updated.
        /// </summary>
        public event EventHandler ReaderStatusChanged;

        /// <summary>
        /// Carries CalibrationStatusEventArgs through the plain EventHandler signature.
        /// </summary>
        public event EventHandler CalibrationStatusChanged;

        public ReaderCommand GetNvramCommand()
        {
            return MaxlineCommandBuilder.GetNvramCommand();
        }

        protected void EnqueuePathCheckCuvetteReferenceCommands()
        {
            // Path-check reference read: one cuvette data set, queued under the same SyncRoot that
            // SendStartReadCommands takes to dequeue.
            var queuedCommands = new QueuedReaderCommandGroup(MaxlineCommandBuilder.GetPathCheckCuvetteReferenceCommands());
            queuedCommands.PlateOrCuvetteSet = SettingsType.Cuvette;
            queuedCommands.ExpectedNumberOfDataSets = 1;
            lock (((ICollection)mCommandsToSendQueue).SyncRoot)
            {
                mCommandsToSendQueue.Enqueue(queuedCommands);
            }
        }

        protected override void EnqueueStartReadCommands()
        {
            mDataSetIndex = -1; // We will increment to 0 when the first data comes in

            var queuedCommands = new QueuedReaderCommandGroup(MaxlineCommandBuilder.GetStartReadCommands(mDataSetIndex));
            queuedCommands.PlateOrCuvetteSet = mSettings.SettingsType;

            // Spectrum reads expect one data set per spectral sample, all other read types one per
            // time sample; e.g. a kinetic read with 12 time samples expects 12 sets.
            ReadType readType = mSettings.ReadType;
            if(readType == ReadType.Spectrum)
            {
                queuedCommands.ExpectedNumberOfDataSets = GetReaderSettings().NumberOfSpectralSamples;
            }
            else
            {
                queuedCommands.ExpectedNumberOfDataSets = GetReaderSettings().NumberOfTimeSamples;
            }

            // Queued under SyncRoot, matching the dequeue in SendStartReadCommands.
            lock (((ICollection)mCommandsToSendQueue).SyncRoot)
            {
                mCommandsToSendQueue.Enqueue(queuedCommands);
            }
        }

        /// <summary>
        /// Send the next commands to start reading
        /// </summary>
        protected override void SendStartReadCommands()
        {
            Collection<ReaderCommand> readCommands = null;
            // Only one group is dequeued per call; its settings type, expected count and a zeroed
            // start tick become the current read state before any command goes out.
            lock (((ICollection)mCommandsToSendQueue).SyncRoot)
            {
                if (mCommandsToSendQueue.Count > 0)
                {
                    mReadStartTick = 0f;
                    QueuedReaderCommandGroup queuedCommands = mCommandsToSendQueue.Dequeue();
                    mCurrentSettingsType = queuedCommands.PlateOrCuvetteSet;
                    readCommands = queuedCommands.CommandsToSend;
                    mExpectedNumberOfDataSets = queuedCommands.ExpectedNumberOfDataSets;
                }
            }
            // Nothing queued means nothing to send and no state change.
            if (readCommands == null)
            {
                return;
            }

            mDataSetIndex = -1; // We will increment to 0
            // Sending happens outside the queue lock. On success StatusChangedFromBusyToIdle is
            // raised so the polling loop queries the data queue even before the instrument reports
            // Measuring; on failure the read is completed at once.
            if (SendCommandsToReader(readCommands))
            {
                StatusChangedFromBusyToIdle = true;
            }
            else
            {
                SmpLogger.Trace(TraceEventId.ReaderPlugin, "[MaxlineModel.SendStartReadCommands] Send read completed", string.Empty);
                OnReadCompleted(null);
            }
        }

        /// <summary>
        /// Send the commands to request the next data set.
        /// </summary>
        /// <returns></returns>
        protected bool SendReadNextDataSetCommands()
        {
            ReadType readType = mSettings.ReadType;
            // Only well-scan reads need an explicit request per data set; for other types this
            // returns true without sending anything.
            if (readType == ReadType.WellScan)
            {
                Collection<ReaderCommand> readCommands = MaxlineCommandBuilder.GetReadNextDataSetCommands(mDataSetIndex);
                if (!SendCommandsToReader(readCommands))
                {
                    return false;
                }
                StatusChangedFromBusyToIdle = false; // We just requested a read so it should be busy now.
            }
            return true;
        }

        protected override WaitResult WaitForIdle(int queryInterval, int timeout)
        {
            SmpLogger.Trace(TraceEventId.ReaderPlugin, "[MaxlineModel.WaitForIdle]", string.Empty);
            WaitResult result = WaitResult.NotIdle;
            // Number of status checks is timeout / queryInterval in integer division, e.g. 500 and
            // 5000 give 10 checks. A timeout shorter than the interval gives 0 checks and NotIdle.
            int size = timeout / queryInterval;
            for (int i = 0; i < size; ++i)
            {
                // Wait for the first command to finish, or timeout.
                if (mSyncEvents.DisposeReaderModelEvent.WaitOne(queryInterval, false))
                {
                    return WaitResult.Disposed;
                }

                // if no check idle command was sent, although the command timeout, the instrument is in invalid state
                ReaderCommand command = MaxlineCommandBuilder.GetStatusCommand();
                SerialCommandResponse commandResponse = ComPortSendCommandEx(command);
                // A status timeout or FAIL reply ends the wait with Error; on a timeout
                // IsCommandTimeoutOrFail has already set Timeout status, without showing a
                // message.
                if (IsCommandTimeoutOrFail(commandResponse, false))
                {
                    return WaitResult.Error;
                }

                MaxlineReaderStatus reportedInstrumentStatus;
                // Parsing also refreshes mDrawerStatus and mCalibratingWavelength.
                MaxlineModelParsers.ParseMaxlineStatusResponse(commandResponse.ResponseString, out mDrawerStatus, out reportedInstrumentStatus, ref mCalibratingWavelength);
                // Only the mapped status counts, so AirCalibration is treated as busy and any
                // unlisted instrument status as idle.
                if (MapToReaderStatus(reportedInstrumentStatus) == ReaderStatus.Idle)
                {
                    result = WaitResult.IsIdle;
                    break;
                }
            }
            SmpLogger.Trace(TraceEventId.ReaderPlugin, "[MaxlineModel.WaitForIdle] Done", string.Empty);
            return result;
        }

        protected virtual CommandResponse StopRead(Object parameters)
        {
            // Clears pending command groups first so nothing queued starts after the cancel.
            ClearCommandGroupQueue();
            if (mIsAirCalibrationInProgress)
            {
                mIsAirCalibrationInProgress = false;
            }
            mExpectedNumberOfDataSets = 0; // Stop polling queue for data.

            // We know this command is very fast since it just cancels the read currently in progress, so we
            // will set the status when this action is performed instead of waiting for the next command
            // in the queue as in the Set_Temperature command. If we don't do this the Spin command in WaitForIdle
            // will time out.

            Status = ReaderStatus.Cancelling;

            SendCancelCommand();
            // Signals waiters on StopReadEvent, then raises read-completed whether or not the
            // cancel command succeeded.
            mSyncEvents.StopReadEvent.Set();

            OnReadCompleted(null);
            SmpLogger.Trace(TraceEventId.Readers, "[ReaderModel] Stop read", "");

            return new CommandResponse() { Result = CommandResult.Success };
        }

        public virtual CommandResponse OpenOrCloseDrawer(Object parameters)
        {
            // Toggles from the cached mDrawerStatus, which status parsing updates; opening from
            // here never waits for idle.
            if (mDrawerStatus == ReaderInterface.DrawerStatus.Open)
            {
                ClosePlateDrawer();
            }
            else
            {
                OpenPlateDrawer(waitOnCancel: false);
            }
            return new CommandResponse() { Result = CommandResult.Success };
        }

        public virtual CommandResponse OpenDrawer(object parameters)
        {
            // Waits unless parameters is a boxed bool false: null, a non-bool value or true all
            // lead to waiting, e.g. "x" waits and false does not.
            bool shouldWaitAfterCancel = parameters == null || 
                                         parameters.GetType() != typeof(bool) || 
                                         (bool)parameters;

            // The open command is sent only when the cached status is not already Open.
            if (mDrawerStatus != ReaderInterface.DrawerStatus.Open)
            {
                OpenPlateDrawer(waitOnCancel: shouldWaitAfterCancel);
            }

            return new CommandResponse { Result = CommandResult.Success };
        }

        public virtual CommandResponse CloseDrawer(object parameters)
        {
            // The close command is sent only when the cached status is not already Closed.
            if (mDrawerStatus != ReaderInterface.DrawerStatus.Closed)
            {
                ClosePlateDrawer();
            }

            return new CommandResponse { Result = CommandResult.Success };
        }

        protected virtual CommandResponse GetNvramList(object parameters)
        {
            CommandResponse notice = new CommandResponse{ Result = CommandResult.Success};
            // Fixed list of thirteen NVRAM entry names, returned as a string array in Response.
            string[] nvramList = new string[] { "Rev", "ExAcc", "ExGrateVal", "EmAcc", "EmGrateVal", "PMTResult", "PMTCoeff", "RFUScale", "ExAccBot", "ExGrateValBot", "EmAccBot", "EmGrateValBot", "RFUScaleBot" };
            notice.Response = nvramList;
            return notice;
        }
        
        protected virtual CommandResponse NvramUpdate(Object parameters)
        {
            // This version offers bottom-read entries in the update window.
            return ShowNvramUpdate(parameters, isBottomSupported: true);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Overriding classes don't call through to this method")]
        protected CommandResponse ShowNvramUpdate(Object parameters, bool isBottomSupported)
        {
            // parameters must be a Dictionary<string, string> or null; null returns Failed without
            // a window.
            Dictionary<string, string> nvramData = (Dictionary<string,string>)parameters;
            if (nvramData != null)
            {
                var viewModel = new MaxlineNvramUpdateViewModel(this, nvramData);
                // A mismatched protocol version in the data also returns Failed. When it matches,
                // the modal window is shown and Success is returned regardless of what was done in
                // it.
                if (viewModel.IsCorrectProtocolVersion)
                {
                    viewModel.IsBottomReadSupported = isBottomSupported;
                    Window nvramUpdateWindow = new MaxlineNvramUpdateWindow(viewModel);
                    nvramUpdateWindow.Owner = Application.Current.MainWindow;
                    nvramUpdateWindow.ShowDialog();

                    return new CommandResponse { Result = CommandResult.Success };
                }
            }

            return new CommandResponse { Result = CommandResult.Failed };
        }

        private CommandResponse GetCanReadCuvette(object parameters)
        {
            // Uses the current settings when they are MaxlineSettings, otherwise a new plate
            // settings object. The bool answer is carried in Response, and Result is set to Failed
            // either way.
            var settings = mSettings as MaxlineSettings ??
                           NewReaderSettings(SettingsType.Plate) as MaxlineSettings;

            return new CommandResponse
            {
                Response = settings != null && settings.IsCuvetteSupported, 
                Result = CommandResult.Failed
            };
        }

        protected virtual CommandResponse StartShake(object parameters)
        {
            // Sends a single shake command; the send result is not checked, so Success is always
            // returned.
            ReaderCommand command = MaxlineCommandBuilder.GetShakeCommand(ShakeType.Now);
            Collection<ReaderCommand> commandList = new Collection<ReaderCommand>() { command };
            SendCommandsToReader(commandList);
            return new CommandResponse() { Result = CommandResult.Success };
        }

        protected virtual CommandResponse StopShake(object parameters)
        {
            // Same as StartShake with the stop variant.
            ReaderCommand command = MaxlineCommandBuilder.GetShakeCommand(ShakeType.Stop);
            Collection<ReaderCommand> commandList = new Collection<ReaderCommand>() { command };
            SendCommandsToReader(commandList);
            return new CommandResponse() { Result = CommandResult.Success };
        }

        public bool CanSetTemperature()
        {
            // Temperature may be set only while the reader is idle.
            return (Status == ReaderStatus.Idle);
        }

        public override bool ValidateSetTemperatureParameters(Object parameters)
        {
            // parameters can be 0 (turn off) or between 15.0 and 45.0 to set the temperature.
            if (parameters is double)
            {
                // Only a boxed double passes; a boxed int such as 37 fails the type test. 0, 15,
                // 37.5 and 45 are accepted; 10 and 46 are not.
                double temperature = (double) parameters;
                return (temperature == 0 || (temperature >= GetMinimumTemperature() && temperature <= GetMaximumTemperature()));
            }
            return false;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "VersaMaxModelEx overrides")]
        public CommandResponse SetTemperature(Object parameters)
        {
            double newTemperatureSetPoint = (double)parameters;
            // Cloned so appending the value leaves the builder's command untouched; the reply is
            // expected to end with one terminating character.
            ReaderCommand command = MaxlineCommandBuilder.GetTemperatureCommand().Clone() as ReaderCommand;
            command.NumberOfTerminatingCharacters = 1;

            // Formatted with the invariant culture, e.g. 37.5 becomes " 37.5" whatever the user's
            // decimal separator.
            command.CommandString += " " + newTemperatureSetPoint.ToString(CultureInfo.InvariantCulture);
            // NOTE: We should not update temperature settings with what the Instrument returns us.
            // We should assume that the instrument will take whatever we set it to and return the same value
            // that we expect back.

            Collection<ReaderCommand> commandList = new Collection<ReaderCommand>() { command };
            // The send result is ignored; listeners are told the controller is on for any non-zero
            // set point, and Success is returned.
            SendCommandsToReader(commandList);
            OnTemperatureControlChanged(new TemperatureControlChangedEventArgs(newTemperatureSetPoint != TemperatureValueIndicatingOff, newTemperatureSetPoint));
            return new CommandResponse { Result = CommandResult.Success };
        }

        public CommandResponse GetTemperature(Object parameters)
        {
            // Sends the unmodified temperature query; GetTemperatureSetPoint reads the set point
            // from this reply.
            ReaderCommand command = MaxlineCommandBuilder.GetTemperatureCommand();
            return SendCommandToReader(command);
        }

        /// <summary>
        /// Initializes the reader after connection to it, if a reader is plugged in.
        /// </summary>
        protected override void Initialize()
        {
            // Sends each initialization command in order and waits up to 5 s for idle after each,
            // checking every 500 ms. A failed send, a dispose or an error stops the sequence,
            // while a NotIdle result moves on to the next command.
            foreach (ReaderCommand commandString in MaxlineCommandBuilder.GetInitializationCommands())
            {
                if (SendCommandToReader(commandString).Result != CommandResult.Success)
                {
                    break;
                }

                WaitResult waitResult = WaitForIdle(500, 5000);
                if (waitResult == WaitResult.Disposed)
                {
                    break;
                }
                if (waitResult == WaitResult.Error)
                {
                    break;
                }
            }

            // Cleared so the polling loop does not query the data queue until a read sets it
            // again.
            StatusChangedFromBusyToIdle = false;
        }
        
        protected override void GetInitialReaderStatus()
        {
            // Under mReaderLock: a probe, then a status query whose parsed result sets the initial
            // Status.
            lock (mReaderLock)
            {
                ReaderCommand command = MaxlineCommandBuilder.GetProbeCommand();
                var comResponse = ComPortSendCommand(command);
                // A probe failure leaves Status unchanged unless it timed out, which sets Timeout.
                if (comResponse.CommandResult != CommunicationResult.Ok)
                {
                    if (comResponse.CommandResult == CommunicationResult.Timeout)
                    {
                        Status = ReaderStatus.Timeout;
                    }
                    return;
                }

                ReaderCommand statusCommand = MaxlineCommandBuilder.GetStatusCommand();
                // Uses the plain send, which skips the timeout re-probe in ComPortSendCommandEx;
                // these calls already hold mReaderLock.
                comResponse = ComPortSendCommand(statusCommand);

                // A status timeout or FAIL reply shows a message naming STATUS and leaves the
                // status as IsCommandTimeoutOrFail set it.
                if (IsCommandTimeoutOrFail(comResponse, true, "STATUS"))
                {
                    return;
                }

                if (VerifyCommunicationResult(comResponse.CommandResult))
                {
                    MaxlineReaderStatus reportedInstrumentStatus;
                    // The parsed instrument status becomes the reader status; the drawer state and
                    // calibrating wavelength are refreshed too.
                    MaxlineModelParsers.ParseMaxlineStatusResponse(comResponse.ResponseString, out mDrawerStatus, out reportedInstrumentStatus, ref mCalibratingWavelength);
                    {
                        Status = MapToReaderStatus(reportedInstrumentStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a cancel command to the instrument
        /// </summary>
        protected virtual void SendCancelCommand()
        {
            // The cancel goes through SendCommandsToReader, so a non-OK reply sets Error status
            // and a timeout shows a message.
            Collection<ReaderCommand> commandList = new Collection<ReaderCommand>();
            ReaderCommand cancelCommand = MaxlineCommandBuilder.GetCancelCommand();
            commandList.Add(cancelCommand);
            SendCommandsToReader(commandList);
        }

        public CommandResponse SendCommandToReader(SerialCommandBase readCommand)
        {
            lock (mReaderLock)
            {
                // Goes through ComPortSendCommandEx, so a reader in Timeout status is re-probed
                // first. A null response leaves Result as Success with no Response; otherwise the
                // reply text is returned, and a timeout or FAIL reply turns Result into Failed
                // with a message naming the command.
                SerialCommandResponse response = ComPortSendCommandEx(readCommand);
                var result = new CommandResponse { Result = CommandResult.Success };
                if (response != null)
                {
                    result.Response = response.ResponseString;
                    if (IsCommandTimeoutOrFail(response, true, readCommand.CommandString))
                    {
                        result.Result = CommandResult.Failed;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Sends a list of commands to the instrument via the communications layer.
        /// </summary>
        /// <param name="readCommands"></param>
        /// <returns>True if the entire list of commands returned all OK, false otherwise.</returns>
        protected virtual bool SendCommandsToReader(IEnumerable<ReaderCommand> readCommands)
        {
            bool success = true;
            lock (mReaderLock)
            {
                // Stops at the first problem: a timeout or FAIL reply returns false at once, any
                // other non-OK result sets Error status and breaks, and a ResponseHandler
                // returning false breaks too. Each failure is logged with the command and reply.
                foreach (ReaderCommand readCommand in readCommands)
                {
                    // Uses the plain send, so a reader already in Timeout status is not re-probed
                    // here.
                    SerialCommandResponse response = ComPortSendCommand(readCommand);

                    if (IsCommandTimeoutOrFail(response, displayMessageOnTimeout: true, commandString: readCommand.CommandString))
                    {
                        LogCommandDetails("SendCommandsToReader.TimeoutOrFail", readCommand, response);
                        return false;
                    }

                    if (response.CommandResult != CommunicationResult.Ok)
                    {
                        Status = ReaderStatus.Error;
                        LogCommandDetails("SendCommandsToReader.NotOk", readCommand, response);

                        success = false;
                        break;
                    }

                    // A command may carry a ResponseHandler that checks or acts on the reply text;
                    // false from it counts as failure.
                    if (readCommand.ResponseHandler != null && (!readCommand.ResponseHandler(response.ResponseString)))
                    {
                        LogCommandDetails("SendCommandsToReader.ResponseHandler", readCommand, response);

                        success = false;
                        break;
                    }
                }
            }
            return success;
        }

        private static void LogCommandDetails(string reason, ReaderCommand command, SerialCommandResponse response)
        {
            // Two trace entries: the reason with the command string, then the reply text with its
            // communication result.
            SmpLogger.Trace(TraceEventId.ReaderPlugin, "[MaxlineModel.LogCommandsDetails] " + reason, command.CommandString);
            SmpLogger.Trace(TraceEventId.ReaderPlugin, response.ResponseString, response.CommandResult.ToString());
        }

        /// <summary>
        /// Continuously monitors the instrument status. Must be thread safe.
        /// </summary>
        [SuppressMessage("Microsoft.SmartPointer", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "mSerialCommandResponse will be disposed by whatever uses it.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "mSerialCommandResponse will be disposed by whatever uses it.")]
        public override void InstrumentPollingThread()
        {
            uint callCount = 0; // Temperature is queried every other iteration.

            while (true)
            {
                // callCount is incremented before the test, so the first pass (1) queries
                // temperature and so does every odd pass after it; only these passes wait
                // mPollingIntervalInMS before the status query.
                if(++callCount % 2 != 0)
                {
                    SerialCommandResponse response;
                    ReaderCommand command = MaxlineCommandBuilder.GetTemperatureCommand();
                    // During instrument calibration both polled commands get a 10 s timeout.
                    if (mCalibrating)
                    {
                        command.CommandTimeout = 10000;
                    }
                    response = ComPortSendCommandEx(command); 
                    // ComPortSendCommandEx also returns NotConnected after detecting a different
                    // model on the port, which likewise ends this thread.
                    if (response.CommandResult == CommunicationResult.NotConnected)
                    {
                        // comm port has been disposed so whole app is shutting down, exit thread
                        break; 
                    }

                    // Only parse if we have a valid response
                    if (response.ResponseString.Length != 0) 
                    {
                        string[] resp = StringFormatter.RemoveFormattingCharactersFromResponseString(response.ResponseString);
                        // The current temperature is the third token and is taken only when there
                        // are more than two, e.g. three tokens yield resp[2].
                        if (resp.GetLength(0) > 2)
                        {
                            Temperature = resp[2];
                        }
                    }

                    // Handle dispose event.
                    if (mSyncEvents.DisposeReaderModelEvent.WaitOne(mPollingIntervalInMS, false))
                    {
                        break; // Exit thread.
                    }
                }

                // The whole status pass, including data transfers and WaitForIdle, runs under
                // mReaderLock, so other senders wait until it finishes.
                lock (mReaderLock)
                {
                    ReaderCommand command = MaxlineCommandBuilder.GetStatusCommand();
                    if (mCalibrating)
                    {
                        command.CommandTimeout = 10000;
                    }
                    SerialCommandResponse response = ComPortSendCommandEx(command);
                    if (response.CommandResult == CommunicationResult.NotConnected)
                    {
                        // comm port has been disposed so whole app is shutting down, exit thread
                        break; // Exit thread.
                    }

                    // A failed status reply sets Timeout or Error and falls through to the wait at
                    // the bottom of the loop.
                    if (VerifyCommunicationResult(response.CommandResult))
                    {
                        // Status is assigned before the air calibration check, which compares it
                        // with previousStatus.
                        ReaderStatus previousStatus = Status;
                        MaxlineReaderStatus currentInstrumentStatus;
                        MaxlineModelParsers.ParseMaxlineStatusResponse(response.ResponseString, out mDrawerStatus, out currentInstrumentStatus, ref mCalibratingWavelength);
                        ReaderStatus currentStatus = MapToReaderStatus(currentInstrumentStatus);

                        {
                            Status = currentStatus;
                        }
              
                        // Update our air calibration status
                        if (ReadInProgress)
                        {
                            AirCalibrationStatusUpdate(currentInstrumentStatus, previousStatus, currentStatus);
                        }

                        // The data queue is queried only while the instrument reports Measuring or
                        // after SendStartReadCommands set StatusChangedFromBusyToIdle. Every
                        // continue from here on skips the bottom wait, so the next pass starts at
                        // once; an even pass then goes straight to the status query.
                        if ((currentInstrumentStatus != MaxlineReaderStatus.Measuring) && !(StatusChangedFromBusyToIdle))
                        {
                            continue;
                        }
                        // Skips the queue query once AllExpectedDataSetsHaveBeenReceived reports
                        // the read is complete.
                        if (AllExpectedDataSetsHaveBeenReceived())
                        {
                            continue;
                        }
                        command = MaxlineCommandBuilder.GetQueueCommand();
                        response = ComPortSendCommandEx(command);
                        // A queue timeout or FAIL ends the read with read-completed, unless the
                        // status is already Timeout.
                        if(IsCommandTimeoutOrFail(response, false))
                        {
                            if (mStatus != ReaderStatus.Timeout)
                            {
                                SmpLogger.Trace(TraceEventId.ReaderPlugin, "[MaxlineModel.Polling1] Send read completed", string.Empty);
                                OnReadCompleted(null);  // Trigger a read-completed event to return to the ready state
                            }
                            continue;
                        }

                        if (!VerifyCommunicationResult(response.CommandResult))
                        {
                            continue; // Next poll will detect fatal error in instrument status
                        }
                        
                        // The parsed count decides the next step: 0 clears
                        // StatusChangedFromBusyToIdle so querying waits for Measuring again, a
                        // positive count transfers that many data sets, and a negative count falls
                        // through to the bottom wait.
                        int numberOfTransfers = MaxlineModelParsers.ParseQueueResponse(response.ResponseString);
                        if(numberOfTransfers == 0)
                        {
                            StatusChangedFromBusyToIdle = false;
                            continue;
                        }
                        if(numberOfTransfers > 0)
                        {
                            for (int j = 0; j < numberOfTransfers; j++)
                            {
                                command = MaxlineCommandBuilder.GetTransferCommand();
                                response = ComPortSendCommandEx(command);
                                // A failed transfer raises read-completed, but the loop still runs
                                // the remaining transfers.
                                if(IsCommandTimeoutOrFail(response, false))
                                {
                                    if (mStatus != ReaderStatus.Timeout)
                                    {
                                        SmpLogger.Trace(TraceEventId.ReaderPlugin, "[MaxlineModel.Polling2] Send read completed", string.Empty);
                                        OnReadCompleted(null);  // Trigger a read-completed event to return to the ready state
                                    }
                                }
                                else if (response.CommandResult == CommunicationResult.Ok)
                                {
                                    // Index increment and enqueue happen under the received-data
                                    // queue's SyncRoot, and DataReadyEvent is set after each set.
                                    lock (((ICollection)mReceivedDataQueue).SyncRoot)
                                    {
                                        // mDataSetIndex starts at -1, so the first transfer
                                        // becomes data set 0.
                                        ++mDataSetIndex;
                                        var readData = new ReadQueueData();
                                        readData.Data = response.ResponseString;
                                        readData.ReadType = mSettings.ReadType;
                                        switch (mSettings.ReadType)
                                        {
                                            case ReadType.Kinetic:
                                                var maxlineKineticSettings = mSettings.TimeBasedSettings as MaxlineKineticSettings;
                                                // Kinetic time is index times interval, e.g. the
                                                // data set at index 3 with a 30 s interval gets time
                                                // 90. Spectrum and well-scan sets carry only the
                                                // index; other read types carry neither.
                                                readData.Time = mDataSetIndex * maxlineKineticSettings.TimeIntervalInSeconds;
                                                readData.DataSetIndex = mDataSetIndex;
                                                break;
                                            case ReadType.Spectrum:
                                            case ReadType.WellScan:
                                                readData.DataSetIndex = mDataSetIndex;
                                                break;

                                        }
                                        string message = String.Format(CultureInfo.InvariantCulture, "Dataset {0}", mDataSetIndex);
                                        SmpLogger.Trace(TraceEventId.ReadData, "[Plugin] Data received", message);

                                        mReceivedDataQueue.Enqueue(readData);
                                        mSyncEvents.DataReadyEvent.Set();
                                    }
                                }
                            }
                            // While sets remain, well-scan reads wait up to 10 s for idle before
                            // requesting the next one, and a dispose or error ends the read.
                            if (!AllExpectedDataSetsHaveBeenReceived())
                            {
                                if (mSettings.ReadType == ReadType.WellScan)
                                {
                                    WaitResult waitResult = WaitForIdle(500, 10000);
                                    if (waitResult == WaitResult.Disposed || waitResult == WaitResult.Error)
                                    {
                                        if (mStatus != ReaderStatus.Timeout)
                                        {
                                            SmpLogger.Trace(TraceEventId.ReaderPlugin, "[MaxlineModel.Polling3] Send read completed", string.Empty);
                                            OnReadCompleted(null);  // Trigger a read-completed event to return to the ready state
                                        }
                                        continue;
                                    }
                                }

                                // A failed next-set request ends the read unless the status is
                                // Timeout.
                                if (!SendReadNextDataSetCommands() && mStatus != ReaderStatus.Timeout)
                                {
                                    SmpLogger.Trace(TraceEventId.ReaderPlugin, "[MaxlineModel.Polling4] Send read completed", string.Empty);
                                    OnReadCompleted(null);  // Trigger a read-completed event to return to the ready state
                                    continue;
                                }
                            }

                            continue; // Skip the wait at the bottom of loop
                        }
                    }
                }
                // Handle dispose event.
                if (mSyncEvents.DisposeReaderModelEvent.WaitOne(mPollingIntervalInMS, false))
                {
                    break; // Exit thread.
                }
            }
        }

        /// <summary>
        /// Updates the status of air calibration.
        /// </summary>
        /// <param name="currentInstrumentStatus">Status reported by instrument.</param>
        /// <param name="previousStatus">Status reported prior.</param>
        /// <param name="currentStatus">Current reader status.</param>
        private void AirCalibrationStatusUpdate(MaxlineReaderStatus currentInstrumentStatus, ReaderStatus previousStatus, ReaderStatus currentStatus)
        {
            // Three independent checks run in order, each able to publish a status string: air
            // calibration ending shows the next data set number, air calibration running shows the
            // calibrating wavelength, and a Connected-to-Busy step shows the next data set number.
            if (IsCalibrationCompleting(currentInstrumentStatus))
            {
                mIsAirCalibrationInProgress = false;
                // mDataSetIndex + 2 is the one-based number of the next data set, e.g. -1 before
                // any data gives 1 and 0 after the first set gives 2.
                OnStatusChanged(new StatusChangedEventArgs(Status) {ReadStatusString = UpdateReadIndexString(mDataSetIndex + 2)});
            }

            if (IsCalibrationInProgress(currentInstrumentStatus))
            {
                mIsAirCalibrationInProgress = true;
                OnStatusChanged(new StatusChangedEventArgs(Status) { ReadStatusString = Readers.Properties.Resources.Calibrating + ": " + mCalibratingWavelength });
            }

            if (IsInstrumentStartingToMeasure(previousStatus, currentStatus))
            {
                OnStatusChanged(new StatusChangedEventArgs(Status) { ReadStatusString = UpdateReadIndexString(mDataSetIndex + 2) });
            }
        }

        /// <summary>Whether or not the instrument is starting to measure.</summary>
        /// <param name="previousStatus">Status reported prior.</param>
        /// <param name="currentStatus">Current reader status.</param>
        /// <returns>True when instrument transitions to busy, and a read is in progress.</returns>
        protected bool IsInstrumentStartingToMeasure(ReaderStatus previousStatus, ReaderStatus currentStatus)
        {
            // Only a Connected-to-Busy step counts; Idle-to-Busy does not.
            return ((previousStatus == ReaderStatus.Connected) && (currentStatus == ReaderStatus.Busy) && ReadInProgress);
        }

        /// <summary>Whether or not air calibration is in progress.</summary>
        /// <param name="currentInstrumentStatus"></param>
        /// <returns>Returns true when read is in progress and instrument reports air calibration status.</returns>
        protected bool IsCalibrationInProgress(MaxlineReaderStatus currentInstrumentStatus)
        {
            return ReadInProgress && (currentInstrumentStatus == MaxlineReaderStatus.AirCalibration);
        }

        /// <summary>Whether or not air calibration is completing.</summary>
        /// <param name="currentInstrumentStatus"></param>
        /// <returns>Returns true when read is in progress, previously had air calibration,
        /// and instrument status is no longer measuring nor air calibration.</returns>
        protected bool IsCalibrationCompleting(MaxlineReaderStatus currentInstrumentStatus)
        {
            // Only Measuring is excluded, so a repeated AirCalibration status also satisfies this;
            // AirCalibrationStatusUpdate then sets the flag again through IsCalibrationInProgress
            // on the same pass.
            return (ReadInProgress && mIsAirCalibrationInProgress && (currentInstrumentStatus != MaxlineReaderStatus.Measuring));
        }

        protected SerialCommandResponse ComPortSendCommandEx(SerialCommandBase command)
        {
            // Starts from a new response, which is what comes back unchanged when mComPort is null
            // outside Timeout status.
            SerialCommandResponse serialCommandResponse = new SerialCommandResponse();

            lock (mReaderLock)
            {
                try
                {
                    // Commands are traced only while the status is Debug.
                    if (Status == ReaderStatus.Debug)
                    {
                        SmpLogger.Trace(TraceEventId.Readers, "[Plugin] ComPortSendCommandEx", command.CommandString);
                    }

                    // In Timeout status every command first probes the port. If the probe fails,
                    // or a reader answers but DetectDeviceOnPort finds none of this family, the
                    // command is not sent and Timeout is returned. The same model name sends the
                    // command; a different one raises the model-changed event with the detected
                    // name and port name and returns NotConnected.
                    if (Status == ReaderStatus.Timeout)
                    {
                        // Probe the port and see if the device changed.
                        var cmdProbe = MaxlineCommandBuilder.GetProbeCommand();
                        var rspProbe = mComPort.SendCommand(cmdProbe) as SerialCommandResponse;
                        if(rspProbe.CommandResult == CommunicationResult.Ok)
                        {
                            string modelName = DetectDeviceOnPort(mComPort);
                            if (modelName == null)
                            {
                                serialCommandResponse.ResponseString = string.Empty;
                                serialCommandResponse.CommandResult = CommunicationResult.Timeout;
                            }
                            else if (modelName.Equals(GetName()))
                            {
                                // Still the same instrument.
                                serialCommandResponse = mComPort.SendCommand(command) as SerialCommandResponse;
                            }
                            else
                            {
                                // Instrument has been swapped.
                                // Change reader model and comport
                                var args = new ReaderModelChangedEventArgs(modelName, mComPort.Name);
                                OnReaderModelChanged(args);

                                serialCommandResponse.CommandResult = CommunicationResult.NotConnected;
                                serialCommandResponse.ResponseString = string.Empty;
                                return
                                    serialCommandResponse;
                            }
                        }
                        else
                        {
                            serialCommandResponse.ResponseString = string.Empty;
                            serialCommandResponse.CommandResult = CommunicationResult.Timeout;
                        }
                    }
                    else
                    {
                        // Outside Timeout status the command goes straight to the port when one
                        // exists; timeouts are traced with the command and whatever reply arrived.
                        if (mComPort != null)
                        {
                            serialCommandResponse = mComPort.SendCommand(command) as SerialCommandResponse;
                        }

                        if (serialCommandResponse.CommandResult == CommunicationResult.Timeout)
                        {
                            SmpLogger.Trace(TraceEventId.ReadTimings, "Command that timed out: " + command.CommandString, "Response received: " + serialCommandResponse.ResponseString);
                        }
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // An UnauthorizedAccessException from the port is reported as a Timeout with
                    // an empty reply.
                    serialCommandResponse.ResponseString = "";
                    serialCommandResponse.CommandResult = CommunicationResult.Timeout;
                }
            }
            return serialCommandResponse;
        }

        /// <summary>
        /// This per-plugin method is called to send commands over COM port.
        /// </summary>
        /// <param name="command">Command string to send.</param>
        /// <returns>Response from the instrument.</returns>
        protected SerialCommandResponse ComPortSendCommand(SerialCommandBase command)
        {
            // Unlocked variant without the Timeout re-probe; callers needing exclusive access hold
            // mReaderLock themselves. With no port the reply text is the offline message.
            SerialCommandResponse serialCommandResponse = new SerialCommandResponse();
            if (Status == ReaderStatus.Debug)
            {
                SmpLogger.Trace(TraceEventId.Readers, "[Plugin] ComPortSendCommand", command.CommandString);
            }

            try
            {
                if (mComPort == null)
                {
                    serialCommandResponse.ResponseString = SoftMaxPro.Readers.Properties.Resources.OfflineNoCommandSupport;
                }
                else
                {
                    serialCommandResponse = mComPort.SendCommand(command) as SerialCommandResponse;
                }
            }
            catch (UnauthorizedAccessException)
            {
                serialCommandResponse.ResponseString = "";
                serialCommandResponse.CommandResult = CommunicationResult.Timeout;
            }

            return serialCommandResponse;
        }

        protected bool VerifyCommunicationResult(CommunicationResult sendResult)
        {
            bool retval = false;

            // Ok returns true; Timeout, PortInUse and NotConnected set Timeout status; NotOk sets
            // Error; any other result returns false without touching Status.
            switch (sendResult)
            {
                case CommunicationResult.Ok:
                    retval = true;
                    break;
                case CommunicationResult.Timeout:
                case CommunicationResult.PortInUse:
                case CommunicationResult.NotConnected:
                    Status = ReaderStatus.Timeout;
                    break;
                case CommunicationResult.NotOk:
                    Status = ReaderStatus.Error;
                    break;
            }

            return retval;
        }


        /// <summary>
        /// Maps the Maxline reader status into the platform status codes. Idle is default, and returned for all statuses that are not explicitly referenced in this method.
        /// </summary>
        /// <param name="spectraMaxM2Status"></param>
        /// <returns>Generic equivalents of spectraMaxM2Status.</returns>
        protected ReaderStatus MapToReaderStatus(MaxlineReaderStatus spectraMaxM2Status)
        {
            // IsAirCal is reset on every call and set only for AirCalibration.
            IsAirCal = false;

            ReaderStatus retVal = ReaderStatus.Idle;
            // Measuring and AirCalibration map to Busy, Fatal and FatalDoorOpen to Error, and
            // InvalidResponse keeps the current Status; Idle and any unlisted value give Idle.
            switch (spectraMaxM2Status)
            {
                case MaxlineReaderStatus.Measuring:
                    retVal = ReaderStatus.Busy;
                    break;
                
                case MaxlineReaderStatus.AirCalibration:
                    retVal = ReaderStatus.Busy;
                    IsAirCal = true;
                    break;

                case MaxlineReaderStatus.Idle:
                    retVal = ReaderStatus.Idle;
                    break;

                case MaxlineReaderStatus.Fatal:
                case MaxlineReaderStatus.FatalDoorOpen:
                    retVal = ReaderStatus.Error;
                    break;

                case MaxlineReaderStatus.InvalidResponse:
                    retVal = Status; // Ignore the response unless there has been an error. Status will be invalid anyway if we can't talk to the reader.
                    break;
            }
            return retVal;
        }

        public virtual void HandleFatalErrorDuringRead()
        {
            // The cancel is sent before the base class handles the fatal error.
            SendCancelCommand();

            base.HandleFatalErrorDuringRead();
        }

        protected override Collection<WavelengthData> ParseQueueData(string dataString, out ChecksumResult result, out float readTemperature, double startTime)
        {
            EndpointParser endpointParser;
            // Plate data sets use the plate parser with the wells to read, the carried start tick
            // and mRelativeStartRow; cuvette data uses the absorbance parser in Absorbance mode
            // and the fluorescence parser in every other mode.
            if(mCurrentSettingsType == SettingsType.Plate)
            {
                endpointParser = new PlateEndpointParser(dataString, GetReaderSettings().GetWellsToRead(), mReadStartTick, mRelativeStartRow, startTime);
            }
            else
            {
                if (mSettings.ReadMode == ReadMode.Absorbance)
                {
                    endpointParser = new CuvetteAbsorbanceEndpointParser(dataString, startTime);
                }
                else
                {
                    endpointParser = new CuvetteFluorescenceEndpointParser(dataString, startTime);
                }
            }
            // The parser's start tick is kept for the next data set; SendStartReadCommands zeroes
            // it at the start of each command group.
            mReadStartTick = endpointParser.ReadStartTick;
            readTemperature = endpointParser.ReadTemperature;
            Collection<WavelengthData> parsedData = endpointParser.ParsedData;
            result = endpointParser.Checksum;
            return parsedData;
        }

        protected override bool PerformPreReadOperation()
        {
            var spectraMaxFixedWavelengthSettings = mSettings as MaxlineSettings;

            // Path check runs only when requested in the settings and supported by them; it
            // switches the current settings type to Cuvette before either branch.
            if (mSettings.IsPathCheckUsed && spectraMaxFixedWavelengthSettings.IsPathCheckSupported)
            {
                mCurrentSettingsType = SettingsType.Cuvette;

                // When IsWaterConstOrCuvetteRef is set, the two values are fetched from the
                // instrument and published as a data event, and a failed fetch returns false.
                // Otherwise the drawer is closed if open and a cuvette reference read is queued.
                if (spectraMaxFixedWavelengthSettings.PathCheckSettings.IsWaterConstOrCuvetteRef)
                {
                    double wavelength900;
                    double wavelength998;

                    if (!GetWaterConstantValuesFromInstrument(out wavelength900, out wavelength998))
                    {
                        return false;
                    }

                    SendWaterConstantValuesAsDataEvent(wavelength900, wavelength998);
                }
                else
                {
                    if (mDrawerStatus == ReaderInterface.DrawerStatus.Open)
                    {
                        ClosePlateDrawer();
                    }

                    EnqueuePathCheckCuvetteReferenceCommands();
                }
            }

            return true;
        }

        private bool GetWaterConstantValuesFromInstrument(out double wavelength900, out double wavelength998)
        {
            bool success = true;
            // 1) build command to get water data (treated like a read, with a single data set being returned,
            //    and it's all done in the firmware so no special handling needed)
            ReaderCommand command = MaxlineCommandBuilder.GetReaderCommand(ReaderCommandEnum.PathCheckWaterConstant);
            lock (mReaderLock)
            {
                // 2) execute command
                SerialCommandResponse response = ComPortSendCommandEx(command);
                // A timeout or FAIL reply returns false with both outputs 0; otherwise the parser
                // decides success and fills the outputs.
                if (IsCommandTimeoutOrFail(response, true))
                {
                    wavelength900 = 0;
                    wavelength998 = 0;
                    success = false;
                }
                else
                {
                    success = MaxlineModelParsers.ParseWaterConstantResponse(response.ResponseString, out wavelength900, out wavelength998);
                }
            }

            return success;
        }

        private void SendWaterConstantValuesAsDataEvent(double wavelength900, double wavelength998)
        {
            // Publishes one cuvette data set holding two single-value wavelength entries named
            // "900" and "998", with index, time and temperature 0 and a passing checksum.
            DataReadyEventArgs args = new DataReadyEventArgs(new ReaderModel.ReadEventData(new Collection<WavelengthData>
                    {
                        GenerateSingleWavelengthData("900", new ReadData { Value = wavelength900 }),
                        GenerateSingleWavelengthData("998", new ReadData { Value = wavelength998 })
                    }, 
                    0, /* IndexInSet */ 
                    0, /* Time */ 
                    0, /* Temperature */ 
                    ChecksumResult.Pass, 
                    SettingsType.Cuvette, 
                    string.Empty));

            OnDataReady(args);
        }

        private static WavelengthData GenerateSingleWavelengthData(string name, ReadData value)
        {
            // Builds an entry whose index 0 maps to a dictionary with one value at key 0.
            var wavelengthData = new Readers.WavelengthData(name);

            var data = new Dictionary<int, ReadData> { { 0, value } };

            wavelengthData[0] = data;

            return wavelengthData;
        }

        protected virtual void OpenPlateDrawer(bool waitOnCancel)
        {
            // Skips when the drawer gate refuses or the reader is in Timeout. The gate is passed
            // before the idle wait, so its timer already runs during that wait.
            if (!CanSendNextDrawerCommand() || Status == ReaderStatus.Timeout)
                return;

            var waitResult = WaitResult.IsIdle;
            // With waitOnCancel and a non-zero delay, waits up to 5 s for idle, then sleeps the
            // drawer delay even if idle was not reached; the drawer opens only if idle was
            // reached. In simulation the delay is 0, so neither wait happens.
            if (waitOnCancel && mOpenDrawerDelayInMS > 0) // SOFTWARECOREREADER-5804  Open a closed drawer crash : wait to cancel from kinetic
            {
                waitResult = WaitForIdle(500, 5000); // dont open drawer while measureing BT39996
                System.Threading.Thread.Sleep(mOpenDrawerDelayInMS);
            }
            if (waitResult != WaitResult.IsIdle)
            {
                return;
            }

           
            List<ReaderCommand> commandList = new List<ReaderCommand>();
            ReaderCommand command = MaxlineCommandBuilder.GetReaderCommand(ReaderCommandEnum.Open);
            commandList.Add(command);

            SendCommandsToReader(commandList);
        }

        public void ClosePlateDrawer()
        {
            // In order to prevent drawer movement and internal shaking from happening at the same time,
            // we do not allow new drawer commands if there is one in progress
            if (!CanSendNextDrawerCommand() || Status == ReaderStatus.Timeout)
                return;

            // Same gate as opening, without an idle wait.
            List<ReaderCommand> commandList = new List<ReaderCommand>();
            ReaderCommand command = MaxlineCommandBuilder.GetReaderCommand(ReaderCommandEnum.Close);
            commandList.Add(command);

            SendCommandsToReader(commandList);
        }

        [SuppressMessage("Microsoft.Concurrency", "CA8001:AvoidCodeWithEstimatedStackUsageAboveThreshold", Justification = "Reviewed and suppressing.")]
        protected bool CanSendNextDrawerCommand()
        {
            // Counts callers at the gate: the first waits for mDrawerOperationDoneEvent, and any
            // further caller arriving meanwhile returns false at once, so its command is dropped.
            // After the wait the event is reset, the count zeroed and a timer started that sets
            // the event after mOpenDrawerDelayInMS, so consecutive drawer commands are at least
            // that far apart. The event starts set, so the first command passes without waiting.
            var delayedDrawerCommandCount = ++mDelayedDrawerCommandCount;
            if (delayedDrawerCommandCount > 1)
                return false;
            mDrawerOperationDoneEvent.WaitOne();
            mDrawerOperationDoneEvent.Reset();
            mDelayedDrawerCommandCount = 0;

            StartTimerToSetDrawerOperationEvent();

            return true;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "There is no loss of scope here, however the compiler can not distinguish that")]
        private void StartTimerToSetDrawerOperationEvent()
        {
            // The single-callback Timer constructor passes the timer itself as state, which
            // SetDrawerDoneProc disposes; a period of 0 makes it fire once after the due time.
            var timer = new Timer(SetDrawerDoneProc);
            timer.Change(mOpenDrawerDelayInMS, 0);
        }

        // This method is called by the timer delegate.
        private void SetDrawerDoneProc(Object state)
        {
            ((Timer)state).Dispose();
            // After Dispose the event is null or disposed is set, so a late timer leaves it alone.
            if (!disposed && mDrawerOperationDoneEvent != null)
            {
                mDrawerOperationDoneEvent.Set();
            }
        }

        protected override void GetLastInstrumentError()
        {
            lock (mReaderLock)
            {
                // Asks for the error count, then requests the error with that number, e.g. a count
                // of 5 sends the error command with " 5"; the parsed detail becomes
                // LastErrorMessage. Each reply goes through VerifyCommunicationResult, which may
                // set Timeout or Error status.
                ReaderCommand command = MaxlineCommandBuilder.GetErrorCommand().Clone() as ReaderCommand;
                command.CommandString += " COUNT";
                SerialCommandResponse response = ComPortSendCommandEx(command);
                if (VerifyCommunicationResult(response.CommandResult))
                {
                    int errorCount = MaxlineModelParsers.ParseErrorCountResponse(response.ResponseString);
                    command = MaxlineCommandBuilder.GetErrorCommand().Clone() as ReaderCommand;
                    command.CommandString += String.Format(CultureInfo.InvariantCulture, " {0}", errorCount);
                    response = ComPortSendCommandEx(command);
                    if (VerifyCommunicationResult(response.CommandResult))
                    {
                        LastErrorMessage = MaxlineModelParsers.ParseErrorDetailResponse(response.ResponseString);
                    }
                }
            }
        }

        /// <summary>This checks to see if the instrument is non-responsive and displays the fail message on screen.</summary>
        /// <param name="commandResponse">Response from communications.</param>
        /// <param name="displayMessageOnTimeout"></param>
        /// <param name="commandString"></param>
        /// <returns>Returns true if the response from communications is a timeout or a failure.</returns>
        protected bool IsCommandTimeoutOrFail(SerialCommandResponse commandResponse, bool displayMessageOnTimeout, string commandString = "")
        {
            bool commandTimeout = false;
            // A timeout sets Timeout status and, if asked, shows a message prefixed with the
            // bracketed command string. Any reply containing FAIL in any case always shows a
            // message, with the parsed error id when one is found. Both return true; other non-OK
            // results without FAIL text return false, so callers check CommandResult separately.
            if (commandResponse.CommandResult == CommunicationResult.Timeout)
            {
                Status = ReaderStatus.Timeout;
                if (displayMessageOnTimeout)
                {
                    var readerMessageEventArgs =
                        new ReaderMessageEventArgs((string.IsNullOrEmpty(commandString) ? "" : $"[{commandString}] ") + 
                        SoftMaxPro.Readers.Properties.Resources.ErrorSendCommandTimeout);
                    OnReaderMessage(readerMessageEventArgs);
                }
                commandTimeout = true;
            }
            else if (commandResponse.ResponseString.IndexOf("FAIL", StringComparison.OrdinalIgnoreCase) > -1)
            {
                string failId = MaxlineModelParsers.ParseFailResponseForErrorId(commandResponse.ResponseString);
                string message = string.IsNullOrEmpty(commandString) ? "" : $"[{commandString}] ";
                if (string.IsNullOrEmpty(failId))
                {
                    message += SoftMaxPro.Readers.Properties.Resources.ErrorSendCommandFail;
                }
                else
                {
                    message += String.Format(CultureInfo.InvariantCulture, SoftMaxPro.Readers.Properties.Resources.ErrorSendCommandFailWithCode, failId.Trim());
                }
                var readerMessageEventArgs = new ReaderMessageEventArgs(message);
                OnReaderMessage(readerMessageEventArgs);
                commandTimeout = true;
            }
            return commandTimeout;
        }

        public bool ParseAndHandleWellScanModeResponse(string response)
        {
            // The desired mode is "on" for well-scan reads and "off" otherwise, checked as a
            // substring of the reply. A mismatch sends the mode command; either way the thread
            // then sleeps mWellScanDelayInMS, 2000 ms on a real reader and 0 in simulation.
            string desiredMode = (mSettings.ReadType == ReadType.WellScan) ? "on" : "off";
            if (!response.Contains(desiredMode))
            {
                // turn off or on well scanning
                ReaderCommand command = MaxlineCommandBuilder.GetWellScanModeCommand(desiredMode);
                SerialCommandResponse commandResponse = ComPortSendCommandEx(command);
                Thread.Sleep(mWellScanDelayInMS);
                // The mode change counts as successful only without timeout or FAIL text and with
                // an Ok result.
                if (IsCommandTimeoutOrFail(commandResponse, displayMessageOnTimeout: true, commandString: command.CommandString))
                {
                    return false;
                }
                return (commandResponse.CommandResult == CommunicationResult.Ok);
            }
            Thread.Sleep(mWellScanDelayInMS);
            return true;
        }

        public override void SetSimulatedReadRunTime(int runTimeInMilliseconds)
        {
            // Total simulated read time that the interval calculations divide up.
            mMaxSimulatedReadTime = runTimeInMilliseconds;
        }

        /// <summary>
        /// Update the polling internval for the simulated part of the plugin that simulates delays.
        /// </summary>
        protected override void UpdateSimulatedPollingDelayFromCurrentSettings()
        {
            // Replaces the polling interval with a value derived from the current settings.
            mPollingIntervalInMS = CalculateSimulationPollingDelay();
        }

        protected int CalculateSimulationPollingDelay()
        {
            // Kinetic and well-scan reads use the kinetic formula, spectrum reads the spectral
            // one, any other type the 50 ms default, and the result is halved. E.g. a kinetic read
            // with the default 10000 ms, 10 time points, one spectral sample and 96 wells gives
            // 1000 ms, so polling every 500 ms; any other read type gives 25 ms.
            int pollingIntervalInMS = constDefaultSimulatedPollingInterval;
            ReadType readType = mSettings.ReadType;
            switch (readType)
            {
                case ReadType.Kinetic:
                case ReadType.WellScan:
                    pollingIntervalInMS = (int)GetSimulatedKineticReadInterval();
                    break;
                case ReadType.Spectrum:
                    pollingIntervalInMS = (int)GetSimulatedSpectralReadInterval();
                    break;
            }

            return pollingIntervalInMS / 2;
        }

        private double GetSimulatedKineticReadInterval()
        {
            int numberOfTimePoints = mSettings.NumberOfTimeSamples;
            int numberOfSpectralSamples = mSettings.NumberOfSpectralSamples;
            // mMaxSimulatedReadTime is a double, so this divides without truncation; e.g. 10000
            // over 10 time points gives 1000 ms.
            double simulatedIntervalInMilliseconds = mMaxSimulatedReadTime / numberOfTimePoints;

            // More than two spectral samples scale the interval by half their count, e.g. 4
            // samples double it.
            if (numberOfSpectralSamples > 2)
            {
                simulatedIntervalInMilliseconds = (simulatedIntervalInMilliseconds * 0.5 * numberOfSpectralSamples); // Take the max simulated read time radio and increase
                                                          // it so that it seems a bit faster. Multiply it by the number of spectral samples
                                                          // so that a longer interval (within reason) will be taken for multiple wavelengths.
            }

            int numberOfWells = mSettings.PlateNumberOfColumns * mSettings.PlateNumberOfRows;
            // Plates over 96 wells scale in proportion, e.g. 384 wells multiply by 4.
            if (numberOfWells > 96)
            {
                simulatedIntervalInMilliseconds = (simulatedIntervalInMilliseconds * numberOfWells) / 96;
            }

            // Only one of these three applies: a well scan under 35 ms becomes 35 plus 20 per
            // spectral sample (two samples give 75), more than 500 time points fixes 750, and more
            // than 50 scales by points/50, e.g. 100 points at 100 ms give 200 ms.
            if (mSettings.ReadType == ReadType.WellScan && simulatedIntervalInMilliseconds < 35)
            {
                simulatedIntervalInMilliseconds = 35 + (numberOfSpectralSamples * 20);
            }
            else if (numberOfTimePoints > 500)
            {
                simulatedIntervalInMilliseconds = 750;
            }
            else if (numberOfTimePoints > constDefaultSimulatedPollingInterval)
            {
                simulatedIntervalInMilliseconds = (simulatedIntervalInMilliseconds * numberOfTimePoints) / constDefaultSimulatedPollingInterval;
            }

            // Cuvette mode doubles the interval, and the final value is capped at 3000 ms.
            if(mSettings.ReadMode == ReadMode.Cuvette)
            {
                simulatedIntervalInMilliseconds *= 2;
            }

            if (simulatedIntervalInMilliseconds > 3000.0)
            {
                simulatedIntervalInMilliseconds = 3000.0;
            }

            return simulatedIntervalInMilliseconds;
        }

        private double GetSimulatedSpectralReadInterval()
        {
            int numberOfSpectralSamples = mSettings.NumberOfSpectralSamples;
            // Same scaling as the kinetic formula but over spectral samples, e.g. 10000 over 200
            // samples is 50 ms, 384 wells make it 200 ms, and 200 samples over 50 make it 800 ms,
            // below the 3000 ms cap.
            double simulatedIntervalInMilliseconds = mMaxSimulatedReadTime / numberOfSpectralSamples;

            int numberOfWells = mSettings.PlateNumberOfColumns * mSettings.PlateNumberOfRows;
            if (numberOfWells > 96)
            {
                simulatedIntervalInMilliseconds = (simulatedIntervalInMilliseconds * numberOfWells) / 96;
            }

            if (numberOfSpectralSamples > 500)
            {
                simulatedIntervalInMilliseconds = 750;
            }
            else if (numberOfSpectralSamples > constDefaultSimulatedPollingInterval)
            {
                simulatedIntervalInMilliseconds = (simulatedIntervalInMilliseconds * numberOfSpectralSamples) / constDefaultSimulatedPollingInterval;
            }

            if (simulatedIntervalInMilliseconds > 3000.0)
            {
                simulatedIntervalInMilliseconds = 3000.0;
            }

            return simulatedIntervalInMilliseconds;
        }

        protected override void Dispose(bool disposing)
        {
            // Runs once; managed cleanup happens only when disposing, and the base Dispose is
            // called in finally even if cleanup throws.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // get managed objects here
                        mDrawerOperationDoneEvent.Close();
                        // Nulling the event lets a pending drawer timer see that it is gone.
                        mDrawerOperationDoneEvent = null;

                        if (mInstrumentCalibrationViewModelViewModel != null)
                        {
                            mInstrumentCalibrationViewModelViewModel.Dispose();
                        }

                        // Detaches the well-scan handler so the builder no longer references this
                        // model.
                        mMaxlineCommandBuilder.WellScanModeResponseHandler = null;
                    }
                    disposed = true;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        /// <summary>
        /// Delegate shape for a status handler taking the raw status reply, the parsed instrument
        /// status and the drawer state.
        /// </summary>
        protected delegate ReaderStatus StatusHandlerDelegate(SerialCommandResponse statusCommandResponse,
                                                              MaxlineReaderStatus spectraMaxM2Status, ReaderInterface.DrawerStatus drawerStatus);

        /// <summary>
        /// Created in the constructor and kept in step with mSettings by SetReaderSettings.
        /// </summary>
        protected MaxlineCommandBuilder mMaxlineCommandBuilder;
        /// <summary>
        /// Thread running Calibrate, replaced on each StartCalibration.
        /// </summary>
        private Thread mCalibrationThread = null;

        /// <summary>
        /// True while Calibrate runs; the polling thread raises its command timeouts to 10 s while
        /// it is set.
        /// </summary>
        protected bool mCalibrating = false;
        /// <summary>
        /// Set when Calibrate starts; InstrumentCalibration checks it after its dialog closes.
        /// </summary>
        private bool mIsCalibrationRun = false;
        protected StatusHandlerDelegate StatusHandler;

        /// <summary>
        /// Updated by reference whenever a status reply is parsed; reported in calibration and air
        /// calibration status strings.
        /// </summary>
        protected int mCalibratingWavelength = 0;
        /// <summary>
        /// Start tick carried between data sets by ParseQueueData.
        /// </summary>
        protected double mReadStartTick = 0.0f;
        /// <summary>
        /// Row offset passed to the plate parser.
        /// </summary>
        protected int mRelativeStartRow = 0;

        //used for open and close door to eventually only call one.
        private int mDelayedDrawerCommandCount;
        /// <summary>
        /// Initially set so the first drawer command passes at once; reset by the gate and set
        /// again by the one-shot timer.
        /// </summary>
        private ManualResetEvent mDrawerOperationDoneEvent = new ManualResetEvent(initialState: true);

        /// <summary>
        /// Created by InstrumentCalibration and disposed with the model.
        /// </summary>
        private MaxlineInstrumentCalibrationViewModel mInstrumentCalibrationViewModelViewModel;
       
        /// <summary>
        /// Default simulated read time of 10000 ms, changed by SetSimulatedReadRunTime.
        /// </summary>
        protected double mMaxSimulatedReadTime = 10000.0;

        /// <summary>Directly set by simulated comport response to a read command. Checked at end of polling cycle.</summary>
        protected bool mIsAirCalibrationInProgress;

        /// <summary>
        /// Guards Dispose and the late drawer timer callback.
        /// </summary>
        protected bool disposed;

        /// <summary>
        /// Sentinel meaning the firmware version has not been read yet.
        /// </summary>
        private const string constUninitializedFirmwareVersion = "";

        /// <summary>
        /// Keys are upper case because the lookup upper-cases the name with the invariant culture
        /// first; three firmware names map to one model name.
        /// </summary>
        private static readonly Dictionary<string, string> FirmwareModelNameMapping = new Dictionary<string, string>
    {
        { "VERSAMAXPLUS", "VersaMaxPLUS" },
        { "OPTIMAX", "VersaMaxPLUS" },
        { "VERSAMAX", "VersaMaxPLUS" }
    };
    }
}
