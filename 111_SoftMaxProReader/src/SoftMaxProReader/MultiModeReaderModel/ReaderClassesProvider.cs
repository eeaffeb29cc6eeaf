/*
 * Keeps one lazily created ReaderClasses for the process and forwards device lookups to it, so its
 * plugin manager is loaded only once and reused by every later lookup.
 */
using System.Collections.Generic;
using SoftMaxPro.MultiModeReadersInterfaces;
using GALRARIX.DeviceInterface;

namespace SoftMaxProReader.MultiModeReaderModel
{
    static class ReaderClassesProvider
    {
        private static IReaderClasses s_defaultReaderClasses;
        private static IReaderClasses ReaderClasses
        {
            get
            {
                if (s_defaultReaderClasses == null)
                {
                    s_defaultReaderClasses = new ReaderClasses();
                }

                return s_defaultReaderClasses;
            }
        }

        internal static IEnumerable<IReaderClassesFactory> GetDevices(IInstrumentDescriptor readerDevice)
        {
            return ReaderClasses.GetReaderClasse(readerDevice);
        }
    }
}
