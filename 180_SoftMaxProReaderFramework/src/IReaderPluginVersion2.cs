using SoftMaxPro.ReaderInterface;
using GALRARIX.CommonComponents;

namespace SoftMaxPro.ReaderFramework
{
    /// <summary>
    /// This interface is for devices that are not the standard plugin interface,
    /// but are only tied to a PC.
    /// </summary>
    public interface IReaderPluginVersion2 : IReaderPlugin
    {
        /// <summary>
        /// Lets callers ask for online state and simulation directly instead of going through
        /// Status and ReaderModel.
        /// </summary>
        bool IsOnline { get; }
        bool IsSimulated { get; }
        /// <summary>
        /// Reports what the given settings need from the reader to perform a read.
        /// </summary>
        IReadSpaceRequirements ReadSpaceRequirements(ReaderSettingsBase settings);
    }
}
