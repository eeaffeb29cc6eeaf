using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using BelleRo.Globals;
using BelleRo.Utilities.Image;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Holds static callbacks only and is never instantiated; it exists so native code can pass
    /// text into the managed log.
    /// </summary>
    internal class _CallbackHelper
    {
        /// <summary>Status logger (for .NET StatusLog class).</summary>
        internal static StatusOutput.IStatusLog s_log = StatusOutput.StatusOutputManager.GetLoggerByType(typeof(_CallbackHelper));

        /// <summary>
        /// Initializes a new instance of the <see cref="_CallbackHelper"/> class.
        /// Prevents a default instance of the <see cref="_CallbackHelper"/> class from being created.
        /// </summary>
        [CodeCoverageIgnore]
        private _CallbackHelper()
        {
            // nothing to do
        }

        /// <summary>
        /// Driver debug write line callback to be used in DriverCallback class (C++) as C-style callback.
        /// </summary>
        /// <param name="driverName">Name of the driver.</param>
        /// <param name="message">Message.</param>
        internal unsafe static void DriverDebugWriteLine(sbyte * driverName, sbyte * message)
        {
            // The entry and exit lines bracket each driver message, so interleaved output in the
            // log can still be told apart.
            s_log.Debug("** Entering DriverDebugWriteLine"); // Banner alert.
            string driver;
            string messageLog;
            // Null pointers become empty strings so that a driver may leave out either part; the
            // new string reads up to the first zero byte.
            driver = null != driverName ? new string(driverName) : string.Empty;
            messageLog = null != message ? new string(message) : string.Empty;
            s_log.DebugFormat("{0}: {1}", driver, messageLog);
            s_log.Debug("** Exiting DriverDebugWriteLine"); // Banner alert.
        }
    }
}
