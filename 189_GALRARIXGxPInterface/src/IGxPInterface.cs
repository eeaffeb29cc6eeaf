/*
 * Defines the plugin contract for GxP work: log on and off, password changes, project and session
 * selection, permissions, audit trails and signed statements. Most requests return void and take a
 * handler interface. Those handlers receive IGxPInterface back as a parameter, so plugin and
 * handler can call into each other, and the handlers' Error and Success members carry the outcome.
 * State is keyed by session id strings, and three events signal data changes, signing and network
 * changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.GxPInterface
{
    public interface IGxPInterface
    {
        void LogOn(ILogOnRequestHandler iLogOnRequestHandler, bool auditAction, bool showInTaskbar);
        /// <summary>
        /// LogOnUser adds credentials and an IP address, and takes the same handler type that LogOn
        /// receives, so one handler can see both steps.
        /// </summary>
        void LogOnUser(ILogOnCredentials iLogOnCredentials, string ipAddress, ILogOnRequestHandler iLogOnRequestHandler);
        void ChangePassword(IChangePasswordRequestHandler iChangePasswordRequestHandler, string sessionId, string message);
        void ChangeUserPassword(IChangePasswordCredentials iChangePasswordCredentials, IChangePasswordRequestHandler iChangePasswordRequestHandler);
        void AuthenticateUser(ILogOnCredentials iLogOnCredentials, ILogOnRequestHandler iLogOnRequestHandler, AuthenticationRequestType authenticationRequestType);

        bool LogOff(string sessionId, bool automaticLogOff);
        int GetIdleTimeout();
        /// <summary>
        /// Returns the projects open to the user and, through the out parameter, a default project
        /// that SetProjectSelection can then be given.
        /// </summary>
        IEnumerable<IGxPProject> GetProjectList(ILogOnRequestHandler iLogOnRequestHandler, out IGxPProject defaultProject);
        void SetProjectSelection(IGxPProject project, ILogOnRequestHandler iLogOnRequestHandler);
        /// <summary>
        /// Permissions arrive here as a long, while HasUserPermission and ISessionSummary work with
        /// GxPAdminPermission values.
        /// </summary>
        void SetSessionSelection(long smpAdminPermissions, ILogOnRequestHandler iLogOnRequestHandler);
        List<System.Tuple<System.Guid, string, string>> GetUserNames();
        string PluginName { get; }
        bool HasGxPMenu { get; }
        string ActiveSessionId { get; }
        string UserAccountFile { get; }
        string OfflineUserAccountFile { get; }
        string GetAdminContactInformation();
        string DatabaseFilePath { get; set; }
        void UserAccountInformation(IAccountInformationRequestHandler iAccountInformationRequestHandler, string sessionId);
        void ViewStatements(IStatementsRequestHandler iStatementsRequestHandler, string sessionId, IStatementsActionRequestHandler iStatementsActionRequestHandler);
        void ViewAuditTrail(IAuditTrailRequestHandler iAuditTrailRequestHandler, string sessionId, string auditKey, string header);

        string GetProtocolFileExtension();
        string GetDataFileExtension();
        object PrintStatements(IStatementsRequestHandler iStatementsRequestHandler, string sessionId, IStatementsActionRequestHandler iStatementsActionRequestHandler);
        IEnumerable<IAudit> GetAuditTrails(string auditKey);
        int ImportAuditTrail(IEnumerable<string> auditEntries, string documentKey);
        bool AddAuditTrail(IAddAuditTrailParameters iAddAuditTrailParameters);
        void FlushAuditData();
        string SelectedAuditKey {get;set;}
        /// <summary>
        /// Printing returns an untyped object, and the rows where pages may break come back as a
        /// double array.
        /// </summary>
        object PrintAuditTrail(IAuditTrailRequestHandler iAuditTrailRequestHandler, string sessionId, string auditKey, out double[] pageBreakRowCandidates);
        void SetAuditTrailPrintLocked(bool locked);
        bool IsAuditTrailPrintLocked();
        void SetStatementData(Collection<IStatement> statements);
        IEnumerable<IStatement> GetStatementData();
        /// <summary>
        /// Signed, statement-locked and statement-print-locked states each come as a query method
        /// plus a setter method taking a bool; only the document lock is a property.
        /// </summary>
        bool IsDocumentSigned();
        bool IsDocumentLocked { get; set; } 
        void DocumentSigned(bool isDocumentSigned);
        bool IsStatementLocked();
        void StatementLocked(bool isStatementLocked);
        bool IsStatementPrintLocked();
        void StatementPrintLocked(bool isStatementPrintLocked);
        Dictionary<string, string> GetFilterEntriesForOpen(string smpCurrentVersion);
        IConfigurationManager GetConfiguration();
        ISessionSummary GetSessionSummary(string sessionId);
        bool HasUserPermission(GxPAdminPermission userPermission, string sessionId);
        Dictionary<string, string> GetFilterEntriesForSave(string sessionId);

        event System.EventHandler OnGxPDataModified;
        event System.EventHandler OnGxPStatementSigned;

        event System.EventHandler<NetworkEventArgs> OnNetworkChangeEventHandler;

        IAudit GenerateAuditPoint(string formattedDateTime, string userId, string userNameLabel, string userName, string note);
        ConnectionState OnlineState { get; }
        bool IsOfflineDatabaseConnected { get; }
        bool IsDatabaseConnected { get; }
        bool VerifyDatabaseConnection();
        bool IsUserWithNoAccessRights { get; }
        string LastLoggedOnUserName { get; }
    }
}
