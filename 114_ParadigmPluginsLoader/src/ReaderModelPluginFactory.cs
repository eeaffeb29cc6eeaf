/*
 * Publishes reader plugins under three categories and serves a reader device, an instrument
 * descriptor and a classes factory through attributed static methods. The device is requested from
 * ParadigmReaderModelFactory on every call. The classes factory is created once and reused, and it
 * only casts the device passed to it to the read, settings and model interfaces.
 */
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.ParadigmPlugIn;
using System.Linq;

namespace ParadigmPluginsLoader
{
    [Plugin(Category = "MultiModeReader.ReaderDevice")]
    [Plugin(Category = "ParadigmInstrument")]
    [Plugin(Category = "ReaderClassFactory")]
    public static class ReaderModelPluginFactory
    {
        #region fields
        static IReaderDevice _readerDevice = null;
        static IReaderClassesFactory _readerClassesFactory = null;
        #endregion

        #region Properties

        /// <summary>
        /// Created on first access and then reused, so every GetClasses call returns the same
        /// instance.
        /// </summary>
        static IReaderClassesFactory _ReaderClassesFactory
        {
            get
            {
                if (_readerClassesFactory is null)
                {
                    _readerClassesFactory = new ReaderClassFactory();
                }

                return _readerClassesFactory;
            }
        }

        static IReaderDevice _ReaderDevice
        {
            get
            {
                // Runs the generator on every access and overwrites the field, so the field holds
                // only the latest result.
                _readerDevice = ParadigmReaderModelFactory.GenerateReaderModel();
                return _readerDevice;
            }
        }

        #endregion

        #region Methods

        private class ReaderClassFactory : IReaderClassesFactory
        {
            #region IReaderClassesFactory Members

            /// <summary>
            /// Each Generate method is a plain "as" cast, so it yields null when the device does
            /// not implement the requested interface.
            /// </summary>
            public IRead GenerateRead(IReaderDevice device)
            {
                return device as IRead;
            }

            public IReadSettings GenerateSettings(IReaderDevice device)
            {
                return device as IReadSettings;
            }

            public IReaderModelGeneral GenerateModel(IReaderDevice device)
            {
                return device as IReaderModelGeneral;
            }

            public bool IsCartridgeSupported(string cartridge)
            {
                // Accepts any cartridge string, including null or empty.
                return true;
            }

            #endregion
        }

        [PluginFactory(Metadata = "ParadigmInstrument")]
        public static IInstrumentDescriptor GetInstrumentDescriptor()
        {
            // Returns the first descriptor of a newly requested model, or null when that model
            // reports no supported devices.
            return _ReaderDevice.GetSupportedDevices().FirstOrDefault();
        }

        [PluginFactory(Metadata = "MultiModeReader.ReaderDevice")]
        public static IReaderDevice GetReaderDevice()
        {
            return _ReaderDevice;
        }

        [PluginFactory(Metadata = "SpectraMax Paradigm")]
        public static IReaderClassesFactory GetClasses()
        {
            return _ReaderClassesFactory;
        }

        #endregion
    }
}
