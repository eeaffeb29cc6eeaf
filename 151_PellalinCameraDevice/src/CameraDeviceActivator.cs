/*
 * Plugin entry point for image acquisition devices. It lazily creates one CameraDevice and returns
 * that same instance on every later request.
 */
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.ImageAcquisitionInterface;

namespace Pellalin.CameraDevice
{
    [Plugin(Category = "ImageAcquisitionDevice")]
    public static class CameraDeviceActivator
    {
        /// <summary>
        /// Created on the first call to CreateAcquisitionDevice and never reset.
        /// </summary>
        private static IImageAcquisitionInterface s_device;

        private static IImageAcquisitionInterface CreateAcquisitionDevice()
        {
            if (s_device != null)
            {
                return s_device;
            }

            s_device = new CameraDevice();

            return s_device;
        }

        [PluginFactory(Metadata = "ImageAcquisitionDevice")]
        public static IImageAcquisitionInterface GetImagingAcquisitionDevice()
        {
            var imagingDevice = CreateAcquisitionDevice();

            return imagingDevice;
        }
    }
}
