/*
 * Declares two internal contracts: one yields reader class factories for an instrument descriptor,
 * the other supplies a reader device.
 */
using System.Collections.Generic;
using GALRARIX.DeviceInterface;
using SoftMaxPro.MultiModeReadersInterfaces;

namespace SoftMaxProReader.MultiModeReaderModel
{
    internal interface IReaderClasses
    {
        IEnumerable<IReaderClassesFactory> GetReaderClasse(IInstrumentDescriptor readerDevice);
    }
        
    internal interface IReaderDeviceFactory
    {
        IReaderDevice GetDevice();
    }
}
