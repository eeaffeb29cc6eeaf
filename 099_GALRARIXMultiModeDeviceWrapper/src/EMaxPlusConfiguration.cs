/*
 * Exposes a reader's identity, firmware version, serial number, device type and filter setup. The
 * firmware version, serial number and device type are read from the device configuration object on
 * each property access. Instances come only from Generate, which rejects null arguments, and the
 * constructor builds the filter configuration once from the same configuration object.
 */
using Apex.Device;

namespace GALRARIX.MultiModeDeviceWrapper
{
    internal sealed class EmaxPlusConfiguration : IMultiModeReaderConfiguration
    {
        private readonly IConfig2010 mInstrumentBaseConfig;

        private EmaxPlusConfiguration(IConfig2010 instrumentBaseConfig, IMultiModeReaderIdentity readerIdentity)
        {
            mInstrumentBaseConfig = instrumentBaseConfig;
            ReaderIdentity = readerIdentity;
            FilterConfiguration = EmaxPlusFilterConfiguration.Generate(instrumentBaseConfig);
        }

        public IMultiModeReaderIdentity ReaderIdentity { get; private set; }

        public string FirmwareVersion
        {
            get { return mInstrumentBaseConfig.FirmwareVersion; }
        }

        public string SerialNumber
        {
            get { return mInstrumentBaseConfig.SerialNr; }
        }

        public string DeviceType
        {
            // The device type is converted with the invariant culture, so the string does not vary
            // with the machine's locale.
            get { return mInstrumentBaseConfig.DeviceType.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        public IMultiModeFilterConfiguration FilterConfiguration { get; private set; }

        internal static IMultiModeReaderConfiguration Generate(IConfig2010 instrumentBaseConfig,
            IMultiModeReaderIdentity readerIdentity)
        {
            // Both checks throw ArgumentException with a resource message, not
            // ArgumentNullException.
            if (instrumentBaseConfig == null)
            {
                throw new System.ArgumentException(Properties.Resources.InstrumentBaseConfig);
            }
            if (readerIdentity == null)
            {
                throw new System.ArgumentException(Properties.Resources.ReaderIdentity);
            }
            return new EmaxPlusConfiguration(instrumentBaseConfig, readerIdentity);
        }
    }
}
