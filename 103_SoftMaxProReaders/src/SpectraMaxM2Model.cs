/*
 * Describes the SpectraMax M2 reader on top of MaxlineModel and is the base for the Gemini EM
 * model. It hands out plate or cuvette settings and registers factories for both. It also supplies
 * a simulated M2 port and a fixed list of NVRAM row names. Legacy 5.x settings are converted into
 * whichever settings type the legacy data asks for, with null returned on failure.
 */
using System.Collections.Generic;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.Properties;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers
{
    public class SpectraMaxM2Model : MaxlineModel
    {
        public override string GetName()
        {
            return GetModelName();
        }

        public override string DisplayName()
        {
            return GeminiResources.SpectraMaxM2;
        }

        public static string GetModelName()
        {
            return "SPECTRAmax M2";
        }

        public static string GetDisplayName()
        {
            return GeminiResources.SpectraMaxM2;
        }

        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // Any type other than Plate yields cuvette settings. The Gemini overrides do not share
            // this fallback.
            if (settingsType == SettingsType.Plate)
            {
                return new SpectraMaxM2Settings();
            }

            return new SpectraMaxM2CuvetteSettings();
        }

        protected override CommandResponse GetNvramList(object parameters)
        {
            // for M2, M2e, 
            CommandResponse cmdResponse = new CommandResponse { Result = CommandResult.Success };
            // A fixed list of eight row names, returned with Success; the parameters argument is
            // not read.
            string[] rowNames = new string[] { "Rev", "ExAcc", "ExGrateVal", "EmAcc", "EmGrateVal", "PMTResult", "PMTCoeff", "RFUScale" };
            cmdResponse.Response = rowNames;
            return cmdResponse;
        }

        protected override CommandResponse NvramUpdate(object parameters)
        {
            // Delegates to the base's ShowNvramUpdate with false as the second argument.
            return ShowNvramUpdate(parameters, false);
        }

        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedM2ComPort();
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
                                                       {
                                                           new BasicReaderSettingsFactory<SpectraMaxM2Settings>(),
                                                           new BasicReaderSettingsFactory<SpectraMaxM2CuvetteSettings>()
                                                       };
        }

        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            Legacy5XReaderSettings settings = new Legacy5XReaderSettings(settings5X);
            // The legacy data chooses cuvette or plate settings. The Gemini models override this
            // method to return null for cuvette data instead.
            MaxlineSettings m2 = settings5X.IsForCuvetteRead() ? new SpectraMaxM2CuvetteSettings() : new SpectraMaxM2Settings();
            if (m2.ConvertFrom5XReaderSettings(settings))
            {
                // Returns null when the conversion reports failure.
                return m2;
            }

            return null;
        }
    }
}
