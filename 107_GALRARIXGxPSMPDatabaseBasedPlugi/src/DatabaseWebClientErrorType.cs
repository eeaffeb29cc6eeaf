/*
 * Kinds of failure a database web client can report, including password problems.
 */
namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    public enum DatabaseWebClientErrorType
    {
        GeneralError,
        PasswordExpired,
        Unauthorized,
        PasswordChangeFailed
    }
}
