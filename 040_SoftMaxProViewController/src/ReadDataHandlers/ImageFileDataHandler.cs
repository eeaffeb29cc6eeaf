/*
 * Sends the data path of an image-file read event to the controller through SendFilePath when
 * ProcessData runs. ReadDataResultHandleFactory creates it for read objects that implement
 * IReadImageDataPath, and the controller call happens only when ProcessData is invoked.
 */
using SoftMaxPro.ReaderFramework.ReadEvents;

namespace SoftMaxPro.ViewController.ReadDataHandlers
{
    internal class ImageFileDataHandler : IReadDataResultHandler
    {
        readonly IReadImageDataPath _readImageDataPath;
        readonly IReadControllerData _controllerData;

        internal static IReadDataResultHandler Generate(IReadImageDataPath externalData, IReadControllerData controllerData)
        {
            return new ImageFileDataHandler(externalData, controllerData);
        }

        private ImageFileDataHandler(IReadImageDataPath readImageDataPath, IReadControllerData controllerData)
        {
            _readImageDataPath = readImageDataPath;
            _controllerData = controllerData;
        }

        public void ProcessData()
        {
            _controllerData.SendFilePath(_readImageDataPath.DataPath);
        }
    }
}
