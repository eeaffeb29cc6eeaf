/*
 * Forwards the Temperature value of a read temperature update to the controller's
 * SetTemperatureValue when ProcessData runs. ReadDataResultHandleFactory creates it for read
 * objects that implement IReadTemperatureUpdate, and nothing reaches the controller until
 * ProcessData is called.
 */
using SoftMaxPro.ReaderFramework.ReadEvents;

namespace SoftMaxPro.ViewController.ReadDataHandlers
{
    internal class ReadTemperatureHander : IReadDataResultHandler
    {
        readonly IReadTemperatureUpdate _readTemperature;
        readonly IReadControllerData _readController;

        internal static IReadDataResultHandler Generate(IReadTemperatureUpdate externalData, IReadControllerData readControllerData)
        {
            return new ReadTemperatureHander(externalData, readControllerData);
        }

        private ReadTemperatureHander(IReadTemperatureUpdate readTemperature, IReadControllerData readControllerData)
        {
            _readTemperature = readTemperature;
            _readController = readControllerData;
        }

        public void ProcessData()
        {
            _readController.SetTemperatureValue(_readTemperature.Temperature);
        }
    }
}
