using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.ImagingSystemInterface;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Provides an entry point to create and configure ImagingClient.
    /// </summary>
    [Plugin(Category = "GoldenEyeImagingSystem")]
    public static class ImagingServiceActivator
    {
        /// <summary>
        /// The server
        /// </summary>
        private static IImagingConnection s_server = null;

        /// <summary>
        /// Creates instance of server connection class to be used for imaging device communication.
        /// </summary>
        /// <returns>An instance of server connection class to be used for imaging device.</returns>
        private static IImagingConnection CreateServer()
        {            
            // The same connection is handed out on every call, so all plugin consumers share one
            // client. The check is not locked, so concurrent first calls can each create an
            // instance and the last one stored wins.
            if (s_server is not null)
                return s_server;

            s_server = new ImageProcessingClient();
            return s_server;
        }

        /// <summary>
        /// Creates a new instance of ImagingServerConnection.
        /// </summary>
        /// <returns>New instance of ImagingServerConnection.</returns>
        [PluginFactory(Metadata = "GoldenEyeImagingSystem")]
        public static IImagingConnection GetImagingDevice()
        {
            // Each factory call returns the cached singleton, not a new instance.
            var server = CreateServer();
            return server;
        }
    }
}
