using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    /// <summary>
    /// Debug is zero; values rise with severity.
    /// </summary>
    [Scriptable]
    public enum NotificationSeverity
    {
        Debug,
        Info,
        Warning,
        Error,

        // The background job runner's name for an informational message.
        LowInformationalMessage = Info
    }
}
