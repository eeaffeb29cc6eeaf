/*
 * Passes external data from a read event to the controller through SetExternalData when the object
 * is given, and does nothing when it is null. ReadDataResultHandleFactory creates it for read
 * objects that implement IReadExternalData.
 */
using SoftMaxPro.ReaderFramework.ReadEvents;

namespace SoftMaxPro.ViewController.ReadDataHandlers
{
    internal class ExternalDataHandler : IReadDataResultHandler
    {
        readonly IReadExternalData _externalData;
        readonly IReadControllerData _controller;

        public static IReadDataResultHandler Generate(IReadExternalData externalData, IReadControllerData controller)
        {
            return new ExternalDataHandler(externalData, controller);
        }

        private ExternalDataHandler(IReadExternalData externalData, IReadControllerData controller)
        {
            _externalData = externalData;
            _controller = controller;
        }

        public void  ProcessData()
        {
            if (_externalData != null)
                _controller.SetExternalData(_externalData);
        }
    }
}
