/*
 * Chooses whether an exception is reported unchanged or turned into a notification.
 */
namespace BelleRo.NX.Logic
{
    public enum ExceptionHandling
    {
        ReportExceptionUnchanged,
        ReportExceptionAsNotification
    }
}
