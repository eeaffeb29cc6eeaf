/*
 * Describes the SpectraMax M2e reader directly on MaxlineModel, so it inherits none of
 * SpectraMaxM2Model's overrides and overrides no NVRAM methods. It pairs plate and cuvette
 * settings classes with their factories and supplies a simulated M2e port. Legacy 5.x data
 * converts into the matching settings type, and a failed conversion returns null.
 */
using System.Collections.Generic;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.Properties;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers
{
    public class SpectraMaxM2eModel : MaxlineModel
    {
        public override string GetName()
        {
            return GetModelName();
        }

        public override string DisplayName()
        {
            return GeminiResources.SpectraMaxM2e;
        }

        public static string GetDisplayName()
        {
            return GeminiResources.SpectraMaxM2e;
        }

        public static string GetModelName()
        {
            return "SPECTRAmax M2e";
        }

        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // Plate requests get plate settings; any other type gets cuvette settings.
            if (settingsType == SettingsType.Plate)
            {
                return new SpectraMaxM2eSettings();
            }

            return new SpectraMaxM2eCuvetteSettings();
        }

        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedM2eComPort();
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // The base factories come first, followed by the M2e plate and M2e cuvette factories.
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
                       {
                           new BasicReaderSettingsFactory<SpectraMaxM2eSettings>(),
                           new BasicReaderSettingsFactory<SpectraMaxM2eCuvetteSettings>()
                       };
        }

        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            Legacy5XReaderSettings settings = new Legacy5XReaderSettings(settings5X);
            // The legacy data decides between cuvette and plate settings before conversion runs.
            MaxlineSettings m2e = settings5X.IsForCuvetteRead() ? new SpectraMaxM2eCuvetteSettings() : new SpectraMaxM2eSettings();
            if (m2e.ConvertFrom5XReaderSettings(settings))
            {
                return m2e;
            }

            return null;
        }
    }
}
