using System;
using System.Runtime.InteropServices;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Callback wrapper for Validation Input: creating and destroying the native camera callback.
    /// </summary>
    public sealed partial class VInputCallbackWrapper
    {
        /// <summary>
        /// Creates the native camera callback and hands it the AppNotify and message box callbacks.
        /// The delegates are kept in static fields so they live as long as the native callback.
        /// </summary>
        public static unsafe void Initialize()
        {
            s_appNotifyCallback = _AppNotifyCallbackImpl;
            s_messageBoxCallback = _DisplayDialogCallbackImpl;
            s_viCallback = Module1.CreateVInputCallback(
                Marshal.GetFunctionPointerForDelegate(s_appNotifyCallback).ToPointer(),
                Marshal.GetFunctionPointerForDelegate(s_messageBoxCallback).ToPointer());
        }

        /// <summary>
        /// Destroys the native camera callback.
        /// </summary>
        public static unsafe void Shutdown()
        {
            if (null != s_viCallback)
            {
                Module1.VInputCallback_DeletingDestructor(s_viCallback, 1);
                s_viCallback = null;
            }
            s_appNotifyCallback = null;
            s_messageBoxCallback = null;
        }
    }
}
