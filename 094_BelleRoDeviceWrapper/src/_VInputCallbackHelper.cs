using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Core;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Callback helper for Validation Input.
    /// </summary>
    internal class _VInputCallbackHelper
    {
        /// <summary>Status logger (for .NET StatusLog class).</summary>
        internal static StatusOutput.IStatusLog s_log = StatusOutput.StatusOutputManager.GetLoggerByType(typeof(_VInputCallbackHelper));

        /// <summary>
        /// Prevents a default instance of the <see cref="_VInputCallbackHelper"/> class from being created.
        /// </summary>
        [CodeCoverageIgnore()]
        private _VInputCallbackHelper()
        {

        }
    }
}
