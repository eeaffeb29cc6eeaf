/*
 * Forwards the Status string of a progress update to the controller's SetReadIndexString when
 * ProcessData runs. ReadDataResultHandleFactory creates it for read objects that implement
 * IProgressStatusUpdate, and the controller is not called until ProcessData is invoked.
 */
using SoftMaxPro.ReaderFramework.ReadEvents;

namespace SoftMaxPro.ViewController.ReadDataHandlers
{
    internal class StatusUpdateDataHandler : IReadDataResultHandler
    {
        readonly IProgressStatusUpdate _readStatus;
        readonly IReadControllerData _readController;

        internal static IReadDataResultHandler Generate(IProgressStatusUpdate externalData, IReadControllerData readControllerData)
        {
            return new StatusUpdateDataHandler(externalData, readControllerData);
        }

        private StatusUpdateDataHandler(IProgressStatusUpdate readStatus, IReadControllerData readControllerData)
        {
            _readStatus = readStatus;
            _readController = readControllerData;
        }

        public void ProcessData()
        {
            _readController.SetReadIndexString(_readStatus.Status);
        }
    }
}
