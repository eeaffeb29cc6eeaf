using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Wrapper for Device Driver.
    /// </summary>
    public sealed partial class DeviceDriverWrapper
    {
        /// <summary>
        /// Prevents the default instance of the <see cref="DeviceDriverWrapper"/> class from being created.
        /// </summary>
        [CodeCoverageIgnore()]
        private DeviceDriverWrapper() { }

        /// <summary>
        /// Sets the configuration folder.
        /// </summary>
        /// <param name="configurationFolder">The configuration folder.</param>
        public static void SetConfigurationFolder(string configurationFolder)
        {
            // Forwards to the native side; it applies to the whole process, not to one wrapper
            // instance.
            Module1.SetDeviceConfigurationFolder(configurationFolder);
        }
    }
}
