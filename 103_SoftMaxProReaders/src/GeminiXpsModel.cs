/*
 * Describes the Gemini XPS reader as a variant of Gemini EM. It inherits the EM cuvette refusal,
 * the removal of the Calibration internal command and the EM settings factories. It substitutes
 * its own name, simulated port, GeminiXpsSettings and plate start sequence. That sequence moves
 * read type and read stage right after clear, omits the tag and top-read-clear commands, and adds
 * the read-from-top commands. Legacy 5.x plate settings convert into GeminiXpsSettings, and
 * cuvette data or a failed conversion returns null.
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
    public class GeminiXpsModel : GeminiEmModel
    {
        #region Properties

        public override string GetName()
        {
            // Binds to this class's static GetModelName, which hides the EM one, so the result is
            // "GEMINI XPS" and matches SimulatedGeminiXpsComPort.
            return GetModelName();
        }

        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedGeminiXpsComPort();
        }

        public static string GetDisplayName()
        {
            return GeminiResources.GeminiXps;
        }

        /// <summary>
        /// Gets Display name
        /// </summary>
        /// <returns>Display name</returns>
        public override string DisplayName()
        {
            return GeminiResources.GeminiXps;
        }

        public static string GetModelName()
        {
            return "GEMINI XPS";
        }

        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // Only plate settings are produced; the inherited IsCuvetteSupported stays false.
            if (settingsType == SettingsType.Plate)
            {
                return new GeminiXpsSettings();
            }

            throw new System.NotImplementedException();
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // The inherited list already holds the Maxline, M2 plate, M2 cuvette and Gemini EM
            // factories. The XPS factory is added at the end.
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
                                        {
                                            new BasicReaderSettingsFactory<GeminiXpsSettings>()
                                        };
        }

        #endregion
        #region public methods

        protected override Collection<ReaderCommand> GetPlateStartReadCommands()
        {
            // GetReadStageCommand here resolves to the base builder, not GeminiEmModel's private
            // helper, so the command keeps the base terminating-character count.
            Collection<ReaderCommand> result = new Collection<ReaderCommand>();

            AddCommandToList(result, GetClearCommand());
            AddCommandToList(result, GetReadTypeCommand());
            AddCommandToList(result, GetReadStageCommand());
            AddCommandToList(result, GetWellScanModeCommand());
            AddCommandsToList(result, GetPlatePositionCommands());
            AddCommandsToList(result, GetReadShakeCommands());
            AddCommandToList(result, GetStripCommand());
            // the following two commands need to be in different order  from M2
            AddCommandToList(result, GetCarriageSpeedCommand());
            AddCommandsToList(result, GetReadFromTopCommand());

            AddCommandsToList(result, GetFlashesPerWellCommand());
            AddCommandsToList(result, GetPmtCommands());
            AddCommandsToList(result, GetWavelengthCommands());
            AddCommandsToList(result, GetCalibrateCommand());
            AddCommandToList(result, GetModeCommand());
            AddCommandToList(result, GetOrderCommand());
            AddCommandToList(result, GetReadCommand());
            return result;
        }
        #endregion

        #region Internal reader-command list

        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            // Cuvette reads return null before any conversion is attempted.
            if (settings5X.IsForCuvetteRead())
            {
                return null;
            }

            Legacy5XReaderSettings settings = new Legacy5XReaderSettings(settings5X);
            MaxlineSettings gemini = new GeminiXpsSettings();
            // A failed conversion discards the new settings and returns null.
            if (gemini.ConvertFrom5XReaderSettings(settings))
            {
                return gemini;
            }

            return null;
        }
        #endregion
    }
}
