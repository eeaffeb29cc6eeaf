using Apex.Remoting;

namespace GALRARIX.MultiModeDeviceWrapper
{
    /// <summary>
    /// Related to the darn abstract factories.  Instantiates
    /// IMultiModeReader's based on a type of reader and the
    /// port.
    /// </summary>
    internal interface IMultiModeReaderInstantiator
    {
        /// <summary>
        /// Given a comm device, create an online reader.
        /// 
        /// The device should be registered and ready to go.  Can throw
        /// exceptions if there are issues with the reader.
        /// 
        /// If no reader can be instantiated we will return
        /// null.
        /// </summary>
        /// <param name="commDevice">A registered device.</param>
        /// <returns>A reader that controls the actual reader.</returns>
        IMultiModeReader InstantiateReader(ICommDevice commDevice);
    }
}
