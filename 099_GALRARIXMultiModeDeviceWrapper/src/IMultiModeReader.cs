using SoftMaxPro.ReaderInterface;

namespace GALRARIX.MultiModeDeviceWrapper
{
    /// <summary>
    /// Represents a multimode device.  Allows for the generation
    /// of reads based on reader settings.
    /// </summary>
    public interface IMultiModeReader
    {
        /// <summary>
        /// Configuration information about the attached reader.
        /// </summary>
        IMultiModeReaderConfiguration Configuration { get; }

        /// <summary>
        /// Connects the device driver implementation to the 
        /// actual multimode reader.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnect the device driver implementation to the
        /// actual multimode reader.
        /// 
        /// Be careful if you have a read going and deregistering
        /// the multimode reader.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Home the reader to the origin.
        /// </summary>
        void Home();

        /// <summary>
        /// Generates an IMultiModeRead.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        IMultiModeRead GenerateRead(ReaderSettingsBase settings);
    }
}
