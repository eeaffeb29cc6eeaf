/*
 * Contract for an acquisition source: listening starts with a device configuration, images arrive
 * through ImageReadyEvent and failures through DeviceErrorEvent, until EndListeningMode.
 */
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImageAcquisitionInterface;

namespace GALRARIX.ImageAcquisitionInterface
{
    public interface IImageAcquisitionInterface
    {
        bool StartListeningMode(IAcquisitionDeviceConfig acquisitionDeviceConfig);

        void EndListeningMode();

        event ImageReady ImageReadyEvent;

        event CommunicationError DeviceErrorEvent;
    }
}
