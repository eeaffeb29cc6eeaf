using System;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.ImageAcquisitionInterface;


namespace GALRARIX.ImageAcquisitionDevice
{
    /// <summary>
    /// Activator class for GALRARIX.ImageAcquisitionDevice
    /// </summary>
    /// <remarks>
    /// The main purpose of the activator is to allow late binding in a decoupled 
    /// plugin environment.  The user needs to know only the mention of this class,
    /// and the definition of the IImageAcquisitionInterface to have derived and created this object without any hard dependency.
    /// </remarks>
    [Plugin( Category = "ImageAcquisitionDevice" )]
    public static class ImagingAcquisitionDeviceActivator
    {
        #region Private Methods

        /// <summary>
        /// Creates instance of object IImageAcquisitionDevice
        /// </summary>
        /// <returns>
        /// The created object.
        /// </returns>
        private static IImageAcquisitionInterface CreateAcquisitionDevice()
        {
            // Every factory call hands back the same device, so all plug-in users share one timer
            // and one set of listeners. The null check is not locked, so two first callers on
            // different threads could each build a device.
            if ( s_device != null )
            {
                return s_device;
            }

            s_device = new ImageAcquisitionDevice();

            return s_device;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Factory method for GALRARIX.ImageAcquisitionDevice
        /// </summary>
        /// <returns>
        /// A new instance of IImageAcquisitionDevice
        /// </returns>
        [PluginFactory( Metadata = "ImageAcquisitionDevice" )]
        public static IImageAcquisitionInterface GetImagingAcquisitionDevice()
        {
            // Static constructor work and directory scanning happen here on the first call only.
            IImageAcquisitionInterface acqDevice = CreateAcquisitionDevice();
            return acqDevice;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Singleton object of IImageAcquisitionDevice
        /// </summary>
        private static IImageAcquisitionInterface s_device;

        #endregion
    }
}
