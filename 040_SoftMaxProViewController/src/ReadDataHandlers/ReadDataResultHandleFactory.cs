/*
 * Chooses the IReadDataResultHandler for a read-event object by testing its interfaces in a fixed
 * order.
 */
using SoftMaxPro.ReaderFramework.ReadEvents;

namespace SoftMaxPro.ViewController.ReadDataHandlers
{
    internal static class ReadDataResultHandleFactory
    {

        internal static IReadDataResultHandler Generate(IReadDataObject readDataObject, IReadControllerData controller)
        {
            if (readDataObject == null)
                return null;

            // The order matters: an object that implements several of these interfaces gets the
            // handler of the first match, so external data wins over image path, status and
            // temperature.
            if (readDataObject is IReadExternalData)
                return ExternalDataHandler.Generate(readDataObject as IReadExternalData, controller);

            if (readDataObject is IReadImageDataPath)
                return ImageFileDataHandler.Generate(readDataObject as IReadImageDataPath, controller);

            if (readDataObject is IProgressStatusUpdate)
                return StatusUpdateDataHandler.Generate(readDataObject as IProgressStatusUpdate, controller);

            if (readDataObject is IReadTemperatureUpdate)
                return ReadTemperatureHander.Generate(readDataObject as IReadTemperatureUpdate, controller);

            // A null object or one that matches none of the four interfaces gives null, so callers
            // must check the result before calling ProcessData.
            return null;
        }

       
    }
}
