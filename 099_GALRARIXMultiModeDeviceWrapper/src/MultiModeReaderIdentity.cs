using Apex.Remoting;

namespace GALRARIX.MultiModeDeviceWrapper
{
    // This class is to attach port and reader type to a identity class
    internal sealed class  MultiModeReaderIdentity : IMultiModeReaderIdentity
    {
        /// <summary>
        /// Offline identity: type only, Port stays null.
        /// </summary>
        internal MultiModeReaderIdentity(string readerType)
        {
            ReaderType = readerType;
        }

        internal MultiModeReaderIdentity(ICommDevice commDevice)
        {
            // Online identity takes the device alias as the reader type.
            ReaderType = commDevice.Alias;
            Port = commDevice.Port;
        }

        public string ReaderType { get; private set; }

        public string Port { get; private set; }
    }
} 
