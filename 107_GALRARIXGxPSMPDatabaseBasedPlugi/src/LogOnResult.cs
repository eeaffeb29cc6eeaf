/*
 * Outcomes of a logon attempt, separating an offline timeout from bad credentials.
 */
namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    public enum LogOnResult
    {
        LogOnSuccess,
        InvalidUserNameOrPassword,
        OfflineTimeout,
        UnknownError
    }
}
