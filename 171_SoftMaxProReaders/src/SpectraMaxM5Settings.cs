/*
 * Defines the SPECTRAmax M5 reader model, from which the M3, M4 and M5e models derive, and the M5e
 * variant itself. The M5 model builds ordered cuvette and plate command lists from the current
 * settings in mSettings and the templates in mReaderCommands, appending arguments to clones of
 * those templates. ConstructCommandList registers the COUNTTIME and COUNTTIMEDELAY templates that
 * the integration-time commands look up. Time-resolved reads change the read-type command and
 * replace the plain integration time with a delay and a count time.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;
using Properties = SoftMaxPro.ReadersM5.Properties;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Differs from the M5 model only in its name, display name, simulated port and settings
    /// classes; all read commands are inherited.
    /// </summary>
    class SpectraMaxM5eModel : SpectraMaxM5Model
    {
        internal const string M5eName = "SPECTRAmax M5e";

        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedM5eComPort();
        }

        public override string GetName()
        {
            return M5eName;
        }

        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            return settingsType == SettingsType.Plate
                ? (ReaderSettingsBase) new SpectraMaxM5eSettings()
                : new SpectraMaxM5eCuvetteSettings();
        }

        public override string DisplayName()
        {
            return ReadersM5.Properties.Resources.SpectraMaxM5e;
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
            {
                new BasicReaderSettingsFactory<SpectraMaxM5eSettings>(),
                new BasicReaderSettingsFactory<SpectraMaxM5eCuvetteSettings>()
            };
        }

        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            var legacySettings = new Legacy5XReaderSettings(settings5X);
            var settings = settings5X.IsForCuvetteRead() ? (MaxlineSettings) new SpectraMaxM5eCuvetteSettings() : new SpectraMaxM5eSettings();
            return settings.ConvertFrom5XReaderSettings(legacySettings) ? settings : null;
        }

    }

    /// <summary>
    /// Base for the M3, M4 and M5e models, so changes to its command lists reach all four readers.
    /// </summary>
    class SpectraMaxM5Model : MaxlineModel
    {
        internal const string M5Name = "SPECTRAmax M5";

        public override string GetName()
        {
            return M5Name;
        }

        public override string DisplayName()
        {
            return ReadersM5.Properties.Resources.SpectraMaxM5;
        }

        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedM5ComPort();
        }

        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            return settingsType == SettingsType.Plate
                ? (ReaderSettingsBase) new SpectraMaxM5Settings()
                : new SpectraMaxM5CuvetteSettings();
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
            {
                new BasicReaderSettingsFactory<SpectraMaxM5Settings>(),
                new BasicReaderSettingsFactory<SpectraMaxM5CuvetteSettings>()
            };
        }

        /// <summary>
        /// Cuvette reads send clear first and read last, with NVRAM before read type. Unlike the
        /// plate list, they send no read stage, well-scan, plate position, shake, strip, carriage,
        /// read-from-top, calibrate or order commands.
        /// </summary>
        protected override Collection<ReaderCommand> GetCuvetteStartReadCommands()
        {
            var commandList = new Collection<ReaderCommand>();
            AddCommandToList(commandList, GetClearCommand());

            AddCommandsToList(commandList, GetNvramCommands());
            AddCommandToList(commandList, GetReadTypeCommand());      // must be done after NVRAM stuff
            AddCommandsToList(commandList, GetIntegrationTimeCommand());
            AddCommandToList(commandList, GetTagCommand());
            AddCommandsToList(commandList, GetFlashesPerWellCommand());
            AddCommandsToList(commandList, GetPmtCommands());
            AddCommandsToList(commandList, GetWavelengthCommands());
            AddCommandToList(commandList, GetModeCommand());
            AddCommandsToList(commandList, GetSpeedCommand());
            AddCommandToList(commandList, GetReadCommand()); // should be last in the list
            return commandList;
        }

        /// <summary>
        /// Plate reads add stage, well-scan, position, shake, strip, carriage speed, top-read,
        /// calibration and order commands around the shared ones, keeping the same clear-first,
        /// read-last order.
        /// </summary>
        protected override Collection<ReaderCommand> GetPlateStartReadCommands()
        {
            var commandList = new Collection<ReaderCommand>();
            AddCommandToList(commandList, GetClearCommand());

            AddCommandsToList(commandList, GetNvramCommands());
            AddCommandToList(commandList, GetReadTypeCommand());      // must be done after NVRAM stuff
            AddCommandsToList(commandList, GetIntegrationTimeCommand());
            AddCommandToList(commandList, GetReadStageCommand());
            AddCommandToList(commandList, GetTagCommand());         // must be outside the time resolved section to be recognized (9/29/05)
            AddCommandToList(commandList, GetWellScanModeCommand());
            AddCommandsToList(commandList, GetPlatePositionCommands());
            AddCommandsToList(commandList, GetReadShakeCommands());
            AddCommandToList(commandList, GetStripCommand());
            AddCommandToList(commandList, GetCarriageSpeedCommand());
            AddCommandsToList(commandList, GetReadFromTopCommand());
            AddCommandsToList(commandList, GetFlashesPerWellCommand());
            AddCommandsToList(commandList, GetPmtCommands());
            AddCommandsToList(commandList, GetWavelengthCommands());
            AddCommandsToList(commandList, GetCalibrateCommand());
            AddCommandToList(commandList, GetModeCommand());
            AddCommandToList(commandList, GetOrderCommand());
            AddCommandsToList(commandList, GetSpeedCommand());
            AddCommandToList(commandList, GetReadCommand()); // should be last in the list
            return commandList;
        }

        /// <summary>
        /// Time-resolved reads extend the read-type template with fixed TIME arguments and expect
        /// one terminating character; every other mode keeps the base command.
        /// </summary>
        protected override ReaderCommand GetReadTypeCommand()
        {
            if (mSettings.ReadMode == ReadMode.TimeResolved)
            {
                var readTypeCommand = mReaderCommands[ReaderCommandEnum.ReadType].Clone() as ReaderCommand;

                readTypeCommand.CommandString += " TIME 0 250";
                readTypeCommand.NumberOfTerminatingCharacters = 1;   // M5 returns '>' when this command is successful
                return readTypeCommand;
            }

            return base.GetReadTypeCommand();
        }

        /// <summary>
        /// Builds one NVRAM settle-time command. Fluorescence polarization uses FPSETTLETIME, with
        /// 0 when settling is off, and every other mode uses CARCOL with 100. With settling on, the
        /// stored settling time is sent in both cases. The cast requires Maxline settings.
        /// </summary>
        protected Collection<ReaderCommand> GetNvramCommands()
        {
            var nvramCommands = new Collection<ReaderCommand>();
            var myExtraSettings = ((MaxlineSettings)mSettings).MoreSettings;       
            int value;
            string settleTimeString;

            switch(mSettings.ReadMode)
            {
                case ReadMode.FluorescencePolarization:
                    settleTimeString = "FPSETTLETIME";
                    value = myExtraSettings.IsSettlingTimeOn
                                ? myExtraSettings.SettlingTime
                                : 0;
                    break;

                default:
                    // For M5 the default is 100 ms
                    settleTimeString = "CARCOL";
                    value = myExtraSettings.IsSettlingTimeOn
                                ? myExtraSettings.SettlingTime
                                : 100;
                    break;
            }

            // For example, settling off in absorbance gives " CARCOL 100", and settling on with 50
            // in polarization gives " FPSETTLETIME 50".
            var nvramSettleString = string.Format(CultureInfo.InvariantCulture, " {0} {1}", settleTimeString, value);

            var nvramSettleTimeCommand = GetNvramCommand();
            nvramSettleTimeCommand.CommandString += nvramSettleString;

            nvramCommands.Add(nvramSettleTimeCommand);
            return nvramCommands;
        }

        /// <summary>
        /// Tagging is switched ON only for kinetic fluorescence polarization reads; every other
        /// mode and read type sends OFF.
        /// </summary>
        protected ReaderCommand GetTagCommand()
        {
            var tagCommand = mReaderCommands[ReaderCommandEnum.Tag].Clone() as ReaderCommand;
            if (mSettings.ReadMode == ReadMode.FluorescencePolarization && mSettings.ReadType == ReadType.Kinetic)
            {
                tagCommand.CommandString += " ON";
            }
            else
            {
                tagCommand.CommandString += " OFF";
            }
            return tagCommand;
        }

        /// <summary>
        /// Returns delay then count time for time-resolved reads. Otherwise it returns a single
        /// count-time command when sensitivity settings exist with integration time enabled, and an
        /// empty collection in every other case.
        /// </summary>
        protected Collection<ReaderCommand> GetIntegrationTimeCommand()
        {
            var integrationCommand = new Collection<ReaderCommand>();

            if (mSettings.ReadMode == ReadMode.TimeResolved)
            {
                // Same type choice as the time-resolved view model: spectrum reads hold the
                // settings under the spectrum wavelength type. The as casts yield null, and a
                // NullReferenceException below, if the settings are of other types.
                var timeResolvedSettings = mSettings.ReadType == ReadType.Spectrum
                    ? (mSettings.WavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings).TimeResolvedSettings as MaxlineM5TimeResolvedSettings
                    : (mSettings.WavelengthSettings as MaxlineTimeResolvedWavelengthSettings).TimeResolvedSettings as MaxlineM5TimeResolvedSettings;

                var delayCommand = mReaderCommands[ReaderCommandEnum.CountTimeDelay].Clone() as ReaderCommand;
                // The delay is sent as stored, without unit conversion.
                delayCommand.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", timeResolvedSettings.DelayTime);
                integrationCommand.Add(delayCommand);

                var timeCommand = mReaderCommands[ReaderCommandEnum.Time].Clone() as ReaderCommand;
                const double MilliToSecond = 0.001;
                var integrationTime = MilliToSecond * timeResolvedSettings.IntegrationTime;     // time must be converted to seconds for this command as it is a double
                // For example, 200 ms becomes 0.2 and is sent as " 0.2"; the invariant culture
                // keeps the decimal point that a comma-decimal culture would replace.
                timeCommand.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", integrationTime);
                integrationCommand.Add(timeCommand);
            }
            else
            {
                var sensitivitySettings = ((MaxlineSettings) mSettings).SensitivitySettings;
                if (sensitivitySettings != null && sensitivitySettings.IsIntegrationTimeEnabled)
                {
                    var timeCommand = mReaderCommands[ReaderCommandEnum.Time].Clone() as ReaderCommand;
                    // Outside time-resolved mode the integration time goes out unconverted, unlike
                    // the milliseconds-to-seconds step above.
                    timeCommand.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", sensitivitySettings.IntegrationTime);
                    integrationCommand.Add(timeCommand);
                }
            }

            return integrationCommand;
        }

        /// <summary>
        /// Fixed limit, independent of settings or read mode.
        /// </summary>
        public override double GetMaximumTemperature()
        {
            return 60;
        }

        /// <summary>
        /// The base call must run first: it fills mReaderCommands, including the Read entry whose
        /// timeout is raised to 50000 afterwards.
        /// </summary>
        protected override void ConstructCommandList()
        {
            // Both M5 commands below use this prompt, a 10000 timeout and one terminating
            // character.
            var prompt = new[] { '>' };        // '>' is the standard terminating character for Maxline readers

            // constructs the list of commands that are allowed
            base.ConstructCommandList();

            // Custom commands only used for M5    
            mReaderCommands.Add(ReaderCommandEnum.Time, new ReaderCommand("!COUNTTIME", 10000, prompt, 1));
            // These two entries are what GetIntegrationTimeCommand looks up for delay and count
            // time.
            mReaderCommands.Add(ReaderCommandEnum.CountTimeDelay, new ReaderCommand("!COUNTTIMEDELAY", 10000, prompt, 1));

            // We extended timeout for M5 read command
            mReaderCommands[ReaderCommandEnum.Read].CommandTimeout = 50000;
        }

        /// <summary>
        /// A 5.x cuvette read becomes M5 cuvette settings and anything else becomes M5 plate
        /// settings; null signals that conversion failed.
        /// </summary>
        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            var legacySettings = new Legacy5XReaderSettings(settings5X);
            var settings = settings5X.IsForCuvetteRead() ? (MaxlineSettings) new SpectraMaxM5CuvetteSettings() : new SpectraMaxM5Settings();
            return settings.ConvertFrom5XReaderSettings(legacySettings) ? settings : null;
        }
    }
}
