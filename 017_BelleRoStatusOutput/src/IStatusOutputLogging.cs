/*
 * Defines severity levels Debug (0) to Fatal (4) and a delegate taking a process id and text.
 */
using log4net.Appender;

namespace BelleRo.StatusOutput
{
    #region Enums

    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
    }

    #endregion

    internal delegate void OnOutputDebugStringHandler(int pid, string text);
}
