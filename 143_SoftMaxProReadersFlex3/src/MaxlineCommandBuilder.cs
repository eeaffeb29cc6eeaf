/*
 * Builds the text commands sent to a plate or cuvette reader from the current reader settings. A
 * dictionary of command templates is filled once in the constructor. Each builder clones a
 * template and appends arguments read from Settings, or returns a template directly. The sequence
 * methods gather these into ordered collections: start-read commands for plates or cuvettes,
 * follow-up commands for each later data set, initialization commands and a path-check cuvette
 * reference. Null results from individual builders are dropped, so a step that does not apply to
 * the current read mode or read type simply disappears from the sequence.
 */
namespace SoftMaxPro.ReadersFlex3
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;

    using SoftMaxPro.Readers;
    using SoftMaxPro.Readers.SettingsModel;
    using SoftMaxPro.Readers.SettingsViewController;
    using SoftMaxPro.ReaderInterface;

    public partial class MaxlineCommandBuilder
    {
        #region Private Fields

        /// <summary>
        /// Maps each command enum to its template command (prefix plus the fixed constructor
        /// values). Filled by ConstructCommandList and never changed afterwards by this code.
        /// Builders clone an entry before appending arguments, so the stored prefix stays unchanged
        /// across calls. A lookup for a key that was not added throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<ReaderCommandEnum, ReaderCommand> mReaderCommands;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// ConstructCommandList runs before Settings is assigned, so a virtual override of it must
        /// not read Settings.
        /// </summary>
        public MaxlineCommandBuilder(ISMPReaderSettings settings)
        {
            ConstructCommandList();
            Settings = settings;
        }
        #endregion

        /// <summary>
        /// Most builders cast this to MaxlineSettings and dereference the result without a null
        /// check, so it must hold a MaxlineSettings instance before any builder is called.
        /// </summary>
        public SoftMaxPro.Readers.SettingsModel.ISMPReaderSettings Settings { get; set; }

        /// <summary>
        /// Attached to the clone made by the parameterless GetWellScanModeCommand; it stays null
        /// there if nothing assigned it.
        /// </summary>
        public CommandResponseHandler WellScanModeResponseHandler { get; set; }

        /// <summary>
        /// This and the other simple getters below return the stored template instance itself, not
        /// a clone, so appending to its CommandString would change every later use of that command.
        /// </summary>
        public ReaderCommand GetCancelCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Cancel);
        }

        public ReaderCommand GetClearCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Clear);
        }

        public ReaderCommand GetCuvetteCalibrationCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.CuvetteCalibration);
        }

        public ReaderCommand GetErrorCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Error);
        }

        public ReaderCommand GetInitializeCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Initialize);
        }

        public ReaderCommand GetOptionsCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Options);
        }

        public ReaderCommand GetPlateCalibrationCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.PlateCalibration);
        }

        /// <summary>
        /// Returns the bare "!" template stored under the Blank key.
        /// </summary>
        public ReaderCommand GetProbeCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Blank);
        }

        public ReaderCommand GetQueueCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Queue);
        }

        public ReaderCommand GetStatusCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Status);
        }

        public ReaderCommand GetTemperatureCommand()
        {
            return GetReaderCommand(ReaderCommandEnum.Temp);
        }

        /// <summary>
        /// Sends CANCEL, then CLEAR DATA, then OPEN, in that order. Cancel and Open are the shared
        /// templates; only the clear command is a fresh clone.
        /// </summary>
        public Collection<ReaderCommand> GetInitializationCommands()
        {
            return new Collection<ReaderCommand>()
                       {
                           GetReaderCommand(ReaderCommandEnum.Cancel),
                           GetClearDataCommand(),
                           GetReaderCommand(ReaderCommandEnum.Open)
                       };
        }

        /// <summary>
        /// Any SettingsType other than Plate gets the cuvette sequence. The index is only used on
        /// the plate path.
        /// </summary>
        public Collection<ReaderCommand> GetStartReadCommands(int mDataSetIndex)
        {
            SettingsType type = (Settings as MaxlineSettings).SettingsType;
            if (type == SettingsType.Plate)
            {
               return GetPlateStartReadCommands(mDataSetIndex);
            }

            return GetCuvetteStartReadCommands();
        }

        /// <summary>
        /// The order of the list is the order in which the commands are sent, and READ must stay
        /// last so that every setting precedes the read. Optional steps return null or empty
        /// collections and are skipped by the Add helpers. For example, in absorbance mode the
        /// flashes, read-from-top and PMT collections are empty, so only CALIBRATE and SPEED add
        /// mode-specific lines.
        /// </summary>
        public virtual Collection<ReaderCommand> GetPlateStartReadCommands(int dataSetIndex)
        {
            var commands = new Collection<ReaderCommand>();
            AddCommandToList(commands, GetClearDataCommand());
            AddCommandToList(commands, GetReadTypeCommand());
            AddCommandToList(commands, GetReadStageCommand());
            AddCommandToList(commands, GetWellScanModeCommand());
            AddCommandsToList(commands, GetPlatePositionCommands(dataSetIndex));
            AddCommandsToList(commands, GetReadShakeCommands());
            AddCommandToList(commands, GetStripCommand());
            AddCommandToList(commands, GetCarriageSpeedCommand());
            AddCommandsToList(commands, GetReadFromTopCommand());
            AddCommandsToList(commands, GetFlashesPerWellCommand());
            AddCommandsToList(commands, GetPmtCommands());
            AddCommandsToList(commands, GetWavelengthCommands());
            AddCommandsToList(commands, GetCalibrateCommand());
            AddCommandToList(commands, GetModeCommand());
            AddCommandToList(commands, GetOrderCommand());
            AddCommandsToList(commands, GetSpeedCommand());
            AddCommandToList(commands, GetReadCommand());

            return commands;
        }

        /// <summary>
        /// For each data set after the first, only the plate position, shaking off, PMT calibration
        /// off, strip and READ are resent. The other settings sent by GetPlateStartReadCommands are
        /// not repeated.
        /// </summary>
        public Collection<ReaderCommand> GetReadNextDataSetCommands(int dataSetIndex)
        {
            var commands = new Collection<ReaderCommand>();

            AddCommandsToList(commands, GetPlatePositionCommands(dataSetIndex));
            AddCommandToList(commands, GetShakeCommand(ShakeType.Off));
            AddCommandsToList(commands, GetCalibrateOffCommand());
            AddCommandToList(commands, GetStripCommand());
            AddCommandToList(commands, GetReadCommand());

            return commands;
        }

        /// <summary>
        /// ReadModeFactory picks the read-mode object for Settings.ReadMode. The visitor is given
        /// this builder, and the commands it collects during Accept form the returned collection.
        /// The public per-mode wavelength builders in this class are available to it through that
        /// reference.
        /// </summary>
        protected Collection<ReaderCommand> GetWavelengthCommands()
        {
            ReadModeBase readMode = ReadModeFactory.GetReadModeClass(Settings.ReadMode, Settings as MaxlineSettings);
            var readTypeCommandVisitor = new GetMaxlineWaveLengthCommandsVisitor(this);
            readMode.Accept(readTypeCommandVisitor);

            return readTypeCommandVisitor.GetCommands();
        }

        /// <summary>
        /// Spectrum reads get an empty collection. Otherwise one EMWAVELENGTH command carries one
        /// value per spectral sample.
        /// </summary>
        public Collection<ReaderCommand> GetLuminescenceWavelengthCommands()
        {
            var commands = new Collection<ReaderCommand>();
            var type = (Settings as MaxlineSettings).ReadType;

            if (type != ReadType.Spectrum)
            {
                // A single clone gets every value appended to it, so all samples end up on one
                // command line.
                ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.EmissionWavelength].Clone() as ReaderCommand;
                var ws = Settings.WavelengthSettings as MaxlineLuminescenceWavelengthSettings;
                for (int wlIndex = 0; wlIndex < ws.NumberOfSpectralSamples; wlIndex++)
                {
                    // A sample flagged IsAll is sent as 0. For example, samples 560 and All give
                    // "!EMWAVELENGTH 560 0".
                    double wl = ws.LuminescenceWavelengths[wlIndex].IsAll ? 0 : ws.LuminescenceWavelengths[wlIndex].Wavelength;
                    cmd.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", wl);
                }

                commands.Add(cmd);
            }

            return commands;
        }

        /// <summary>
        /// Spectrum reads go to the spectrum builder. Every other read type, including kinetic,
        /// endpoint and well scan, uses the per-sample builder.
        /// </summary>
        public Collection<ReaderCommand> GetFluorescenceWavelengthCommands()
        {
            var type = (Settings as MaxlineSettings).ReadType;

            switch (type)
            {
                case ReadType.Spectrum:
                    return GetFluorescenceSpectrumWavelengthCommands();
                default:
                    return GetFluorescenceKineticAndEndpointWavelengthCommands();
            }
        }

        /// <summary>
        /// Returns null for spectrum reads, and AddCommandToList drops that null. Otherwise one
        /// WAVELENGTH line lists each spectral sample.
        /// </summary>
        public ReaderCommand GetAbsorbanceWavelengthCommand()
        {
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.Wavelength].Clone() as ReaderCommand;
            var settings = (Settings as MaxlineSettings);
            var type = settings.ReadType;
            switch (type)
            {
                case ReadType.Spectrum:
                    cmd = null;
                    break;
                default:
                    var ws = Settings.WavelengthSettings as MaxlineAbsorbanceWavelengthSettings;
                    string commandString = string.Empty;
                    int wlIndex = 0;
                    // Values are appended in list order. For example, wavelengths 405 and 570 give
                    // " 405 570".
                    for (wlIndex = 0; wlIndex < ws.NumberOfSpectralSamples; wlIndex++)
                    {
                        commandString += " " + ws.WavelengthList[wlIndex].Wavelength;
                    }

                    // The path-check values are appended only for an endpoint absorbance read with
                    // path check selected. Kinetic reads and other modes never get them.
                    if ((settings.ReadType == ReadType.Endpoint) && (Settings.ReadMode == ReadMode.Absorbance))
                    {
                        if ((Settings as MaxlineSettings).PathCheckSettings.IsPathCheckSelected)
                        {
                            commandString += GetWavelengthValuesForPathCheck();
                        }
                    }

                    cmd.CommandString += commandString;
                    break;
            }

            return cmd;
        }

        /// <summary>
        /// The same suffix is used by both the plate path-check wavelengths and the cuvette
        /// reference wavelength command, so an override changes both.
        /// </summary>
        protected virtual string GetWavelengthValuesForPathCheck()
        {
            return " 900 998";
        }

        /// <summary>
        /// The WAVELENGTH command carries only the path-check values and no user-selected
        /// wavelengths.
        /// </summary>
        protected virtual ReaderCommand GetCuvetteRefWavelengthCommand()
        {
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.Wavelength].Clone() as ReaderCommand;
            cmd.CommandString += this.GetWavelengthValuesForPathCheck();
           
            return cmd;
        }

        /// <summary>
        /// Used only by the path-check cuvette reference sequence. Normal cuvette reads take their
        /// read type from GetReadTypeCommand.
        /// </summary>
        protected virtual ReaderCommand GetCuvetteRefReadTypeCommand()
        {
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.ReadType].Clone() as ReaderCommand;
            cmd.CommandString += " ABSCUV";
            return cmd;
        }

        /// <summary>
        /// Produces "!CLEAR DATA". It opens the initialization, plate, cuvette and reference
        /// sequences.
        /// </summary>
        public ReaderCommand GetClearDataCommand()
        {
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.Clear].Clone() as ReaderCommand;
            cmd.CommandString += " DATA";
            return cmd;
        }

        /// <summary>
        /// The visitor is given the template dictionary and Settings rather than this builder. It
        /// yields one command, which may be null and is then dropped by AddCommandToList.
        /// </summary>
        protected virtual ReaderCommand GetReadTypeCommand()
        {
            ReadModeBase readMode = ReadModeFactory.GetReadModeClass(Settings.ReadMode, Settings as MaxlineSettings);
            var readTypeCommandVisitor = new GetMaxlineReadTypeCommandVisitor(mReaderCommands, Settings);
            readMode.Accept(readTypeCommandVisitor);

            return readTypeCommandVisitor.GetCommand();
        }


        /// <summary>
        /// Returns the shared READ template without cloning, and every sequence ends with this same
        /// instance.
        /// </summary>
        protected ReaderCommand GetReadCommand()
        {
            return mReaderCommands[ReaderCommandEnum.Read];
        }

        /// <summary>
        /// Normal carriage speed sends "8". Every other CarriageSpeed value sends "1".
        /// </summary>
        protected virtual ReaderCommand GetCarriageSpeedCommand()
        {
            var str = ((MaxlineSettings)Settings).MoreSettings.CarriageSpeed == SoftMaxPro.Readers.SettingsModel.CarriageSpeed.Normal ? "8" : "1";
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.CSpeed].Clone() as ReaderCommand;
            cmd.CommandString += " " + str;
            return cmd;
        }

        /// <summary>
        /// Only absorbance produces a SPEED command; other modes return an empty collection.
        /// Endpoint, spectrum and kinetic send ON only when the instrument reports speed-read
        /// support and it is enabled in the settings. Any other read type always sends OFF.
        /// </summary>
        protected Collection<ReaderCommand> GetSpeedCommand()
        {
            var commands = new Collection<ReaderCommand>();
            var settings = Settings as MaxlineSettings;
            if (settings.ReadMode == ReadMode.Absorbance)
            {
                ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.Speed].Clone() as ReaderCommand;
                var readType = settings.ReadType;
                switch (readType)
                {
                    case ReadType.Endpoint:
                    case ReadType.Spectrum:
                    case ReadType.Kinetic:
                        SpeedReadSettings speedReadSettings = settings.SpeedReadSettings;
                        cmd.CommandString += (settings.IsSpeedReadSupported && speedReadSettings.SpeedReadEnabled) ? " ON" : " OFF";
                        commands.Add(cmd);
                        break;
                    // For example, a well scan absorbance read falls here and gets "!SPEED OFF"
                    // regardless of the speed-read settings.
                    default:
                        cmd.CommandString += " OFF";
                        commands.Add(cmd);
                        break;
                }
            }

            return commands;
        }

        /// <summary>
        /// Spectrum and well scan reads always use WAVELENGTH order. Other read types follow
        /// MoreSettings.ReadOrder, where Column gives COLUMN and anything else gives WAVELENGTH.
        /// </summary>
        protected ReaderCommand GetOrderCommand()
        {
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.Order].Clone() as ReaderCommand;
            var type = (Settings as MaxlineSettings).ReadType;
            if ((type == ReadType.Spectrum) || (type == ReadType.WellScan))
            {
                cmd.CommandString += " WAVELENGTH";
            }
            else
            {
                string order = (Settings as MaxlineSettings).MoreSettings.ReadOrder == ReadOrder.Column ? " COLUMN" : " WAVELENGTH";
                cmd.CommandString += order;
            }

            return cmd;
        }

        /// <summary>
        /// Absorbance builds CALIBRATE and the fluorescence-family modes build PMTCAL. Any other
        /// read mode returns an empty collection.
        /// </summary>
        protected Collection<ReaderCommand> GetCalibrateCommand()
        {
            var commands = new Collection<ReaderCommand>();
            var settings = Settings as MaxlineSettings;
            switch (settings.ReadMode)
            {
                case ReadMode.Absorbance:
                    var cmd = mReaderCommands[ReaderCommandEnum.Calibration].Clone() as ReaderCommand;
                    string value = string.Empty;
                    // For spectrum reads, an enabled speed read forces OFF even when the interval
                    // is On or Once. Otherwise spectrum reads send ONCE.
                    if (settings.ReadType == ReadType.Spectrum)
                    {
                        if ((settings.CalibrateInterval == CalibrationIntervalType.Off) || (settings.SpeedReadSettings.SpeedReadEnabled))
                        {
                            value = "OFF";
                        }
                        else
                        {
                            value = "ONCE";
                        }
                    }
                    else if (settings.CalibrateInterval == CalibrationIntervalType.On)
                    {
                        // For non-spectrum absorbance with interval On, kinetic reads send ON and
                        // endpoint or well scan reads send ONCE.
                        if (settings.ReadType == ReadType.Kinetic)
                        {
                            value = "ON";
                        }
                        else
                        {
                            value = "ONCE";
                        }
                    }
                    else if (settings.CalibrateInterval == CalibrationIntervalType.Once)
                    {
                        value = "ONCE";
                    }
                    else
                    {
                        value = "OFF";
                    }

                    cmd.CommandString += " " + value;
                    commands.Add(cmd);
                    break;
                // The PMTCAL mapping differs from the absorbance one: here interval On always
                // gives ON.
                case ReadMode.Fluorescence:
                case ReadMode.Luminescence:
                case ReadMode.FluorescencePolarization:
                case ReadMode.TimeResolved:
                    var pretraceCmd = mReaderCommands[ReaderCommandEnum.PmtCalibration].Clone() as ReaderCommand;
                    string pretraceState;
                    if (settings.CalibrateInterval == CalibrationIntervalType.On)
                    {
                        pretraceState = "ON";
                    }
                    else if (settings.CalibrateInterval == CalibrationIntervalType.Once)
                    {
                        // Interval Once gives ONCE only for kinetic reads; for endpoint, spectrum
                        // and other read types it is sent as ON.
                        if (settings.ReadType == ReadType.Kinetic)
                        {
                            pretraceState = "ONCE";
                        }
                        else
                        {
                            pretraceState = "ON";
                        }
                    }
                    else
                    {
                        pretraceState = "OFF";
                    }

                    pretraceCmd.CommandString += " " + pretraceState;
                    commands.Add(pretraceCmd);
                    break;
            }

            return commands;
        }

        /// <summary>
        /// Converts the zero-based data-set index to one-based before passing it on. For example,
        /// data set 0 asks for well scan point 1. The index only matters for well scan reads.
        /// </summary>
        public virtual Collection<ReaderCommand> GetPlatePositionCommands(int dateSetIndex)
        {
            return new Collection<ReaderCommand>()
                {
                    GetXPosCommand(dateSetIndex + 1),
                    GetYPosCommand(dateSetIndex + 1)
                };
        }

        /// <summary>
        /// Appends start X, well spacing and column count. The count is the plate's full
        /// NumberOfCols, not the read area; the strip command limits the columns.
        /// </summary>
        public ReaderCommand GetXPosCommand(int dataSetIndex)
        {
            PlateDescriptor plateDescriptor = Settings.Plate;
            int numberOfWells = plateDescriptor.NumberOfCols;
            double x;
            
            var kineticSetttings = Settings as MaxlineSettings;
            var type = kineticSetttings.ReadType;
            // For well scan, X is moved from the first well centre by whole point spacings
            // relative to the scan pattern's centre point.
            if ((type == ReadType.WellScan))
            {
                var wellScanSettings = (kineticSetttings.TimeBasedSettings as MaxlineWellScanSettings);
                double pointSpacingXIndex = wellScanSettings.GetWellScanPoint(dataSetIndex).XIndex;   
                // The centre point is half the density, truncated. For example, with density 3,
                // centerPt is 1; a point with XIndex 0 and spacing 2.0 then gives
                // CenterOfFirstWellX minus 2.0.
                int centerPt = (int)(0.5 * wellScanSettings.SelectedDensity);
                Double firstWellX = plateDescriptor.CenterOfFirstWellX + (wellScanSettings.PointSpacing * (pointSpacingXIndex - centerPt));
                x = firstWellX;
            }
            else
            {
                x = plateDescriptor.CenterOfFirstWellX;
            }

            // "#.000" prints three decimals with no forced leading zero: 14.38 becomes "14.380"
            // and 0.5 becomes ".500".
            string plateInfo = string.Format(CultureInfo.InvariantCulture, " {0:#.000} {1} {2}", x, plateDescriptor.DistanceBetweenWellsX, numberOfWells);
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.XPos].Clone() as ReaderCommand;
            cmd.CommandString += plateInfo;
            return cmd;
        }

        /// <summary>
        /// Appends start Y, row spacing and the number of rows in the read area. Unlike X, the
        /// start is shifted to the first selected row.
        /// </summary>
        public virtual ReaderCommand GetYPosCommand(int dataSetIndex)
        {
            PlateDescriptor plateDescriptor = Settings.Plate;
            var maxlineSettings = Settings as MaxlineSettings;
            ReadAreaSettings areaReadSettings = maxlineSettings.ReadAreaSettings;
            // Row indices are zero-based and inclusive. For example, rows 2 to 5 give 4 rows.
            int numberOfRows = areaReadSettings.EndingWell.RowIndex - areaReadSettings.StartingWell.RowIndex + 1;

            double y;
            var type = maxlineSettings.ReadType;

            if ((type == ReadType.WellScan))
            {
                var wellScanSettings = (Settings.TimeBasedSettings as MaxlineWellScanSettings);
                double pointSpacingYIndex = wellScanSettings.GetWellScanPoint(dataSetIndex).YIndex;   
                int centerPt = (int)(0.5 * wellScanSettings.SelectedDensity);
                Double firstWellY = plateDescriptor.CenterOfFirstWellY + (wellScanSettings.PointSpacing * (pointSpacingYIndex - centerPt));
                y = firstWellY;
            }
            else
            {
                y = plateDescriptor.CenterOfFirstWellY;
            }

            // The shift applies after any well scan offset. For example, a starting row index of 2
            // with spacing 9 adds 18.
            double spacingOffset = plateDescriptor.DistanceBetweenWellsY * areaReadSettings.StartingWell.RowIndex;
            y += spacingOffset;
            // Uses the same "#.000" format as the X command, with the row spacing and row count.
            string plateInfo = string.Format(CultureInfo.InvariantCulture, " {0:#.000} {1} {2}", y, plateDescriptor.DistanceBetweenWellsY, numberOfRows);
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.YPos].Clone() as ReaderCommand;
            cmd.CommandString += plateInfo;
            return cmd;
        }

        /// <summary>
        /// Sends a one-based first column and a column count. For example, column indices 3 to 7
        /// give "!STRIP 4 5".
        /// </summary>
        public ReaderCommand GetStripCommand()
        {
            var readAreaSettings = (Settings as MaxlineSettings).ReadAreaSettings;
            int numberOfCols = readAreaSettings.EndingWell.ColumnIndex - readAreaSettings.StartingWell.ColumnIndex + 1;
            string wellcommand = string.Format(CultureInfo.InvariantCulture, " {0} {1}", readAreaSettings.StartingWell.ColumnIndex + 1, numberOfCols);
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.Strip].Clone() as ReaderCommand;
            cmd.CommandString += wellcommand;
            return cmd;
        }

        /// <summary>
        /// Always returns two commands: a SHAKE state (ON, ONCE or OFF) followed by a SHAKE line
        /// with five numbers. The numbers are the before-read duration, the kinetic interval, the
        /// gap between shakes, the shake duration and a value that is always 0 here.
        /// </summary>
        public Collection<ReaderCommand> GetReadShakeCommands()
        {
            var automixSettings = (Settings as MaxlineSettings).AutomixSettings;
            int beforeFirstReadDuration = 0;
            int betweenReadsInterval = 0;
            int betweenReadsEachInterval = 0;
            int betweenReadsEachDuration = 0;
            int betweenReadsMultiwavelengthSlowestReadTimeInSec = 0;
            // The state starts at OFF and is raised to ON when shaking before the first read is
            // selected; kinetic settings can then change it again.
            var cmd = GetShakeCommand(ShakeType.Off);
            if (automixSettings.BeforeFirstReadSelected)
            {
                beforeFirstReadDuration = automixSettings.BeforeFirstReadDuration;
                cmd = GetShakeCommand(ShakeType.On);
            }

            // On a kinetic read this cast result is dereferenced, so kinetic reads need
            // KineticAutomixSettings.
            var kineticAutomixSettings = (Settings as MaxlineSettings).AutomixSettings as KineticAutomixSettings;
            if ((Settings as MaxlineSettings).ReadType == ReadType.Kinetic)
            {
                var readSettings = Settings.TimeBasedSettings as MaxlineKineticSettings;
                if (kineticAutomixSettings.BetweenReadsSelected || automixSettings.BeforeFirstReadSelected)
                {
                    // The interval is truncated to whole seconds, and it stays 0 unless one of the
                    // two shake options is selected.
                    betweenReadsInterval = (int)readSettings.TimeIntervalInSeconds;
                    if (kineticAutomixSettings.BetweenReadsSelected)
                    {
                        betweenReadsEachDuration = kineticAutomixSettings.BetweenReadsDuration;
                        cmd = GetShakeCommand(ShakeType.On);
                    }
                    else if (automixSettings.BeforeFirstReadSelected)
                    {
                        cmd = GetShakeCommand(ShakeType.Once);
                    }

                    // The gap is the interval minus the shake duration. For example, interval 60.9
                    // s and duration 5 give 60 and 55, so with only between-reads shaking the
                    // second line is "!SHAKE 0 60 55 5 0". With only before-first-read shaking on
                    // a kinetic read the state becomes ONCE and the gap equals the interval.
                    betweenReadsEachInterval = (int)readSettings.TimeIntervalInSeconds - betweenReadsEachDuration;
                }
            }

            var commands = new Collection<ReaderCommand>();
            commands.Add(cmd);
            // Built from a fresh clone, so the first command's ON/OFF suffix does not carry into
            // this line.
            ReaderCommand beforeAndDuringKineticReadCommand = mReaderCommands[ReaderCommandEnum.Shake].Clone() as ReaderCommand;
            beforeAndDuringKineticReadCommand.CommandString += " " + beforeFirstReadDuration
                                                    + " " + betweenReadsInterval + " " + betweenReadsEachInterval
                                                    + " " + betweenReadsEachDuration + " " + betweenReadsMultiwavelengthSlowestReadTimeInSec;
            commands.Add(beforeAndDuringKineticReadCommand);

            return commands;
        }

        /// <summary>
        /// Only the fluorescence-family modes get "!FPW n" from FlashesPerRead. Absorbance and any
        /// other mode get an empty collection.
        /// </summary>
        public Collection<ReaderCommand> GetFlashesPerWellCommand()
        {
            var commands = new Collection<ReaderCommand>();
            var maxlineSettings = Settings as MaxlineSettings;
            ReadMode readmode = Settings.ReadMode;
            switch (readmode)
            {
                case ReadMode.FluorescencePolarization:
                case ReadMode.Fluorescence:
                case ReadMode.Luminescence:
                case ReadMode.TimeResolved:
                    MaxlineSensitivitySettings sensitivitySettings = maxlineSettings.SensitivitySettings;
                    ReaderCommand flashesPerWell = mReaderCommands[ReaderCommandEnum.FlashesPerWell].Clone() as ReaderCommand;
                    flashesPerWell.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", sensitivitySettings.FlashesPerRead);
                    commands.Add(flashesPerWell);
                    break;
            }

            return commands;
        }

        /// <summary>
        /// Only the fluorescence-family modes get a TOP command, and its value comes from the plate
        /// type rather than the read settings.
        /// </summary>
        public Collection<ReaderCommand> GetReadFromTopCommand()
        {
            var commands = new Collection<ReaderCommand>();
            var readMode = (Settings as MaxlineSettings).ReadMode;
            switch (readMode)
            {
                case ReadMode.FluorescencePolarization:
                case ReadMode.Fluorescence:
                case ReadMode.Luminescence:
                case ReadMode.TimeResolved:
                    ReaderCommand readFromTopCmd = mReaderCommands[ReaderCommandEnum.ReadFromTop].Clone() as ReaderCommand;
                    // A plate not marked clear-bottom sends "!TOP OFF"; a clear-bottom plate sends
                    // "!TOP ON".
                    if (Settings.Plate.Microplate.PlateSpecification.IsClearBottom == false)
                    {
                        readFromTopCmd.CommandString += " OFF";
                    }
                    else
                    {
                        readFromTopCmd.CommandString += " ON";
                    }

                    commands.Add(readFromTopCmd);
                    break;
            }
            
            return commands;
        }

        /// <summary>
        /// Yields nothing outside the fluorescence family or when the instrument reports no PMT
        /// command support. Auto gain sends only "!AUTOPMT ON".
        /// </summary>
        public Collection<ReaderCommand> GetPmtCommands()
        {
            var commands = new Collection<ReaderCommand>();
            var maxlineSettings = Settings as MaxlineSettings;
            ReadMode readmode = maxlineSettings.ReadMode;
            switch (readmode)
            {
                case ReadMode.FluorescencePolarization:
                case ReadMode.Fluorescence:
                case ReadMode.Luminescence:
                case ReadMode.TimeResolved:
                    MaxlineSensitivitySettings sensitivitySettings = maxlineSettings.SensitivitySettings;
                    if (sensitivitySettings.IsPMTCommandsSupported)
                    {
                        ReaderCommand autoPMT;
                        // A fixed gain sends "!AUTOPMT OFF" first and then the PMT level, so auto
                        // gain is switched off before the manual value is set.
                        if (sensitivitySettings.PmtGainSetting == PmtSettingType.Auto)
                        {
                            autoPMT = mReaderCommands[ReaderCommandEnum.AutoPmt].Clone() as ReaderCommand;
                            autoPMT.CommandString += " ON";
                            commands.Add(autoPMT);
                        }
                        else
                        {
                            ReaderCommand offPmt = mReaderCommands[ReaderCommandEnum.AutoPmt].Clone() as ReaderCommand;
                            offPmt.CommandString += " OFF";
                            commands.Add(offPmt);
                            // High, Medium and Low map to keywords. Every other setting sends the
                            // numeric PmtVoltage, for example "!PMT 650".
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
                                    value = string.Format(CultureInfo.InvariantCulture, " {0}", sensitivitySettings.PmtVoltage);
                                    break;
                            }

                            ReaderCommand manualPMT = mReaderCommands[ReaderCommandEnum.Pmt].Clone() as ReaderCommand;
                            manualPMT.CommandString += value;
                            commands.Add(manualPMT);
                        }
                    }

                    break;
            }

            return commands;
        }

        /// <summary>
        /// The stage comes from IsReadFromBottom: true gives BOT and false gives TOP.
        /// </summary>
        public ReaderCommand GetReadStageCommand()
        {
            var sensitivitySettings = (Settings as MaxlineSettings).SensitivitySettings;
            if (sensitivitySettings != null)
            {
                var readStage = mReaderCommands[ReaderCommandEnum.ReadStage].Clone() as ReaderCommand;
                readStage.CommandString += sensitivitySettings.IsReadFromBottom ? " BOT" : " TOP";
                return readStage;
            }
            // With no sensitivity settings there is no READSTAGE, and the null is dropped by
            // AddCommandToList.
            return null;
        }

        /// <summary>
        /// Returns a clone, so callers may append arguments without altering the template.
        /// </summary>
        public ReaderCommand GetNvramCommand()
        {
            return mReaderCommands[ReaderCommandEnum.Nvram].Clone() as ReaderCommand;
        }

        #region Commands for Plate and Cuvette
        /// <summary>
        /// Reads a cuvette reference at the path-check wavelengths: clear, ABSCUV read type,
        /// wavelengths, mode, then READ last.
        /// </summary>
        public virtual Collection<ReaderCommand> GetPathCheckCuvetteReferenceCommands()
        {
            var commands = new Collection<ReaderCommand>();
            AddCommandToList(commands, GetClearDataCommand());
            AddCommandToList(commands, GetCuvetteRefReadTypeCommand());
            AddCommandToList(commands, GetCuvetteRefWavelengthCommand());
            AddCommandToList(commands, GetModeCommand());
            AddCommandToList(commands, GetReadCommand());
            return commands;
        }

        /// <summary>
        /// The cuvette sequence leaves out plate position, strip, shake, carriage speed, read
        /// stage, well scan mode, top reading, order and calibration. The relative order of the
        /// remaining steps matches the plate sequence.
        /// </summary>
        public virtual Collection<ReaderCommand> GetCuvetteStartReadCommands()
        {
            var commands = new Collection<ReaderCommand>();

            AddCommandToList(commands, GetClearDataCommand());
            AddCommandToList(commands, GetReadTypeCommand());
            AddCommandsToList(commands, GetFlashesPerWellCommand());
            AddCommandsToList(commands, GetPmtCommands());
            AddCommandsToList(commands, GetWavelengthCommands());
            AddCommandToList(commands, GetModeCommand());
            AddCommandsToList(commands, GetSpeedCommand());
            AddCommandToList(commands, GetReadCommand());

            return commands;
        }
        #endregion

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so an override that adds entries must use keys
        /// not already added, or replace entries through the indexer.
        /// </summary>
        protected virtual void ConstructCommandList()
        {
            mReaderCommands = new Dictionary<ReaderCommandEnum, ReaderCommand>();
            // One array instance is shared by every template created here.
            char[] TerminatingChar = new char[] { '>' };

            // The numbers passed with each prefix go to the ReaderCommand constructor unchanged,
            // and clones made later keep them.
            mReaderCommands.Add(ReaderCommandEnum.Options, new ReaderCommand("!OPTION", 5000, TerminatingChar, 2));

            mReaderCommands.Add(ReaderCommandEnum.Blank, new ReaderCommand("!", 500, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.AutoFilter, new ReaderCommand("!AUTOFILTER", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.AutoPmt, new ReaderCommand("!AUTOPMT", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Baud, new ReaderCommand("!BAUD", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Calibration, new ReaderCommand("!CALIBRATE", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Cancel, new ReaderCommand("!CANCEL", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Clear, new ReaderCommand("!CLEAR", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Close, new ReaderCommand("!CLOSE", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.CSpeed, new ReaderCommand("!CSPEED", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.CuvetteCalibration, new ReaderCommand("!REFERENCE 200 1000", 15000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.EmissionFilter, new ReaderCommand("!EMFILTER", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.EmissionWavelength, new ReaderCommand("!EMWAVELENGTH", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Error, new ReaderCommand("!ERROR", 10000, TerminatingChar, 2));
            
            mReaderCommands.Add(ReaderCommandEnum.ExcitationWavelength, new ReaderCommand("!EXWAVELENGTH", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.FlashesPerWell, new ReaderCommand("!FPW", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.Initialize, new ReaderCommand("!INIT", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.Mode, new ReaderCommand("!MODE", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.Nvram, new ReaderCommand("!NVRAM", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Open, new ReaderCommand("!OPEN", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Order, new ReaderCommand("!ORDER", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.PlateCalibration, new ReaderCommand("!AIR_CAL", 15000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.Pmt, new ReaderCommand("!PMT", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.PmtCalibration, new ReaderCommand("!PMTCAL", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Queue, new ReaderCommand("!QUEUE", 5000, TerminatingChar, 2));
            
            mReaderCommands.Add(ReaderCommandEnum.Read, new ReaderCommand("!READ", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.ReadFromTop, new ReaderCommand("!TOP", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.ReadStage, new ReaderCommand("!READSTAGE", 20000, TerminatingChar, 2));
            mReaderCommands.Add(ReaderCommandEnum.ReadType, new ReaderCommand("!READTYPE", 10000, TerminatingChar, 2));
            
            mReaderCommands.Add(ReaderCommandEnum.Resend, new ReaderCommand("!RESEND", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.Reset, new ReaderCommand("!RESET", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.Shake, new ReaderCommand("!SHAKE", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.Speed, new ReaderCommand("!SPEED", 10000, TerminatingChar, 2));

            mReaderCommands.Add(ReaderCommandEnum.Status, new ReaderCommand("!STATUS", 5000, TerminatingChar, 2));
            
            mReaderCommands.Add(ReaderCommandEnum.Strip, new ReaderCommand("!STRIP", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.Tag, new ReaderCommand("!TAG", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.Temp, new ReaderCommand("!TEMP", 10000, TerminatingChar, 2));

            mReaderCommands.Add(ReaderCommandEnum.Transfer, new ReaderCommand("!TRANSFER", 38000, TerminatingChar, 2));

            mReaderCommands.Add(ReaderCommandEnum.UserNumber, new ReaderCommand("!USER_NUMBER", 10000, TerminatingChar, 2));
            
            mReaderCommands.Add(ReaderCommandEnum.XPos, new ReaderCommand("!XPOS", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.YPos, new ReaderCommand("!YPOS", 10000, TerminatingChar));
            
            mReaderCommands.Add(ReaderCommandEnum.Wavelength, new ReaderCommand("!WAVELENGTH", 10000, TerminatingChar));

            mReaderCommands.Add(ReaderCommandEnum.WellScanMode, new ReaderCommand("!WELLSCANMODE", 12000, TerminatingChar, 2));  // time account for homing fibers

            mReaderCommands.Add(ReaderCommandEnum.PathCheckWaterConstant, new ReaderCommand("!PATHCAL", 10000, TerminatingChar, 2));
        }

        /// <summary>
        /// Each call yields a new clone carrying whatever handler is assigned at that moment; the
        /// command string is the bare WELLSCANMODE prefix.
        /// </summary>
        public ReaderCommand GetWellScanModeCommand()
        {
            var response = mReaderCommands[ReaderCommandEnum.WellScanMode].Clone() as ReaderCommand;
            if (response != null)
            {
                response.ResponseHandler = WellScanModeResponseHandler;
            }

            return response;
        }

        /// <summary>
        /// Appends the mode upper-cased with the invariant culture, for example "fast" becomes "
        /// FAST". newMode must not be null, or ToUpper throws.
        /// </summary>
        public ReaderCommand GetWellScanModeCommand(string newMode)
        {
            ReaderCommand responseCommand = mReaderCommands[ReaderCommandEnum.WellScanMode].Clone() as ReaderCommand;
            if (responseCommand != null)
            {
                string fullCmd = responseCommand.CommandString + string.Format(CultureInfo.InvariantCulture, " {0}", newMode.ToUpper(CultureInfo.InvariantCulture));
                responseCommand.CommandString = fullCmd;
                // Only this clone is changed; the stored template keeps its own value.
                responseCommand.NumberOfTerminatingCharacters = 1;
            }

            return responseCommand;
        }

        /// <summary>
        /// Three commands are added directly. The excitation auto-filter command is null unless an
        /// excitation sweep is selected, so it goes through AddCommandToList.
        /// </summary>
        private Collection<ReaderCommand> GetFluorescenceSpectrumWavelengthCommands()
        {
            var commands = new Collection<ReaderCommand>();
            commands.Add(GetSpectrumWavelengthCommands());
            commands.Add(GetAutoFilterCommand());
            commands.Add(GetSpectrumEmissionFilterCommand());
            // For an excitation sweep this adds a second AUTOFILTER line, "EX OFF", after the
            // plain "AUTOFILTER OFF".
            AddCommandToList(commands, GetExcitationAutoFilterCommand());
            return commands;
        }

        /// <summary>
        /// Sends emission wavelengths, auto filter off, emission filter positions and excitation
        /// wavelengths, each as one line listing every spectral sample.
        /// </summary>
        private Collection<ReaderCommand> GetFluorescenceKineticAndEndpointWavelengthCommands()
        {
            var commands = new Collection<ReaderCommand>();
            commands.Add(GetEmissionWavelengthCommand());
            commands.Add(GetAutoFilterCommand());
            commands.Add(GetEmissionFilterCommand());
            commands.Add(GetExcitationWavelengthCommand());

            return commands;
        }

        /// <summary>
        /// Used by the next-data-set sequence to send "!PMTCAL OFF" whatever the calibration
        /// interval is.
        /// </summary>
        private Collection<ReaderCommand> GetCalibrateOffCommand()
        {
            var commands = new Collection<ReaderCommand>();
            var cmd = mReaderCommands[ReaderCommandEnum.PmtCalibration].Clone() as ReaderCommand;
            cmd.CommandString += " OFF";
            commands.Add(cmd);
            return commands;
        }

        /// <summary>
        /// For example, index 3 gives "!USER_NUMBER 3".
        /// </summary>
        public ReaderCommand GetUserNumberCommand(int index)
        {
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.UserNumber].Clone() as ReaderCommand;
            cmd.CommandString += " ";
            cmd.CommandString += index.ToString(CultureInfo.InvariantCulture);
            return cmd;
        }

        /// <summary>
        /// Each ShakeType maps to one keyword appended to a fresh SHAKE clone.
        /// </summary>
        public ReaderCommand GetShakeCommand(ShakeType shakeType)
        {
            var cmd = mReaderCommands[ReaderCommandEnum.Shake].Clone() as ReaderCommand;
            switch (shakeType)
            {
                case ShakeType.Now:
                    cmd.CommandString += " NOW";
                    break;
                case ShakeType.Stop:
                    cmd.CommandString += " STOP";
                    break;
                case ShakeType.Off:
                    cmd.CommandString += " OFF";
                    break;
                case ShakeType.On:
                    cmd.CommandString += " ON";
                    break;
                case ShakeType.Once:
                    cmd.CommandString += " ONCE";
                    break;
                default:
                    // A value outside the five listed cases throws instead of sending a bare
                    // SHAKE.
                    throw new ArgumentOutOfRangeException();
            }

            return cmd;
        }

        /// <summary>
        /// Always "!AUTOFILTER OFF"; no setting changes it.
        /// </summary>
        private ReaderCommand GetAutoFilterCommand()
        {
            ReaderCommand cmd = mReaderCommands[ReaderCommandEnum.AutoFilter].Clone() as ReaderCommand;
            cmd.CommandString += " OFF";
            return cmd;
        }

        /// <summary>
        /// Returns null unless the spectrum settings select an excitation sweep. WavelengthSettings
        /// must be the fluorescence spectrum type, or the cast gives null and the field access
        /// throws.
        /// </summary>
        private ReaderCommand GetExcitationAutoFilterCommand()
        {
            ReaderCommand cmd = null;
            var settings = Settings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
            if (settings.mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
            {
                cmd = mReaderCommands[ReaderCommandEnum.AutoFilter].Clone() as ReaderCommand;
                cmd.CommandString += " EX OFF";
            }

            return cmd;
        }

        /// <summary>
        /// The cutoff value depends on which side is swept; it is mapped to a filter wheel position
        /// according to CutoffFilterType.
        /// </summary>
        private ReaderCommand GetSpectrumEmissionFilterCommand()
        {
            var cmd = mReaderCommands[ReaderCommandEnum.EmissionFilter].Clone() as ReaderCommand;
            var settings = Settings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
            double cutoffFilterValue;
            // An emission sweep uses CutoffFilter. Every other sweep type uses
            // EmissionCutoffFilter.
            if (settings.mExcitationEmissionType == ExcitationEmission.EmissionSweep)
            {
                cutoffFilterValue = settings.CutoffFilter;
            }
            else
            {
                cutoffFilterValue = settings.EmissionCutoffFilter;
            }

            // The mapped position, not the cutoff value, is what goes on the EMFILTER line.
            int cutoffFilterPosition = new EmissionCutoff(this.Settings.WavelengthSettings.CutoffFilterType).MapCutoffFilterValueToFilterWheelPosition(cutoffFilterValue);
            cmd.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", cutoffFilterPosition);
            return cmd;
        }

        /// <summary>
        /// One EmissionCutoff mapper serves all samples, giving one position per spectral sample in
        /// list order.
        /// </summary>
        private ReaderCommand GetEmissionFilterCommand()
        {
            var cmd = mReaderCommands[ReaderCommandEnum.EmissionFilter].Clone() as ReaderCommand;
            var settings = Settings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;
            var cutoff = new EmissionCutoff(this.Settings.WavelengthSettings.CutoffFilterType);
            for (int wlIndex = 0; wlIndex < settings.NumberOfSpectralSamples; wlIndex++)
            {
                var cutoffFilterValue = settings.WavelengthList[wlIndex].CutoffFilter;
                var cutoffFilterPosition = cutoff.MapCutoffFilterValueToFilterWheelPosition(cutoffFilterValue);
                cmd.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", cutoffFilterPosition);
            }

            return cmd;
        }

        /// <summary>
        /// Appends each sample's emission wavelength in list order with invariant formatting, for
        /// example "!EMWAVELENGTH 520 590".
        /// </summary>
        private ReaderCommand GetEmissionWavelengthCommand()
        {
            var cmd = mReaderCommands[ReaderCommandEnum.EmissionWavelength].Clone() as ReaderCommand;
            var settings = Settings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;
            for (int wlIndex = 0; wlIndex < settings.NumberOfSpectralSamples; wlIndex++)
            {
                double wl = settings.WavelengthList[wlIndex].EmissionWavelength;
                cmd.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", wl);
            }

            return cmd;
        }

        /// <summary>
        /// Same pattern as the emission list, using each sample's excitation wavelength.
        /// </summary>
        private ReaderCommand GetExcitationWavelengthCommand()
        {
            var cmd = mReaderCommands[ReaderCommandEnum.ExcitationWavelength].Clone() as ReaderCommand;
            var settings = Settings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;
            for (int wlIndex = 0; wlIndex < settings.NumberOfSpectralSamples; wlIndex++)
            {
                double wl = settings.WavelengthList[wlIndex].ExcitationWavelength;
                cmd.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", wl);
            }

            return cmd;
        }

        /// <summary>
        /// During an excitation sweep the fixed emission wavelength is sent with EMWAVELENGTH and
        /// EmissionValue. During an emission sweep the fixed excitation is sent with EXWAVELENGTH
        /// and ExcitationValue.
        /// </summary>
        private ReaderCommand GetSpectrumWavelengthCommands()
        {
            var settings = Settings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
            // The command choice tests ExcitationSweep while the value choice tests EmissionSweep.
            // A type that is neither sweep therefore pairs EXWAVELENGTH with EmissionValue.
            var cmd = (settings.mExcitationEmissionType == ExcitationEmission.ExcitationSweep ? mReaderCommands[ReaderCommandEnum.EmissionWavelength].Clone() : mReaderCommands[ReaderCommandEnum.ExcitationWavelength].Clone()) as ReaderCommand;
            double value = settings.mExcitationEmissionType == ExcitationEmission.EmissionSweep ? settings.ExcitationValue : settings.EmissionValue;
            cmd.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", value);
            return cmd;
        }

        /// <summary>
        /// Returns the shared TRANSFER template itself, not a clone.
        /// </summary>
        public ReaderCommand GetTransferCommand()
        {
            return mReaderCommands[ReaderCommandEnum.Transfer];
        }
        #region Method to Add Commands
        /// <summary>
        /// Skips null entries while keeping the order of the rest; commandsToAdd itself must not be
        /// null, or the foreach throws.
        /// </summary>
        protected static void AddCommandsToList(Collection<ReaderCommand> commands, Collection<ReaderCommand> commandsToAdd)
        {
            foreach (ReaderCommand command in commandsToAdd)
            {
                if (command != null)
                {
                    commands.Add(command);
                }
            }
        }

        /// <summary>
        /// A null command is silently ignored, which is how optional steps drop out of every
        /// sequence.
        /// </summary>
        protected static void AddCommandToList(Collection<ReaderCommand> commands, ReaderCommand commandToAdd)
        {
            if (commandToAdd != null)
            {
                commands.Add(commandToAdd);
            }
        }
        #endregion

        /// <summary>
        /// Returns the stored template without cloning; a key missing from the dictionary throws
        /// KeyNotFoundException.
        /// </summary>
        public ReaderCommand GetReaderCommand(ReaderCommandEnum commandEnum)
        {
            return mReaderCommands[commandEnum];
        }
    }
}
