namespace SoftMaxPro.Readers
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using GALRARIX.CommonComponents.PluginFramework;
    using GALRARIX.DeviceInterface;

    using SoftMaxPro.ReaderInterface;

    using SoftMaxPro.ReadersPlus384.Properties;

    /// <summary>
    /// Reader plus 384 model factory
    /// </summary>
    [Plugin(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class ReaderPlus384PluginFactory
    {
        /// <summary>
        /// Shared family name under which every model below is grouped.
        /// </summary>
        private const string FamilyName = "ReaderPlus384";
        
        /// <summary>
        /// One entry per supported model; each pairs its model name and display name with a factory
        /// lambda, so a model is only built when requested.
        /// </summary>
        private static readonly List<DescriptorBuilder> AllSpectras = new List<DescriptorBuilder>
        {
            new DescriptorBuilder(
                new InstrumentDescription(
                    SpectraMax190Model.GetModelName(),
                    SpectraMax190Model.GetDisplayName(),
                    ReaderPlus384PluginFactory.FamilyName),
                () => new SpectraMax190Model()),
            new DescriptorBuilder(
                new InstrumentDescription(
                    SpectraMax340Model.GetModelName(),
                    SpectraMax340Model.GetDisplayName(),
                    ReaderPlus384PluginFactory.FamilyName),
                () => new SpectraMax340Model()),
            new DescriptorBuilder(
                new InstrumentDescription(
                    SpectraMaxPlus384Model.GetModelName(),
                    SpectraMaxPlus384Model.GetDisplayName(),
                    FamilyName),
                () => new SpectraMaxPlus384Model()),
            new DescriptorBuilder(
                new InstrumentDescription(
                    VersaMaxModel.GetModelName(),
                    VersaMaxModel.GetDisplayName(),
                    ReaderPlus384PluginFactory.FamilyName),
                () => new VersaMaxModel())
        };

        /// <summary>
        /// Factory method for creating the reader plus 384 model plugin object
        /// </summary>
        /// <returns>An instance of the reader plus 384 model plugin</returns>
        [PluginFactory(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            // Every call returns a new plugin over the same static descriptor list.
            return new ReaderModelPlugin(AllSpectras);
        }
    }

    /// <summary>
    /// Creates a simulated com port for VersaMax models.
    /// </summary>
    public class SimulatedVersaMaxComPort : Simulated190ComPort
    {
        /// <summary>
        /// Initializes a new instance of the SimulatedVersaMaxComPort class
        /// </summary>
        public SimulatedVersaMaxComPort()
        {
            // Reuses the 190 simulator behaviour and only changes identity, plate geometry and
            // firmware string; the firmware string uses the four-part form FirmwareVersion parses.
            this.ReaderModel = "VersaMaxPLUS";
            this.NumberOfRows = 8;
            this.TotalNumberOfColumns = 12;
            this.Firmware = "1.23 Jun 19 2008";
        }
    }

    /// <summary>
    /// Simulator for the SpectraMax 340 PC384
    /// </summary>
    public class Simulated340ComPort : Simulated190ComPort
    {
        /// <summary>
        /// Constructor for a new simulated 340 PC384
        /// </summary>
        public Simulated340ComPort()
        {
            // Keeps the 8 by 12 geometry set by the 190 base constructor, which runs before this
            // line.
            this.ReaderModel = "340PC384";
        }
    }

    /// <summary>
    /// Simulator for the SpectraMax 190 PC
    /// </summary>
    public class Simulated190ComPort : SimulatedPlus384ComPort
    {
        /// <summary>
        /// Constructor for a new simulated 190
        /// </summary>
        public Simulated190ComPort()
        {
            // Base constructors run first, so this overrides the PLUS384 model name set there.
            this.ReaderModel = "PLUS190PC";
            this.NumberOfRows = 8;
            this.TotalNumberOfColumns = 12;
        }

        /// <summary>
        /// Send a command to the UV-Max reader
        /// </summary>
        /// <param name="command">The command to send</param>
        /// <returns>A <see cref="CommunicationResponse"/> instance</returns>
        public override CommunicationResponse SendCommand(object command)
        {
            // Assumes every command is a SerialCommandBase; any other type leaves this null and
            // the next line throws.
            var serialCommandBase = command as SerialCommandBase;
            string commandString = serialCommandBase.CommandString;
            // Commands expecting more than one terminating character get the second OK response
            // form so the caller's reader sees the expected count.
            string goodResult = serialCommandBase.NumberOfTerminatingCharacters > 1 ? this.OkCommandResponse2 : this.OkCommandResponse;
            // The 190-family start sequence begins with !REMOTE and !DISPLAY; answering them here
            // lets the shared base simulator ignore commands it does not know.
            if (commandString.StartsWith("!REMOTE", System.StringComparison.CurrentCultureIgnoreCase))
            {
                return GetCommandResponse(CommunicationResult.Ok, goodResult);
            }

            if (commandString.StartsWith("!DISPLAY", System.StringComparison.CurrentCultureIgnoreCase))
            {
                return GetCommandResponse(CommunicationResult.Ok, goodResult);
            }

            return base.SendCommand(command);
        }
    }

    /// <summary>
    /// Creates a simulated com port for most of the reader plus platform readers-with
    /// version 1 controllers (such as SpectraMax Plus 384). Contains common behaviour and
    /// data.
    /// </summary>
    /// <remarks>
    /// This class contains the basic functions that are present on all reader plus 384 versions.
    /// </remarks>
    public class SimulatedPlus384ComPort : SimulatedMaxlineComPort
    {
        /// <summary>
        /// The read command queues data one poll later.
        /// </summary>
        private const int constCountDownToDataInQueue = 1;

        /// <summary>
        /// Construct a new simulated reader
        /// </summary>
        public SimulatedPlus384ComPort()
        {
            this.ReaderModel = "PLUS384";
        }

        /// <inheritdoc/>
        protected override string GetOptionResponse()
        {
            string firstLine = "190\r1000\r1";
            string threeLine = "15 \t45";

            // Mimics the option reply: model name, then a three-line block, then the firmware
            // line, framed by prompt characters.
            return string.Format(CultureInfo.InvariantCulture, "OK\t\r\n>\r\n{0}\r\n{1} \r\n{2}\r\n{3}\r\n>", this.ReaderModel, firstLine, threeLine, this.Firmware);
        }

        /// <inheritdoc/>
        protected override void ProcessReadCommand()
        {
            // Every read restarts data delivery from the first data set with the drawer closed and
            // the reader ready.
            this.CountdownToDataInQueue = constCountDownToDataInQueue;
            this.CurrentDataSetIndex = 0;
            this.DrawerStatus = DrawerStatus.Closed;
            this.ReaderStatus = ReaderStatus.Measuring;

            // An endpoint point-to-point read whose last two wavelengths are 900 and 1000 is
            // treated as a pathcheck read; these values come from ProcessWavelengthCommand.
            if (this.ReadType == ReadType.Endpoint
                && this.ReadMode == ReadMode.Absorbance
                && this.SecondLastWavelength == 900
                && this.LastWavelength == 1000)
            {
                if (this.SettingsType == SettingsType.Plate)
                {
                    this.IsPathCheckUsed = true;
                    // For a plate, the two pathcheck wavelengths are not reported as spectral
                    // samples, e.g. 4 wavelength parameters become 2 samples.
                    this.NumberOfSpectralSamples -= 2;
                }
                else
                {
                    // Cuvette pathcheck is flagged separately and does not change the sample
                    // count.
                    this.IsReadPathCheckCuvette = true;
                }
            }
            else
            {
                // Only the plate flag is cleared; the cuvette flag keeps any earlier value.
                this.IsPathCheckUsed = false;
            }
        }

        /// <inheritdoc/>
        protected override string ProcessWavelengthCommand(string[] parameters)
        {
            // Counts every wavelength parameter, including any pathcheck pair removed later in
            // ProcessReadCommand.
            this.NumberOfSpectralSamples = parameters.Length;

            if (parameters.Length >= 2)
            {
                // Only the exact tokens "F1000" and "F900" in the last two positions mark
                // pathcheck; anything else resets them to 0 so an earlier read does not leak
                // through.
                if (parameters[parameters.Length - 1] == "F1000")
                {
                    this.LastWavelength = 1000;
                }
                else
                {
                    this.LastWavelength = 0;
                }

                if (parameters[parameters.Length - 2] == "F900")
                {
                    this.SecondLastWavelength = 900;
                }
                else
                {
                    this.SecondLastWavelength = 0;
                }
            }
            else
            {
                this.LastWavelength = 0;
                this.SecondLastWavelength = 0;
            }

            return this.OkCommandResponse;
        }
    }

    /// <summary>
    /// Model for SpectraMax 190 reader without stacker, with manual loader
    /// and filters for 850
    /// </summary>
    public class SpectraMax190Model : SpectraMaxPlus384Model
    {
        /// <summary>
        /// Gets the name for the instrument
        /// </summary>
        /// <returns>Instrument name for SpectraMax 190</returns>
        public override string GetName()
        {
            return GetModelName();
        }

        /// <inheritdoc/>
        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new Simulated190ComPort();
        }

        /// <summary>
        /// Get the displayed name for reader
        /// </summary>
        /// <returns>SpectraMax 190</returns>
        public static string GetDisplayName()
        {
            return Resources.SpectraMax190;
        }

        /// <summary>
        /// Name of the instrument as displayed in the UI
        /// </summary>
        /// <returns>The name of the instrument as displayed in the UI</returns>
        public override string DisplayName()
        {
            return Resources.SpectraMax190;
        }

        /// <summary>
        /// Gets the model name for SpectraMax 190
        /// </summary>
        /// <returns>Return PLUS190PC which SpectraMax uses for SpectraMax 190.</returns>
        public static string GetModelName()
        {
            return "PLUS190PC";
        }

        /// <summary>
        /// Gets a new settings object
        /// </summary>
        /// <param name="settingsType">For a plate or cuvette read</param>
        /// <returns>New plate settings object for this reader</returns>
        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // Only plate settings exist for this model; cuvette reads are not supported, matching
            // IsCuvetteSupported.
            if (settingsType == SettingsType.Plate)
            {
                return new SettingsModel.SpectraMax190Settings
                {
                    MoreSettings =
                    {
                        IsCarriageSpeedDisplayed = this.IsCarriageSpeedSupported()
                    }
                };
            }

            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Settings factories
        /// </summary>
        /// <returns>Returns an enumberable collection of readersettings factories</returns>
        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // Keeps the base factories and appends the 190-specific one.
            var settingsFactories = new List<IReaderSettingsFactory>(base.GetSettingsFactories());
            settingsFactories.Add(new BasicReaderSettingsFactory<SettingsModel.SpectraMax190Settings>(
                                      () => new SettingsModel.SpectraMax190Settings
                                      {
                                          MoreSettings =
                                          {
                                              IsCarriageSpeedDisplayed = this.IsCarriageSpeedSupported()
                                          }
                                      }));

            return settingsFactories;
        }

        /// <summary>
        /// Create new UV_Max version command
        /// </summary>
        /// <returns>Reader command representing the!VER command</returns>
        protected override ReaderCommand GetVersionCommand()
        {
            // The version reply ends with two '>' prompts, so two terminators are awaited within
            // 2000 ms.
            return new ReaderCommand("!VER", 2000, new[] { '>' }, 2);
        }
       
        /// <summary>
        /// Parse the firmware version from the options command response.
        /// </summary>
        /// <param name="optionsCommandResponse">Options command response with version</param>
        /// <returns>Firmware version</returns>
        /// <remarks>
        /// The firmware provided by the UV_Max !VER response 
        /// </remarks>
        protected override string ParseFirmwareVersion(string optionsCommandResponse)
        {
            // The firmware is expected on the third line of the reply; shorter replies fall back
            // to the last line, and an empty reply gives an empty string.
            var responseLines = optionsCommandResponse.Trim().Split(new[] { '\n' });
            if (responseLines.Length >= 3)
            {
                return responseLines[2].Trim();
            }

            return responseLines[responseLines.Length - 1].Trim();
        }

        /// <inheritdoc/>
        public override bool IsCuvetteSupported
        { 
            get 
            { 
                return false; 
            } 
        }

        /// <inheritdoc/>
        protected override System.Collections.ObjectModel.Collection<ReaderCommand> GetPlateStartReadCommands()
        {
            var commands = new System.Collections.ObjectModel.Collection<ReaderCommand>();            
            // Remote mode and the display message are sent first so the instrument shows it is
            // under software control before setup commands.
            AddCommandsToList(commands, GetResetDisplayCommands());
            AddCommandToList(commands, GetClearCommand());
            AddCommandToList(commands, GetTimeCommand());
            AddCommandsToList(commands, GetReadShakeCommands());
            AddCommandToList(commands, GetStripCommand());
            AddCommandsToList(commands, GetWavelengthCommands());
            AddCommandToList(commands, this.GetCarriageSpeedCommand());
            AddCommandsToList(commands, GetCalibrateCommand());
            AddCommandToList(commands, GetModeCommand());
            AddCommandToList(commands, GetOrderCommand());
            AddCommandsToList(commands, GetSpeedCommand());
            // Read must stay last: all wavelength, calibration, mode, order and speed settings
            // have to be sent before it starts the read.
            AddCommandToList(commands, GetReadCommand());

            return commands;
        }

        /// <summary>
        /// Get display comand required by Plus 384 and Plus 398 when arriving to read loop. This has nothing but messagge display used to let customer know about driving instruments via software 
        /// </summary>
        /// <returns>Remote command</returns>
        protected static System.Collections.ObjectModel.Collection<ReaderCommand> GetResetDisplayCommands()
        {
            var commands = new System.Collections.ObjectModel.Collection<ReaderCommand>();
            ReaderCommand remoteCommand = GetRemoteCommand();
            // Each call builds a new command, so appending arguments does not alter shared
            // instances.
            remoteCommand.CommandString += " ON";
            commands.Add(remoteCommand);

            ReaderCommand displayCommand = GetDisplayCommand();
            // Writes the message at position 0 and blanks at position 40; the padding overwrites
            // any earlier text.
            displayCommand.CommandString += " 0 \"Remote Control        \"";
            commands.Add(displayCommand);

            displayCommand = GetDisplayCommand();
            displayCommand.CommandString += " 40 \"        \"";
            commands.Add(displayCommand);

            return commands;
        }

        /// <summary>
        /// Get remote payload for reader, used internally when building commands
        /// </summary>
        /// <returns>Remote command</returns>
        private static ReaderCommand GetRemoteCommand()
        {
            // Remote and display commands wait up to 5000 ms for a single '>' prompt.
            return new ReaderCommand("!REMOTE", 5000, new[] { '>' }, 1);
        }

        private static ReaderCommand GetDisplayCommand()
        {
            return new ReaderCommand("!DISPLAY", 5000, new[] { '>' }, 1);
        }

        /// <summary>
        /// Gets the minimum calibration wave length supported
        /// </summary>
        public override int MinCalibrationRange => 190;

        /// <summary>
        /// Gets the maximum calibration wave length suppoted
        /// </summary>
        public override int MaxCalibrationRange => 850;

        /// <summary>
        /// Convert 5x reader settings into new reader settings object
        /// </summary>
        /// <param name="settings5X">5x reader settings</param>
        /// <returns>New settings object</returns>
        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            // Legacy cuvette settings have no equivalent here, so null means the settings cannot
            // be converted.
            if (settings5X.IsForCuvetteRead())
            {
                return null;
            }

            var legacyReaderSettings = new ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);
            SettingsModel.MaxlineSettings maxlineCal = new SettingsModel.SpectraMax190Settings();
            // Returns null when the legacy values do not fit the 190 settings.
            if (maxlineCal.ConvertFrom5XReaderSettings(legacyReaderSettings))
            {
                return maxlineCal;
            }

            return null;
        }
    }

    /// <summary>
    /// Model for SpectraMax 340 reader without stacker, with manual loader
    /// and filters for 850
    /// </summary>
    public class SpectraMax340Model : SpectraMax190Model
    {
        /// <summary>
        /// Gets the name for the instrument
        /// </summary>
        /// <returns>Instrument name for SpectraMax 340PC384</returns>
        public override string GetName()
        {
            return GetModelName();
        }
        
        /// <inheritdoc/>
        protected override SimulatedComPort NewSimulatedComPort()
        {
            // The 340 simulator derives from the 190 one, so it answers the same remote and
            // display commands.
            return new Simulated340ComPort();
        }

        /// <summary>
        /// Get the displayed name for reader
        /// </summary>
        /// <returns>SpectraMax 340PC384</returns>
        public static string GetDisplayName()
        {
            return Resources.SpectraMax340PC384;
        }

        /// <summary>
        /// Name of the instrument as displayed in the UI
        /// </summary>
        /// <returns>The name of the instrument as displayed in the UI</returns>
        public override string DisplayName()
        {
            return Resources.SpectraMax340PC384;
        }

        /// <summary>
        /// Gets the model name for SpectraMax 340PC384
        /// </summary>
        /// <returns>Return 340PC384 which SpectraMax uses for SpectraMax 340PC384.</returns>
        public static string GetModelName()
        {
            return "340PC384";
        }

        /// <summary>
        /// Gets a new settings object
        /// </summary>
        /// <param name="settingsType">For a plate or cuvette read</param>
        /// <returns>New plate settings object for this reader</returns>
        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // Same plate-only rule as the 190, with 340-specific settings.
            if (settingsType == SettingsType.Plate)
            {
                return new SettingsModel.SpectraMax340Settings
                {
                    MoreSettings =
                    {
                        IsCarriageSpeedDisplayed = this.IsCarriageSpeedSupported()
                    }
                };
            }

            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Settings factories
        /// </summary>
        /// <returns>Returns an enumberable collection of readersettings factories</returns>
        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            var settingsFactories = new List<IReaderSettingsFactory>(base.GetSettingsFactories());
            settingsFactories.Add(new BasicReaderSettingsFactory<SettingsModel.SpectraMax340Settings>(
                                      () => new SettingsModel.SpectraMax340Settings
                                      {
                                          MoreSettings =
                                          {
                                              IsCarriageSpeedDisplayed = this.IsCarriageSpeedSupported()
                                          }
                                      }));

            return settingsFactories;
        }

        /// <summary>
        /// Gets the minimum calibration wave length supported
        /// </summary>
        public override int MinCalibrationRange => 340;

        /// <summary>
        /// Gets the maximum calibration wave length suppoted
        /// </summary>
        public override int MaxCalibrationRange => 850;

        /// <inheritdoc/>
        protected override System.Collections.ObjectModel.Collection<ReaderCommand> GetPlateStartReadCommands()
        {
            var commands = new System.Collections.ObjectModel.Collection<ReaderCommand>();
            AddCommandsToList(commands, SpectraMax190Model.GetResetDisplayCommands());
            AddCommandToList(commands, GetClearCommand());
            AddCommandToList(commands, GetTimeCommand());
            // Differs from the 190 sequence only by sending the plate command after time and
            // before shake.
            AddCommandsToList(commands, GetPlateCommand());
            AddCommandsToList(commands, GetReadShakeCommands());
            AddCommandToList(commands, GetStripCommand());
            AddCommandsToList(commands, GetWavelengthCommands());
            AddCommandToList(commands, this.GetCarriageSpeedCommand());
            AddCommandsToList(commands, GetCalibrateCommand());
            AddCommandToList(commands, GetModeCommand());
            AddCommandToList(commands, GetOrderCommand());
            AddCommandsToList(commands, GetSpeedCommand());
            AddCommandToList(commands, GetReadCommand());

            return commands;
        }

        /// <summary>
        /// Convert 5x reader settings into new reader settings object
        /// </summary>
        /// <param name="settings5X">5x reader settings</param>
        /// <returns>New settings object</returns>
        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            // Same conversion as the 190 but targets SpectraMax340Settings; cuvette settings and
            // failed conversions give null.
            if (settings5X.IsForCuvetteRead())
            {
                return null;
            }

            var legacyReaderSettings = new ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);
            SettingsModel.MaxlineSettings maxlineCal = new SettingsModel.SpectraMax340Settings();
            if (maxlineCal.ConvertFrom5XReaderSettings(legacyReaderSettings))
            {
                return maxlineCal;
            }

            return null;
        }
    } 
}
