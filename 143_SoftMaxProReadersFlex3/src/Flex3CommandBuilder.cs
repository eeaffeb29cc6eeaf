namespace SoftMaxPro.ReadersFlex3
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Text;
    using System.Threading;

    using SoftMaxPro.CompoundSourceLibrary;
    using SoftMaxPro.PlateLibrary;
    using SoftMaxPro.Readers;
    using SoftMaxPro.Readers.SettingsModel;
    using SoftMaxPro.ReadersFlex3.MaxlineUI;
    using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
    using SoftMaxPro.ReaderInterface;

    /// <summary>
    /// This is the M5-specific command builder for Flex3 readers.
    /// </summary>
    public class Flex3CommandBuilder : MaxlineCommandBuilder
    {
        private readonly char[] _terminatingChar = new[] { '>' };
        private IReaderWithAirGap _mReader;

        /// <summary>
        /// Initializes a new instance of the Flex3CommandBuilder class.
        /// </summary>
        /// <param name="settings">The settings associated with this read.</param>
        /// <param name="reader">The reader with an air gap property.</param>
        public Flex3CommandBuilder(ISMPReaderSettings settings, IReaderWithAirGap reader)
            : base(settings)
        {
            _mReader = reader;
            AddFlex3CommandList();
        }

        private Flex3Settings Flex3Settings
        {
            get { return (Flex3Settings)Settings; }
        }

        /// <summary>
        ///  Gets or sets a command listener which synchronously waits a specified amount
        /// of milliseconds after the count time command response from the device is
        /// received before proceeding. This makes sure there is enough time before
        /// the read loop will ask for the read data at a sychronous time period. The
        /// time in ms is based on the instrument's clock which doesn't necessarily run
        /// at exactly the same speed as the computer's clock.
        ///</summary>
        public CommandResponseHandler TickTimeResponseHandler { get; set; }

        /// <summary>
        /// These are the Flex3 commands that are used by the command builder.
        /// </summary>
        protected void AddFlex3CommandList()
        {
            // Count time and its delay are registered here so later lookups by enum find them; a
            // duplicate key would make Dictionary-style Add throw.
            mReaderCommands.Add(ReaderCommandEnum.CountTime, new ReaderCommand("!COUNTTIME", 10000, _terminatingChar, 1));
            mReaderCommands.Add(ReaderCommandEnum.CountTimeDelay, new ReaderCommand("!COUNTTIMEDELAY", 10000, _terminatingChar, 1));

            // Max time into for FG used during read
            mReaderCommands[ReaderCommandEnum.WellScanMode].CommandTimeout = 500;

            // Auto gain and Calibrate also need long times
            mReaderCommands[ReaderCommandEnum.AutoPmt].CommandTimeout = 10000;
            mReaderCommands[ReaderCommandEnum.Calibration].CommandTimeout = 10000;
        }

        /// <summary>Get the M5 start read commands</summary>
        /// <param name="dataSetIndex">dataset index</param>
        /// <returns>Read commands collection </returns>
        private Collection<ReaderCommand> GetM5PlateStartReadCommands(int dataSetIndex)
        {
            var commandsList = new Collection<ReaderCommand>();
            AddCommandToList(commandsList, GetRemoteOnCommand());
            AddCommandToList(commandsList, GetClearDataCommand());
            AddCommandToList(commandsList, GetTickTimeCommand());
            AddCommandsToList(commandsList, GetNvramCommands());
            AddCommandToList(commandsList, GetReadTypeCommand());
            AddCommandToList(commandsList, GetFlexModeCommand(false));
            AddCommandsToList(commandsList, GetIntegrationTimeCommand());
            AddCommandToList(commandsList, GetReadStageCommand());
            AddCommandToList(commandsList, GetTagCommand());
            AddCommandToList(commandsList, GetWellScanModeCommand());
            AddCommandsToList(commandsList, GetPlatePositionCommands(dataSetIndex));
            AddCommandsToList(commandsList, GetReadShakeCommands());
            AddCommandToList(commandsList, GetStripCommand());
            AddCommandsToList(commandsList, GetReadFromTopCommand());
            AddCommandsToList(commandsList, GetFlashesPerWellCommand());
            AddCommandsToList(commandsList, GetPmtCommands());
            AddCommandsToList(commandsList, GetWavelengthCommands());
            AddCommandsToList(commandsList, GetCalibrateCommand());
            AddCommandToList(commandsList, GetModeCommand());
            AddCommandToList(commandsList, GetOrderCommand());
            AddCommandsToList(commandsList, GetSpeedCommand());
            AddCommandToList(commandsList, GetReadCommand());
            return commandsList;
        }

        /// <summary>
        ///     Returns a read command override that allows a one second pause before the read head starts to move.
        /// </summary>
        /// <returns></returns>
        private ReaderCommand GetReadCommand()
        {
            // The base command is cloned so the one-second handler does not change the shared
            // command stored in the base table.
            var result = base.GetReadCommand().Clone() as ReaderCommand;
            result.ResponseHandler = WaitOneSecond;
            return result;
        }

        /// <summary>
        /// Returns the M5 start read commands for the fluid transfer.
        /// </summary>
        /// <returns> Read commands collection.</returns>
        private Collection<ReaderCommand> GetM5PlateStartReadFluidTransferCommands()
        {
            var commandsList = new Collection<ReaderCommand>
                {
                    GetClearEventsCommand(),
                    GetFluidModeCommand(true),
                    GetLeaveTipsOnCommand(false),
                    GetReadStageCommandForFlex()
                };
            AddCommandsToList(commandsList, GetEventsCommandsForNonFlexRead());
            commandsList.Add(GetModeNoneCommand());
            // Plate position always uses dataset 0 here, whatever dataset is being read.
            AddCommandsToList(commandsList, GetPlatePositionCommands(0));
            AddCommandsToList(commandsList, GetCompoundPlateCommands());
            AddCommandsToList(commandsList, GetAssayPlateWellInfoCommands());
            AddCommandToList(commandsList, GetTipsComplementCommand());
            AddCommandToList(commandsList, GetAirGapCommand());
            commandsList.Add(GetReadCommand());
            return commandsList;
        }

        private Collection<ReaderCommand> GetEventsCommandsForNonFlexRead()
        {
            var commandsList = new Collection<ReaderCommand>();
            var readAreaSettings = Flex3Settings.ReadAreaSettings;
            // Column count is inclusive of both ends: starting column 0 and ending column 11 give
            // 12 columns.
            var columns = (readAreaSettings.EndingWell.ColumnIndex - readAreaSettings.StartingWell.ColumnIndex) + 1;

            // loop through all events
            for (var transferIndex = 0; transferIndex < Flex3Settings.FluidicSettings.NumberOfTransfers; transferIndex++)
            {
                for (var relCol = 0; relCol < columns; relCol++)
                {
                    var command = GetEventCommand(relCol, transferIndex);
                    if (command == null)
                    {
                        // Most likely the each event was skipped due to lack of tip assignment.
                        continue;
                    }

                    commandsList.Add(command);
                }
            }

            return commandsList;
        }

        /// <summary>
        /// Overridden to change the start read commands for fluidics use.
        /// </summary>
        /// <param name="mDataSetIndex">DataSet index.</param>
        /// <returns>Read commands collection.</returns>
        public override Collection<ReaderCommand> GetPlateStartReadCommands(int mDataSetIndex)
        {
            var flex3Settings = Settings as Flex3Settings;
            if (flex3Settings == null)
            {
                return null;
            }

            // Settings that are not Flex3Settings give null instead of a command list; a fluidic
            // read ignores the dataset index.
            if (flex3Settings.IsFluidicUsed)
            {
                return GetM5PlateStartReadFluidTransferCommands();
            }

            return GetPlateStartReadCommandsOnly(mDataSetIndex, false);
        }

        /// <summary>
        /// Returns the commands needed for clearing the data.
        /// </summary>
        /// <param name="mDataSetIndex">DataSet index needed to obtain tag number.</param>
        /// <param name="includeClearEvents">
        /// True if clear events should be included in the commands because the protocol
        /// contains events.
        /// </param>
        /// <returns>Read commandes collection.</returns>
        public Collection<ReaderCommand> GetPlateStartReadCommandsOnly(int mDataSetIndex, bool includeClearEvents)
        {
            var commandsList = new Collection<ReaderCommand>();
            commandsList.Add(GetClearDataCommand());
            commandsList.Add(GetTagCommand(false));
            // Events are cleared only when the caller asks, before fluid mode is switched off.
            if (includeClearEvents)
            {
                commandsList.Add(GetClearEventsCommand());
            }

            commandsList.Add(GetFluidModeCommand(false));
            AddCommandsToList(commandsList, GetM5PlateStartReadCommands(mDataSetIndex));
            return commandsList;
        }

        /// <summary>
        /// Returns the commands necessary to clear data.
        /// </summary>
        /// <param name="tagOn">True to turn on the tag number when sending the speed commands.</param>
        /// <returns>Collection of commands.</returns>
        public Collection<ReaderCommand> GetClearDataAndTagCommands(bool tagOn)
        {
            var commandsList = new Collection<ReaderCommand>
                {
                    GetClearDataCommand(),
                    GetTagCommand(tagOn)
                };
            return commandsList;
        }

        /// <summary>Get the M5 start read commands used for Flex.</summary>
        /// <param name="relativeColumn">The starting column for this read.</param>
        /// <returns>Read commands collection for a flex read or null.</returns>
        public Collection<ReaderCommand> GetFlexPlateStartReadCommands(int relativeColumn)
        {
            var flex3Settings = Settings as Flex3Settings;
            if (flex3Settings == null)
            {
                return null;
            }

            var commandsList = new Collection<ReaderCommand>();
            AddCommandToList(commandsList, GetClearDataCommand());

            // Column 0 sends the once-per-read setup with flex mode off; every later column only
            // turns flex mode on and resends the per-column settings.
            if (relativeColumn == 0)
            {
                // These settings only need to be sent once per read.
                AddCommandsToList(commandsList, GetNvramCommands());
                AddCommandToList(commandsList, GetReadTypeCommand());
                AddCommandsToList(commandsList, GetIntegrationTimeCommand());
                AddCommandToList(commandsList, GetFlexModeCommand(false));
                AddCommandToList(commandsList, GetReadStageCommand());
                AddCommandToList(commandsList, GetWellScanModeCommand());
                AddCommandToList(commandsList, GetFluidModeCommand(flex3Settings.IsFluidicUsed));
                AddCommandsToList(commandsList, GetPlatePositionCommands(0));
            }
            else
            {
                AddCommandToList(commandsList, GetFlexModeCommand(true));
            }

            AddCommandsToList(commandsList, GetReadShakeCommandsForFlex());  // Overriden
            AddCommandToList(commandsList, GetStripCommandForFlex(relativeColumn));
            AddCommandsToList(commandsList, GetReadFromTopCommand());
            AddCommandsToList(commandsList, GetFlashesPerWellCommand());
            AddCommandsToList(commandsList, GetPmtCommands());
            AddCommandsToList(commandsList, GetWavelengthCommands());
            AddCommandsToList(commandsList, GetCalibrateCommandForFlex());  // Overriden
            AddCommandToList(commandsList, GetModeCommand());
            AddCommandsToList(commandsList, GetSpeedCommand());
            // Fluidic setup is resent for every flex column, cleared first so events from the
            // previous column are not kept, and only this column's events are queued.
            if (flex3Settings.IsFluidicUsed)
            {
                AddCommandToList(commandsList, GetClearEventsCommand());
                AddCommandToList(commandsList, GetLeaveTipsOnCommand(flex3Settings.FluidicSettings.LeaveTipsOn, relativeColumn));
                AddCommandsToList(commandsList, GetCompoundPlateCommands());
                AddCommandsToList(commandsList, GetAssayPlateWellInfoCommands());
                AddCommandToList(commandsList, GetTipsComplementCommand());
                AddCommandToList(commandsList, GetAirGapCommand());
                AddCommandsToList(commandsList, GetEventsCommandsForFlexRead(relativeColumn));
            }

            // Tick time comes just before the read so its response handler can wait relative to
            // the instrument clock right before data is requested.
            AddCommandToList(commandsList, GetTickTimeCommand());
            AddCommandToList(commandsList, GetReadCommand());
            return commandsList;
        }

        /// <summary>Gets the clear events command.</summary>
        /// <returns>Returns this Clear Events command.</returns>
        protected ReaderCommand GetClearEventsCommand()
        {
            return new ReaderCommand("!FCLEAR EVENTS", 10000, _terminatingChar, 2);
        }

        /// <summary>
        /// Returns the fluid mode that should be used for the fluidics experiment.
        /// </summary>
        /// <param name="enabled">True to enable fluidics mode, false otherwise.</param>
        /// <returns>Returns a reader command instance to send to the Flex3.</returns>
        protected ReaderCommand GetFluidModeCommand(bool enabled)
        {
            var result = new ReaderCommand("!FLUIDMODE ", 10000, _terminatingChar, 1)
                {
                    CommandString = "!FLUIDMODE " + (enabled ? "ON" : "OFF")
                };
            return result;
        }

        /// <summary> The command for the FlexMode.</summary>
        /// <param name="enabled">True if this is a Flex command.</param>
        /// <returns>The command for enabling and disabling flex mode.</returns>
        protected ReaderCommand GetFlexModeCommand(bool enabled)
        {
            var result = new ReaderCommand("!FLEXMODE ", 10000, _terminatingChar, 1)
                {
                    CommandString = "!FLEXMODE " + (enabled ? "ON" : "OFF")
                };
            return result;
        }

        /// <summary>
        /// Returns the MODE NONE reader command which closes the tips at the
        /// end of the mix loop.
        /// </summary>
        /// <returns>Returns the non-null reader command.</returns>
        protected ReaderCommand GetModeNoneCommand()
        {
            return new ReaderCommand("!MODE NONE", 10000, _terminatingChar, 1);
        }

        /// <summary>
        /// Returns the air gap command using the reader's air gap setting.
        /// </summary>
        /// <returns>Returns the air gap command.</returns>
        protected ReaderCommand GetAirGapCommand()
        {
            // The firmware has the limit for the air gap at the end cycle.
            var gap = _mReader.AirGap;
            // The air gap is capped at 10 before sending; values of 10 or less, including zero and
            // negatives, pass unchanged.
            if (gap > 10)
            {
                gap = 10;
            }

            var result = new ReaderCommand("!AIRGAP", 10000, _terminatingChar, 2)
                {
                    CommandString = "!AIRGAP" + string.Format(" {0}", gap)
                };
            return result;
        }

        private ReaderCommand GetLeaveTipsOnCommand(bool enabled, int relativeColumn)
        {
            var readAreaSettings = Flex3Settings.ReadAreaSettings;
            // This is the column span without the +1, i.e. the relative index of the last read
            // column; a read over columns 0..11 gives 11.
            var columns = (readAreaSettings.EndingWell.ColumnIndex - readAreaSettings.StartingWell.ColumnIndex);

            // Only leave tips on during the non-flex area of a read
            if (relativeColumn == columns)
            {
                enabled = false;
            }

            return GetLeaveTipsOnCommand(enabled);
        }

        /// <summary>
        /// Returns the LEAVE TIPS ON command with a flag to turn on or off.
        /// </summary>
        /// <param name="enabled">True to enable the leave tips action.</param>
        /// <returns>Returns the non-null reader command.</returns>
        protected ReaderCommand GetLeaveTipsOnCommand(bool enabled)
        {
            return new ReaderCommand("!LEAVETIPSON ", 10000, _terminatingChar, 2)
                {
                    ResponseHandler = WaitThreeSeconds,
                    CommandString = "!LEAVETIPSON " + (enabled ? "ON" : "OFF")
                };
        }

        private static bool WaitThreeSeconds(string response)
        {
            // This blocks the thread; the return value true is used as the handler result and
            // never reports a failure.
            Thread.Sleep(3000);
            return true;
        }

        private static bool WaitOneSecond(string response)
        {
            Thread.Sleep(1000);
            return true;
        }

        /// <summary>
        /// Returns the system tip movements complement to the plate's number of wells.
        /// This tells the system how many tip movements we need.
        /// </summary>
        /// <returns>Reader Command to be sent out to the serial port.</returns>
        protected ReaderCommand GetTipsComplementCommand()
        {
            var cols = Settings.Plate.NumberOfCols;
            var rows = Settings.Plate.NumberOfRows;

            var tipComplementLine = new StringBuilder();
            // One entry of the row count is written per plate column, so a 12x8 plate sends "8 "
            // twelve times and the string ends with a trailing space.
            for (var i = 0; i < cols; i++)
            {
                tipComplementLine.Append(string.Format("{0} ", rows));
            }

            var result = new ReaderCommand("!TIPSCOMPLEMENT ", 10000, _terminatingChar, 2)
                {
                    CommandString = "!TIPSCOMPLEMENT " + tipComplementLine
                };
            return result;
        }

        /// <summary>
        /// Returns the Remote on command.
        /// </summary>
        /// <returns>Returns the command for turning remote on.</returns>
        protected ReaderCommand GetRemoteOnCommand()
        {
            return new ReaderCommand("!REMOTE ON", 10000, _terminatingChar, 1);
        }

        /// <summary>
        /// Returns the Tick Time command.
        /// </summary>
        /// <returns>Returns the command for getting tick time.</returns>
        protected ReaderCommand GetTickTimeCommand()
        {
            return new ReaderCommand("!TICKTIME", 10000, _terminatingChar, 2)
                {
                    ResponseHandler = TickTimeResponseHandler
                };
        }

        /// <summary>
        /// Returns the commands to recover the reader to ready status.
        /// </summary>
        /// <returns>Returns the commands list for report recover.</returns>
        public Collection<ReaderCommand> GetRecoverCommands()
        {
            var commandsList = new Collection<ReaderCommand>
                {
                    GetRecoverCommand(),
                    GetResetCommand()
                };
            return commandsList;
        }

        /// <summary>
        /// Returns the Recover command.
        /// </summary>
        /// <returns>Returns the command for doing recover.</returns>
        private ReaderCommand GetRecoverCommand()
        {
            return new ReaderCommand("!RECOVER", 10000, _terminatingChar, 2);
        }

        /// <summary>
        /// Returns the Reset command.
        /// </summary>
        /// <returns>Returns the command for doing reset.</returns>
        private ReaderCommand GetResetCommand()
        {
            return new ReaderCommand("!RESET", 10000, _terminatingChar, 1);
        }

        /// <summary>
        /// Returns the status command.
        /// </summary>
        /// <returns>Returns the command for getting status.</returns>
        public ReaderCommand GetFStatusCommand()
        {
            return new ReaderCommand("!FSTATUS", 10000, _terminatingChar, 2);
        }

        /// <summary>
        /// Returns the command that quickly raises up the tips before doing
        /// any other actions.
        /// </summary>
        /// <returns>Returns the command that quickly raises up the tips.</returns>
        public ReaderCommand GetTipsOpenCommand()
        {
            return new ReaderCommand("!TOPEN", 10000, _terminatingChar, 1);
        }

        /// <summary>
        /// Returns the command that quickly lowers the tips to the reagent.
        /// </summary>
        /// <returns>Returns the command that quickly lowers the tips.</returns>
        public ReaderCommand GetTipsCloseCommand()
        {
            return new ReaderCommand("!TCLOSE", 10000, _terminatingChar, 1);
        }

        /// <summary>
        /// Returns the command that quickly raises up reagents before doing
        /// any other actions.
        /// </summary>
        /// <returns>Returns the command that quickly raises up the reagents.</returns>
        public ReaderCommand GetReagentOpenCommand()
        {
            return new ReaderCommand("!ROPEN", 10000, _terminatingChar, 1);
        }

        /// <summary>
        /// Returns the command that quickly lowers the reagents to the open
        /// position.
        /// </summary>
        /// <returns>Returns the command that quickly lowers the reagents.</returns>
        public ReaderCommand GetReagentCloseCommand()
        {
            return new ReaderCommand("!RCLOSE", 10000, _terminatingChar, 1);
        }

        /// <summary>
        /// Returns the command that provides the user with current head count.
        /// Current head count is 0 or 1 depending on whether the tips are engaged
        /// or left on heads 1 or 2, if they are engaged and left on.
        /// </summary>
        /// <returns>Returns the command that provides the user with current head count.</returns>
        public ReaderCommand GetHeadCountCommand()
        {
            return new ReaderCommand("!HEADCOUNT", 10000, _terminatingChar, 2);
        }

        /// <summary>
        /// Returns the compound plate commands list including RXPOS, RWELLBOTHT and RWELLXSECTION.
        /// </summary>
        /// <returns>Returns the compound plate commands list.</returns>
        private Collection<ReaderCommand> GetCompoundPlateCommands()
        {
            var commandsList = new Collection<ReaderCommand>
                {
                    GetRXPosCommand(),
                    GetRWellBottomHeightCommand()
                };
            AddCommandToList(commandsList, GetRWellCrossSectionCommand());
            return commandsList;
        }

        /// <summary>
        /// Returns the compound plate setting RXPOS command.
        /// </summary>
        /// <returns>Returns the RXPOS command.</returns>
        protected ReaderCommand GetRXPosCommand()
        {
            var compPlate = Flex3Settings.FluidicSettings.CompoundPlate;
            var xCoordFirstWellCenter = compPlate.CenterOfFirstWellXMm;
            var xPositionDelta = compPlate.DistanceBetweenWellsXMm;
            var result = new ReaderCommand("!RXPOS ", 10000, _terminatingChar, 2)
                {
                    CommandString = "!RXPOS " + string.Format(CultureInfo.InvariantCulture, "{0:#0.000} {1:#0.000} {2}",
                                               xCoordFirstWellCenter,
                                               xPositionDelta,
                                               compPlate.NumberOfColumns)
                };
            return result;
        }

        /// <summary>
        /// Returns the compound plate setting RWELLBOTHT command.
        /// </summary>
        /// <returns>Returns the RWELLBOTHT command.</returns>
        protected ReaderCommand GetRWellBottomHeightCommand()
        {
            var compPlate = Flex3Settings.FluidicSettings.CompoundPlate;
            var result = new ReaderCommand("!RWELLBOTHT ", 10000, _terminatingChar, 2);
            // Unlike the assay plate, the compound plate values are used as stored with no
            // scaling; a 14.35 mm plate with 10.67 mm wells sends "3.680".
            var wellZPosBottom = compPlate.PlateHeightMm - compPlate.WellDepthMm;
            result.CommandString = "!RWELLBOTHT " + string.Format(CultureInfo.InvariantCulture, "{0:#0.000}", wellZPosBottom);
            return result;
        }

        /// <summary>
        /// Returns the compound plate setting RWELLXSECTION command.
        /// </summary>
        /// <returns>Returns the RWELLXSECTION command. If the XSection value is less then zero
        /// this command will return null.</returns>
        protected ReaderCommand GetRWellCrossSectionCommand()
        {
            var compPlate = Flex3Settings.FluidicSettings.CompoundPlate;
            // A negative cross section drops the command; AddCommandToList in
            // GetCompoundPlateCommands receives the null, while RXPOS and RWELLBOTHT are always
            // sent.
            if (compPlate.XSectionMm < 0)
            {
                return null;
            }

            double crossSectionArea;
            var squaredValue = compPlate.XSectionMm * compPlate.XSectionMm;
            // A 12-column compound plate is treated as round wells, giving pi*d^2/4 (6.0 mm gives
            // 28.274); any other column count is treated as square wells, giving d^2 (6.0 mm gives
            // 36.000).
            if (compPlate.NumberOfColumns == 12)
            {
                crossSectionArea = (Math.PI * squaredValue) / 4;
            }
            else
            {
                crossSectionArea = squaredValue;
            }

            var result = new ReaderCommand("!RWELLXSECTION ", 10000, _terminatingChar, 2);
            result.CommandString = "!RWELLXSECTION " + string.Format(CultureInfo.InvariantCulture, "{0:#0.000}", crossSectionArea);
            return result;
        }

        /// <summary>
        /// Returns the assay plate well information commands.
        /// </summary>
        /// <returns>Returns the assay plate commands list includes AWELLXSECTION and AWELLBOTHT.</returns>
        protected Collection<ReaderCommand> GetAssayPlateWellInfoCommands()
        {
            var commandsList = new Collection<ReaderCommand>
                {
                    GetAWellCrossSectionCommand(),
                    GetAWellBottomHeightCommand()
                };
            return commandsList;
        }

        /// <summary>
        /// Returns the AWELLBOTHT command with the well depth.
        /// </summary>
        /// <returns>Returns the AWELLBOTHT command.</returns>
        private ReaderCommand GetAWellBottomHeightCommand()
        {
            var plSpec = Settings.Plate.Microplate.PlateSpecification;
            // Plate height and well depth are divided by 1000 before formatting, so the command
            // carries a third of the units the specification stores; a 14350 height with 10670
            // depth sends "3.680".
            var heightToBottom = (plSpec.PlateHeight - plSpec.WellDepth) / 1000;
            var result = new ReaderCommand("!AWELLBOTHT ", 10000, _terminatingChar, 2);
            result.CommandString = "!AWELLBOTHT " + string.Format(CultureInfo.InvariantCulture, "{0:#0.000}", heightToBottom);
            return result;
        }

        /// <summary>
        /// Returns the AWELLXSECTION command with the well depth.
        /// </summary>
        /// <returns>Returns the AWELLXSECTION command.</returns>
        private ReaderCommand GetAWellCrossSectionCommand()
        {
            var spec = Settings.Plate;
            double areaOfCircle;
            // The rule here is the reverse of the compound plate: a 24-column assay plate uses the
            // square area and every other column count uses the circle area.
            if (Flex3Settings.PlateNumberOfColumns == 24)
            {
                // square of the diameter...ex: 6x6 mm
                areaOfCircle = spec.WellDiameter * spec.WellDiameter;
            }
            else
            {
                // area of circle...ex: pi*r^2
                areaOfCircle = (Math.PI * spec.WellDiameter * spec.WellDiameter) / 4;
            }

            var result = new ReaderCommand("!AWELLXSECTION ", 10000, _terminatingChar, 2);
            result.CommandString = "!AWELLXSECTION " + string.Format(CultureInfo.InvariantCulture, "{0:#0.000}", areaOfCircle);
            return result;
        }

        /// <summary>
        /// Returns the list of events flex commands.
        /// </summary>
        /// <param name="relativeColumn">What column is being read.</param>
        /// <returns>Returns the list of events commands.</returns>
        private Collection<ReaderCommand> GetEventsCommandsForFlexRead(int relativeColumn)
        {
            var commandsList = new Collection<ReaderCommand>();
            for (var transferIndex = 0; transferIndex < Flex3Settings.FluidicSettings.NumberOfTransfers; transferIndex++)
            {
                var command = GetEventCommand(relativeColumn, transferIndex);
                if (command == null)
                {
                    // Most likely the each event was skipped due to lack of tip assignment.
                    continue;
                }

                commandsList.Add(command);
            }

            return commandsList;
        }

        /// <summary>
        /// Returns the !EVENTS command for one column and one transfer.
        /// </summary>
        /// <param name="relativeColumn">The relative column versus the start of the read area.</param>
        /// <param name="transferIndex">The index of the transfer used for this specific event.</param>
        /// <returns>Returns the !EVENTS command, or null if the tips are not assigned to the column.</returns>
        protected ReaderCommand GetEventCommand(int relativeColumn, int transferIndex)
        {
            var readAreaSettings = Flex3Settings.ReadAreaSettings;
            var assayColumn = readAreaSettings.StartingWell.ColumnIndex + relativeColumn;

            var flex3 = Flex3Settings;
            var fluidic = flex3.FluidicSettings;

            // Verify all the tips in the transfer are assigned to the desired column.
            if (fluidic.VerifyTipAssignments(transferIndex, assayColumn) == false)
            {
                // Skip this event since it makes no sense to do it since all the tips
                // will likely not be doing anything.
                return null;
            }

            var transfer = fluidic.GetCompoundTransferSetting(transferIndex);
            var parameters = new StringBuilder();
            // Field order is positional for the firmware: time, tip, R compound, A column, volume,
            // rate twice, wash cycles, pipette height, two compound trituration fields, three
            // assay trituration fields. Inserting or dropping a field shifts every later one.
            parameters.Append(string.Format("{0} ", transfer.TransferTime));
            parameters.Append(string.Format("{0} ", transfer.GetTipForAssayColumn(assayColumn)));
            parameters.Append(string.Format("R {0} ", transfer.GetCompoundForAssayColumn(assayColumn)));
            // The assay column is zero-based internally and one-based on the wire, so starting
            // column index 2 with relative column 1 sends "A 4".
            parameters.Append(string.Format("A {0} ", assayColumn + 1));
            parameters.Append(string.Format(CultureInfo.InvariantCulture, "{0:#0.0} ", transfer.TransferVolume));
            // The same rate is written twice, filling both rate positions with one value.
            parameters.Append(string.Format("{0} ", transfer.TransferRate));
            parameters.Append(string.Format("{0} ", transfer.TransferRate));

            // Wash cycle
            var defaultWashCycle = fluidic.CompoundPlate.NumberOfColumns == 24 ? 10 : 20;
            parameters.Append(string.Format("{0} ", defaultWashCycle));
            parameters.Append(string.Format(CultureInfo.InvariantCulture, "{0} ", transfer.PipetteHeight));
            if (transfer.TriturateCompound)
            {
                parameters.Append(string.Format("{0} ", transfer.TriturateCompoundCycles));
                parameters.Append(string.Format(CultureInfo.InvariantCulture, "{0} ", transfer.TriturateCompoundVolume));
            }
            else
            {
                // When trituration is off, zeros still fill the slots so the fields that follow
                // keep their positions; the last slot has no trailing space because it ends the
                // command.
                parameters.Append("0 0 ");
            }

            if (transfer.TriturateAssay)
            {
                parameters.Append(string.Format("{0} ", transfer.TriturateAssayCycles));
                parameters.Append(string.Format(CultureInfo.InvariantCulture, "{0} ", transfer.TriturateAssayVolume));
                parameters.Append(string.Format(CultureInfo.InvariantCulture, "{0}", transfer.TriturateAssayHeight));
            }
            else
            {
                parameters.Append("0 0 0");
            }

            var result = new ReaderCommand("!EVENTS ", 10000, _terminatingChar, 2)
                {
                    CommandString = "!EVENTS " + parameters
                };
            return result;
        }

        /// <summary>
        /// Returns the strip command that is used for a flex read command.
        /// </summary>
        /// <param name="relativeColumn">The starting column index for this read.</param>
        /// <returns>Returns the Strip command but with the flex acknowledge option.</returns>
        public ReaderCommand GetStripCommandForFlex(int relativeColumn)
        {
            var readAreaSettings = Flex3Settings.ReadAreaSettings;
            // The strip command gets the one-based assay column followed by the acknowledge flag
            // 1, e.g. starting column 0, relative column 3 gives " 4 1".
            var acknowledgeStrip = string.Format(" {0} 1", readAreaSettings.StartingWell.ColumnIndex + relativeColumn + 1);
            var stripCmd = mReaderCommands[ReaderCommandEnum.Strip].Clone() as ReaderCommand;
            stripCmd.CommandString += acknowledgeStrip;
            return stripCmd;
        }

        /// <summary>
        /// Gets read shake commands for Flex.
        /// </summary>
        /// <returns>Gets read shake commands for Flex.</returns>
        public Collection<ReaderCommand> GetReadShakeCommandsForFlex()
        {
            if (!Flex3Settings.IsForFlexRead)
            {
                return GetReadShakeCommands();
            }

            var pauseWhileMoving = 0;
            var moveTime = 0;
            var pauseWhileMeasure = 0;
            var measureTime = 0;
            var pauseForFlex = 0;

            var once = GetShakeCommand(ShakeType.Off);

            // The "as" casts assume automix and time settings are the kinetic types; any other
            // type leaves a null that is dereferenced inside the branch.
            var sckSettings = (Settings as MaxlineSettings).AutomixSettings as KineticAutomixSettings;

            // The inner check repeats the outer one, so once a shake is chosen the single shake is
            // always selected inside this branch.
            if (sckSettings.BetweenReadsSelected || sckSettings.BeforeFirstReadSelected)
            {
                if (sckSettings.BetweenReadsSelected || sckSettings.BeforeFirstReadSelected)
                {
                    once = GetShakeCommand(ShakeType.Once);
                }

                var kSettings = Settings.TimeBasedSettings as MaxlineKineticSettings;
                pauseForFlex = sckSettings.BeforeFirstReadSelected ? sckSettings.BeforeFirstReadDuration : 0;
                measureTime = (int)kSettings.TimeIntervalInSeconds;
                pauseWhileMeasure = sckSettings.BetweenReadsSelected ? sckSettings.BetweenReadsDuration : 0;
                // Time moving is the interval minus the time spent shaking between reads; a 30 s
                // interval with a 5 s shake gives 25, and a shake longer than the interval gives a
                // negative value.
                pauseWhileMoving = ((int)kSettings.TimeIntervalInSeconds - pauseWhileMeasure);
            }

            var shakeLogicCommands = new Collection<ReaderCommand>();
            shakeLogicCommands.Add(once);
            var kinetic = mReaderCommands[ReaderCommandEnum.Shake].Clone() as ReaderCommand;
            // Values are appended in the order pause, measure, move, between-read pause, move
            // time; move time is always 0 here.
            kinetic.CommandString += " " + pauseForFlex + " " + measureTime + " " + pauseWhileMoving + " " + pauseWhileMeasure + " " + moveTime;
            shakeLogicCommands.Add(kinetic);
            return shakeLogicCommands;
        }

        /// <summary>Returns the Calibrate command.</summary>
        /// <returns>Returns the calibrate command.</returns>
        protected Collection<ReaderCommand> GetCalibrateCommandForFlex()
        {
            // M5 readers must use calibrate not autocalibrate
            var settings = Settings as MaxlineSettings;
            var calibrateCommand = mReaderCommands[ReaderCommandEnum.Calibration].Clone() as ReaderCommand;
            calibrateCommand.CommandString += settings.CalibrateInterval == CalibrationIntervalType.Off
                                      ? " OFF"
                                      : " ONCE";

            return new Collection<ReaderCommand> { calibrateCommand };
        }

        /// <summary>Gets the read stage command.</summary>
        /// <returns>Returns the command for reading either from the top or bottom.</returns>
        public ReaderCommand GetReadStageCommandForFlex()
        {
            var readStageCmd = mReaderCommands[ReaderCommandEnum.ReadStage].Clone() as ReaderCommand;
            readStageCmd.CommandString += " BOT";
            return readStageCmd;
        }

        /// <summary>
        /// Returns the tag number command.
        /// </summary>
        /// <param name="isOn">True to turn on the tag number.</param>
        /// <returns>Returns the tag commands.</returns>
        private ReaderCommand GetTagCommand(bool isOn)
        {
            var tagCommand = mReaderCommands[ReaderCommandEnum.Tag].Clone() as ReaderCommand;
            tagCommand.CommandString += isOn ? " ON" : " OFF";
            return tagCommand;
        }

        /// <summary>
        /// Gets the tag command.
        /// </summary>
        /// <returns>Command object.</returns>
        protected ReaderCommand GetTagCommand()
        {
            // The tag is turned on only for kinetic fluorescence polarization reads.
            return GetTagCommand(Settings.ReadMode == ReadMode.FluorescencePolarization
                                      && Settings.ReadType == ReadType.Kinetic);
        }

        /// <summary>
        /// Overridden to allow for a correct time setting with respect to time-resolved reads which
        /// have a scan == counttime + 250ms.
        /// </summary>
        /// <returns>Returns the commands list. A read type command or read type command with extra time.</returns>
        protected override ReaderCommand GetReadTypeCommand()
        {
            if (Settings.ReadMode == ReadMode.TimeResolved)
            {
                // Time-resolved reads add a 250 ms scan to the count time and expect one
                // terminating character instead of the default.
                var cmd = mReaderCommands[ReaderCommandEnum.ReadType].Clone() as ReaderCommand;
                cmd.CommandString += " TIME 0 250";
                cmd.NumberOfTerminatingCharacters = 1;
                return cmd;
            }

            return base.GetReadTypeCommand();
        }

        /// <summary>
        /// Returns the commands for setting the integrations times for the M5 reader.
        /// </summary>
        /// <returns>Returns commands for configuring the integration times on an M5 reader.</returns>
        protected Collection<ReaderCommand> GetIntegrationTimeCommand()
        {
            var commandsList = new Collection<ReaderCommand>();
            var readMode = Settings.ReadMode;
            if (readMode == ReadMode.TimeResolved)
            {
                MaxlineM5TimeResolvedSettings timeResolvedSettings;
                if (Settings.ReadType == ReadType.Spectrum)
                {
                    // Spectrum and non-spectrum time-resolved reads store their timing in
                    // different wavelength settings types, so the cast depends on read type.
                    timeResolvedSettings = (((MaxlineTimeResolvedSpectrumWavelengthSettings)(Settings.WavelengthSettings))
                        .TimeResolvedSettings) as MaxlineM5TimeResolvedSettings;
                }
                else
                {
                    timeResolvedSettings = (((MaxlineTimeResolvedWavelengthSettings)(Settings.WavelengthSettings))
                        .TimeResolvedSettings) as MaxlineM5TimeResolvedSettings;
                }

                var cmd = mReaderCommands[ReaderCommandEnum.CountTimeDelay].Clone() as ReaderCommand;
                cmd.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", timeResolvedSettings.DelayTime);
                commandsList.Add(cmd);

                cmd = mReaderCommands[ReaderCommandEnum.CountTime].Clone() as ReaderCommand;
                // Integration time is converted from milliseconds to seconds for COUNTTIME, e.g.
                // 400 becomes 0.4, written with a dot whatever the culture.
                var countTime = .001 * timeResolvedSettings.IntegrationTime;
                cmd.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", countTime);
                commandsList.Add(cmd);
            }
            else
            {
                var sensitivitySetting = ((MaxlineSettings)Settings).SensitivitySettings;
                // Non-time-resolved reads send COUNTTIME only when integration time is enabled,
                // otherwise the list is empty.
                if (sensitivitySetting != null && sensitivitySetting.IsIntegrationTimeEnabled)
                {
                    var cmd = mReaderCommands[ReaderCommandEnum.CountTime].Clone() as ReaderCommand;
                    cmd.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", sensitivitySetting.IntegrationTime);
                    commandsList.Add(cmd);
                }
            }

            return commandsList;
        }

        /// <summary>
        /// Returns the commands for setting the NVRam settings.
        /// </summary>
        /// <returns>Reader commands collection.</returns>
        private Collection<ReaderCommand> GetNvramCommands()
        {
            // Fluorescence polarization sets FPSETTLETIME with a default of 0; other modes set
            // CARCOL with a default of 100. A settling time that is on replaces either default.
            var mOperationName = Settings.ReadMode == ReadMode.FluorescencePolarization ? "FPSETTLETIME" : "CARCOL";
            var defaultDelayTime = Settings.ReadMode == ReadMode.FluorescencePolarization ? 0 : 100;
            var moreSettings = ((MaxlineSettings)Settings).MoreSettings;
            var mVariable = moreSettings.IsSettlingTimeOn ? moreSettings.SettlingTime : defaultDelayTime;
            var operationValue = string.Format(" {0} {1}", mOperationName, mVariable);
            var cmd = GetNvramCommand();
            cmd.CommandString += operationValue;
            return new Collection<ReaderCommand> { cmd };
        }
    }
}
