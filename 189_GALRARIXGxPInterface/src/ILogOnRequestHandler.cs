/*
 * Reports logon outcomes: the handler receives the plugin to run the logon, and the enum
 * classifies errors.
 */
namespace GALRARIX.GxPInterface
{
    public enum LogOnRequestHandlerErrorType
    {
        NoError = 0,
        GeneralError,
        ServerError,
        LogInError,
        GetProjectError,
        SelectProjectError,
        PasswordExpireError,
        UserCancel,
        /// <summary>
        /// Implicit numbering runs 0 to 8 up to here and continues with LogOn = 9 through
        /// UnAuthorized = 14, so PasswordExpireError (6) and PasswordExpired (13) are distinct.
        /// </summary>
        UserStopInstrumentRead,
        // The database plug-in's (107) own categories; its error handler tells them apart.
        LogOn, Web, QueryDataBase, Database, PasswordExpired, UnAuthorized
    };

    public interface ILogOnRequestHandler
    {
        void UserLogOn(IGxPInterface iGxPInterface, bool auditAction, bool showInTaskbar);
        /// <summary>
        /// Callers that omit the error kind report GeneralError.
        /// </summary>
        void Error(string message, LogOnRequestHandlerErrorType error = LogOnRequestHandlerErrorType.GeneralError);
        void Success(ISessionSummary sessionSummary);
        void OfflineUserTimeoutMessageBox();
    }
}
