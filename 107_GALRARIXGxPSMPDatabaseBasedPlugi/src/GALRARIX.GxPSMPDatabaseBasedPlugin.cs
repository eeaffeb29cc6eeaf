/*
 * Connects a GxP host application to a remote database web client for logon, password changes,
 * project and role selection, audit trails and electronic statements. LogOnUser calls the web
 * client's Login and keeps a partial session summary with no project or permissions in
 * mSessionSummary. SetProjectSelection must come after it: it fetches the user's roles for the
 * chosen project, maps them to GxPAdminPermission values, stores the completed summary in
 * mSessions under its session id and makes that id the active session, which HasUserPermission and
 * AuthenticateUser then read. Statement and audit operations go through a StatementManager and an
 * AuditManager, and their data-modified events are re-raised as OnGxPDataModified. LogOff clears
 * the active session and blocks permission checks until the next successful LogOnUser.
 */
using GALRARIX.CommonComponents.Logging;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse;
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn;
using GALRARIX.SoftMaxProGxPInterface;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    /// <summary>
    /// Web client failures surface as DatabaseWebClientException or ApplicationException. Many
    /// public methods catch these and report them through a request handler, the log or a fallback
    /// return value instead of letting them propagate.
    /// </summary>
    public class GxPSMPDatabaseBasedPlugin : IGxPInterface, IDisposable
    {
        private readonly IConfigurationManager                    mConfigurationManager;
        private          string                                   mDatabaseFilePath;
        /// <summary>
        /// Completed session summaries keyed by session id. Only SetProjectSelection adds entries,
        /// LogOff removes one, and Dispose clears the dictionary and sets it to null, which is why
        /// VerifySessionId tests for null.
        /// </summary>
        private          Dictionary<string, ISessionSummary>      mSessions;
        /// <summary>
        /// Id of the session in use, or the string form of Guid.Empty when there is none.
        /// SetProjectSelection sets it and LogOff resets it.
        /// </summary>
        private          string                                   mActiveSession;
        private          bool                                     mDisposed;
        /// <summary>
        /// Created on first use by ViewStatements or PrintStatements, or replaced by
        /// SetStatementData. The readers below check it for null, but DocumentSigned,
        /// StatementLocked, StatementPrintLocked and IsDocumentLocked dereference it directly, so
        /// one of those creators must have run first.
        /// </summary>
        private          IStatementManager                        mStatementManager;
        private          string                                   mUserAccountFile;
        private          string                                   mOfflineUserAccountFile;
        private readonly IAuditManager                            mAuditManager;
        private          bool                                     mIsDatabaseConnected;
        private          bool                                     mIsOfflineDatabaseConnected;
        /// <summary>
        /// Starts false, is set false again by each successful LogOnUser and true by LogOff. While
        /// it is true, HasUserPermission returns false for every session.
        /// </summary>
        private          bool                                     mIsUserWithNoAccessRights;
        private          int                                      mStrikeCount;
        private          System.Timers.Timer                      offlineTimeoutTimer;
        /// <summary>
        /// Handler from the most recent AuthenticateUser call, kept after that call returns.
        /// </summary>
        private          ILogOnRequestHandler                     miLogOnRequestHandler;
        /// <summary>
        /// Project from the latest SetProjectSelection. It is assigned before the web calls, so it
        /// changes even when that selection fails.
        /// </summary>
        private          IGxPProject                              mGxPProject;
        /// <summary>
        /// Partial summary built by LogOnUser, with user fields but no project or permissions. It
        /// stays null until the first successful login, and SetProjectSelection copies its user
        /// fields into the stored summary.
        /// </summary>
        private          ISessionSummary                          mSessionSummary;
        private readonly IDatabaseWebClient                       mDatabaseWebClient;
        /// <summary>
        /// Filled from the login reply. GetAdminContactInformation asks the web client only while
        /// this is null or empty.
        /// </summary>
        private          string                                   mContactInformation;
        /// <summary>
        /// Project id recorded by SetProjectSelection and sent to the web client by
        /// SetSessionSelection. It stays Guid.Empty until a project is selected.
        /// </summary>
        private          Guid                                     mSelectedGxPProjectGuid;
        private          Guid                                     mSelectedGxPRoleGuid;
        private          string                                   mIpAddress;
        /// <summary>
        /// Full name from the last successful login. LogOff does not clear it.
        /// </summary>
        private          string                                   mlastloggedOnUser;
        /// <summary>
        /// Set by the statement-signed handler while ViewStatements has the dialog open, then read
        /// and reset once the dialog call returns.
        /// </summary>
        private          bool                                     mDocumentMustBeSavedAfterClosingStatementDialog;
       

        /// <summary>
        /// Stored value only; Dispose resets it to an empty string.
        /// </summary>
        public string DatabaseFilePath
        {
            get { return mDatabaseFilePath; }
            set { mDatabaseFilePath = value; }
        }

        public string UserAccountFile
        {
            get { return mUserAccountFile; }
        }

        public string OfflineUserAccountFile
        {
            get { return mOfflineUserAccountFile; }
        }

        public static string OverrideDatabaseFilePath = string.Empty;

        /// <summary>
        /// Re-raised from the audit manager's and statement manager's data-modified events, with
        /// this plugin as sender and null arguments.
        /// </summary>
        public  event EventHandler                                     OnGxPDataModified;
        /// <summary>
        /// Raised at most once per ViewStatements call, after the handler returns, if a statement
        /// was signed during that call.
        /// </summary>
        public  event EventHandler                                     OnGxPStatementSigned;
        /// <summary>
        /// Relays the web client's network change events. Only the parameterless constructor
        /// subscribes to the client, so instances built with an injected client never raise it.
        /// </summary>
        public  event EventHandler<NetworkEventArgs>                   OnNetworkChangeEventHandler;

        public string PluginName { get { return Properties.Resources.PluginName; } }
        public bool HasGxPMenu {  get { return true; } }
        /// <summary>
        /// Returns the Guid.Empty string form when no project has been selected or after LogOff.
        /// </summary>
        public string ActiveSessionId { get { return mActiveSession; } }
        public string LastLoggedOnUserName { get { return mlastloggedOnUser; } }

        /// <summary>
        /// Builds its own configuration manager and web client, and wires the network change relay.
        /// </summary>
        public static IGxPInterface NewInstance()
        {
            return new GxPSMPDatabaseBasedPlugin();
        }

        /// <summary>
        /// The configuration path is the CommonApplicationData folder followed directly by the
        /// resource string, with no separator added, so any separator must come from the resource.
        /// The network relay is not wired on this path.
        /// </summary>
        public static IGxPInterface NewInstance(IDatabaseWebClient webDatabaseClient)
        {
            var cfgManager = new ConfigurationFileManager(string.Format(CultureInfo.CurrentCulture,
                                                                        "{0}{1}",
                                                                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                                        Properties.Resources.ConfigFilePath));

            return new GxPSMPDatabaseBasedPlugin(webDatabaseClient, cfgManager);
        }

        public static IGxPInterface NewInstance(IDatabaseWebClient webDatabaseClient, IConfigurationManager configurationManager)
        {
            return new GxPSMPDatabaseBasedPlugin(webDatabaseClient, configurationManager);
        }

        /// <summary>
        /// The web client is built from the same configuration manager the plugin keeps, so both
        /// read the same configuration file.
        /// </summary>
        private GxPSMPDatabaseBasedPlugin()
        {
            mDatabaseFilePath = String.Empty;
            mSessions         = new Dictionary<string, ISessionSummary>();
            mActiveSession    = Guid.Empty.ToString();
            mUserAccountFile = string.Empty;
            mOfflineUserAccountFile = string.Empty;
            mContactInformation = string.Empty;
            mDocumentMustBeSavedAfterClosingStatementDialog = false;

            mConfigurationManager = new ConfigurationFileManager(string.Format(CultureInfo.CurrentCulture,
                                                                               "{0}{1}",
                                                                               Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                                               Properties.Resources.ConfigFilePath));

            mDatabaseWebClient = new DatabaseWebClient(mConfigurationManager);
            // This subscription is what lets OnNetworkChangeEventHandler fire. Dispose does not
            // remove it.
            mDatabaseWebClient.OnNetworkChangeEventHandler += MDatabaseWebClient_OnNetworkChangeEventHandler;
            mAuditManager         = new AuditManager(this);

        }

        /// <summary>
        /// Re-raises the client's event with the plugin as sender and passes the event arguments
        /// through unchanged.
        /// </summary>
        private void MDatabaseWebClient_OnNetworkChangeEventHandler(object sender, NetworkEventArgs e)
        {
            OnNetworkChangeEventHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Uses the given client and configuration manager as they are. The client's network event
        /// is not subscribed here.
        /// </summary>
        private GxPSMPDatabaseBasedPlugin(IDatabaseWebClient  webDatabaseClient, IConfigurationManager configurationManager)
        {
            mDatabaseFilePath     = String.Empty;
            mSessions             = new Dictionary<string, ISessionSummary>();
            mActiveSession        = Guid.Empty.ToString();
            mUserAccountFile      = string.Empty;
            mOfflineUserAccountFile = string.Empty;
            mContactInformation   = string.Empty;
            mDocumentMustBeSavedAfterClosingStatementDialog = false;

            mConfigurationManager = configurationManager;
            mDatabaseWebClient    = webDatabaseClient;
            mAuditManager         = new AuditManager(this);
        }

        /// <summary>
        /// Returns the stored summary for a known id. For an unknown id it returns a fresh
        /// placeholder with the NoneUser name, the LogOffUserPermission text, no permissions and
        /// Guid.Empty ids, so callers get an object rather than null.
        /// </summary>
        public ISessionSummary GetSessionSummary(string sessionId)
        {
            if (VerifySessionId(sessionId))
            {
                return mSessions[sessionId];
            }
            else
            {
                var userId = Properties.Resources.NoneUser;
                var permission = Properties.Resources.LogOffUserPermission;
                return new SessionSummary(string.Empty, userId, new Collection<GxPAdminPermission>(), permission, string.Empty, Guid.Empty, string.Empty, Guid.Empty, string.Empty, false);
            }
        }

        /// <summary>
        /// Hands this plugin to the handler's UserLogOn together with the audit and taskbar flags;
        /// nothing else happens here.
        /// </summary>
        public void LogOn(ILogOnRequestHandler iLogOnRequestHandler, bool auditAction, bool showInTaskbar)
        {
            iLogOnRequestHandler.UserLogOn(this, auditAction, showInTaskbar);
        }

        /// <summary>
        /// Multiplies the web client's lock timeout by 60, so 15 becomes 900. If the client throws
        /// DatabaseWebClientException or ApplicationException, the message plus any inner message
        /// is logged and 0 is returned; other exceptions propagate.
        /// </summary>
        public int GetIdleTimeout()
        {
            int idleTimeout = 0;

            try
            {
                idleTimeout = this.mDatabaseWebClient.GetLockTimeout() * 60;
            }
            catch (Exception ex) when (ex is DatabaseWebClientException || ex is ApplicationException)
            {
                string errorMessage = $"{ex.Message}";
                if (!String.IsNullOrEmpty(ex?.InnerException?.Message))
                {
                    errorMessage += $": {ex.InnerException.Message}";
                }
                LoggerFactory.Logger.Error($"{errorMessage}");
            }

            return idleTimeout;
        }

        /// <summary>
        /// Reports every outcome through the handler: Error for a connection failure, an expired
        /// password or a web error, and Success with the new partial summary otherwise. The summary
        /// is not added to mSessions; a later SetProjectSelection completes it.
        /// </summary>
        public void LogOnUser(ILogOnCredentials iLogOnCredentials, string ipAddress, ILogOnRequestHandler iLogOnRequestHandler)
        {
            // A null or empty address is reported as a connection failure before any web call is
            // made.
            if (string.IsNullOrEmpty(ipAddress))
            {
                iLogOnRequestHandler.Error(Properties.Resources.DatabaseConnectionFailuerError, LogOnRequestHandlerErrorType.LogOn);
                return;
            }

            string fullName;
            WebClientReturn.GxPLogin loginReturn;

            try
            {
                // Throwing here sends the offline case through the ApplicationException catch
                // below, so it gets the same LogOn-type report as other application failures.
                if (OnlineState.IsOnline() == false)
                {
                    throw new ApplicationException(Properties.Resources.DatabaseConnectionFailuerError);
                }

                var softwareNameAndVersion = Utilities.GetSoftwareNameAndVersion(PluginName);

                loginReturn = mDatabaseWebClient.Login(iLogOnCredentials.UserId, iLogOnCredentials.Password, 
                                                       softwareNameAndVersion, Utilities.GetMachineName(),
                                                       Utilities.GetTimezoneOffset());
                // A forced password change ends the attempt before any state is stored, so the
                // user is not treated as logged on and the caller receives the PasswordExpired
                // error type.
                if (loginReturn.ChangePassword == true)
                {
                    iLogOnRequestHandler.Error(Properties.Resources.PasswordExpireFail, LogOnRequestHandlerErrorType.PasswordExpired);
                    return;
                }
            }
            catch (ApplicationException ex)
            {
                HandleWebClientException(ex, iLogOnRequestHandler, LogOnRequestHandlerErrorType.LogOn);
                return;
            }
            catch (DatabaseWebClientException ex)
            {
                HandleWebClientException(ex, iLogOnRequestHandler, LogOnRequestHandlerErrorType.Web);
                return;
            }

            fullName = loginReturn.FullUserName;      
            mContactInformation = loginReturn.ContactInformation;
            mlastloggedOnUser = fullName;

            // Permissions are null and the permission string is empty, the logon time is the
            // current local time in the GxP format, and the project is Guid.Empty with no name
            // until SetProjectSelection fills them in.
            mSessionSummary = new SessionSummary(loginReturn.LogonName,
                                                 fullName,
                                                 null, 
                                                 String.Empty, 
                                                 DateTime.Now.ToString(Properties.Resources.GxPDateTimeFormat, CultureInfo.CurrentCulture),
                                                 loginReturn.UserGuid,
                                                 loginReturn.UserToken,
                                                 Guid.Empty,
                                                 string.Empty,
                                                 loginReturn.IsLdapUser);

            // Re-enables HasUserPermission after a previous LogOff had blocked it.
            mIsUserWithNoAccessRights = false;
            iLogOnRequestHandler.Success(mSessionSummary);
        }

        public void ChangePassword(IChangePasswordRequestHandler iChangePasswordRequestHandler, string sessionId, string message)
        {
            iChangePasswordRequestHandler.ChangePassword(this, sessionId, message);
        }

        /// <summary>
        /// Reports success only when the web call returns without throwing. The local check rejects
        /// the request only when UserId and Password are both null. The web call receives only the
        /// old and new passwords.
        /// </summary>
        public void ChangeUserPassword(IChangePasswordCredentials iChangePasswordCredentials, IChangePasswordRequestHandler iChangePasswordRequestHandler)
        {
            var invalidUserorpwd = "Invalid username or password";
            if (iChangePasswordCredentials.UserId == null && iChangePasswordCredentials.Password == null)
            {
                iChangePasswordRequestHandler.Error(invalidUserorpwd);
                return;
            }
            try
            {
                mDatabaseWebClient.ChangePassword(iChangePasswordCredentials.Password, iChangePasswordCredentials.NewPassword);
            }
            catch (DatabaseWebClientException ex)
            {
                LogException(ex);
                string errorMessage = Properties.Resources.GeneralError;

                // Only these two error types pass the server's message through; every other web
                // client error shows the generic resource text.
                if (ex.ErrorType == DatabaseWebClientErrorType.PasswordChangeFailed || ex.ErrorType == DatabaseWebClientErrorType.Unauthorized)
                {
                    errorMessage = ex.Message;
                }
                iChangePasswordRequestHandler.Error(errorMessage);
                return;
            }
            catch (ApplicationException ex)
            {
                LogException(ex);
                iChangePasswordRequestHandler.Error(Properties.Resources.DatabaseConnectionFailuerError);
                return;
            }

            iChangePasswordRequestHandler.Success();
        }

        private string GetErrorMessage(string errorMessage)
        {
            switch (errorMessage)
            {
                case "RC_VALID":
                    return Properties.Resources.PasswordChangeSuccessful;

                case "RC_EXPIRE_WARN":
                    return Properties.Resources.PasswordExpireWarning;

                case "RC_EXPIRE_FAIL":
                    return Properties.Resources.PasswordExpireFail;

                case "RC_PASSWORD_FAIL":
                    return Properties.Resources.PasswordFail;

                case "RC_USER_FAIL":
                    return Properties.Resources.UserFail;

                case "RC_PRODUCT_FAIL":
                    return Properties.Resources.ProductFail;

                case "RC_OTHER_FAIL":
                    return Properties.Resources.OtherFail;

                case "RC_USERNAME_FAIL":
                    return Properties.Resources.UserNameFail;

                case "RC_FORCE_PASSWORD_CHANGE":
                    return Properties.Resources.ForcePasswordChange;

                case "RC_PASSWORD_NOT_DIFFERENT":
                    return Properties.Resources.PasswordNotDifferent;

                case "RC_PASSWORD_FORMAT_INVALID":
                    return Properties.Resources.PasswordFormatInvalid;

                case "RC_ACCESS_DENIED":
                    return Properties.Resources.AccessDenied;

                case "RC_USER_INACTIVE":
                    return Properties.Resources.ThreeStrikesFinalAttemptWrongPassword;

                default:
                    return errorMessage;
            }
        }

        /// <summary>
        /// Always returns true. A failed web logout is logged and ignored, so local state is still
        /// reset: the session entry is removed if present, the active id goes back to Guid.Empty,
        /// and permission checks are blocked until the next LogOnUser. mSessionSummary and
        /// mlastloggedOnUser are kept.
        /// </summary>
        public bool LogOff(string sessionId, bool automaticLogOff)
        {
            try
            {
                mDatabaseWebClient.Logout();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            if (offlineTimeoutTimer != null && offlineTimeoutTimer.Enabled)
            {
                offlineTimeoutTimer.Stop();
            }
            if (VerifySessionId(sessionId)) mSessions.Remove(sessionId);

            mActiveSession = Guid.Empty.ToString();

            mStrikeCount = 0;
            mIsUserWithNoAccessRights = true;
            return true;
        }

        /// <summary>
        /// Translates the private overload's result into a handler call. The success branch indexes
        /// mSessions with the active id, so it needs a prior SetProjectSelection; after LogOff the
        /// Guid.Empty id is not a key and the indexer throws KeyNotFoundException.
        /// </summary>
        public void AuthenticateUser(ILogOnCredentials iLogOnCredentials, ILogOnRequestHandler iLogOnRequestHandler, AuthenticationRequestType authenticationRequestType)
        {
            miLogOnRequestHandler = iLogOnRequestHandler;
            string errorMessage = string.Empty;

            switch (AuthenticateUser(iLogOnCredentials, out errorMessage, authenticationRequestType))
            {
                case LogOnResult.LogOnSuccess:

                    ISessionSummary sessionSummary = mSessions[mActiveSession];

                    iLogOnRequestHandler.Success(sessionSummary);

                    break;

                case LogOnResult.InvalidUserNameOrPassword:

                    // Only this branch forwards the server's own message. Unknown errors use the
                    // GeneralError resource, not the errorMessage placeholder.
                    iLogOnRequestHandler.Error(errorMessage, LogOnRequestHandlerErrorType.UnAuthorized);

                    break;

                case LogOnResult.OfflineTimeout:
                    iLogOnRequestHandler.Error(Properties.Resources.OfflineUserTimeout, LogOnRequestHandlerErrorType.UnAuthorized);
                    break;

                case LogOnResult.UnknownError:
                    iLogOnRequestHandler.Error(Properties.Resources.GeneralError, LogOnRequestHandlerErrorType.UnAuthorized);
                    break;
            }
        }

        /// <summary>
        /// A null user id or password yields UnknownError without a web call. Exceptions from the
        /// client are logged and also become UnknownError. A failed verification becomes
        /// InvalidUserNameOrPassword carrying the server's message.
        /// </summary>
        private LogOnResult AuthenticateUser(ILogOnCredentials iLogOnCredentials, out string errorMessage, AuthenticationRequestType authenticationRequestType)
        {
            errorMessage = "Unknown error";
            if (iLogOnCredentials.UserId == null || iLogOnCredentials.Password == null)
            {
                return LogOnResult.UnknownError;
            }

            var logOnResult = LogOnResult.LogOnSuccess;

            try
            {
                // Starts as a failure whose message is the invalid-request-type resource, so a
                // request type that no case handles falls into the failure branch below and is
                // recognised by that message.
                WebClientReturn.GxPVerifyLogin verifyResult = new GxPVerifyLogin(false, Properties.Resources.InvalidAuthenticationRequestType);

                switch (authenticationRequestType)
                {
                    case AuthenticationRequestType.VerifyLogin:
                        verifyResult = mDatabaseWebClient.VerifyLogin(iLogOnCredentials.UserId, iLogOnCredentials.Password);
                        break;

                    case AuthenticationRequestType.VerifySigning:
                        verifyResult = mDatabaseWebClient.VerifySign(iLogOnCredentials.UserId, iLogOnCredentials.Password);
                        break;

                    case AuthenticationRequestType.VerifyUnsigning:
                        verifyResult = mDatabaseWebClient.VerifyUnsign(iLogOnCredentials.UserId, iLogOnCredentials.Password);
                        break;
                }

                if (verifyResult.Success == false)
                {
                    // Relies on the server never returning that same resource text. If it did, a
                    // real rejection would be reported as UnknownError instead of a bad password.
                    if (verifyResult.ErrorMessage == Properties.Resources.InvalidAuthenticationRequestType)
                    {
                        LoggerFactory.Logger.Error(Properties.Resources.InvalidAuthenticationRequestType);
                        logOnResult = LogOnResult.UnknownError;
                    }
                    else
                    {
                        logOnResult = LogOnResult.InvalidUserNameOrPassword;
                        errorMessage = verifyResult.ErrorMessage;
                    }
                }
            }
            catch (Exception ex) when (ex is DatabaseWebClientException || ex is ApplicationException)
            {
                LogException(ex);
                logOnResult = LogOnResult.UnknownError;
            }

            return logOnResult;
        }


        private void StartTimeoutTimer()
        {
            if (offlineTimeoutTimer == null)
            {
                offlineTimeoutTimer = new System.Timers.Timer();
            }

            if (offlineTimeoutTimer.Interval == 10000) { return; }

            double milSecondsLeft;
            if (DateTime.Now.Hour == 23 && DateTime.Now.Minute >= 55)
            {
                milSecondsLeft = 10000;
            }
            else
            {
                var now = DateTime.Now;

                var minsLeft = ((24 - (now.Hour) - 1) * 60) + (60 - now.Minute);

                milSecondsLeft = ((minsLeft * 60) - 20) * 1000; // -20 as just a grace period just before day end to ensure day will have end
            }

            offlineTimeoutTimer.Enabled = false;
            offlineTimeoutTimer.Stop();
            offlineTimeoutTimer.Interval = milSecondsLeft;
            offlineTimeoutTimer.Enabled = true;

            offlineTimeoutTimer.Elapsed += offlineTimeoutTimer_Elapsed;
            offlineTimeoutTimer.Start();
        }

        private void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            StartTimeoutTimer();
        }

        private void offlineTimeoutTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (offlineTimeoutTimer.Enabled)
            {
                offlineTimeoutTimer.Stop();
                offlineTimeoutTimer.Enabled = false;
                if (miLogOnRequestHandler != null)
                {
                    miLogOnRequestHandler.OfflineUserTimeoutMessageBox();
                }
            }
        }

        private IList<string> GetPermissionsList(string permissionString)
        {
            return permissionString.Trim().Split(',').ToList();
        }

        /// <summary>
        /// The value is cached once it is non-empty. A failed fetch is logged and leaves the cache
        /// empty, so the next call asks the web client again.
        /// </summary>
        public string GetAdminContactInformation()
        {
            if (string.IsNullOrEmpty(mContactInformation))
            {
                try
                {
                    mContactInformation = mDatabaseWebClient.GetAdminContact();
                }
                catch(Exception ex)
                {
                    LogException(ex);
                }
            }
            return mContactInformation;
        }

        /// <summary>
        /// Returns false after Dispose, because the dictionary is then null.
        /// </summary>
        private bool VerifySessionId(string sessionId)
        {
            return mSessions != null && mSessions.ContainsKey(sessionId);
        }

        public void UserAccountInformation(IAccountInformationRequestHandler iAccountInformationRequestHandler, string sessionId)
        {
            iAccountInformationRequestHandler.DisplayUserAccountInformation(this);
        }

        /// <summary>
        /// The forwarding handlers are attached only for the duration of the handler's
        /// ViewStatements call and detached afterwards, so manager events raised later do not reach
        /// this plugin's listeners.
        /// </summary>
        public void ViewStatements(IStatementsRequestHandler iStatementsRequestHandler, string sessionId, IStatementsActionRequestHandler iStatementsActionRequestHandler)
        {
            if (mStatementManager == null)
            {
                mStatementManager = new StatementManager();
            }

            mStatementManager.OnStatementsDataModified += mStatementData_OnStatementsDataModified;
            mStatementManager.OnStatementSigned += mStatementData_OnSoftMaxProGxPStatementSigned;
            iStatementsRequestHandler.ViewStatements(this, mStatementManager, iStatementsActionRequestHandler, sessionId);
            mStatementManager.OnStatementsDataModified -= mStatementData_OnStatementsDataModified;
            mStatementManager.OnStatementSigned -= mStatementData_OnSoftMaxProGxPStatementSigned;

            // A signing during the dialog is reported once, after the dialog call has returned.
            // The flag is then reset so the next call starts clean.
            if (mDocumentMustBeSavedAfterClosingStatementDialog)
            {
                OnGxPStatementSigned.Invoke(this, null);
            }

            mDocumentMustBeSavedAfterClosingStatementDialog = false;
        }

        /// <summary>
        /// Subscribed only around the handler calls in ViewStatements and PrintStatements.
        /// </summary>
        private void mStatementData_OnSoftMaxProGxPStatementSigned(object sender, EventArgs e)
        {
            mDocumentMustBeSavedAfterClosingStatementDialog = true;
        }

        /// <summary>
        /// Wires the same forwarding handlers as ViewStatements for the length of the print call
        /// and returns the handler's object unchanged.
        /// </summary>
        public object PrintStatements(IStatementsRequestHandler iStatementsRequestHandler, string sessionId, IStatementsActionRequestHandler iStatementsActionRequestHandler)
        {
            if (mStatementManager == null)
            {
                mStatementManager = new StatementManager();
            }

            mStatementManager.OnStatementsDataModified += mStatementData_OnStatementsDataModified;
            mStatementManager.OnStatementSigned += mStatementData_OnSoftMaxProGxPStatementSigned;
            object flowDocument = iStatementsRequestHandler.PrintStatements(this, mStatementManager, iStatementsActionRequestHandler, sessionId);
            mStatementManager.OnStatementsDataModified -= mStatementData_OnStatementsDataModified;
            mStatementManager.OnStatementSigned -= mStatementData_OnSoftMaxProGxPStatementSigned;

            return flowDocument;
        }

        /// <summary>
        /// The data-modified subscription stays in place after this call; Dispose detaches it.
        /// </summary>
        public void ViewAuditTrail(IAuditTrailRequestHandler iAuditTrailRequestHandler, string sessionId, string auditKey, string header)
        {
            mAuditManager.OnAuditDataModified += mAuditData_OnAuditDataModified;
            iAuditTrailRequestHandler.ViewAuditTrail(this, mAuditManager, auditKey, sessionId, header);
        }

        /// <summary>
        /// Null arguments throw ArgumentNullException before the handler runs. The handler supplies
        /// both the returned object and the page-break candidates.
        /// </summary>
        public object PrintAuditTrail(IAuditTrailRequestHandler iAuditTrailRequestHandler, string sessionId, string auditKey, out double[] pageBreakRowCandidates)
        {
            if (iAuditTrailRequestHandler == null) throw new ArgumentNullException(nameof(iAuditTrailRequestHandler));
            if (sessionId == null) throw new ArgumentNullException(nameof(sessionId));
            if (auditKey == null) throw new ArgumentNullException(nameof(auditKey));
             
            object flowDocument = iAuditTrailRequestHandler.PrintAuditTrail(this, mAuditManager, auditKey, sessionId, out pageBreakRowCandidates);
            return flowDocument;
        }

        /// <summary>
        /// Inverts the flag: locking sets the audit manager's to-be-printed state to false.
        /// </summary>
        public void SetAuditTrailPrintLocked(bool locked)
        {
            mAuditManager.SetAuditTrailToBePrinted(!locked);
        }

        /// <summary>
        /// Reports the inverse of the audit manager's to-be-printed state, and false when there is
        /// no audit manager.
        /// </summary>
        public bool IsAuditTrailPrintLocked()
        {
            bool bIsAuditTrailPrintLocked = false;

            if (mAuditManager != null)
                bIsAuditTrailPrintLocked = !mAuditManager.IsAuditTrailToBePrinted();

            return bIsAuditTrailPrintLocked;
        }

        /// <summary>
        /// Returns whatever WriteBulkAuditEntry returns. If the client throws
        /// DatabaseWebClientException or ApplicationException, it logs the error and returns 0.
        /// </summary>
        public int ImportAuditTrail(IEnumerable<string> auditEntries, string documentKey)
        {
            try
            {
                return mDatabaseWebClient.WriteBulkAuditEntry(auditEntries, documentKey);
            }
            catch (Exception ex) when (ex is DatabaseWebClientException || ex is ApplicationException)
            {
                LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Any exception from the write is logged and turned into false.
        /// </summary>
        public bool AddAuditTrail(IAddAuditTrailParameters iAddAuditTrailParameters)
        {
            // The default label depends on IsOfflineDatabaseConnected, which queries the web
            // client. It is written back onto the parameters object, while the web call receives
            // only the event, message and key plus two empty strings.
            if (string.IsNullOrEmpty(iAddAuditTrailParameters.UserNameLabel))
            {
                iAddAuditTrailParameters.UserNameLabel = IsOfflineDatabaseConnected ? Properties.Resources.OfflineUser : Properties.Resources.User;
            }

            try
            {
                mDatabaseWebClient.WriteAuditEntry(iAddAuditTrailParameters.AuditEvent, iAddAuditTrailParameters.AuditMessage, String.Empty, String.Empty, iAddAuditTrailParameters.AuditKey);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }

            return true;
        }

        public void FlushAuditData()
        {
            mAuditManager.FlushAuditData();
        }

        /// <summary>
        /// Client failures return an empty collection without logging. Each response entry becomes
        /// one Audit whose date is formatted with the GxP format and whose user name fills both the
        /// id and name slots under the UserID label.
        /// </summary>
        public ObservableCollection<IAudit> GetAuditDataFromWebService(string key)
        {
            List<AuditEntryListResponse> auditEntryResponse = null;
            try
            {
                auditEntryResponse = mDatabaseWebClient.GetListOfAuditEntries(key);
            }
            catch (Exception ex) when (ex is ApplicationException || ex is DatabaseWebClientException)
            {
                return new ObservableCollection<IAudit>();
            }
            
            var audits = new ObservableCollection<IAudit>();
            foreach (var audit in auditEntryResponse)
            {
                audits.Add(new Audit(audit.dateTime.ToString(Properties.Resources.GxPDateTimeFormat), audit.userName, Properties.Resources.UserID, audit.userName, audit.description));
            }

            return audits;
        }

        /// <summary>
        /// Records the key on the audit manager, loads the entries from the web service and then
        /// orders them with CompareImportedAuditTrail, so an empty result still replaces any
        /// entries for a previous key.
        /// </summary>
        public IEnumerable<IAudit> GetAuditTrails(string auditKey)
        {
            mAuditManager.SelectedAuditKey = auditKey;
            mAuditManager.AuditTrails      = GetAuditDataFromWebService(auditKey);
            mAuditManager.AuditTrails      = mAuditManager.AuditTrails.OrderBy(a => a, new CompareImportedAuditTrail());
            return mAuditManager.AuditTrails;
        }

        public string SelectedAuditKey
        {
            get { return mAuditManager.SelectedAuditKey; }
            set { mAuditManager.SelectedAuditKey = value; }
        }

        public string GetProtocolFileExtension()
        {
            return Properties.Resources.ProtocolFileExtension;
        }

        public string GetDataFileExtension()
        {
            return Properties.Resources.DataFileExtension;
        }

        /// <summary>
        /// Maps each file extension to its dialog description, inserting smpCurrentVersion into the
        /// two SMP descriptions through string.Format. Dictionary.Add throws ArgumentException on a
        /// duplicate key, so the extension resources must all differ.
        /// </summary>
        public Dictionary<string, string> GetFilterEntriesForOpen(string smpCurrentVersion)
        {
            var dict = new Dictionary<string, string>();
            dict.Add(Properties.Resources.DataFileExtension, Properties.Resources.DataFileExtensionDescription);
            dict.Add(Properties.Resources.ProtocolFileExtension, Properties.Resources.ProtocolFileExtensionDescription);
            dict.Add(Properties.Resources.SMPDataFileExtension, string.Format(Properties.Resources.SMPDataFileExtensionDescription, smpCurrentVersion));
            dict.Add(Properties.Resources.SMPProtocolFileExtension, string.Format(Properties.Resources.SMPProtocolFileExtensionDescription, smpCurrentVersion));
            dict.Add(Properties.Resources.LegacyDataFileExtension, Properties.Resources.LegacyDataFileExtensionDescription);
            dict.Add(Properties.Resources.LegacyProtocolFileExtension, Properties.Resources.LegacyProtocolFileExtensionDescription);
            dict.Add(Properties.Resources.LegacyGxPDataFileExtension, Properties.Resources.LegacyGxPDataFileExtensionDescription);
            dict.Add(Properties.Resources.LegacyGxPProtocolFileExtension, Properties.Resources.LegacyGxPProtocolFileExtensionDescription);
            return dict;
        }

        /// <summary>
        /// The data-file entry is always offered. The protocol entry is added only when the given
        /// session holds kSaveProtocolP, so an unknown session or a logged-off user gets data files
        /// only.
        /// </summary>
        public Dictionary<string, string> GetFilterEntriesForSave(string sessionId)
        {
            var dict = new Dictionary<string, string>();
            dict.Add(Properties.Resources.DataFileExtension, Properties.Resources.DataFileExtensionDescription);

            if (HasUserPermission(GxPAdminPermission.kSaveProtocolP, sessionId))
            {
                dict.Add(Properties.Resources.ProtocolFileExtension, Properties.Resources.ProtocolFileExtensionDescription);
            }
            return dict;
        }

        /// <summary>
        /// Returns false when LogOff has blocked access or the id is unknown. Stored entries come
        /// only from SetProjectSelection, which creates SessionSummary objects, so the as-cast
        /// gives a usable summary.
        /// </summary>
        public bool HasUserPermission(GxPAdminPermission userPermission, string sessionId)
        {
            if (mIsUserWithNoAccessRights) return false;

            var hasUserPermission = false;
            if (VerifySessionId(sessionId))
            {
                var sessionSummary = mSessions[sessionId] as SessionSummary;
                hasUserPermission = sessionSummary.HasUserPermission(userPermission);
            }

            return hasUserPermission;
        }

        /// <summary>
        /// Replaces any existing manager with a new one holding the given statements. Subscriptions
        /// exist only during ViewStatements and PrintStatements, so nothing needs to be moved over.
        /// </summary>
        public void SetStatementData(Collection<IStatement> statements)
        {
            mStatementManager = new StatementManager(statements);
        }

        /// <summary>
        /// Returns an empty collection, not null, when no manager exists yet.
        /// </summary>
        public IEnumerable<IStatement> GetStatementData()
        {
            if (mStatementManager == null)
            {
                return new Collection<IStatement>();
            }

            return mStatementManager.GetStatements();
        }

        /// <summary>
        /// Requires a statement manager; with none, this throws NullReferenceException.
        /// </summary>
        public void DocumentSigned(bool isDocumentSigned)
        {
            mStatementManager.IsDocumentSigned = isDocumentSigned;
        }

        public bool IsDocumentSigned()
        {
            bool bIsDocumentSigned = false;

            if (mStatementManager != null)
                bIsDocumentSigned = mStatementManager.IsDocumentSigned;

            return bIsDocumentSigned;
        }

        /// <summary>
        /// Same precondition as DocumentSigned: a statement manager must already exist.
        /// </summary>
        public void StatementLocked(bool isStatementLocked)
        {
            mStatementManager.IsStatementLocked = isStatementLocked;
        }

        public bool IsStatementLocked()
        {
            bool bIsStatementLocked = false;

            if (mStatementManager != null)
                bIsStatementLocked = mStatementManager.IsStatementLocked;

            return bIsStatementLocked;
        }

        /// <summary>
        /// Inverts the flag: locking printing sets the to-be-printed state to false. A statement
        /// manager must already exist.
        /// </summary>
        public void StatementPrintLocked(bool isStatementPrintLocked)
        {
            mStatementManager.IsStatementToBePrinted = !isStatementPrintLocked;
        }

        /// <summary>
        /// Returns false when there is no statement manager, otherwise the inverse of its
        /// to-be-printed state.
        /// </summary>
        public bool IsStatementPrintLocked()
        {
            bool bIsStatementPrintLocked = false;

            if (mStatementManager != null)
                bIsStatementPrintLocked = !mStatementManager.IsStatementToBePrinted;

            return bIsStatementPrintLocked;
        }

        /// <summary>
        /// Each call queries the web client again through OnlineState.
        /// </summary>
        public bool VerifyDatabaseConnection()
        {
            return OnlineState.IsOnline();
        }

        /// <summary>
        /// Each read loads the configuration file and queries the web client's online state, so
        /// repeated reads can disagree.
        /// </summary>
        public bool IsOfflineDatabaseConnected
        {
            get
            {
                XmlDocument configDoc = mConfigurationManager.LoadConfigFile();
                return OnlineState.IsOffline();
            }
        }

        public bool IsDatabaseConnected
        {
            get
            {
                return OnlineState.IsOnline();
            }
        }

        /// <summary>
        /// Calls IsWebServiceOnline(false) on every read, so IsDatabaseConnected,
        /// IsOfflineDatabaseConnected and the online checks in the logon paths each make a fresh
        /// request to the web client.
        /// </summary>
        public ConnectionState OnlineState
        {
            get
            {
                return mDatabaseWebClient.IsWebServiceOnline(false);
            }
        }

        public bool IsUserWithNoAccessRights
        {
            get { return mIsUserWithNoAccessRights; }
        }

        /// <summary>
        /// Reads as "localhost" until a non-empty value is assigned. Null or empty assignments are
        /// ignored, so an address once set cannot be cleared back to the default.
        /// </summary>
        public string IpAddress
        {
            get
            {
                if (string.IsNullOrEmpty(mIpAddress))
                {
                    mIpAddress = "localhost";
                }
                return mIpAddress;
            }
            set 
            { 
                if (!string.IsNullOrEmpty(value))
                { 
                    mIpAddress = value; 
                } 
            }
        }

        /// <summary>
        /// Both accessors go straight to the statement manager, so one must exist first.
        /// </summary>
        public bool IsDocumentLocked
        {
            get { return mStatementManager.IsDocumentLocked; }
            set { mStatementManager.IsDocumentLocked = value; }
        }

        /// <summary>
        /// Builds an Audit entry from the given values without storing it or sending it anywhere.
        /// </summary>
        public IAudit GenerateAuditPoint(string formattedDateTime, string userId, string userNameLabel, string userName, string note)
        {
            return new Audit(formattedDateTime, userId, userNameLabel, userName, note);
        }

        /// <summary>
        /// Returns null, after reporting a QueryDataBase error with the exception's message, when
        /// the project fetch fails. The default project comes from the LastSelectedProject
        /// attributes saved by SaveProjectConfiguration and is not checked against the returned
        /// list, so it may be absent from that list.
        /// </summary>
        public IEnumerable<IGxPProject> GetProjectList(ILogOnRequestHandler iLogOnRequestHandler, out IGxPProject defaultProject)
        {
            defaultProject = null;

            List<IGxPProject> projectList;

            try
            {
                projectList = mDatabaseWebClient.GetProjectsForUser();
            }
            catch (Exception ex) when (ex is ApplicationException || ex is DatabaseWebClientException)
            {
                HandleWebClientException(ex, iLogOnRequestHandler, LogOnRequestHandlerErrorType.QueryDataBase);
                return null;
            }

            var configDoc = mConfigurationManager.LoadConfigFile();
            var selectedProjectNode = configDoc.SelectSingleNode("Configurations/Configuration/LastSelectedProject");

            // Both attributes must be present, otherwise no default is offered. A malformed
            // ProjectId makes Guid.Parse throw FormatException, which is not caught here.
            if (selectedProjectNode != null && selectedProjectNode.Attributes["ProjectId"] != null && selectedProjectNode.Attributes["ProjectName"] != null)
            {
                var lastProject         = new GxPProject();
                lastProject.ProjectId   = Guid.Parse(selectedProjectNode.Attributes["ProjectId"].Value);
                lastProject.ProjectName = selectedProjectNode.Attributes["ProjectName"].Value;
                defaultProject          = lastProject;
            }

            return projectList;
        }

        /// <summary>
        /// Needs a prior successful LogOnUser, because the new summary copies its user fields from
        /// mSessionSummary. On success it stores the completed summary, makes it the active session
        /// and calls Success. On failure it reports an error and leaves mSessions and the active id
        /// unchanged.
        /// </summary>
        public void SetProjectSelection(IGxPProject project, ILogOnRequestHandler iLogOnRequestHandler)
        {
            mGxPProject = project;
            ISessionSummary sessionSummary;

            try
            {
                if (OnlineState.IsOnline() == false)
                {
                    throw new ApplicationException(Properties.Resources.DatabaseConnectionFailuerError);
                }

                GxPRole gxpRoles = mDatabaseWebClient.GetRolesForUserAndProject(project.ProjectId);
                // Turns the same role permissions into a display string and a list of SMP enum
                // values. Any unrecognised permission name throws ApplicationException, which the
                // first catch reports as a LogOn error with the fixed connection-failure text.
                var permission = CreatePermissionString(gxpRoles.Permissions);
                var smpPermission = MapDatabaseWebClientPermissionToSmp(gxpRoles.Permissions);

                mSelectedGxPProjectGuid = project.ProjectId;
                mSelectedGxPRoleGuid = project.ProjectId;

                sessionSummary = new SessionSummary(mSessionSummary.GetUserId(),
                                                    mSessionSummary.GetUserName(),
                                                    smpPermission,
                                                    permission,
                                                    mSessionSummary.GetLogOnTime(),
                                                    mSessionSummary.GetUserGuid(),
                                                    mSessionSummary.GetUserToken(),
                                                    mGxPProject.ProjectId,
                                                    mGxPProject.ProjectName,
                                                    mSessionSummary.GetIsLdapUser());
            }
            catch (ApplicationException ex)
            {
                HandleWebClientException(ex, iLogOnRequestHandler, LogOnRequestHandlerErrorType.LogOn);
                return;
            }
            catch (Exception ex) when (ex is DatabaseWebClientException || ex is IndexOutOfRangeException)
            {
                HandleWebClientException(ex, iLogOnRequestHandler, LogOnRequestHandlerErrorType.Database);
                return;
            }

            // A failure to remember the project in the configuration file is only logged and does
            // not stop the selection.
            try
            {
                SaveProjectConfiguration(project);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            // An existing entry with the same id is overwritten, so selecting a project again
            // replaces the previous permissions for that session.
            var sessionId = sessionSummary.GetSessionId();
            if(!mSessions.ContainsKey(sessionId))
                mSessions.Add(sessionId, sessionSummary);
            else
                mSessions[sessionId] = sessionSummary;

            mActiveSession = sessionId;
            iLogOnRequestHandler.Success(sessionSummary);
        }

        /// <summary>
        /// Sends the GUIDs recorded by SetProjectSelection, which are Guid.Empty before any
        /// selection, together with the given permissions value. Failures are reported as Database
        /// errors; on success the handler is not called.
        /// </summary>
        public void SetSessionSelection(long smpAdminPermissions, ILogOnRequestHandler iLogOnRequestHandler)
        {
            try
            {
                mDatabaseWebClient.SetSessionProperties(mSelectedGxPProjectGuid, mSelectedGxPRoleGuid, smpAdminPermissions);
            }
            catch (Exception ex) when (ex is ApplicationException || ex is DatabaseWebClientException)
            {
                HandleWebClientException(ex, iLogOnRequestHandler, LogOnRequestHandlerErrorType.Database);
            }
        }

        /// <summary>
        /// Any exception is logged with its inner message, and the empty list created above is
        /// returned instead.
        /// </summary>
        public List<Tuple<Guid, string, string>> GetUserNames()
        {
            List<Tuple<Guid, string, string>> userCredentialsList = new List<Tuple<Guid, string, string>>();
            try
            {
                userCredentialsList = mDatabaseWebClient.GetUserNames();
            }
            catch (Exception ex)
            {
                string errorMessage = $"{ex.Message}";
                if (!String.IsNullOrEmpty(ex?.InnerException?.Message))
                {
                    errorMessage += $": {ex.InnerException.Message}";
                }
                LoggerFactory.Logger.Error($"{errorMessage}");
            }

            return userCredentialsList;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by mDisposed, so a second call does nothing. After disposal mSessions is null:
        /// VerifySessionId returns false and SetProjectSelection would throw when it reaches the
        /// dictionary.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (mDisposed)
                return;

            if (disposing)
            {
                mDatabaseFilePath = String.Empty;
                mSessions.Clear();
                mSessions = null;
                mAuditManager.OnAuditDataModified -= mAuditData_OnAuditDataModified;
                if (mStatementManager != null)
                    mStatementManager.OnStatementsDataModified -= mStatementData_OnStatementsDataModified;
                offlineTimeoutTimer?.Dispose();
                SystemEvents.TimeChanged -= SystemEvents_TimeChanged;
            }

            mDisposed = true;
        }

        private void mAuditData_OnAuditDataModified(object sender, EventArgs e)
        {
            OnGxPDataModified.Invoke(this, null);
        }

        private void mStatementData_OnStatementsDataModified(object sender, EventArgs e)
        {
            OnGxPDataModified.Invoke(this, null);
        }

        /// <summary>
        /// Logs the exception, then chooses the user-facing text by error type. LogOn always shows
        /// the connection-failure resource, Web, QueryDataBase and Database show the exception
        /// message, PasswordExpired shows its resource, and any other type shows GeneralError. The
        /// handler receives the same error type it was given.
        /// </summary>
        private void HandleWebClientException(Exception ex, ILogOnRequestHandler iLogOnRequestHandler, LogOnRequestHandlerErrorType errorType)
        {
            LogException(ex);
            string errorMessage = "";
            switch (errorType)
            {
                case LogOnRequestHandlerErrorType.LogOn:
                    errorMessage = Properties.Resources.DatabaseConnectionFailuerError;
                    break;

                case LogOnRequestHandlerErrorType.Web:
                case LogOnRequestHandlerErrorType.QueryDataBase:
                case LogOnRequestHandlerErrorType.Database:
                    errorMessage = ex.Message;
                    break;

                case LogOnRequestHandlerErrorType.PasswordExpired:
                    errorMessage = Properties.Resources.PasswordExpireFail;
                    break;

                default:
                    errorMessage = Properties.Resources.GeneralError;
                    break;
            }

            iLogOnRequestHandler.Error(errorMessage, errorType);
        }

        /// <summary>
        /// Builds "outer: inner" when an inner message exists, so outer "A" with inner "B" logs "A:
        /// B". For DatabaseWebClientException the request Uri is appended on a new line.
        /// </summary>
        private void LogException(Exception ex)
        {
            string errorMessage = $"{ex.Message}";
            if (!String.IsNullOrEmpty(ex?.InnerException?.Message))
            {
                errorMessage += $": {ex.InnerException.Message}";
            }
            if (ex is DatabaseWebClientException)
                errorMessage += $"{Environment.NewLine}{(ex as DatabaseWebClientException).Uri.ToString()}";
            LoggerFactory.Logger.Error($"{errorMessage}");
        }

        /// <summary>
        /// Walks the slash-separated path one element at a time, reusing the first matching child
        /// or appending a new element, and returns the deepest node. For "A/B" on an empty document
        /// it creates A, then B under it; the remaining path then becomes "", whose split yields an
        /// empty first element, which ends the loop.
        /// </summary>
        private XmlNode CreateConfigXmlPath(XmlDocument document, XmlNode parentNode, string path)
        {
            while (true)
            {
                var pathElements = path.Split('/');
                var element      = pathElements.First();

                if (string.IsNullOrEmpty(element))
                {
                    return parentNode;
                }

                // The element name is used as a relative XPath query, so only direct children with
                // that name are matched.
                var child = parentNode.SelectSingleNode(element);
                if (child == null)
                {
                    parentNode = parentNode.AppendChild(document.CreateElement(element));
                }
                else
                {
                    parentNode = child;
                }

                path = string.Join("/", pathElements.Skip(1).ToArray());
            }
        }

        /// <summary>
        /// Creates the LastSelectedProject element if it is missing, overwrites both attributes and
        /// saves the whole document. These are the values GetProjectList reads back as the default
        /// project.
        /// </summary>
        private void SaveProjectConfiguration(IGxPProject project)
        {
            const string projectPath = "Configurations/Configuration/LastSelectedProject";

            var configDoc = mConfigurationManager.LoadConfigFile();

            var projectNode = CreateConfigXmlPath(configDoc, configDoc, projectPath) as XmlElement;
            projectNode.SetAttribute("ProjectId", project.ProjectId.ToString());
            projectNode.SetAttribute("ProjectName", project.ProjectName);
            mConfigurationManager.SaveConfigFile(configDoc);
        }

        /// <summary>
        /// Appends each display text followed by a carriage return, so ["Read", "Sign"] gives
        /// "Read\rSign\r", keeping the trailing one. An empty list gives an empty string.
        /// </summary>
        private string CreatePermissionString(List<GxPPermissions> permissions)
        {
            var permissionString = string.Empty;
            foreach (GxPPermissions permission in permissions)
            {
                permissionString = permissionString + permission.DisplayText + "\r";
            }

            return permissionString;
        }

        /// <summary>
        /// Translates web service permission names into GxPAdminPermission values through this
        /// fixed table. Matching is exact and case-sensitive.
        /// </summary>
        private List<GxPAdminPermission> MapDatabaseWebClientPermissionToSmp(List<GxPPermissions> permissions)
        {
            var permissionMapping = new Dictionary<string, GxPAdminPermission>
            {
                { "Smp_SaveDataFiles", GxPAdminPermission.kOverwritePermission },
                { "Smp_ESignaturePermission", GxPAdminPermission.kESignaturePermission },
                { "Smp_ModifyEStatements", GxPAdminPermission.kModifyEStatements },
                { "Smp_ClearAuditPermission", GxPAdminPermission.kClearAuditPermission },
                { "Smp_ChangeAutosavePermission", GxPAdminPermission.kChangeAutosavePermission },
                { "Smp_ChangeGroupTableANdTmplatePermission", GxPAdminPermission.kChangeTableTmplPermission },
                { "Smp_ChangeReductionPermission", GxPAdminPermission.kChangeReductionPermission },
                { "Smp_UseInstSettingPermission", GxPAdminPermission.kUseInstSettingPermission },
                { "Smp_EditNotesPermission", GxPAdminPermission.kEditNotesPermission },
                { "Smp_ChangeWellMaskPermission", GxPAdminPermission.kChangeWellMaskPermission },
                { "Smp_ReadPlatePermission", GxPAdminPermission.kReadPlatePermission },
                { "Smp_DeletePlateDataPermission", GxPAdminPermission.kDeletePlateDataPermission },
                { "Smp_RemoveESignaturePermission", GxPAdminPermission.kRemoveESignaturePermission },
                { "Smp_SaveProtocolFilesPermission", GxPAdminPermission.kSaveProtocolP },
                { "Smp_ModifyGroupPropertiesPermission", GxPAdminPermission.kModifyGroupPropertiesP },
                { "Smp_ModifyGroupLayoutPermission", GxPAdminPermission.kModifyGroupLayoutP },
                { "Smp_LockSectionsPermission", GxPAdminPermission.kLockSectionsP },
                { "Smp_EditFormulaPermission", GxPAdminPermission.kEditFormulaP },
                { "Smp_FunctionEditor", GxPAdminPermission.kSmpFunctionEditor },
                { "Doc_AddFolder", GxPAdminPermission.kDocAddFolder },
                { "Doc_RenameFolder", GxPAdminPermission.kDocRenameFolder },
                { "Doc_MoveFolder", GxPAdminPermission.kDocMoveFolder },
                { "Doc_DeleteEmptyFolder", GxPAdminPermission.kDocDeleteEmptyFolder },
                { "Doc_HideUnhideFolder", GxPAdminPermission.kDocHideUnhideFolder },
                { "Doc_RenameDocument", GxPAdminPermission.kDocRenameDocument },
                { "Doc_MoveDocument", GxPAdminPermission.kDocMoveDocument },
                { "Doc_DeleteDocument", GxPAdminPermission.kDocDeleteDocument },
                { "Doc_UnlockDocument", GxPAdminPermission.kDocUnlockDocument },
                { "Smp_CreateComplianceData", GxPAdminPermission.kCreateComplianceData },
                { "Doc_SetToBeReviewed", GxPAdminPermission.kDocSetToBeReviewed },
                { "Doc_SetReviewed", GxPAdminPermission.kDocSetReviewed },
                { "Doc_SetToBeApproved", GxPAdminPermission.kDocSetToBeApproved },
                { "Doc_SetApproved", GxPAdminPermission.kDocSetApproved },
                { "Doc_SetCanceled", GxPAdminPermission.kDocSetCanceled },
                { "Doc_SetReleased", GxPAdminPermission.kDocSetReleased },
                { "Doc_SetOutdated", GxPAdminPermission.kDocSetOutdated },
                { "Doc_OpenInWork", GxPAdminPermission.kDocOpenInWork },
                { "Doc_OpenInProgress", GxPAdminPermission.kDocOpenInProgress },
                { "Doc_OpenToBeReviewed", GxPAdminPermission.kDocOpenToBeReviewed },
                { "Doc_OpenReviewed", GxPAdminPermission.kDocOpenReviewed },
                { "Doc_OpenToBeApproved", GxPAdminPermission.kDocOpenToBeApproved },
                { "Doc_OpenApproved", GxPAdminPermission.kDocOpenApproved },
                { "Doc_OpenReleased", GxPAdminPermission.kDocOpenReleased },
                { "Doc_OpenOutdated", GxPAdminPermission.kDocOpenOutdated },
                { "Doc_OpenCanceled", GxPAdminPermission.kDocOpenCanceled },
                { "Doc_OpenImported", GxPAdminPermission.kDocOpenImported },
                { "Smp_UnlockLockInstrument", GxPAdminPermission.kUnlockLockInstrument },
                { "Smp_ChangeAutoExportPermission", GxPAdminPermission.kChangeAutoExportPermission },
                { "Smp_DocImportLegacy", GxPAdminPermission.kDocImportLegacy },
                { "Smp_DocExportLegacy", GxPAdminPermission.kDocExportLegacy },
                { "Smp_RemoveUserESignaturePermission", GxPAdminPermission.kRemoveUserSignaturePermission },
                { "Smp_EditPrintOptionsPermission", GxPAdminPermission.kEditPrintOptionsPermission },
                { "Smp_CanRunSimulation", GxPAdminPermission.kCanRunSimulation }
            };

            // Any single unmapped name makes the whole call throw instead of returning a partial
            // list. For example, ["Smp_ReadPlatePermission", "X"] logs "X" and throws
            // ApplicationException.
            var permissionNames = permissions.Select(x => x.Name).ToList();
            var mappedPermissionNames = permissionMapping.Select(x => x.Key).ToList();
            var unknownPermissionNames = permissionNames.Except(mappedPermissionNames).ToArray();

            if (unknownPermissionNames.Any())
            {
                LoggerFactory.Logger.Error($"Unknown permissions from GxP Admin Web Service: {string.Join(", ", unknownPermissionNames)}");
                throw new ApplicationException("Unknown permissions from GxP Admin Web Service");
            }

            // Keeps the input order and any duplicates: ["Doc_MoveDocument",
            // "Smp_ReadPlatePermission"] becomes [kDocMoveDocument, kReadPlatePermission].
            return permissionNames.Select(x => permissionMapping[x]).ToList();
        }

        /// <summary>
        /// Returns the same configuration manager instance the plugin itself reads and writes.
        /// </summary>
        public IConfigurationManager GetConfiguration()
        {
            return mConfigurationManager;
        }
    }
}
