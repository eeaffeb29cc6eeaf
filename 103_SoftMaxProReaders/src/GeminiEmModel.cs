/*
 * Describes the Gemini EM reader on top of the SpectraMax M2 model. It supplies the model name, a
 * simulated port and GeminiEmSettings for plates only, and it reports no cuvette support. When a
 * plate read starts, GetPlateStartReadCommands builds an ordered command list. Most commands come
 * from inherited builders; three local helpers add the tag, top-read-clear and read-stage
 * commands. CreateInternalCommandsList drops the inherited Calibration entry after the base has
 * filled the list. Legacy 5.x settings convert only for plate reads, and a cuvette read or a
 * failed conversion yields null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.Properties;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers
{
    public class GeminiEmModel : SpectraMaxM2Model
    {
        #region Properties

        public override string GetName()
        {
            // Calls this class's static GetModelName, whose "GEMINI EM" matches the ReaderModel
            // string that SimulatedGeminiEmComPort sets, so the two strings should change
            // together.
            return GetModelName();
        }

        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedGeminiEmComPort();
        }

        public static string GetDisplayName()
        {
            return GeminiResources.GeminiEm;
        }

        public override string DisplayName()
        {
            return GeminiResources.GeminiEm;
        }

        public static string GetModelName()
        {
            return "GEMINI EM";
        }

        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // Only plate settings can be built here, in line with IsCuvetteSupported returning
            // false.
            if (settingsType == SettingsType.Plate)
            {
                return new GeminiEmSettings();
            }

            throw new System.NotImplementedException();
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // Copies the M2 list and appends a GeminiEmSettings factory. The M2 list holds the
            // Maxline base factories plus the M2 plate and M2 cuvette factories, so all of those
            // stay registered.
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
                       {
                           new BasicReaderSettingsFactory<GeminiEmSettings>()
                       };
        }

        public override bool IsCuvetteSupported
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region public methods

        protected override Collection<ReaderCommand> GetPlateStartReadCommands()
        {
            // The order of the calls below is the order of the returned list. Gemini XPS reuses
            // most of these builders in a different sequence and leaves out the tag and
            // top-read-clear commands.
            Collection<ReaderCommand> result = new Collection<ReaderCommand>();

            AddCommandToList(result, GetClearCommand());
            // Time tags are always requested off here, so the Tag command always ends in " OFF".
            AddCommandToList(result, GetTagCommand(false));
            AddCommandToList(result, GetWellScanModeCommand());
            AddCommandsToList(result, GetPlatePositionCommands());
            AddCommandsToList(result, GetReadShakeCommands());
            AddCommandToList(result, GetStripCommand());
            AddCommandToList(result, GetReadTypeCommand());
            AddCommandsToList(result, GetWavelengthCommands());
            AddCommandsToList(result, GetFlashesPerWellCommand());
            AddCommandToList(result, GetTopReadClearCommand());
            AddCommandsToList(result, GetPmtCommands());
            AddCommandToList(result, GetCarriageSpeedCommand());
            AddCommandsToList(result, GetCalibrateCommand());
            AddCommandToList(result, GetModeCommand());
            AddCommandToList(result, GetOrderCommand());
            AddCommandToList(result, GetReadStageCommand());
            AddCommandToList(result, GetReadCommand());
            return result;
        }

        private ReaderCommand GetTagCommand(bool hasTimeTags)
        {
            // The suffix is appended to the clone rather than the dictionary entry, so the stored
            // Tag command keeps its bare string for the next call.
            ReaderCommand command = mReaderCommands[ReaderCommandEnum.Tag].Clone() as ReaderCommand;
            command.CommandString += hasTimeTags ? " ON" : " OFF";
            return command;
        }

        private ReaderCommand GetTopReadClearCommand()
        {
            // Built fresh on each call from the plate specification. For example, IsClearBottom
            // true gives "!TOPREADCLEAR ON" and false gives "!TOPREADCLEAR OFF".
            var timeIncrementCommand = new ReaderCommand("!TOPREADCLEAR", 5000, new[] { '>' }, 1);
            bool topReadClear = mSettings.Plate.Microplate.PlateSpecification.IsClearBottom;
            timeIncrementCommand.CommandString += topReadClear ? " ON" : " OFF";
            return timeIncrementCommand;
        }

        private ReaderCommand GetReadStageCommand()
        {
            ReaderCommand command = base.GetReadStageCommand();
            // Reuses the base read-stage command but expects one terminating character. Because
            // this helper is private, GeminiXpsModel's call binds to the base version and keeps
            // the base count.
            command.NumberOfTerminatingCharacters = 1;
            return command;
        }

        protected override void CreateInternalCommandsList()
        {
            // The base list must be built first. Removing before the base call would leave
            // Calibration in place once the base added it.
            base.CreateInternalCommandsList();

            // M2e command as a part of Calibrate and new ReadType command
            InternalReaderCommandsList.RemoveInternalCommand("Calibration");
        }

        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            // Cuvette reads are refused before any legacy wrapper is created, since this reader
            // reports no cuvette support.
            if (settings5X.IsForCuvetteRead())
            {
                return null;
            }

            Legacy5XReaderSettings settings = new Legacy5XReaderSettings(settings5X);
            MaxlineSettings geminiEmSettings = new GeminiEmSettings();
            // Conversion fills the new settings in place. A false result discards them and returns
            // null, so callers must handle null.
            if (geminiEmSettings.ConvertFrom5XReaderSettings(settings))
            {
                return geminiEmSettings;
            }

            return null;
        }
        #endregion
    }
}
