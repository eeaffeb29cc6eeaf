using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Wrapper for Device Driver: the device callback that the drivers call back through.
    /// </summary>
    public sealed unsafe partial class DeviceDriverWrapper
    {
        /// <summary>
        /// The native device callback of the process, or null while none is created.
        /// </summary>
        static DeviceCallback* s_callback = null;

        /// <summary>
        /// Creates the device callback, once for the process.
        /// </summary>
        public static void Initialize()
        {
            if (null == s_callback)
            {
                s_callback = Module1.CreateDeviceCallback();
            }
        }

        /// <summary>
        /// Destroys the device callback.
        /// </summary>
        public static void Shutdown()
        {
            if (null != s_callback)
            {
                Module1.DeviceCallback_Destruct(s_callback);
                Module1.delete(s_callback);
                s_callback = null;
            }
        }

        /// <summary>
        /// Hands the device callback to a device manager session.
        /// </summary>
        /// <param name="session">The session.</param>
        public static void SetApplicationCallback(SyledorDeviceManagerSessionClass session)
        {
            session.SetApplicationCallback(s_callback);
        }

        /// <summary>
        /// Hands the device callback to a hardware-manager dialog launcher.
        /// </summary>
        /// <param name="launcher">The launcher.</param>
        public static void SetApplicationCallback(HWManagerDialogLauncherClass launcher)
        {
            launcher.SetApplicationCallback(s_callback);
        }
    }
}
