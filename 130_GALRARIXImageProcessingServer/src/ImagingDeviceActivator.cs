using GALRARIX.AutomationServer;
using GALRARIX.ImagingDeviceInterface;

namespace GALRARIX.ImageProcessingServer
{
    /// <summary>
    /// Class that manages server side interface
    /// </summary>
    [GALRARIX.CommonComponents.PluginFramework.PluginAttribute(Category = "ImageProcessingDevice")]
    public static class ImagingDeviceActivator
    {
        /// <summary>
        /// Holds the one server instance that every caller of GetImagingDevice receives. It stays
        /// null until the first request.
        /// </summary>
        private static IImageProcessingServer s_server;
        
        /// <summary>
        /// Create Automation Server
        /// </summary>
        /// <returns> IImageProcessingServer </returns>
        static IImageProcessingServer CreateAutomationServer()
        {
            // The first call creates the server, and every later call returns that same object.
            // All clients therefore share one server and its state.
            if (s_server != null)
            {
                return s_server;
            }
            s_server = new ImageProcessingServer();
            return s_server;
        }


        /// <summary>
        /// Returns Automation server object used for making calls to get remote notifications.
        /// </summary>
        [GALRARIX.CommonComponents.PluginFramework.PluginFactoryAttribute(Metadata = "ImageProcessingDevice")]
        public static IImageProcessingServer GetImagingDevice()
        {
            // The plugin framework calls this factory to obtain the device, so it goes through the
            // shared-instance path.
            IImageProcessingServer server = CreateAutomationServer();
            return server;
        }
    }
}
