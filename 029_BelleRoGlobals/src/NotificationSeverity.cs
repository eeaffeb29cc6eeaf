/*
 * Scriptable notification levels, numbered from 0 for Debug up to 3 for Error.
 */
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    [Scriptable]
    public enum NotificationSeverity
    {
        Debug,
        Info,
        Warning,
        Error,
    }
}
