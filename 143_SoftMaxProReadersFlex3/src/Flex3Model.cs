/*
 * Drives a fluidics-capable plate reader over a serial port as a specialization of MaxlineModelEx.
 * It adds tips and reagent drawer commands, a persisted air gap, and a fluidic fatal-error gate in
 * front of drawer, shake, calibration and read operations. A background loop
 * (InstrumentPollingThread) calls GetFlex3InstrumentStatus on each pass, which refreshes the
 * shared drawer, plate, fluidic and instrument status fields that most other methods consult.
 * During a read the loop asks the instrument how many datasets are queued, transfers them into
 * mReceivedDataQueue, and ProcessFlexDataThread dequeues, parses and publishes them. For
 * column-by-column flex reads, the loop sends the next column's commands after each column
 * completes, and the data thread ends the read once every column's data has been processed.
 */
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderFluidicsInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersCommon;
using GALRARIX.DeviceInterface;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
using System;
using System.Windows;
using SoftMaxPro.ReadersFlex3.MaxlineUI;

namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// Reader model that layers fluidic handling and column-by-column flex reads on the base
    /// Maxline model. It satisfies IReaderWithAirGap through the AirGap property and the fluidic
    /// settings converter through ConvertFromReader5XPlateAndFluidicSettings. Command building goes
    /// through the Flex3CommandBuilder created in the constructor, and instrument state comes from
    /// the polling thread.
    /// </summary>
    public class Flex3Model : MaxlineModelEx, IReader5XFluidicSettingsConverter, IReaderWithAirGap
    {
        /// <summary>
        /// Last fluidic status parsed from a status response. While it is Fatal or
        /// FatalUndispensed, CheckForFluidicFatalErrorsAndNotifyUser refuses drawer, shake,
        /// calibration and read operations. HandleStatusTransitionsForNonFlexReadsWithFluidic may
        /// also overwrite it locally with Busy.
        /// </summary>
        private FluidicStatus _mFluidicStatus;
        /// <summary>
        /// Plate presence from the last parsed status. It stays Unknown until the first successful
        /// parse. It decides which error text an unexpected read completion uses, and it holds off
        /// pipetting detection while the plate is Absent.
        /// </summary>
        private PlateStatus _mPlateStatus = PlateStatus.Unknown;
        /// <summary>
        /// Raw instrument status from the last parsed status response. WaitForIdle and the polling
        /// loop test it directly, and InvalidResponse makes the polling loop skip its pass.
        /// </summary>
        private MaxlineReaderStatus _maxlineReadStatus = MaxlineReaderStatus.Idle;
        /// <summary>
        /// Status mapped by MapToReaderStatus before the fluidic-busy override is applied.
        /// SendNextColumnRead starts its wait from this value.
        /// </summary>
        private ReaderStatus _mReadStatus = ReaderStatus.Idle;
        /// <summary>
        /// True from the start of a non-flex read that uses fluidics until fluidic status has been
        /// seen Busy with a plate that is not Absent. While it is true, the read commands are held
        /// back.
        /// </summary>
        private bool _mWaitingForPipettingToBegin;
        /// <summary>
        /// Makes sure SendNonFlexFluidicReadCommands sends its read commands only once per non-flex
        /// fluidic read. EnqueueStartReadCommands resets it for each read.
        /// </summary>
        private bool _nonFlexPlateReadCommandsSent;
        /// <summary>
        /// Measures the time between fluidic status changes for LogFluidicTimingRecord. StartRead
        /// restarts it.
        /// </summary>
        private System.Diagnostics.Stopwatch _mStopWatch = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Measures the time from StartRead, or from the previous completed time point or column,
        /// for LogKineticTimingRecord.
        /// </summary>
        private System.Diagnostics.Stopwatch _mStopWatchKinetic = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// 500 ms. It is used as the flex-read polling interval, as the pause around baud-rate
        /// switches and before a cancel, and as the step size of WaitForIdle.
        /// </summary>
        protected const int ConstFlexReadPollingInterval = 500;
        /// <summary>
        /// 10000 ms. It is the command timeout while calibrating, the idle wait before a well-scan
        /// dataset and at the end of a flex read, and the lifetime of the thread that sends the
        /// next column.
        /// </summary>
        private const int _maxTimeToWaitForSendingReadCommands = 10000;
        /// <summary>
        /// Incremented by ProcessFlexDataThread when the last dataset of a column has been
        /// processed. When it reaches _expectedNumberOfColumnsToRead, the read is finished.
        /// </summary>
        private int _numberOfColumnsFinishedProcessingData;
        /// <summary>
        /// Incremented by the polling thread once all datasets of a column have been transferred.
        /// It also selects which column SendNextColumnReadHandler reads next.
        /// </summary>
        private int _numberOfColumnsFinishedReading;
        /// <summary>
        /// Inclusive column span of the read area, set by EnqueueStartFlexReadCommands. For
        /// example, starting column index 2 and ending column index 5 give 4 columns.
        /// </summary>
        private int _expectedNumberOfColumnsToRead;
        /// <summary>
        /// Tick time of dataset 0 of the current column, passed to each parser as its base. A value
        /// of -1 means it has not been captured yet. It is reset at each new column.
        /// </summary>
        private double _firstDataSetTickTime = -1;

        /// <summary>
        /// Typed view of the base command builder. The explicit cast throws InvalidCastException if
        /// mMaxlineCommandBuilder holds a different builder type.
        /// </summary>
        private Flex3CommandBuilder Flex3CommandBuilder
        {
            get { return (Flex3CommandBuilder)mMaxlineCommandBuilder; }
        }

        /// <summary>
        /// Typed view of mSettings. It yields null when mSettings is null and throws
        /// InvalidCastException if mSettings holds another settings type.
        /// </summary>
        private Flex3Settings Flex3Settings
        {
            get { return (Flex3Settings)mSettings; }
        }

        #region Public Methods

        /// <summary>
        /// Constructor 
        /// initialize chamber status, syncEvents, updateDataThread and timer
        /// </summary>
        public Flex3Model()
            : base()
        {
            // Set Flex3 command builder
            mMaxlineCommandBuilder = new Flex3CommandBuilder(mSettings, this);
            (mMaxlineCommandBuilder as Flex3CommandBuilder).WellScanModeResponseHandler = ParseAndHandleWellScanModeResponse;
            (mMaxlineCommandBuilder as Flex3CommandBuilder).TickTimeResponseHandler = ParseAndHandleTickTimeResponse;

            // Loads the saved air gap. Because the value goes through the AirGap setter, a
            // "Setting Air Gap" message is already raised during construction.
            GetFlex3Configurations();

            // Exposes GetDrawerStatus as an external device command.
            ConstructFlex3ExternalCommandList();
        }

        /// <summary>
        /// This reader has no cuvette support. ConvertFromReaderSettings5X likewise returns null
        /// for cuvette settings.
        /// </summary>
        public override bool IsCuvetteSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Returned by GetFamilyName. Flex3Name is returned by GetName, while DisplayName returns a
        /// localized resource string instead.
        /// </summary>
        internal const string FamilyName = "Flexstation";
        internal const string Flex3Name = "Flexstation III";

        public override string GetName()
        {
            return Flex3Name;
        }

        public override string DisplayName()
        {
            return Properties.Resources.FlexStation3;
        }

        public override string GetFamilyName()
        {
            return FamilyName;
        }

        /// <summary>
        /// Gets/sets Air Gap for the FlexStationIII.
        /// </summary>
        private int _mAirGap = 0;
        /// <summary>
        /// The setter stores any integer without validation and raises a global "Setting Air Gap n"
        /// message every time, including on the config load in the constructor. The value is
        /// persisted only by SaveFlex3Configurations.
        /// </summary>
        public int AirGap
        {
            get
            {
                return _mAirGap;
            }
            set
            {
                _mAirGap = value;
                SendAirGapConfigurationMessage(true);
            }
        }

        /// <summary>
        /// If the file cannot be loaded, or loads as another type, the "as" cast yields null and
        /// the air gap keeps its current value of 0.
        /// </summary>
        private void GetFlex3Configurations()
        {
            Flex3Config config = ConfigurationSerializer.Load(Flex3Config.GetConfigFileName(), typeof(Flex3Config)) as Flex3Config;
            if (config != null)
            {
                AirGap = config.AirGap;
            }
        }

        /// <summary>
        /// Writes only the air gap to the config file. SetAirGap calls it after the dialog returns
        /// OK.
        /// </summary>
        private void SaveFlex3Configurations()
        {
            Flex3Config config = new Flex3Config();
            config.AirGap = AirGap;
            ConfigurationSerializer.Save(Flex3Config.GetConfigFileName(), typeof(Flex3Config), config);
        }

        #endregion

        #region Private + Protected

        /// <summary>
        /// Simulation uses the Flex3-specific simulated port, so simulated replies follow this
        /// reader's command set.
        /// </summary>
        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedFlex3ComPort();
        }

        /// <summary>
        /// Creates a new instance of reader settings.
        /// </summary>
        /// <param name="settingsType"> The type of setting to create a new instance for.</param>
        /// <returns>New plate settings.</returns>
        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // Only plate settings can be created. Any other SettingsType throws
            // NotImplementedException.
            if (settingsType == SettingsType.Plate)
            {
                return new Flex3Settings();
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Standalone fluidic settings are dropped without error. Fluidic settings reach this model
        /// inside Flex3Settings instead, as ConvertFromReader5XPlateAndFluidicSettings builds them.
        /// </summary>
        public override void SetReaderSettings(ReaderSettingsBase inReaderSettings)
        {
            if (inReaderSettings.SettingsType == SettingsType.FluidicSettings)
            {
                return;
            }
            base.SetReaderSettings(inReaderSettings);
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            var factories = new List<IReaderSettingsFactory>(base.GetSettingsFactories());
            // The Flex3 settings factory is appended after the base factories, so the base ones
            // keep their positions in the list.
            factories.Add(new BasicReaderSettingsFactory<Flex3Settings>());
            return factories;
        }

        public override string DetectDeviceOnPort(GALRARIX.DeviceInterface.Communication communication)
        {
            // First tries the base detection at the port's current rate. Only when that finds
            // nothing does this method switch the port rate and probe again.
            string modelName = base.DetectDeviceOnPort(communication);

            if (!String.IsNullOrEmpty(modelName))
            {   // Flex3 / Milliplate found at 57600.
                return modelName;
            }

            // Rate switching needs ComPortMaxline.SetBaudRate, so any other communication type is
            // reported as no device found.
            var comPort = communication as ComPortMaxline;

            if (comPort == null)
            {
                return null;
            }

            // For Flex3, try 9600 next, and then reset it back to 57600.
            int baudRateToTry = (comPort.BaudRate == 57600) ? 9600 : 57600;

            // Only the local port is switched here, because the device is not known yet. If
            // SetBaudRate fails, detection stops with null.
            if (!comPort.SetBaudRate(baudRateToTry))
            {
                return null;
            }

            Thread.Sleep(ConstFlexReadPollingInterval);
            SmpLogger.Trace(TraceEventId.ComPortDiscovery, "Flex3Model.DetectDeviceOnPort: change baud rate to 57600 ");

            // Flex3/Milliplate are responsive only after the first health command.
            ReaderCommand healthCommand = MaxlineCommandBuilder.GetProbeCommand();
            // The probe must succeed before the options query. The model name is then parsed from
            // the options reply and mapped to a model name, and any non-Ok reply yields null.
            var response = communication.SendCommand(healthCommand) as SerialCommandResponse;

            if (response.CommandResult == CommunicationResult.Ok)
            {   // Successfully connected to the reader - either Flex3 or Milliplate.
                ReaderCommand optionCommand = MaxlineCommandBuilder.GetOptionsCommand();
                response = communication.SendCommand(optionCommand) as SerialCommandResponse;

                if (response.CommandResult == CommunicationResult.Ok)
                {
                    return MapNameFromOptionCommandToModelName(MaxlineModelParsers.ParseReaderModelName(response.ResponseString));
                }
            }
            return null;
        }

        /// <summary>
        /// Tries to change the baudrate of the current port to 9600 or 57600, after setting device to that baudrate.
        /// </summary>
        /// <param name="newBaudRate">This must be either 9600 or 57600, else a default success value of false is returned.</param>
        /// <returns>true if successfully changed, else false.</returns>
        private bool ChangeBaudRateOfCurrentPort(int newBaudRate)
        {
            // Only 9600 and 57600 are handled. Any other value falls out of the switch and returns
            // false without touching the port.
            switch (newBaudRate)
            {
                case 9600:
                case 57600:
                    // The reader lock is held for the whole switch, so no other serial command can
                    // run between telling the device the new rate and changing the local port.
                    lock (mReaderLock)
                    {
                        var comPort = mComPort as ComPortBase;
                        if (comPort == null)
                        {
                            return false;
                        }


                        // When the port already runs at the requested rate, no command is sent.
                        // Repeated calls from StartRead and Uninitialize therefore cost nothing.
                        if (comPort.BaudRate == newBaudRate)
                        {   // it's already set to the baudrate we need - return.
                            return true;
                        }

                        SmpLogger.Trace(TraceEventId.ComPortDiscovery, string.Format("Change comport BaudRate to {0}", newBaudRate));

                        // Send a command to the reader notifying it we're switching baudrates, and then
                        // change the actual comm port's baudrate.
                        ReaderCommand comPortSettingCmd = MaxlineCommandBuilder.GetReaderCommand(ReaderCommandEnum.Baud).Clone() as ReaderCommand;
                        // The rate is appended to a Clone of the builder's Baud command rather
                        // than to the command the builder returned, so the clone's CommandString
                        // ends in, for example, " 57600".
                        comPortSettingCmd.CommandString += string.Format(" {0}", newBaudRate);
                        // The reply to the baud command is read up to a single terminating
                        // character.
                        comPortSettingCmd.NumberOfTerminatingCharacters = 1;
                        SerialCommandResponse response = ComPortSendCommandEx(comPortSettingCmd);

                        // If the device does not accept the command, the local port is left at the
                        // old rate, so both sides still match.
                        if (IsCommandTimeoutOrFail(response, false, ""))
                        {   
                            return false;
                        }
                        // Pauses of ConstFlexReadPollingInterval before and after the local switch
                        // give the device time to change rate. The result reflects only the local
                        // SetBaudRate call.
                        Thread.Sleep(ConstFlexReadPollingInterval);
                        bool ret = comPort.SetBaudRate(newBaudRate);
                        Thread.Sleep(ConstFlexReadPollingInterval);
                        return ret;
                    }
            }
            return false;
        }

        private void ConstructFlex3ExternalCommandList()
        {
            // Registers GetDrawerStatus under DeviceCommand.GetDrawerStatus, so external callers
            // can query any of the three drawers by name.
            SupportedCommands.Add(DeviceCommand.GetDrawerStatus, new CommandExecutor()
            {
                Execute = GetDrawerStatus
            });
        }

        protected override void CreateInternalCommandsList()
        {
            // Adds four buttons after the base commands. Each one's enabled state reflects Status
            // at creation time only; later, OnStatusChanged updates only the Recover button.
            base.CreateInternalCommandsList();

            var tipsDrawerButton = ReaderModel.CreateNewReaderCommand(
                "TipsDrawer",
                "Tips",
                ButtonSize.OneByOneSquare,
                new CommandExecutor()
                {
                    Execute = OpenCloseTipsDrawer
                },
                null,
                null,
                0,
                90,
                "/SoftMaxPro.ReadersFlex3;component/Resources/TipsDrawer.png",
                "/SoftMaxPro.ReadersFlex3;component/Resources/TipsDrawer.png");
            tipsDrawerButton.ToolTip = new CommandToolTip(ReadersCommon.Properties.Resources.DrawerOpen, "Open or close Tips drawer.");
            tipsDrawerButton.Group = CommandGroup.Instrument;
            tipsDrawerButton.IsEnabled = (Status == ReaderStatus.Idle);
            // The Tips button toggles the drawer through OpenCloseTipsDrawer, which first checks
            // for fluidic fatal errors.
            InternalReaderCommandsList.AddInternalCommand(tipsDrawerButton);

            var compoundDrawerButton = ReaderModel.CreateNewReaderCommand(
                "CompoundDrawer",
                "Reagent",
                ButtonSize.OneByOneSquare,
                new CommandExecutor()
                {
                    Execute = OpenCloseCompoundDrawer
                },
                null,
                null,
                0,
                90,
                "/SoftMaxPro.ReadersFlex3;component/Resources/CompoundDrawer.png",
                "/SoftMaxPro.ReadersFlex3;component/Resources/CompoundDrawer.png");
            compoundDrawerButton.ToolTip = new CommandToolTip(ReadersCommon.Properties.Resources.DrawerOpen, "Open or close Reagent drawer.");
            compoundDrawerButton.Group = CommandGroup.Instrument;
            compoundDrawerButton.IsEnabled = (Status == ReaderStatus.Idle);
            InternalReaderCommandsList.AddInternalCommand(compoundDrawerButton);

            // OnStatusChanged finds this command by the Diagnostics group and the name "Recover".
            // Changing either one stops it from being re-enabled after Idle or Error.
            var recoverCommand = ReaderModel.CreateNewReaderCommand(
                "Recover",
                "Recover",
                ButtonSize.Large,
                new CommandExecutor()
                {
                    Execute = SendRecover
                },
                null,
                null,
                0,
                90,
                "/SoftMaxPro.ReadersFlex3;component/Resources/Recover_32x32.png",
                "/SoftMaxPro.ReadersFlex3;component/Resources/Recover_32x32.png");
            recoverCommand.ToolTip = new CommandToolTip("Recover", "Recover from fluidic error condition.");
            recoverCommand.Group = CommandGroup.Diagnostics;
            recoverCommand.IsEnabled = (Status == ReaderStatus.Idle);
            InternalReaderCommandsList.AddInternalCommand(recoverCommand);

            // The Air Gap button opens the dialog in SetAirGap. Its image pair uses two different
            // resource files, unlike the other buttons.
            var airGapCommand = ReaderModel.CreateNewReaderCommand(
                "AirGap",
                "Air Gap",
                ButtonSize.Large,
                new CommandExecutor()
                {
                    Execute = SetAirGap
                },
                null,
                null,
                0,
                90,
                "/SoftMaxPro.ReadersFlex3;component/Resources/AirGap.png",
                "/SoftMaxPro.ReadersFlex3;component/Resources/AirGap_32x32.png");
            airGapCommand.ToolTip = new CommandToolTip(ReadersCommon.Properties.Resources.DrawerOpen, "Set air gap for fluidics operations.");
            airGapCommand.Group = CommandGroup.Diagnostics;
            airGapCommand.IsEnabled = (Status == ReaderStatus.Idle);
            InternalReaderCommandsList.AddInternalCommand(airGapCommand);
        }

        private CommandResponse SetAirGap(object arg)
        {
            // The view model receives this model. After the dialog closes, only the current AirGap
            // value is saved.
            Flex3AirGapControlDialog dialog = new Flex3AirGapControlDialog(new Flex3AirGapViewModel(this));
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            bool? ok = dialog.ShowDialog();

            // The configuration is persisted only when ShowDialog returns true. Cancel, or closing
            // the window, yields false or null and saves nothing.
            if (ok == true)
            {
                SaveFlex3Configurations();
            }
            dialog.Dispose();
            // Success is reported whatever the dialog result, so callers cannot tell OK from
            // Cancel.
            return new CommandResponse { Result = CommandResult.Success };
        }

        private CommandResponse SendRecover(object arg)
        {
            // The confirmation box defaults to Cancel. Only an explicit OK sends the recover
            // sequence.
            MessageBoxResult answer = MessageBox.Show(
                Properties.Resources.RecoverInstructions,
                Properties.Resources.RecoverCaption,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Exclamation,
                MessageBoxResult.Cancel);

            if (answer == MessageBoxResult.OK)
            {
                SendRecoverCommands();
                // The reader message tells the user to wait for recovery to finish. This method
                // does not wait for it.
                NotifyListenersOfErrorCondition(Properties.Resources.WaitForRecoverCompletionMessage);
            }

            return new CommandResponse { Result = CommandResult.Success };
        }

        private void SendRecoverCommands()
        {
            // The command list comes whole from the builder and is sent in one
            // SendCommandsToReader call.
            var commandList = Flex3CommandBuilder.GetRecoverCommands();
            SendCommandsToReader(commandList);
        }

        private CommandResponse OpenCloseTipsDrawer(object arg)
        {
            // Check for any fluidic errors - Call this everytime accessing the drawer.
            if (!CheckForFluidicFatalErrorsAndNotifyUser(true, Properties.Resources.FatalError_NoDrawerOpenClose, false))
            {
                return new CommandResponse { Result = CommandResult.Error };
            }

            bool isTipsDrawerOpen, isCompoundDrawerOpen;
            // If the FStatus query or its parsing fails, nothing is sent and Error is returned.
            if (!GetTipsAndCompoundDrawersStatus(out isTipsDrawerOpen, out isCompoundDrawerOpen))
            {
                return new CommandResponse { Result = CommandResult.Error };
            }

            SendTipsDrawerCommand(isTipsDrawerOpen);

            return new CommandResponse { Result = CommandResult.Success };
        }

        /// <summary>
        /// Same flow as the tips drawer, applied to the reagent (compound) drawer, based on the
        /// second value from the status query.
        /// </summary>
        private CommandResponse OpenCloseCompoundDrawer(object arg)
        {
            if (!CheckForFluidicFatalErrorsAndNotifyUser(true, Properties.Resources.FatalError_NoDrawerOpenClose, false))
            {
                return new CommandResponse { Result = CommandResult.Error };
            }

            bool isTipsDrawerOpen, isCompoundDrawerOpen;
            if (!GetTipsAndCompoundDrawersStatus(out isTipsDrawerOpen, out isCompoundDrawerOpen))
            {
                return new CommandResponse { Result = CommandResult.Error };
            }
            SendCompoundDrawerCommand(isCompoundDrawerOpen);

            return new CommandResponse { Result = CommandResult.Success };
        }

        /// <summary>
        /// Assumes the drawer is in fact an open drawer, and also does not check for any fluidic related error conditions.
        /// </summary>
        /// <param name="toClose"></param>
        public void SendTipsDrawerCommand(bool toClose)
        {
            // Both drawer senders give up silently while the plate drawer is initializing or while
            // CanSendNextDrawerCommand refuses.
            if (!CanSendNextDrawerCommand() || Status == ReaderStatus.PlateDrawerInitializing)
            {
                return;
            }

            var drawerCommand = toClose ? Flex3CommandBuilder.GetTipsCloseCommand() : Flex3CommandBuilder.GetTipsOpenCommand();
            var commandList = new List<ReaderCommand> { drawerCommand };

            SendCommandsToReader(commandList);
        }

        /// <summary>
        /// Assumes the drawer is in fact an open drawer, and also does not check for any fluidic related error conditions.
        /// </summary>
        /// <param name="toClose"></param>
        public void SendCompoundDrawerCommand(bool toClose)
        {
            // The reagent drawer uses the same guards as the tips drawer. No fluidic check happens
            // here, so callers such as OpenDrawer and CloseDrawer reach the hardware directly.
            if (!CanSendNextDrawerCommand() || Status == ReaderStatus.PlateDrawerInitializing)
            {
                return;
            }

            ReaderCommand drawerCommand = toClose ? Flex3CommandBuilder.GetReagentCloseCommand() : Flex3CommandBuilder.GetReagentOpenCommand();
            var commandList = new List<ReaderCommand> { drawerCommand };

            SendCommandsToReader(commandList);
        }

        /// <summary>
        /// Gets the Open/Closed status for the Tips and Reagent drawers.
        /// </summary>
        /// <param name="isTipsOpen"></param>
        /// <param name="isCompOpen"></param>
        /// <returns></returns>
        private bool GetTipsAndCompoundDrawersStatus(out bool isTipsOpen, out bool isCompOpen)
        {
            // Both outputs are preset to false, so after any failure callers see both drawers as
            // closed.
            isTipsOpen = false;
            isCompOpen = false;
            ReaderCommand drawerCommand = Flex3CommandBuilder.GetFStatusCommand();
            SerialCommandResponse response;

            // Only the serial exchange runs under the reader lock. Parsing happens after the lock
            // is released.
            lock (mReaderLock)
            {
                response = ComPortSendCommandEx(drawerCommand);
            }
            // Success requires an Ok communication result and a reply that the FStatus parser
            // accepts.
            if ((response.CommandResult == CommunicationResult.Ok)
                && Flex3ModelParsers.ParseFlex3FStatusResponse(response.ResponseString, out isTipsOpen, out isCompOpen))
            {
                return true;
            }
            return false;
        }

        protected override CommandResponse InstrumentCalibration(object parameters)
        {
            // Check for any fluidic errors - Call this everytime accessing the drawer.
            if (!CheckForFluidicFatalErrorsAndNotifyUser(true, Properties.Resources.FatalError_NoCalibration, false))
            {
                return new CommandResponse { Result = CommandResult.Error };
            }

            return base.InstrumentCalibration(parameters);
        }

        protected override CommandResponse StartShake(object parameters)
        {
            // Check for any fluidic errors - Call this everytime accessing the drawer.
            if (!CheckForFluidicFatalErrorsAndNotifyUser(false, ""))
            {
                return new CommandResponse { Result = CommandResult.Error };
            }

            return base.StartShake(parameters);
        }

        protected override CommandResponse StopShake(object parameters)
        {
            // Check for any fluidic errors - Call this everytime accessing the drawer.
            if (!CheckForFluidicFatalErrorsAndNotifyUser(false, ""))
            {
                return new CommandResponse { Result = CommandResult.Error };
            }

            return base.StopShake(parameters);
        }

        public override CommandResponse OpenOrCloseDrawer(object parameters)
        {
            // Check for any fluidic errors - Call this everytime accessing the drawer.
            if (!CheckForFluidicFatalErrorsAndNotifyUser(true, Properties.Resources.FatalError_NoDrawerOpenClose, false))
            {
                return new CommandResponse { Result = CommandResult.Error };
            }

            return base.OpenOrCloseDrawer(parameters);
        }

        public override bool Initialize(string communicationName)
        {
            // The base result is returned on every path below. A fluidic fatal state affects only
            // what happens afterwards, not the return value.
            bool val = base.Initialize(communicationName);

            // At this point the instrument baudrate is 9600.  This check is here because
            // if ErrorCode 1 was set (from SMP7 or previously) and the opening of the drawer 
            // is later tried (see the End of this Initialize function), it does not work.
            GetFlex3InstrumentStatus();

            // Check fluidic errors and error out early for the early detection of the error
            if (_mFluidicStatus == FluidicStatus.Fatal || _mFluidicStatus == FluidicStatus.FatalUndispensed)
            {
                // Fatal and FatalUndispensed pick different messages. The message is shown in a
                // local message box, and the plate drawer is not opened.
                string msg = (_mFluidicStatus == FluidicStatus.Fatal) ? Properties.Resources.FatalError_PipettorFailure : Properties.Resources.FatalError_PipettorFailureUndispensedFluids;
                CheckForFluidicFatalErrorsAndNotifyUser(true, msg, true);
                return val;
            }

            // The plate drawer is opened without waiting for idle. OpenPlateDrawer still sends
            // nothing unless Status is Idle.
            OpenPlateDrawer(false);

            return val;
        }

        protected override CommandResponse StopRead(object parameters)
        {
            SmpLogger.Trace(TraceEventId.ReaderStopRead, "[Flex3Model.StopRead] Stop command received");

            // Pending command groups are discarded first, so nothing queued is sent after the
            // cancel.
            ClearCommandGroupQueue();

            // Setting Stopping before taking the lock lets SendNextColumnRead and
            // SendNonFlexFluidicReadCommands see it and give up.
            Status = ReaderStatus.Stopping;
            lock (mReaderLock)
            {
                // Hack - Set the reset ASAP (without waiting for the read commands to be finished)
                // because we don't want to wait for the blocking serial port command.
                Thread.Sleep(ConstFlexReadPollingInterval);
                // On a real reader the pauses add up to at least 7.5 seconds under the lock: 500
                // ms here, 3000 ms inside SendCancelCommand and 4000 ms below.
                SendCancelCommand();

                if (!IsSimulated)
                {
                    Thread.Sleep(4000);
                }

                if (CanSendNextDrawerCommand())
                {
                    // SendOpenDrawerCommand enters mReaderLock again with Monitor.TryEnter.
                    // Monitor is re-entrant, so on this thread it succeeds while the lock is
                    // already held.
                    SendOpenDrawerCommand();
                }
            }

            if (mIsAirCalibrationInProgress)
            {
                mIsAirCalibrationInProgress = false;
            }

            // This will allow the status to change from Stopping to Idle.
            mExpectedNumberOfDataSets = 0;
            // Signalling StopReadEvent makes a SendNextColumnRead wait in progress return without
            // sending the next column.
            mSyncEvents.StopReadEvent.Set();
            OnReadCompleted(null);

            SmpLogger.Trace(TraceEventId.ReaderStopRead, "[Flex3Model.StopRead] Stop read commands sent");

            return new CommandResponse { Result = CommandResult.Success };
        }

        protected override void SendCancelCommand()
        {
            // On a real reader, 3000 ms is added after the base cancel before the caller
            // continues.
            base.SendCancelCommand();

            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.SendCancelCommand] Cancel command sent");

            if (!IsSimulated)
            {
                Thread.Sleep(3000);
            }
        }

        protected override CommandResponse StartRead()
        {
            // Check for any fluidic errors - Call this everytime accessing the drawer.
            if (!CheckForFluidicFatalErrorsAndNotifyUser(true))
            {
                return new CommandResponse { Result = CommandResult.Error };
            }

            if (Flex3Settings.IsFluidicUsed)
            {
                // A non-global "Using Air Gap n" message is raised for each fluidic read, unlike
                // the global "Setting" message from the AirGap setter.
                SendAirGapConfigurationMessage(false);
            }

            // Reads run at 57600. Uninitialize switches the port back to 9600.
            ChangeBaudRateOfCurrentPort(57600);

            string errorMessage = string.Empty;

            // Flex reads and fluidic reads both send the clear-data and tag commands. Only fluidic
            // reads also check plate compatibility and the pipettor head count.
            if (Flex3Settings.IsForFlexRead || Flex3Settings.IsFluidicUsed)
            {
                if (!PlatesAndPipettorCompatibileForFluidics(out errorMessage))
                {
                    NotifyListenersOfErrorCondition(errorMessage);
                    return new CommandResponse { Result = CommandResult.Error };
                }
            }

            // Both stopwatches restart, so the first logged fluidic and kinetic intervals are
            // measured from the start of this read.
            _mStopWatchKinetic.Restart();
            _mStopWatch.Restart();
            FirstStatusChangedFromReadInitializing = true;

            // Flex reads take the column-by-column path in StartFlexRead. Every other read type
            // uses the base read, which in turn calls the EnqueueStartReadCommands override.
            return Flex3Settings.IsForFlexRead ? StartFlexRead() : base.StartRead();
        }

        private bool CheckForFluidicFatalErrorsAndNotifyUser(bool toNotify, string message = "", bool localMessage = false)
        {
            // Check fluidic errors and error out early for the early detection of the error
            if (_mFluidicStatus == FluidicStatus.Fatal || _mFluidicStatus == FluidicStatus.FatalUndispensed)
            {
                if (!toNotify)
                {
                    return false;
                }

                // A non-empty message is used as given. With an empty message, Fatal uses
                // FluidFatalErrorText and FatalUndispensed uses FluidUndispensedErrorText; either
                // way, a blank line and FluidFatalInstructions are appended.
                string reason = !string.IsNullOrEmpty(message) ?
                    message :
                    (_mFluidicStatus == FluidicStatus.Fatal) ? Properties.Resources.FluidFatalErrorText : Properties.Resources.FluidUndispensedErrorText;
                reason += ("\r\n\r\n" + Properties.Resources.FluidFatalInstructions);

                // localMessage shows a modal box on the calling thread. Otherwise a reader message
                // event is raised for listeners.
                if (localMessage)
                {
                    MessageBox.Show(reason, "SoftMax Pro", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    NotifyListenersOfErrorCondition(reason);
                }
                return false;
            }
            return true;
        }

        protected override void EnqueueStartReadCommands()
        {
            // Flex reads queue the first column's commands. Other reads arm the pipetting
            // handshake that the polling loop drives through
            // HandleStatusTransitionsForNonFlexReadsWithFluidic.
            if (Flex3Settings.IsForFlexRead)
            {
                EnqueueStartFlexReadCommands();
            }
            else
            {
                // The wait for pipetting is armed only when fluidics are used.
                // _nonFlexPlateReadCommandsSent is cleared so the read commands can be sent once
                // for this read.
                _mWaitingForPipettingToBegin = Flex3Settings.IsFluidicUsed;
                _nonFlexPlateReadCommandsSent = false;
                base.EnqueueStartReadCommands();
            }
        }

        protected override void NotifyListenersThatReadWasCompletedUnexpectedly()
        {
            var error = Readers.Properties.Resources.Readers_ReadNotCompleted;
            // For a fluidic read the plate-absent text is used whenever plate status is not
            // Present, including Unknown.
            if (Flex3Settings.IsFluidicUsed && _mPlateStatus != PlateStatus.Present)
            {
                error = Properties.Resources.ReadFailed_PlateAbsentForFluidicsRead;
            }

            NotifyListenersOfErrorCondition(error);
            SmpLogger.Trace(TraceEventId.Warning, string.Format("[Flex3Model.NotifyListeners-RWCU] {0}, {1}.", error, Status), string.Empty);

            // OnReadCompleted is raised here, so callers such as
            // HandleAbnormalStatusTransitionsForFlex3 do not raise it again.
            OnReadCompleted(null);
        }

        public override CommandResponse OpenDrawer(object parameters)
        {
            CommandResponse response = new CommandResponse { Result = CommandResult.Success };
            // A drawer name string selects the drawer after spaces are removed and the text is
            // upper-cased. For example, "Tips Drawer" becomes "TIPSDRAWER", and an unrecognized
            // name throws ArgumentException.
            var drawer = parameters as string;
            if (!String.IsNullOrEmpty(drawer))
            {
                switch (drawer.Replace(" ", String.Empty).ToUpper())
                {
                    case "ASSAYPLATEDRAWER":
                        OpenPlateDrawer(false);
                        break;
                    case "TIPSDRAWER":
                        SendTipsDrawerCommand(false);
                        break;
                    case "COMPOUNDPLATEDRAWER":
                        SendCompoundDrawerCommand(false);
                        break;
                    default:
                        throw new System.ArgumentException("Unknown drawer type, please check your spelling");
                }
                return response;
            }

            // For null, an empty string or any non-bool object, the open is synchronous. Only a
            // boxed false makes it asynchronous.
            bool synchronous = (parameters == null) || !(parameters is bool) || ((bool)parameters);
            // The plate drawer command is skipped when the drawer is already reported Open.
            if (mDrawerStatus != DrawerStatus.Open)
            {
                OpenPlateDrawer(synchronous);
            }

            return response;
        }

        public override CommandResponse CloseDrawer(object parameters)
        {
            CommandResponse response = new CommandResponse { Result = CommandResult.Success };
            var drawer = parameters as string;

            // Named drawers are handled as in OpenDrawer. Without a name, the plate drawer is
            // closed unless it is already reported Closed.
            if (!String.IsNullOrEmpty(drawer))
            {
                switch (drawer.Replace(" ", String.Empty).ToUpper())
                {
                    case "ASSAYPLATEDRAWER":
                        ClosePlateDrawer();
                        break;
                    case "TIPSDRAWER":
                        SendTipsDrawerCommand(true);
                        break;
                    case "COMPOUNDPLATEDRAWER":
                        SendCompoundDrawerCommand(true);
                        break;
                    default:
                        throw new System.ArgumentException("Unknown drawer type, please check your spelling");
                }
                return response;
            }

            if (mDrawerStatus != DrawerStatus.Closed)
            {
                ClosePlateDrawer();
            }

            return response;
        }

        public CommandResponse GetDrawerStatus(object parameters)
        {
            var response = new CommandResponse { Result = CommandResult.Success };
            var drawer = parameters as string;
            // A recognized name returns Success with a DrawerStatus in Response. An unknown name
            // still returns Success, with the error text as the Response. A null or empty name
            // returns Error.
            if (!String.IsNullOrEmpty(drawer))
            {
                switch (drawer.Replace(" ", String.Empty).ToUpper())
                {
                    case "ASSAYPLATEDRAWER":
                        // The plate drawer status comes from the last poll, while the tips and
                        // reagent states are queried from the instrument on each call.
                        response.Response = mDrawerStatus;
                        break;
                    case "TIPSDRAWER":
                        response.Response = GetTipsDrawerStatus();
                        break;
                    case "COMPOUNDPLATEDRAWER":
                        response.Response = GetCompoundDrawerStatus();
                        break;
                    default:
                        response.Response = "Unknown drawer type, please check your spelling";
                        break;
                }
                return response;
            }

            return new CommandResponse { Result = CommandResult.Error };
        }

        private DrawerStatus GetTipsDrawerStatus()
        {
            bool isTipsDrawerOpen, isCompoundDrawerOpen;
            // A failed query is reported as Closed, not as an error.
            if (GetTipsAndCompoundDrawersStatus(out isTipsDrawerOpen, out isCompoundDrawerOpen))
            {
                return (isTipsDrawerOpen) ? DrawerStatus.Open : DrawerStatus.Closed;
            }
            else
            {
                return DrawerStatus.Closed;
            }
        }

        private DrawerStatus GetCompoundDrawerStatus()
        {
            bool isTipsDrawerOpen, isCompoundDrawerOpen;
            if (GetTipsAndCompoundDrawersStatus(out isTipsDrawerOpen, out isCompoundDrawerOpen))
            {
                return (isCompoundDrawerOpen) ? DrawerStatus.Open : DrawerStatus.Closed;
            }
            else
            {
                return DrawerStatus.Closed;
            }
        }

        protected override void OpenPlateDrawer(bool waitOnCancel)
        {
            // Check for any fluidic errors - Call this everytime accessing the drawer.
            // Don't notify user here, because it's the fall through call for both tips and compound drawers.
            if (!CheckForFluidicFatalErrorsAndNotifyUser(false))
            {
                return;
            }

            if (!CanSendNextDrawerCommand() || Status == ReaderStatus.PlateDrawerInitializing)
            {
                return;
            }

            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.OpenDrawer] Wait for idle");

            // The wait happens only when requested and an open-drawer delay is configured. It
            // lasts up to 5000 ms in 500 ms steps, followed by the configured delay.
            if (waitOnCancel && mOpenDrawerDelayInMS > 0)
            {
                WaitForIdle(ConstFlexReadPollingInterval, 5000);
                Thread.Sleep(mOpenDrawerDelayInMS);
            }

            // Whatever the wait returned, the drawer command is sent only when Status is Idle by
            // now.
            if (Status != ReaderStatus.Idle)
            {
                return;
            }

            SendOpenDrawerCommand();
        }

        private void SendOpenDrawerCommand()
        {
            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.OpenDrawer] Sending open drawer commands");

            // The lock is tried for only constDefaultPollingInterval. If the lock is busy, the
            // open command is skipped and only a warning is logged.
            if (Monitor.TryEnter(mReaderLock, constDefaultPollingInterval))
            {
                var commandList = new List<ReaderCommand>();
                var openDrawerCmd = MaxlineCommandBuilder.GetReaderCommand(ReaderCommandEnum.Open);
                commandList.Add(openDrawerCmd);

                SendCommandsToReader(commandList);

                SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.OpenDrawer] Open drawer commands sent");
                Monitor.Exit(mReaderLock);
            }
            else
            {
                SmpLogger.Trace(TraceEventId.Warning, "[Flex3Model.OpenDrawer] Command cannot be executed.", string.Empty);
            }

            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.OpenDrawer] Open drawer done");
        }

        protected override WaitResult WaitForIdle(int queryInterval, int timeout)
        {
            // This override never queries the instrument. It relies on the polling thread to keep
            // _maxlineReadStatus current.
            return WaitForIdle(queryInterval, timeout, false);
        }

        // queryStatus asks the instrument for its status on every check; the polling thread sets
        // it, as it is the one that otherwise keeps the status current.
        private WaitResult WaitForIdle(int queryInterval, int timeout, bool queryStatus)
        {
            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.WaitForIdle] Start waiting", string.Empty);

            // NotIdle is the result when idle is never seen before the checks run out.
            var result = WaitResult.NotIdle;

            // With a 500 ms interval and a 5000 ms timeout, idle is checked up to 10 times. Unless
            // queryStatus is set, the status is taken from the last poll, not queried here.
            int numberOfQueries = timeout / queryInterval;
            // Integer division decides the count. For example, 10000 / 500 gives 20 checks, and a
            // timeout shorter than queryInterval gives none, so NotIdle is returned at once.
            for (int waitIntervals = 0; waitIntervals < numberOfQueries; waitIntervals++)
            {
                // The dispose event doubles as the per-step sleep, so disposal ends the wait
                // within one interval.
                if (mSyncEvents.DisposeReaderModelEvent.WaitOne(queryInterval))
                {
                    return WaitResult.Disposed;
                }

                if (queryStatus)
                {
                    GetFlex3InstrumentStatus();
                }

                if (_maxlineReadStatus == MaxlineReaderStatus.Idle)
                {
                    result = WaitResult.IsIdle;
                    break;
                }
            }
            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.WaitForIdle] Done", string.Empty);
            return result;
        }

        protected override void OnStatusChanged(StatusChangedEventArgs e)
        {
            // After the base handling, only the Recover command is touched. It is enabled in Idle
            // or Error whatever the fluidic state, so recovery stays reachable after a fluidic
            // fault.
            base.OnStatusChanged(e);

            // Enable the command regaraless of fluidic condition - in reset case.
            foreach (InternalReaderCommand command in InternalReaderCommandsList
                .GetCommandsList()
                .Where(command => (command.Group == CommandGroup.Diagnostics) && command.Name.Equals("Recover", StringComparison.OrdinalIgnoreCase))
                .OfType<InternalReaderCommand>())
            {
                command.IsEnabled = (e.NewReaderStatus == ReaderStatus.Idle ||
                    e.NewReaderStatus == ReaderStatus.Error);
                // Only the first matching command is updated.
                break;
            }
        }

        protected override void OnReadCompleted(EventArgs e)
        {
            base.OnReadCompleted(e);

            // A real reader gets its default timings back after each completed or aborted read.
            if (!IsSimulated)
            {
                SetDefaultTimingsForRealReader();
            }
        }

        protected override void Initialize()
        {
            // When the reader is not idle, a cancel is sent instead and base initialization is
            // skipped.
            if (Status != ReaderStatus.Idle)
            {
                SendCancelCommand();
                return;
            }

            base.Initialize();
        }

        public override string Uninitialize()
        {
            // Device and port return to 9600 before base teardown. This is the rate that
            // DetectDeviceOnPort and Initialize expect to meet next time.
            ChangeBaudRateOfCurrentPort(9600);
            return base.Uninitialize();
        }

        #endregion

        # region Fluidic + PlugIn specific methods

        /// <summary>
        /// Sets the instrument status values on this reader model.
        /// </summary>
        /// <returns>The retrieved communication result.</returns>
        private CommunicationResult GetFlex3InstrumentStatus()
        {
            SerialCommandResponse response;
            FluidicStatus oldFluidicStatus;
            DrawerStatus tempDrawstatus;
            int tempWavelength;
            MaxlineReaderStatus tempMaxlineStatus;
            PlateStatus tempPlateStatus;
            FluidicStatus tempFluidicstatus;

            lock (mReaderLock)
            {
                // Outside a read, a probe must succeed before the status query. A failed probe
                // returns NotOk and leaves every status field unchanged.
                if (!ReadInProgress && !SendProbeCommand())
                {
                    return CommunicationResult.NotOk;
                }
                var command = MaxlineCommandBuilder.GetStatusCommand();

                // During calibration the status command gets the 10000 ms timeout.
                if (mCalibrating)
                {
                    command.CommandTimeout = _maxTimeToWaitForSendingReadCommands;
                }
                response = ComPortSendCommandEx(command);
            }
            // On NotConnected, or any result that VerifyCommunicationResult rejects, the raw
            // result is returned and the fields keep their old values.
            if ((response.CommandResult == CommunicationResult.NotConnected) || (!VerifyCommunicationResult(response.CommandResult)))
            {
                return response.CommandResult;
            }

            oldFluidicStatus = _mFluidicStatus;

            tempWavelength = 0;
            // All five values are committed together, and only when the reply parses. On a parse
            // failure the old values stay and the communication result is returned as is.
            if (Flex3ModelParsers.ParseFlex3StatusResponse(
                response.ResponseString,
                out tempDrawstatus,
                out tempMaxlineStatus,
                ref tempWavelength,
                out tempPlateStatus,
                out tempFluidicstatus))
            {
                mDrawerStatus = tempDrawstatus;
                mCalibratingWavelength = tempWavelength;
                _mPlateStatus = tempPlateStatus;
                _mFluidicStatus = tempFluidicstatus;
                _maxlineReadStatus = tempMaxlineStatus;
            }
            else
            {
                return response.CommandResult;
            }

            // This is needed to guarantee not trying to stop the read a second time if
            // we did not leave the busy state.
            if (_maxlineReadStatus == MaxlineReaderStatus.Measuring || _mFluidicStatus == FluidicStatus.Busy)
            {
                StatusChangedFromBusyToIdle = false;
            }

            // A change is logged with the time since the previous change. An error message is
            // raised only on the poll where the status changes into a fatal value, so it is not
            // repeated while the status stays fatal.
            if (oldFluidicStatus != _mFluidicStatus)
            {
                LogFluidicTimingRecord(oldFluidicStatus);

                if (_mFluidicStatus == FluidicStatus.Fatal || _mFluidicStatus == FluidicStatus.FatalUndispensed)
                {
                    // During a read the message says the read was stopped. The polling loop then
                    // calls StopRead on the same pass.
                    string message = ReadInProgress ? Properties.Resources.ReadStopped_FluidicsFatalError : Properties.Resources.FatalError_PipettorFailure;
                    NotifyListenersOfErrorCondition(message);
                }
            }

            return response.CommandResult;
        }

        /// <summary>
        /// Probe command cached together with the timeout it was built for.
        /// </summary>
        private ReaderCommand _probeCommand;
        private ReaderCommand GetProbeCommandWithLongerTimeout(int timeout)
        {
            // The cached clone is reused while the requested timeout matches. A different timeout
            // replaces the cache with a fresh clone.
            if ((_probeCommand != null) && (_probeCommand.CommandTimeout == timeout))
            {
                return _probeCommand;
            }

            _probeCommand = MaxlineCommandBuilder.GetProbeCommand().Clone() as ReaderCommand;
            _probeCommand.CommandTimeout = timeout;

            return _probeCommand;
        }

        private bool SendProbeCommand()
        {
            // Probes use a 5000 ms timeout. Only an Ok result counts as success, and timeouts are
            // also traced with whatever reply text arrived.
            ReaderCommand probeCommand = GetProbeCommandWithLongerTimeout(5000); // increased timeout for Flex3
            var response = ComPortSendCommand(probeCommand);

            if (response.CommandResult == CommunicationResult.Timeout)
            {
                SmpLogger.Trace(TraceEventId.Readers, "Probe command that timed out.", "Response received: " + response.ResponseString);
            }

            return response.CommandResult == CommunicationResult.Ok;
        }

        public override void InstrumentPollingThread()
        {
            SmpLogger.Trace(TraceEventId.Polling, "[Flex3Model.PollingThread] ***** Polling thread started");

            while (true)
            {
                // Each pass waits mPollingIntervalInMS on the dispose event, so disposal ends the
                // thread. Flex reads shorten that interval to 500 ms.
                if (mSyncEvents.DisposeReaderModelEvent.WaitOne(mPollingIntervalInMS, false))
                {
                    break;
                }

                ReaderStatus oldReaderStatus = Status;
                var communicationResult = GetFlex3InstrumentStatus();

                // Leaving the loop on NotConnected ends this thread. A lost connection is not
                // retried here.
                if (communicationResult == CommunicationResult.NotConnected)
                {
                    // Try to reconnect - return
                    break;
                }

                // Other failures, and invalid responses below, skip the rest of the pass, leaving
                // Status unchanged until the next poll.
                if (!VerifyCommunicationResult(communicationResult))
                {   // Some error (not disconnect) quit loop here - go back to idle.
                    continue;
                }

                if (_maxlineReadStatus == MaxlineReaderStatus.InvalidResponse)
                {   // Handle timeout.
                    continue;
                }

                // A fatal fluidic state during a read stops it from this thread. StopRead's pauses
                // then block polling for several seconds.
                if (ReadInProgress && (_mFluidicStatus == FluidicStatus.Fatal || _mFluidicStatus == FluidicStatus.FatalUndispensed))
                {
                    this.StopRead(null);
                    continue;
                }

                // The pipetting handshake runs before status mapping, so a locally forced Busy
                // makes this pass report Measuring.
                if (ReadInProgress && !Flex3Settings.IsForFlexRead && Flex3Settings.IsFluidicUsed)
                {
                    this.HandleStatusTransitionsForNonFlexReadsWithFluidic();
                }

                // MapToReaderFlex3Status reports Measuring while fluidics are Busy, so the UI does
                // not show Idle during pipetting.
                ReaderStatus newReaderStatus = MapToReaderFlex3Status(_maxlineReadStatus);
                this.Status = newReaderStatus;
                HandleAbnormalStatusTransitionsForFlex3(oldReaderStatus, this.Status);

                // Update based on new Status.
                if (ReadInProgress)
                {
                    // Calibration and measuring-start messages are raised only while a read is in
                    // progress.
                    AirCalibrationStatusUpdate(_maxlineReadStatus, oldReaderStatus, newReaderStatus);
                }

                // The temperature query fails only on NotConnected, which skips data transfer for
                // this pass. Timeouts still count as success.
                if (GetTemperatureFromReader())
                {
                    lock (mReaderLock)
                    {
                        if (ReadInProgress)
                        {
                            // Datasets are fetched while the instrument measures, after it has
                            // gone from busy to idle, or, for flex reads, while the mapped status
                            // is Measuring.
                            if ((_maxlineReadStatus == MaxlineReaderStatus.Measuring)
                                || StatusChangedFromBusyToIdle
                                || (Flex3Settings.IsForFlexRead && newReaderStatus == ReaderStatus.Measuring))
                            {
                                // For each timepoint, check if we have transferred all the datasets.
                                // Last transfer of the timepoint not waiting for ACK from the transfer.
                                if (AllExpectedDataSetsHaveBeenReceived())
                                {
                                    continue;
                                }

                                int numberOfDataSets;
                                // Even for Flex plate reads, every column read the time stamp (where each column is like new time point in a standard time point read)
                                // Flex plate does not fully update the queue during a time sample, queue gets updated when a column is done.
                                if (!SendCheckQueueCommand(out numberOfDataSets))
                                {
                                    continue;
                                }

                                // A count of zero sends nothing. The queue is checked again on the
                                // next pass.
                                if (numberOfDataSets > 0)
                                {
                                    GetTransferDatasetFromInstrument(numberOfDataSets);
                                    if (AllExpectedDataSetsHaveBeenReceived())
                                    {
                                        LogKineticTimingRecord();

                                        // For example, with 4 columns the fourth completion brings
                                        // the count to 4.
                                        // DoWeNeedToSendReadCommandAfterReadCompleted then returns
                                        // false and no further column is started.
                                        _numberOfColumnsFinishedReading++;
                                        if (!DoWeNeedToSendReadCommandAfterReadCompleted())
                                        {
                                            continue;
                                        }

                                        // Send Read command (This should be the end of kinetic reads.)
                                        if (!IsSimulated)
                                        {
                                            // On a real reader, 3000 ms pass before the next
                                            // column starts. The reader lock stays held during
                                            // this pause.
                                            Thread.Sleep(3000);
                                        }
                                        SendNextColumnRead();
                                        continue;
                                    }
                                    else if (DoWeNeedToSendReadCommandAfterEveryDataSet())
                                    {
                                        SendReadCommandBetweenEveryDataSet();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            SmpLogger.Trace(TraceEventId.Warning, string.Format("[Flex3Model.PollingThread] Exit thread: {0}", Status));
        }

        private void LogFluidicTimingRecord(FluidicStatus oldFluidicStatus)
        {
            TimeSpan time = TimeSpan.Zero;
            // The first change after the stopwatch was stopped logs zero seconds and starts
            // timing. Later changes log the time since the previous change.
            if (!_mStopWatch.IsRunning)
            {
                _mStopWatch.Restart();
            }
            else
            {
                time = _mStopWatch.Elapsed;
                _mStopWatch.Restart();
            }

            string fluidicLog = string.Format("[Flex3Model.GetFlex3Status] Old fluidics status: {0}, time={1}", oldFluidicStatus, time.TotalSeconds);
            SmpLogger.Trace(TraceEventId.Readers, fluidicLog);
            SmpLogger.Trace(TraceEventId.Readers, string.Format("[Flex3Model.GetFlex3Status] New fluidics status: {0}", _mFluidicStatus));
        }

        private void LogKineticTimingRecord()
        {
            // Logs the time since StartRead or the previous completion, then restarts the timer
            // for the next one.
            TimeSpan time = _mStopWatchKinetic.Elapsed;
            _mStopWatchKinetic.Restart();

            string fluidicLog = string.Format("[Flex3Model.PollingThread] Completes kinetic read, time={0}", time.TotalSeconds);
            SmpLogger.Trace(TraceEventId.Readers, fluidicLog);
        }

        private void GetTransferDatasetFromInstrument(int numberOfDatasets)
        {
            // Clearing the flag means the next pass fetches datasets only when the measuring
            // conditions hold again.
            StatusChangedFromBusyToIdle = false;

            for (int i = 0; i < numberOfDatasets; ++i)
            {
                // Transfer Data sent here.
                ReaderCommand transferCommand = MaxlineCommandBuilder.GetTransferCommand();
                SerialCommandResponse response = ComPortSendCommandEx(transferCommand);

                // A failed transfer may end the read through CheckCommunicationsResponse and is
                // skipped. mDataSetIndex is then not advanced for it.
                if (response.CommandResult != CommunicationResult.Ok)
                {
                    CheckCommunicationsResponse(response);
                    continue;
                }

                EnqueueTransferResponseFromReader(response.ResponseString);
            }
        }

        private void HandleAbnormalStatusTransitionsForFlex3(ReaderStatus oldStatus, ReaderStatus newStatus)
        {
            // Only real transitions matter. Both handled cases end in Idle.
            if (oldStatus == newStatus)
            {
                return;
            }

            // Define what to do when certain abnormal status transition happens.
            // This is to fine tune FlexStation III status.
            if (oldStatus == ReaderStatus.PlateDrawerInitializing && newStatus == ReaderStatus.Idle)
            {
                OpenPlateDrawer(false);
            }

            // When the Flex3 reader is initializing the read and suddenly gets to Idle, probably an issue (all liquid dispensed or tips are empty), bypass sending read completed message and do handling in StopRead.
            if (oldStatus == ReaderStatus.ReadInitializing && newStatus == ReaderStatus.Idle) 
            {
                NotifyListenersThatReadWasCompletedUnexpectedly();
            }
        }

        private bool SendCheckQueueCommand(out int numberOfDatasets)
        {
            // The count is 0 on every failure path. Callers check the return value before using
            // it.
            numberOfDatasets = 0;
            ReaderCommand checkQueuecommand = MaxlineCommandBuilder.GetQueueCommand();

            var response = ComPortSendCommandEx(checkQueuecommand);

            if (!CheckCommunicationsResponse(response))
            {
                return false;
            }

            if (!VerifyCommunicationResult(response.CommandResult))
            {
                return false;
            }

            // Parsed count of datasets waiting on the instrument. GetTransferDatasetFromInstrument
            // sends this many transfer commands.
            numberOfDatasets = MaxlineModelParsers.ParseQueueResponse(response.ResponseString);
            return true;
        }

        private bool CheckCommunicationsResponse(SerialCommandResponse response)
        {
            // On a timeout or failure the read is ended with OnReadCompleted, unless the plate
            // drawer is initializing, in which case nothing is raised. Either way false is
            // returned.
            if (IsCommandTimeoutOrFail(response, false, ""))
            {
                if (mStatus != ReaderStatus.PlateDrawerInitializing)
                {
                    SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.Polling] Command failure, send read completed", string.Empty);
                    OnReadCompleted(null);
                }

                return false;
            }
            return true;
        }

        private bool DoWeNeedToSendReadCommandAfterEveryDataSet()
        {
            // True only for well-scan reads, whatever the flex setting.
            bool trueOrFalse = false;

            if (mSettings.ReadType == ReadType.WellScan)
            {
                trueOrFalse = true;
            }

            return trueOrFalse;
        }

        private bool SendReadCommandBetweenEveryDataSet()
        {
            // Well-scan reads wait for idle first, with the status queried on each step, for up to
            // 10000 ms.
            if (mSettings.ReadType == ReadType.WellScan)
            {
                if (!WaitForIdleBeforeNextSendCommands())
                {
                    SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.Polling] WellScanWaitBetweenDataSets, Wait fail", string.Empty);
                    return false;
                }
            }

            // A send failure ends the read through HandleSendCommandsFailure.
            if (!SendReadNextDataSetCommands())
            {
                HandleSendCommandsFailure("[Flex3Model.Polling] SendCommandsBetweenDataSets, Send command fail");
                return false;
            }
            return true;
        }

        private bool WaitForIdleBeforeNextSendCommands()
        {
            // Called from the polling thread, so the status is queried while waiting.
            var returnFromWaitEvent = WaitForIdle(ConstFlexReadPollingInterval, _maxTimeToWaitForSendingReadCommands, true);

            // Only Disposed or Error aborts. A NotIdle timeout still lets the next dataset's
            // commands be sent.
            if (returnFromWaitEvent == WaitResult.Disposed || returnFromWaitEvent == WaitResult.Error)
            {
                HandleSendCommandsFailure("[Flex3Model.Polling] WaitForIdleBetweenNextSendCommands, Wait failed");
                return false;
            }

            return true;
        }

        private bool DoWeNeedToSendReadCommandAfterReadCompleted()
        {
            bool trueOrFalse = false;

            // True only for flex reads with columns still left. For example, with 4 expected, 3
            // finished returns true and 4 finished returns false.
            trueOrFalse = Flex3Settings != null && Flex3Settings.IsForFlexRead;
            if (_numberOfColumnsFinishedReading >= _expectedNumberOfColumnsToRead)
            {
                trueOrFalse = false;
            }

            return trueOrFalse;
        }

        /// <summary>
        /// Timer callback. Its state is the thread that sends the next column.
        /// </summary>
        private void AbortHangingThreadToSendNextColumnReadCommands(Object state)
        {
            // cast the object as a thread
            Thread threadToAbort = state as Thread;

            // abort the thread if it is still running
            if (threadToAbort != null && threadToAbort.IsAlive)
            {
                SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.SendCommandTimer] AbortHangingThreadToSendNextColumnReadCommands, Aborting thread.", string.Empty);
                threadToAbort.Abort();
            }
        }

        private void SendNextColumnRead()
        {
            // The wait starts from the last mapped status. It runs on the polling thread while
            // that thread holds mReaderLock, and GetFlex3InstrumentStatus re-enters that lock on
            // the same thread.
            var readStatus = _mReadStatus;

            // Hanging will be recovered by the expiring timer.
            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.SendNextColumnRead] Waiting for idle", "");

            while (_mFluidicStatus == FluidicStatus.Busy ||
                    readStatus == ReaderStatus.Measuring)
            {
                // The status is polled every 300 ms while fluidics are Busy or the read is
                // measuring. The inner loop also repeats on invalid responses. Stopping, or a
                // signalled StopReadEvent, returns without sending.
                do
                {
                    if (mStatus == ReaderStatus.Stopping)
                    {
                        return;
                    }

                    if (mSyncEvents.StopReadEvent.WaitOne(300))
                    {
                        return;
                    }

                    GetFlex3InstrumentStatus();
                    readStatus = MapToReaderFlex3Status(_maxlineReadStatus);
                }
                while (_maxlineReadStatus == MaxlineReaderStatus.InvalidResponse);
            }

            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.SendNextColumnRead] Wait done, at idle status", "");

            // The commands go out on a separate thread, so a hung send can be aborted by the timer
            // after 10000 ms.
            Thread sendNextCommand = new Thread(SendNextColumnReadHandler);
            sendNextCommand.Start();

            // This timer will abort the thread, after the timeout.
            Timer sendCommandTimer = new Timer(AbortHangingThreadToSendNextColumnReadCommands, sendNextCommand, _maxTimeToWaitForSendingReadCommands, 0);
        }

        private void SendNextColumnReadHandler()
        {
            // _numberOfColumnsFinishedReading is the zero-based index of the next column. For
            // example, after the first column completes it is 1, which selects the second column.
            var commandList = Flex3CommandBuilder.GetFlexPlateStartReadCommands(_numberOfColumnsFinishedReading);
            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.Polling] SendNextColumnRead, Starting...", string.Empty);
            if (!SendCommandsToReader(commandList))
            {
                HandleSendCommandsFailure("[Flex3Model.Polling] SendNextColumnRead, Send command fail");
            }
            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.Polling] SendNextColumnRead, Completed.", string.Empty);

            // The state is reset even when sending failed: the busy flag, the dataset index to -1
            // (so the next column's datasets count from 0 again) and the tick-time base.
            StatusChangedFromBusyToIdle = false;
            mDataSetIndex = -1;
            _firstDataSetTickTime = -1;
        }

        private void HandleSendCommandsFailure(string logMessage)
        {
            // During plate drawer initialization, failures are ignored. Otherwise the message is
            // logged and OnReadCompleted ends the read.
            if (mStatus == ReaderStatus.PlateDrawerInitializing)
            {
                return;
            }

            SmpLogger.Trace(TraceEventId.Readers, logMessage, string.Empty);
            OnReadCompleted(null);
        }

        private void HandleStatusTransitionsForNonFlexReadsWithFluidic()
        {
            // Handshake sequence, for example: pass 1 sees non-Busy, forces Busy locally and
            // returns; pass 2 sees Busy from the instrument and clears the wait; when a later pass
            // sees non-Busy, the read commands are sent once.
            if (_mWaitingForPipettingToBegin)
            {
                // While the plate is absent, the handshake does not move forward.
                if (_mPlateStatus == PlateStatus.Absent)
                {
                    SmpLogger.Trace(TraceEventId.Readers, string.Format("[Flex3Model.HandleStatusForNonFlexRead] Plate absent, Status={0}.", this.Status));
                    return;
                }

                // This is because the baseline first state should be fluidics status = 1.
                if (_mFluidicStatus != FluidicStatus.Busy)
                {
                    // Forcing Busy locally keeps the read commands from going out before pipetting
                    // starts. The next status poll replaces this value with the instrument's own.
                    _mFluidicStatus = FluidicStatus.Busy;
                    return;
                }

                // Fluidics have begun.
                _mWaitingForPipettingToBegin = false;
            }

            // Read commands are held back while fluidics stay Busy, and they are never sent twice.
            if (_mFluidicStatus == FluidicStatus.Busy || _nonFlexPlateReadCommandsSent)
            {
                return;
            }

            SendNonFlexFluidicReadCommands();
        }

        private void SendNonFlexFluidicReadCommands()
        {
            // Once a stop has begun, no read commands are sent.
            if (Status == ReaderStatus.Stopping)
            {
                SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.SendNonFlexFluidicRead] Read stopping, abort send");
                return;
            }
            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.SendNonFlexFluidicRead] Start, send read commands after compound transfers");

            // Send the start read commands only once.
            _nonFlexPlateReadCommandsSent = true;

            // The read commands are built for the current mDataSetIndex.
            var commandList = Flex3CommandBuilder.GetPlateStartReadCommandsOnly(mDataSetIndex, true);

            if (!SendCommandsToReader(commandList))
            {
                HandleSendCommandsFailure("[Flex3Model.SendNonFlexFluidicRead] Send read commands fail");
            }
            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.SendNonFlexFluidicRead] Send read commands sent completed");
        }

        private ReaderStatus MapToReaderFlex3Status(MaxlineReaderStatus spectraMaxM2Status)
        {
            // The unmodified mapping is kept in _mReadStatus for SendNextColumnRead. The returned
            // value is forced to Measuring while fluidics are Busy.
            ReaderStatus readerStatus = MapToReaderStatus(spectraMaxM2Status);
            _mReadStatus = readerStatus;
            if (_mFluidicStatus == FluidicStatus.Busy && readerStatus != ReaderStatus.Measuring)
            {
                readerStatus = ReaderStatus.Measuring;
            }
            return readerStatus;
        }

        private CommandResponse StartFlexRead()
        {
            SmpLogger.Trace(TraceEventId.Readers, "[ReaderModel] Read started using...", mComPort.GetType().ToString());
            // ReadInitializing is set before the start event. A later direct drop to Idle is
            // reported as an unexpected completion.
            this.Status = ReaderStatus.ReadInitializing;

            string time = DateTime.Now.ToShortTimeString() + " " + DateTime.Now.ToShortDateString();
            double setPointTemperature = this.GetTemperatureSetPoint();

            this.OnReaderStarted(StartReadEventArgs.CreateStartReadEventArgs(Readers.Properties.Resources.InitializingStatusString, time, setPointTemperature, null));

            FirstStatusChangedFromReadInitializing = true;

            if (IsSimulated)
            {
                // Polling speed is set per read. Flex reads on a real reader poll every 500 ms.
                UpdateSimulatedPollingDelayFromCurrentSettings();
            }
            else
            {
                UpdateRealReaderPollingDelayFromCurrentSettings();
            }

            ClearCommandGroupQueue();

            // This failure result is placed in Result.
            if (!base.PerformPreReadOperation())
            {
                this.Status = ReaderStatus.Idle;
                return new CommandResponse { Result = CommandResult.Error };
            }

            EnqueueStartReadCommands();
            // The events are reset after queuing and before the data thread starts, so signals
            // left from an earlier read do not wake it.
            mSyncEvents.DataReadyEvent.Reset();
            mSyncEvents.StopReadEvent.Reset();

            mProcessDataThread = new System.Threading.Thread(ProcessFlexDataThread);
            mProcessDataThread.Start();
            // ReadInProgress is set only after the data thread runs, and before the commands are
            // sent, so the polling loop starts fetching datasets for this read.
            ReadInProgress = true;

            SendStartReadCommands();

            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model] Read started", "");

            return new CommandResponse { Response = CommandResult.Success };
        }

        private void EnqueueStartFlexReadCommands()
        {
            // Resets all column and dataset counters, then queues the command group for column 0.
            mDataSetIndex = -1;
            _firstDataSetTickTime = -1;
            _numberOfColumnsFinishedReading = 0;
            _numberOfColumnsFinishedProcessingData = 0;
            _expectedNumberOfColumnsToRead = GetTotalColumnsToReadForFlex();
            QueuedReaderCommandGroup readCommand = new QueuedReaderCommandGroup(Flex3CommandBuilder.GetFlexPlateStartReadCommands(_numberOfColumnsFinishedReading));
            readCommand.PlateOrCuvetteSet = SettingsType.Plate;
            // Each column is expected to deliver NumberOfTimeSamples datasets.
            readCommand.ExpectedNumberOfDataSets = this.GetReaderSettings().NumberOfTimeSamples;

            // The command queue is locked through its SyncRoot because ProcessFlexDataThread also
            // sends queued commands.
            lock (((System.Collections.ICollection)mCommandsToSendQueue).SyncRoot)
            {
                mCommandsToSendQueue.Enqueue(readCommand);
            }
        }

        private int GetTotalColumnsToReadForFlex()
        {
            // Inclusive span. A read area from column index 0 to 11 gives 12 columns.
            return Flex3Settings.ReadAreaSettings.EndingWell.ColumnIndex - Flex3Settings.ReadAreaSettings.StartingWell.ColumnIndex + 1;
        }

        private void ProcessFlexDataThread()
        {
            SmpLogger.Trace(TraceEventId.ReaderDataProcessing, "[Flex3Model] Starting ProcessFlexDataThread", "");

            ClearDataQueue();

            // The loop continues only while WaitAny returns index 2 of ProcessDataThreadEvents.
            // Any other signalled event ends the thread.
            while (WaitHandle.WaitAny(mSyncEvents.ProcessDataThreadEvents) == 2)
            {
                // The event is reset before draining, so data queued during the drain sets it
                // again and triggers another pass.
                mSyncEvents.DataReadyEvent.Reset();

                lock (((System.Collections.ICollection)mReceivedDataQueue).SyncRoot)
                {
                    while (mReceivedDataQueue.Count > 0)
                    {
                        ReadQueueData data = mReceivedDataQueue.Dequeue();

                        ProcessDataResults results;
                        // Check the validity of the data
                        if (ProcessQueuedFlexDataString(data, mExpectedNumberOfDataSets, out results))
                        {
                            DataReadyEventArgs eventArgs = new DataReadyEventArgs(results.Data);
                            this.OnDataReady(eventArgs);
                            // A column counts as processed when its last dataset arrives. For
                            // example, with 5 expected datasets, index 4 completes the column.
                            if (results.DataSetIndex + 1 >= mExpectedNumberOfDataSets)
                            {
                                _numberOfColumnsFinishedProcessingData++;
                            }
                        }
                        else
                        {
                            string datasetMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Dataset {0}", results.DataSetIndex);

                            SmpLogger.Trace(TraceEventId.ReaderDataProcessing, "[Flex3Model] Data processed failed", datasetMessage);
                            SmpLogger.Trace(TraceEventId.ReaderDataProcessing, "[Flex3Model] Data failure", data.Data);
                        }
                    }
                }

                // Go back to idle if receiving data completed
                if (IsAllExpectedFlexDataProcessed())
                {
                    // Pending command groups are sent from this thread after the status is set to
                    // Idle and the data queue is cleared.
                    if (mCommandsToSendQueue.Count > 0)
                    {
                        // If there is pending command, change status from DataProcessing to Idle, and Send the commands
                        ChangeStatusToIdleInternally();
                        ClearDataQueue();
                        SendStartReadCommands();
                    }
                    else 
                    {
                        if (IsSimulated)
                        {
                            ChangeStatusToIdleInternally();
                        }
                        else
                        {
                            // Set while waiting up to 10000 ms for the instrument to settle.
                            // Cleared just before Idle is assigned explicitly.
                            mBlockStatusChangeToIdle = true;
                            WaitResult waitResult = WaitForIdle(ConstFlexReadPollingInterval, _maxTimeToWaitForSendingReadCommands);
                            SmpLogger.Trace(TraceEventId.Readers, "[Flex3Model.ProcessFlexDataThread] WaitForIdle", waitResult.ToString());
                            // The status passes through Stopping and then Idle, 100 ms apart,
                            // before completion is raised and the thread exits.
                            this.Status = ReaderStatus.Stopping;
                            Thread.Sleep(100);
                            mBlockStatusChangeToIdle = false;
                            this.Status = ReaderStatus.Idle;
                        }

                        SmpLogger.Trace(TraceEventId.ReaderDataProcessing, "[Flex3Model.ProcessFlexDataThread] Send read completed", string.Empty);
                        OnReadCompleted(null);

                        break;
                    }
                }
            }

            SmpLogger.Trace(TraceEventId.ReaderDataProcessing, "[Flex3Model] Exiting ProcessFlexDataThread", "");
        }

        private bool IsAllExpectedFlexDataProcessed()
        {
            return _numberOfColumnsFinishedProcessingData >= _expectedNumberOfColumnsToRead;
        }

        private bool ProcessQueuedFlexDataString(ReadQueueData queueData, int expectedNumberOfDataSets, out ProcessDataResults results)
        {
            results = new ProcessDataResults();
            results.DataSetIndex = queueData.DataSetIndex;
            
            // Datasets beyond the expected count are rejected. The caller logs them as failures.
            if (results.DataSetIndex >= expectedNumberOfDataSets)
            {  
                return false;
            }

            int startingWellRow = Flex3Settings.ReadAreaSettings.StartingWell.RowIndex;
            int endingWellRow = Flex3Settings.ReadAreaSettings.EndingWell.RowIndex;
            // The parser covers only the read area's rows. It receives the current tick-time base,
            // which is -1 for dataset 0.
            var parser = new Flex3PlateEndpointParser(queueData.Data, startingWellRow, endingWellRow, _firstDataSetTickTime, queueData.Time);
            if (queueData.DataSetIndex == 0)
            { 
                // The tick time of dataset 0 becomes the base for the column's later datasets.
                _firstDataSetTickTime = parser.DataSetTicks;
            }
            
            float readTemperature = parser.ReadTemperature;
            Collection<WavelengthData> parsedData = parser.ParsedData;
            ChecksumResult checksum = parser.Checksum;

            // When nothing parsed, results.Data is left unset and the dataset is still reported as
            // valid.
            if (parsedData.Count > 0)
            {
                string readStatusStringToDisplay = UpdateReadIndexString(GetNextReadPointNumber(queueData.DataSetIndex));
                results.Data = new ReadEventFlexData(parsedData, queueData.DataSetIndex, readTemperature, checksum, mCurrentSettingsType, readStatusStringToDisplay);
            }

            return true;
        }

        private int GetNextReadPointNumber(int queuedDataIndex)
        {
            // The index is zero-based and the next point is shown one-based, hence +2. For
            // example, with 5 samples: index 0 gives 2 and index 3 gives 5. Index 4 gives 6, which
            // becomes 1 when another column follows and stays 6 otherwise.
            int readPointNumber = (queuedDataIndex + 2);
            if (readPointNumber > mSettings.NumberOfTimeSamples)
            {
                if (DoWeNeedToSendReadCommandAfterReadCompleted())
                {
                    readPointNumber = 1;
                }
            }

            return readPointNumber;
        }

        private bool PlatesAndPipettorCompatibileForFluidics(out string errorMessage)
        {
            errorMessage = string.Empty;

            // Clear-data and tag commands are always sent first. If they fail, errorMessage stays
            // empty, and NotifyListenersOfErrorCondition then shows nothing.
            if (!SendClearDataAndTagCommands(true))
            {
                return false;
            }

            // Flex reads without fluidics pass once the clear commands succeed.
            if (Flex3Settings.IsFluidicUsed)
            {
                if (!CheckPlatesNumberOfRowsAndPipettorHead(out errorMessage))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CheckPlatesNumberOfRowsAndPipettorHead(out string errorMessage)
        {
            errorMessage = string.Empty;

            var flex3Settings = mSettings as Flex3Settings;
            if (flex3Settings == null)
            {
                return false;
            }

            // The settings check between the assay and compound plates runs before any instrument
            // query.
            if (!flex3Settings.IsAssayPlateCompatibleWithCompoundPlate(out errorMessage))
            {
                return false;
            }

            ReaderCommand readerCommand = Flex3CommandBuilder.GetHeadCountCommand();
            SerialCommandResponse response = ComPortSendCommandEx(readerCommand);
            if (!CheckCommunicationsResponse(response))
            {
                return false;
            }

            // The plate's row count must equal the pipettor head count from the instrument. For
            // example, a 16-row plate with a head count reply of 8 fails with the incompatibility
            // message.
            int pipettePlateCount = Flex3ModelParsers.ParseHeadCountResponse(response.ResponseString);
            if (mSettings.PlateNumberOfRows != pipettePlateCount)
            {
                errorMessage = Properties.Resources.ReadFailed_PlateNotCompatibleWithPipettor;
                return false;
            }

            return true;
        }

        private bool SendClearDataAndTagCommands(bool tagOn)
        {
            var commandList = Flex3CommandBuilder.GetClearDataAndTagCommands(tagOn);
            return SendCommandsToReader(commandList);
        }

        private void UpdateRealReaderPollingDelayFromCurrentSettings()
        {
            if (Flex3Settings != null)
            {
                // Flex reads poll every 500 ms. Other reads use constDefaultPollingInterval.
                mPollingIntervalInMS = Flex3Settings.IsForFlexRead ? ConstFlexReadPollingInterval : constDefaultPollingInterval;
            }
        }

        /// <summary>
        /// Get Status and Temperature. This method is getting called by 
        /// <see cref="InstrumentPollingThread"/> method.
        /// </summary>
        private bool GetTemperatureFromReader()
        {
            ReaderCommand commandForTemperature = MaxlineCommandBuilder.GetTemperatureCommand();

            // During calibration the temperature command gets the 10000 ms timeout.
            if (mCalibrating)
            {
                commandForTemperature.CommandTimeout = _maxTimeToWaitForSendingReadCommands;
            }

            var response = ComPortSendCommandEx(commandForTemperature);
            if (response.CommandResult == CommunicationResult.NotConnected)
            {
                return false;
            }

            // The third token of the cleaned reply becomes the temperature. A shorter or empty
            // reply leaves Temperature unchanged.
            if (response.ResponseString.Length > 0)
            {
                string[] tokens = StringFormatter.RemoveFormattingCharactersFromResponseString(response.ResponseString);
                if (tokens.GetLength(0) > 2)
                {
                    this.Temperature = tokens[2];
                }
            }
            return true;
        }

        private void EnqueueTransferResponseFromReader(string responseString)
        {
            lock (((System.Collections.ICollection)mReceivedDataQueue).SyncRoot)
            {
                // The index is advanced under the queue lock, so datasets are numbered 0, 1, 2 and
                // so on within each column or read.
                mDataSetIndex++;
                ReadQueueData readQueueData = new ReadQueueData();
                readQueueData.Data = responseString;
                readQueueData.ReadType = mSettings.ReadType;
                readQueueData.DataSetIndex = mDataSetIndex;
                switch (mSettings.ReadType)
                {
                    case ReadType.Kinetic:
                        MaxlineKineticSettings kineticSettings = mSettings.TimeBasedSettings as MaxlineKineticSettings;
                        // The kinetic time is the index times the interval. For example, dataset 3
                        // with a 10 s interval gets 30 s. Other read types keep the default Time.
                        readQueueData.Time = mDataSetIndex * kineticSettings.TimeIntervalInSeconds;
                        break;
                }

                string datasetMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Dataset {0}", mDataSetIndex);
                SmpLogger.Trace(TraceEventId.ReaderDataProcessing, "[Plugin] Data received", datasetMessage);

                mReceivedDataQueue.Enqueue(readQueueData);
                // Setting DataReadyEvent wakes ProcessFlexDataThread to drain the queue.
                mSyncEvents.DataReadyEvent.Set();
            }
        }

        /// <summary>
        /// Gets the matimum temperature
        /// </summary>
        /// <returns>Maximum temperature</returns>
        public override double GetMaximumTemperature()
        {
            //Max Temp for Flex3/MillPlate Dock is 60 
            return 60.0; 
        }

        double _mStartTickTime = 0;

        /// <summary>
        /// Assigned as the builder's TickTimeResponseHandler in the constructor. It stores the
        /// parsed start tick time and always reports success.
        /// </summary>
        public bool ParseAndHandleTickTimeResponse(string response)
        {
            _mStartTickTime = MaxlineModelParsers.ParseTickTimeResponse(response);

            return true;
        }

        private void AirCalibrationStatusUpdate(MaxlineReaderStatus currentInstrumentStatus, ReaderStatus previousStatus, ReaderStatus currentStatus)
        {
            // Calibration messages apply when there are no Flex3 settings or when air calibration
            // is required.
            if (this.Flex3Settings == null || this.Flex3Settings.IsAirCalibrationRequired)
            {
                // Handling for Airfoil calibration.
                if (IsCalibrationCompleting(currentInstrumentStatus))
                {
                    mIsAirCalibrationInProgress = false;
                    // mDataSetIndex + 2 gives the next one-based point. For example, an index of
                    // -1 before any data shows 1.
                    OnStatusChanged(new StatusChangedEventArgs(Status) { ReadStatusString = UpdateReadIndexString(this.mDataSetIndex + 2) });
                }

                if (IsCalibrationInProgress(currentInstrumentStatus))
                {
                    mIsAirCalibrationInProgress = true;
                    // While calibrating, the status line shows the wavelength last parsed from the
                    // status reply.
                    string calibratingWavelengthString = Readers.Properties.Resources.Calibrating + ": " + mCalibratingWavelength.ToString();
                    OnStatusChanged(new StatusChangedEventArgs(Status) { ReadStatusString = calibratingWavelengthString });
                }
            }

            // Handling for all other instruments.
            if (IsInstrumentStartingToMeasure(previousStatus, currentStatus))
            {
                OnStatusChanged(new StatusChangedEventArgs(Status) { ReadStatusString = UpdateReadIndexString(this.mDataSetIndex + 2) });
            }
        }

        private void NotifyListenersOfErrorCondition(string message)
        {
            // Null or empty messages are dropped. This is why some failures with an empty
            // errorMessage produce no notification.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            ReaderMessageEventArgs eventargs = new ReaderMessageEventArgs(message);
            this.OnReaderMessage(eventargs);
        }

        private void SendAirGapConfigurationMessage(bool setMessage)
        {
            // For example, "Setting Air Gap 5" is global and raised by the setter, while "Using
            // Air Gap 5" is raised per read by StartRead.
            var modeMsg = setMessage ? "Setting" : "Using";
            var eventargs = new ConfigurationChangedEventMessage(string.Format("{0} Air Gap {1}", modeMsg, AirGap)) { GlobalMessage = setMessage };
            this.OnReaderMessage(eventargs);
        }

        /// <summary>
        /// Convert Flex3 reader based settings, since Flex3 settings class does not implement IReaderSettings5X,
        /// explicitly call this method.
        /// </summary>
        /// <param name="settings5X">Any 5X settings type, except for Cuvette, because that is not yet supported on Flex3.</param>
        /// <returns>Converted Flex3Settings if successful, else null.</returns>
        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            // This reader does not support cuvettes
            if (settings5X.IsForCuvetteRead())
            {
                // Cuvette settings cannot be converted and yield null.
                return null;
            }

            Readers.ReaderSettings5XConverter.Legacy5XReaderSettings legacySettings =
                new Readers.ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);

            Flex3Settings readerSettings7X = new Flex3Settings();
            // The flex flag is copied before the rest of the conversion. A failed conversion
            // returns null, not partial settings.
            readerSettings7X.IsForFlexRead = legacySettings.IsForFlexRead; // Plate
            if (readerSettings7X.ConvertFrom5XReaderSettings(legacySettings))  // Plate
            {
                return readerSettings7X;
            }

            return null;
        }

        #region IFluidicSettingsConverter implementation
        /// <summary>
        /// Cast this plugin as IFluidicsSettingsConverter and call appropriate methods.
        /// </summary>
        /// <param name="settings5X">IReaderSettings5X</param>
        /// <param name="fluidicSettings5X">IReader5XFluidicSettings</param>
        /// <returns></returns>
        public ReaderSettingsBase ConvertFromReader5XPlateAndFluidicSettings(IReaderSettings5x settings5X, IReader5XFluidicSettings fluidicSettings5X)
        {
            // The plate conversion is reused. Null, for cuvette input or a failed conversion, is
            // passed on to the caller.
            Flex3Settings readerSettings7X = ConvertFromReaderSettings5X(settings5X) as Flex3Settings;
            if (readerSettings7X == null)
            {
                return null;
            }

            // Fill in the 7X FluidicSettings based on the PlateSettings.
            readerSettings7X.FluidicSettings = new FluidicSettings();
            // Defaults are taken from the plate type, then from the read area. The 5X fluidic
            // values are applied last.
            readerSettings7X.FluidicSettings.UpdatePlateTypeBasedSettings(readerSettings7X.Plate);
            readerSettings7X.FluidicSettings.UpdateReadAreaBasedSettings(readerSettings7X.ReadAreaSettings);

            // Fill in based on 5X settings.
            readerSettings7X.FluidicSettings.ConvertFrom5XReaderSettings(fluidicSettings5X);

            return readerSettings7X;
        }
        #endregion IFluidicSettingsConverter implementation

        protected override void Dispose(bool disposing)
        {
            // A second Dispose returns at once.
            if (disposed)
                return;

            try
            {
                if (disposing)
                {
                    // Only the tick-time handler is cleared. Base disposal runs in finally, so it
                    // happens even if clearing throws.
                    if (Flex3CommandBuilder != null)
                    {
                        // Must detach event handlers that use a lambda, or else it leads to fatal crash (memory read access violation)
                        Flex3CommandBuilder.TickTimeResponseHandler = null;
                    }
                }
            }
            finally
            {
                // Handle super class.
                base.Dispose(disposing);
            }
        }
        #endregion Private + Protected
    }
}
