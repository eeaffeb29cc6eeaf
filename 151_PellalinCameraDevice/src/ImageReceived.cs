/*
 * Callback that receives each captured image's ImageInfo and returns an integer result.
 */
using GALRARIX.ImageAcquisitionInterface;

namespace Pellalin.CameraDevice
{
    public delegate int ImageReceived(object sender, ImageInfo e);
}
