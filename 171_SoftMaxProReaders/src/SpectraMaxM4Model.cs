/*
 * SPECTRAmax M4 variant of the M5 model, differing only in its name, localized display name,
 * simulated port and settings classes; command building comes unchanged from the M5 model.
 */
using System.Collections.Generic;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;
using Properties = SoftMaxPro.ReadersM5.Properties;

namespace SoftMaxPro.Readers
{
    class SpectraMaxM4Model : SpectraMaxM5Model
    {
        internal const string M4Name = "SPECTRAmax M4";

        protected override SimulatedComPort NewSimulatedComPort()
        {
            return new SimulatedM4ComPort();
        }

        public override string GetName()
        {
            return M4Name;
        }

        /// <summary>
        /// Same resource as DisplayName, but reachable statically.
        /// </summary>
        public static string GetDisplayName()
        {
            return ReadersM5.Properties.Resources.SpectraMaxM4;
        }

        /// <summary>
        /// SettingsType.Plate selects plate settings; every other value selects cuvette settings.
        /// </summary>
        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            return settingsType == SettingsType.Plate
                ? (ReaderSettingsBase) new SpectraMaxM4Settings()
                : new SpectraMaxM4CuvetteSettings();
        }

        public override string DisplayName()
        {
            return ReadersM5.Properties.Resources.SpectraMaxM4;
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // Keeps every factory from the M5 model and adds the M4 plate and cuvette factories at
            // the end.
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
            {
                new BasicReaderSettingsFactory<SpectraMaxM4Settings>(),
                new BasicReaderSettingsFactory<SpectraMaxM4CuvetteSettings>()
            };
        }

        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            // Cuvette reads in the 5.x settings pick the cuvette class, and a failed
            // ConvertFrom5XReaderSettings makes the method return null.
            var legacySettings = new Legacy5XReaderSettings(settings5X);
            var settings = settings5X.IsForCuvetteRead() ? (MaxlineSettings) new SpectraMaxM4CuvetteSettings() : new SpectraMaxM4Settings();
            return settings.ConvertFrom5XReaderSettings(legacySettings) ? settings : null;
        }
    }
}
