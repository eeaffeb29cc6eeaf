/*
 * Passes the communication device, which may be null, to the wrapper's factory to build a reader.
 */
using Apex.Remoting;

namespace GALRARIX.MultiModeDeviceWrapper
{
    internal sealed class EmaxPlusInstatiator : IMultiModeReaderInstantiator
    {
        public IMultiModeReader InstantiateReader(ICommDevice commDevice)
        {
            return EmaxPlusWrapper.Generate(commDevice);
        }
    }
}
