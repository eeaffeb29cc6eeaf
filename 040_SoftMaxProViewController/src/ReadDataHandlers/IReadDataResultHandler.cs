using SoftMaxPro.ReaderFramework.ReadEvents;

namespace SoftMaxPro.ViewController.ReadDataHandlers
{
    /// <summary>
    /// Interface use to process reader data.
    /// </summary>
    internal interface IReadDataResultHandler
    {
        /// <summary>
        /// Processes the data handled by the class.
        /// </summary>
        void ProcessData();
    }
}
