/*
 * Wraps a REST web service for login, credential checks, projects, roles, user names, audit
 * entries and session settings, using RestSharp with a bearer token captured at login. Most calls
 * build a request through _createRequest, which attaches the stored token and a configured
 * timeout. They then run it through _Execute, which pings the server via IsAlive, retries non-OK
 * replies and turns failures into exceptions. Every request ends in GetResponse, which serialises
 * access to one static RestClient and may append a log line. Connection state is cached in mState
 * and refreshed by IsWebServiceOnline; a change raises OnNetworkChangeEventHandler with an icon
 * and tooltip, and an unreachable server starts a timer that keeps probing until the state
 * changes.
 */
using RestSharp;
using RestSharp.Serialization.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows.Media.Imaging;
using GALRARIX.GxPInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin.Properties;
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse;
using GALRARIX.SoftMaxProGxPInterface;
using RestSharp.Authenticators;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    /// <summary>
    /// Token, user id, connection state and timer belong to each instance, but the RestClient is
    /// static and shared by all instances, so Login's base-URL change affects every instance.
    /// </summary>
    public class DatabaseWebClient : IDatabaseWebClient
    {
        /// <summary>
        /// Filled only by _CreateBaseUrl from the configuration's BaseWebUrl (via Login,
        /// GetAdminContact and WebServiceOnline); it stays null until then. _Execute receives it
        /// only for its localhost check.
        /// </summary>
        private string _baseUrl;
        private IConfigurationManager mConfigurationManager;
        /// <summary>
        /// Written before timed operations; TraceTime has an empty body, so no member of this class
        /// reads it back.
        /// </summary>
        private DateTime mStart;

        /// <summary>
        /// Set from the login response and sent by _createRequest as the Bearer header; before
        /// Login it is null, which makes the header just "Bearer ".
        /// </summary>
        private string AuthToken { get; set; }
        /// <summary>
        /// Kept as the raw string from the login response and sent as a query parameter by later
        /// calls, so those calls need a prior Login.
        /// </summary>
        private string UserId { get; set; }

        //Time between checking ConnectionState again
        private static int mTimeShift = 3;
        /// <summary>
        /// Static and lazily created by the Client property, so every instance shares one client
        /// and one base URL; GetResponse locks on it.
        /// </summary>
        private static RestClient mClient = null;

        /// <summary>
        /// Setting it true restarts mTimer, so the next ping tick is a full interval away while a
        /// request is in flight; PingTimer_Elapsed skips its probe while it is true.
        /// </summary>
        private bool IsInCommunication {
            get { return _isInCommuniction; }
            set {
                if (value){
                    mTimer?.Stop();
                    mTimer?.Start();
                }
                _isInCommuniction = value;
            }
        }

        /// <summary>
        /// Created on the first StartPingCycles call with the configured StayAliveTimer interval,
        /// then reused.
        /// </summary>
        private System.Timers.Timer mTimer = null;
        private bool _isInCommuniction = false;
        public event EventHandler<NetworkEventArgs> OnNetworkChangeEventHandler = null;
        /// <summary>
        /// Starting as UnknownError forces IsApiCallNeccessary to query the server on the first
        /// check.
        /// </summary>
        private ConnectionState mState = ConnectionState.UnknownError;
        /// <summary>
        /// Initialised mTimeShift seconds in the past, so the throttle window in
        /// IsApiCallNeccessary has already expired at construction.
        /// </summary>
        private DateTime mLastCheckOnlineTime = DateTime.Now.Add(new TimeSpan(0, 0, -mTimeShift));

        /// <summary>
        /// Subscribes to NetworkStatus.AvailabilityChanged so that availability changes force a
        /// fresh state check and event; _CreateBaseUrl returns early when the configuration manager
        /// is null.
        /// </summary>
        public DatabaseWebClient(IConfigurationManager configurationManager)
        {
            mConfigurationManager = configurationManager;
            NetworkStatus.AvailabilityChanged += NetworkStatus_AvailabilityChanged;
        }

        ~DatabaseWebClient()
        {
            // Removes the handler added in the constructor.
            NetworkStatus.AvailabilityChanged -= NetworkStatus_AvailabilityChanged;
        }

        private void NetworkStatus_AvailabilityChanged(object sender, EventArgs e)
        {
            // Passing true makes the event fire even when the state has not changed.
            IsWebServiceOnline(true);
        }


        // database login method
        public WebClientReturn.GxPLogin Login(string username, string userPassword, string softwareVersion, string computerName, int timeShiftLocal)
        {
            // Re-reads the base URL from configuration before every login.
            _CreateBaseUrl();

            // Login can be executed on different SMP thus the base URL has to be changed
            Client.BaseUrl = new Uri(_baseUrl);

            RestRequest request = new RestRequest("auth/login", Method.POST);
            // The anonymous-type property names become the JSON keys, so the password goes out
            // under "password" and the other values under their own names.
            request.AddJsonBody(new
            {
                username, password = userPassword, softwareVersion = Utilities.GetSoftwareNameAndVersionJson(), workstation = computerName, webAddress = mConfigurationManager.WebAddress, timeShiftLocal
            });
            // _Execute pings first and throws on connection failure, 401 or any other non-OK
            // status, so the following lines run only after an OK reply.
            WebClientResponse.LoginJsonResponse loginJsonResponse = _Execute<WebClientResponse.LoginJsonResponse>(request);

            // Stored on the instance so every later request built by _createRequest carries this
            // session.
            AuthToken = loginJsonResponse.Token;
            UserId = loginJsonResponse.UserId;
            string adminContactInfo = SantizeAdminContactInfo(loginJsonResponse.ContactInfo);
            // Guid.Parse throws if UserId is null or not a GUID, after the token has already been
            // stored.
            return new WebClientReturn.GxPLogin(loginJsonResponse.User.FullName, adminContactInfo, Guid.Parse(UserId), AuthToken, loginJsonResponse.PasswordChangeRequired, loginJsonResponse.User.isLdap, loginJsonResponse.User.LogonName);
        }

        /// <summary>
        /// Unhooks the handler and disables the timer but keeps the instance, so StartPingCycles
        /// can reuse it.
        /// </summary>
        private void StopPingCycles()
        {
            if(mTimer != null) {
                mTimer.Elapsed -= PingTimer_Elapsed;
                mTimer.Enabled = false;
            }
        }

        private void StartPingCycles()
        {
            if(mTimer == null) {
                mTimer = new System.Timers.Timer();
                mTimer.Interval = mConfigurationManager.StayAliveTimer;
            }
            // Removing the handler before adding it keeps a single subscription; three
            // WebserverNotReachable reports in a row still give one probe per tick.
            mTimer.Elapsed -= PingTimer_Elapsed;
            mTimer.Elapsed += PingTimer_Elapsed;
            mTimer.Enabled = true;
        }

        /// <summary>
        /// Disables the timer during the handler so a slow probe cannot overlap the next tick.
        /// While a request is in flight it only re-arms; otherwise it probes with
        /// IsWebServiceOnline(true), stops cycling once the state is anything but
        /// WebserverNotReachable, and otherwise re-arms to try again.
        /// </summary>
        private void PingTimer_Elapsed(object sender, ElapsedEventArgs e) {
            mStart = DateTime.Now;
            mTimer.Enabled = false;
            if (IsInCommunication) {
                TraceTime("IsInCommunication");
                mTimer.Enabled = true;
            } else {
                TraceTime("PingTimer_Elapsed");
                ConnectionState state = IsWebServiceOnline(true);
                if (state != ConnectionState.WebserverNotReachable) {
                    StopPingCycles();
                } else mTimer.Enabled = true;
            }
        }

        // After password change user needs to log in again so no need to update user
        // users/changePassword
        public void ChangePassword(string oldpassword, string newpassword)
        {
            RestRequest request = _createRequest("/users/changePassword", Method.PUT);
            request.AddJsonBody(new
            {
                oldPassword = oldpassword,
                newPassword = newpassword
            });
            // Calls GetResponse directly rather than _Execute, so there is no ping, no retry and
            // no IsInCommunication change, and the status checks below are done here.
            IRestResponse response = GetResponse(request);
            // A 401 gets the Unauthorized error type so callers can tell it apart from other
            // failures, which get PasswordChangeFailed.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                string errorMessage = _GetResponseError(response);
                throw new DatabaseWebClientException(errorMessage, DatabaseWebClientErrorType.Unauthorized, response.ResponseUri);
            }
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                string errorMessage = _GetResponseError(response);
                throw new DatabaseWebClientException(errorMessage, DatabaseWebClientErrorType.PasswordChangeFailed, response.ResponseUri);
            }
            // An OK reply still fails unless the raw body is exactly the text true; the comparison
            // is ordinal, so "TRUE" or "true" with a trailing newline is rejected.
            if (!string.Equals(response.Content, "true"))
            {
                throw new DatabaseWebClientException("Password change not accepted.", DatabaseWebClientErrorType.PasswordChangeFailed, response.ResponseUri);
            }
        }

        public WebClientReturn.GxPVerifyLogin VerifyLogin (string username, string password)
        {
            // VerifyLogin, VerifySign and VerifyUnsign share VerifyAuthentication; only the
            // endpoint differs.
            return VerifyAuthentication("/auth/verifyLogin", username, password);
        }

        // logout method
        // /session/logout
        public void Logout()
        {
            // Ping has to be stopped before Logout otherwise it would restore the user state right after logging out
            StopPingCycles();

            RestRequest request = _createRequest("/session/logout", Method.POST);
            // Standard error parsing applies, so a failed logout throws even though pinging has
            // already stopped.
            _Execute(request,true,_baseUrl);
        }

        // gets a list of projects for a specific user
        // /projects/getProjectsForUser
        public List<IGxPProject> GetProjectsForUser()
        {
            // Refreshes and broadcasts the connection state before loading projects; the returned
            // state is not inspected, so an offline server still surfaces as an exception from
            // _Execute below.
            IsWebServiceOnline(true);

            RestRequest request = _createGetRequest("projects/getProjectsForUser");
            request.AddQueryParameter("guid", UserId);
            WebClientResponse.GetProjectsForUserJsonResponse getProjectsForUserJsonResponse = _Execute<WebClientResponse.GetProjectsForUserJsonResponse>(request);

            // since the response is json the results have be parsed.
            List<IGxPProject> projects = new List<IGxPProject>();

            // Internal projects are dropped; for example, three returned projects with one
            // internal yield a list of two.
            foreach (var project in getProjectsForUserJsonResponse.Projects)
            {
                // check if the project is internal. If it is don't add it to the list
                if (project.Internal)
                    continue;

                // Guid.Parse throws on a malformed project guid, which aborts the whole list.
                projects.Add(new WebClientReturn.GxPProject
                {
                    ProjectId = Guid.Parse(project.Guid),
                    ProjectName = project.Name,
                    RoleName = project.RoleName
                });
            }
            
            return projects;
        }
        
        // method to return a list of audit entries for a specific document.
        // audit/document
        public List<AuditEntryListResponse> GetListOfAuditEntries(string documentGuid)
        {
            RestRequest request = _createGetRequest("audit/document");
            // The audit query overrides the GeneralTime timeout set by _createRequest with its own
            // configured value.
            request.Timeout = mConfigurationManager.GetAuditTime;
            request.AddQueryParameter("id", documentGuid);
            return _Execute<List<AuditEntryListResponse>>(request);

        }

        // method to return the role and its permissions for a specific project. So the client knows what the user can do with the received project
        // permissions/getRolesForUserAndProject
        public WebClientReturn.GxPRole GetRolesForUserAndProject(Guid projectId)
        {
            RestRequest request = _createGetRequest("permissions/getRolesForUserAndProject");
            request.AddQueryParameter("userGuid", UserId);
            request.AddQueryParameter("projectGuid", projectId.ToString());

            GetRolesForUserAndProjectJsonResponse response = _Execute<GetRolesForUserAndProjectJsonResponse>(request);
            // Default result with an empty permission list and Guid.Empty as role, returned when
            // no role is present.
            var rolesAndPermissions = new WebClientReturn.GxPRole()
            {
                Permissions = new List<WebClientReturn.GxPPermissions>(),
                RoleGuid = new Guid(),
            };
            List<GetRolesForUserAndProjectPermissions> permissions;
            try
            {
                // Only the first role is used; a null response, null Roles or an empty list
                // returns the default.
                var roles = response?.Roles?.FirstOrDefault();
                if (roles == null)
                {
                    return rolesAndPermissions;
                }
                permissions = roles.Permissions;
                // A null role guid makes Guid.Parse throw ArgumentNullException, which the catch
                // below turns into the default result; a malformed guid throws FormatException,
                // which is not caught here.
                rolesAndPermissions.RoleGuid = Guid.Parse(roles.Guid);
            }
            catch (ArgumentNullException)
            {
                return rolesAndPermissions;
            }
            try
            {
                // A null permission list or entry raises NullReferenceException, which is rethrown
                // as DatabaseWebClientException, so the role guid set above never reaches the
                // caller.
                foreach (var permission in permissions)
                {
                    rolesAndPermissions.Permissions.Add(new WebClientReturn.GxPPermissions(permission.Guid, permission.Name, permission.Description, permission.DisplayText));
                }
            }
            catch (Exception e) when ( e is NullReferenceException || e is ArgumentNullException)
            {
                string errorMessage = string.Format("Invalid response: {0}", e.Message);
                throw new DatabaseWebClientException(errorMessage, new Uri(request.Resource));
            }
            
            return rolesAndPermissions;
        }

        // method to return guid, user name and full name of the users
        // users/getNames
        public List<Tuple<Guid,string,string>> GetUserNames()
        {
            RestRequest request = _createGetRequest("/users/getNames");

            var users = _Execute<List<UsersGetNamesResponse>>(request);

            // Each response item becomes a tuple of guid, user name and full name, in that order.
            var result = users.Select(x => new Tuple<Guid, string, string>(x.Guid,x.UserName,x.FullName)).ToList();

            return result;
        }

        // gets the lock timeout from the server
        // /maintenance/settings/lockTimeout
        public int GetLockTimeout()
        {
            RestRequest request = _createGetRequest("/maintenance/settings/lockTimeout");
            LockTimeoutResponse response = _Execute<LockTimeoutResponse>(request);
            int lockTimeout = response.Value;
            // An inactive setting reports 0; for example, Value 30 with IsActive false returns 0.
            if (!response.IsActive)
            {
                lockTimeout = 0;
            }
            return lockTimeout;
        }

        /// <summary>
        /// Sends no Authorization header, so it does not depend on a login token. standardError is
        /// false, so on a failed status the message is built from the status and URI instead of
        /// being parsed from the body.
        /// </summary>
        public string GetAdminContact()
        {
            // The Authorization header is not required
            RestRequest request = new RestRequest("/auth/contactInfo", Method.GET);
            // Refreshes _baseUrl from configuration first so the localhost check in _Execute sees
            // the configured address.
            _CreateBaseUrl();
            string baseUrl = _baseUrl;
            IRestResponse response = _Execute(request,false,baseUrl);
            string adminContactInfo = string.Empty;
            if (response.IsSuccessful)
            {
                adminContactInfo = SantizeAdminContactInfo(response.Content);
            }
            return adminContactInfo;
        }

        public void SetSessionProperties(Guid projectGuid, Guid roleGuid, long permissions)
        {
            RestRequest request = _createRequest("/session/setProperties", Method.POST);
            request.AddJsonBody(new
            {
                projectGuid,
                roleGuid,
                permissions
            });
            // Non-OK statuses already throw inside _Execute; the IsSuccessful check is a second
            // guard with the GeneralError type.
            var response = _Execute(request, true, _baseUrl);
            if (!response.IsSuccessful)
            {
                throw new DatabaseWebClientException("Failed to set session properties", DatabaseWebClientErrorType.GeneralError, response.ResponseUri);
            }
        }

        // used for creating an audit entry.
        // audit/writeEntry
        public void WriteAuditEntry(String eventType, String eventMessage, String comment, String commentedEntryId, String itemGuid)
        {
            mStart = DateTime.Now;
            TraceTime("Start WriteAuditEntry");
            try
            {
                RestRequest request = _createRequest("/audit/writeEntry", Method.POST);
                // Audit writes use the AuditEntryTime timeout instead of GeneralTime.
                request.Timeout = mConfigurationManager.AuditEntryTime;
                request.AddHeader("Content-type", "application/json");
                request.AddJsonBody(new {eventType, eventMessage, itemGuid, comment, commentedEntryId});
                _Execute(request, true, _baseUrl);
            }
            catch (Exception ex)
            {
                TraceTime("Error writing AuditEntry: " + ex.Message);
                // Rethrows after tracing; the finally block still traces the end.
                throw ex;
            }
            finally
            {
                TraceTime("End WriteAuditEntry");
            }
        }

        // used for creating an audit entries in bulk.
        // audit/writeImportEntries
        public int WriteBulkAuditEntry(IEnumerable<string> audits, string itemGuid)
        {
            RestRequest request = _createRequest("/audit/writeImportEntries", Method.POST);
            // Bulk import uses the DataTime timeout, and the entries are sent as one JSON array
            // under "entries".
            request.Timeout = mConfigurationManager.DataTime;
            request.AddHeader("Content-type", "application/json");
            request.AddJsonBody(new
            {
                documentGuid=itemGuid,
                entries=audits
            });
            var response = _Execute<BulkImportResponse>(request);
            // Returns the integer entries field of the server's reply.
            return response.entries;
        }


        // used when signing documents/steps
        public WebClientReturn.GxPVerifyLogin VerifySign(string username, string password)
        {
            return VerifyAuthentication("/auth/verifySign", username, password);
        }

        // used when unsigning documents/steps
        public WebClientReturn.GxPVerifyLogin VerifyUnsign(string username, string password)
        {
            return VerifyAuthentication("/auth/verifyUnsign", username, password);
        }

        /// <summary>
        /// Refreshes the base URL and asks the server for a status code. Because the resource
        /// contains connectionStatus, _Execute makes a single attempt instead of retrying. Any
        /// exception, including a failed ping, gives Offline.
        /// </summary>
        public ConnectionState WebServiceOnline() {
            mStart = DateTime.Now;
            try
            {
                _CreateBaseUrl();
                RestRequest request = _createGetRequest("/system/connectionStatus");
                request.Timeout = mConfigurationManager.ConnectionStateTime;
                var connectState = _Execute<int>(request);
                // Only values 1 through 7 are cast to ConnectionState; a reply of 0 or 8 gives
                // UnknownError.
                if(connectState > 0 && connectState < 8) {
                    return (ConnectionState)connectState;
                }
                return ConnectionState.UnknownError;
            }
            catch (Exception)
            {
                return ConnectionState.Offline;
            }
            finally
            {
                TraceTime("ConnectionState");
            } 
        }

        private string GetTooltipForState(ConnectionState state) {
            // Online is tested before in-sync; a state matching neither gets the offline tooltip.
            if(state.IsOnline())
                return Resources.OnlineStateImageToolTip;
            else if (state.IsInSync())
                return Resources.SyncStateImageToolTip;
            else
                return Resources.OfflineStateImageToolTip; 
        }

        private BitmapSource GetIconForState(ConnectionState state) {
            // Builds a new image on each call, with the same online, in-sync, other order as the
            // tooltip.
            if(state.IsOnline())
                return new BitmapImage(new Uri("/SoftMaxProApp;component/Resources/online.png", UriKind.RelativeOrAbsolute));
            else if (state.IsInSync())
                return new BitmapImage(new Uri("/SoftMaxProApp;component/Resources/insync.png", UriKind.RelativeOrAbsolute));
            else
                return new BitmapImage(new Uri("/SoftMaxProApp;component/Resources/offline.png", UriKind.RelativeOrAbsolute));
        }

        private bool IsApiCallNeccessary() {
            //To optimize methods like executing validation rules and get the current image for status-bar, they won't cause calls to the WebServiceOnline-method as long above time has passed.
            if(mLastCheckOnlineTime.Add(new TimeSpan(0, 0, mTimeShift)) > DateTime.Now && mState != ConnectionState.UnknownError)
                return false;
            return true;
        }

        //Public methode - changes and set the connectionState property and image fpr status_bar
        public ConnectionState IsWebServiceOnline(bool reThrow) {
            ConnectionState state = IsApiCallNeccessary() ? WebServiceOnline() : mState;
            if(state != mState || reThrow) {
                mState = state;
                OnNetworkStatusChanged(state);
            }
            mLastCheckOnlineTime = DateTime.Now;
            return mState;
        }

        /// <summary>
        /// Also called directly by _Execute on 410 or 500, which raises the event and starts ping
        /// cycles without updating mState.
        /// </summary>
        private void OnNetworkStatusChanged(ConnectionState newState) {
            var eventArg = new NetworkEventArgs(newState, GetIconForState(newState), GetTooltipForState(newState));
            OnNetworkChangeEventHandler?.Invoke(this, eventArg);
            if(newState == ConnectionState.WebserverNotReachable)
                StartPingCycles();
        }

        private RestRequest _createGetRequest(string resource)
        {
            return _createRequest(resource, Method.GET);
        }
        private RestRequest _createRequest(string resource,Method method)
        {
            // Every request built here uses JSON format, the GeneralTime timeout (callers may
            // override it) and the bearer token from login.
            RestRequest request = new RestRequest(resource, method) { RequestFormat = DataFormat.Json };
            request.Timeout = mConfigurationManager.GeneralTime;
            request.AddHeader("Authorization", "Bearer " + AuthToken);
            return request;
        }

        // Generic execute method
        private T _Execute<T>(RestRequest request) where T : new()
        {
            // The non-generic overload validates the status first; then the body is deserialised
            // with RestSharp's JsonDeserializer. The new() constraint admits any type with a
            // parameterless constructor, including int and List types.
            IRestResponse response = _Execute(request,true,_baseUrl);
            var deserializer = new JsonDeserializer();
            return deserializer.Deserialize<T>(response);
        }

        /// <summary>
        /// Central request path. The baseUrl argument only decides whether to ping first, since a
        /// URL containing localhost skips IsAlive; the request itself goes to the shared Client's
        /// BaseUrl.
        /// </summary>
        private IRestResponse _Execute(RestRequest request, bool standardError, string baseUrl)
        {
            IRestResponse response;
            if (!baseUrl.ToLowerInvariant().Contains("localhost") && !IsAlive)
            {
                IsInCommunication = false;
                string connectionErrorMessage = string.Format("Error with connection to the server. BaseURL: {0}", baseUrl);
                ApplicationException connectionException = new ApplicationException(connectionErrorMessage);
                throw connectionException;
            }
            IsInCommunication = true;
            //We retry the call up to 3 times
            var counter = 3;
            // counter starts at 3 and is post-decremented, so a call that keeps failing runs four
            // times, the condition seeing 3, 2, 1 and 0. An OK or 401 reply ends the loop at once,
            // and connectionStatus requests break after one attempt.
            do {
                response = GetResponse(request);
                // Every 410 or 500 reply raises the unreachable event and starts ping cycles,
                // including attempts that are then retried.
                if(response.StatusCode == System.Net.HttpStatusCode.Gone || response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    OnNetworkStatusChanged(ConnectionState.WebserverNotReachable); //Database can change to sync or sharefolder mode if serviceHub is shutdown suddenly (e.g. Powerloss).
                if(request.Resource.Contains("connectionStatus")) {
                    break;
                }
            } while((counter-- > 0) && (response.StatusCode != System.Net.HttpStatusCode.OK) && response.StatusCode != System.Net.HttpStatusCode.Unauthorized);
            IsInCommunication = false;
            //RestSharp do not thorow any error if the baseURL is incorrect error is only in response.ErrorException
            if (response.ErrorException != null)
            {
                ApplicationException ex = new ApplicationException("Error with connection to the server", response.ErrorException);
                throw ex;
            }
            // A 404 is reported with the URI and raw body as an ApplicationException, not a
            // DatabaseWebClientException.
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                //handle by plugin
                var errorMessage = string.Format("Error with request {0}:{1}{2}", response.ResponseUri, Environment.NewLine, response.Content);
                throw new ApplicationException(errorMessage);
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                string errorMessage = string.Format("User is not authorized. {0}",response.ResponseUri);
                // standardError true replaces the generic text with the message field parsed from
                // the JSON error body.
                if (standardError)
                {
                    errorMessage = _GetResponseError(response);
                }
                throw new DatabaseWebClientException(errorMessage,response.ResponseUri);
            }
            // Any other non-OK status throws, including other 2xx codes such as 201 or 204.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                string errorMessage = string.Format("Received error {0}. {1}",response.StatusCode,response.ResponseUri);
                if (standardError)
                {
                    errorMessage = _GetResponseError(response);
                }
                throw new DatabaseWebClientException(errorMessage,response.ResponseUri);
            }
            return response;
        }

        // A special execute method for the verifyLogin call
        private AuthVerifyLoginResponse _ExecuteVerifyLogin(RestRequest request)
        {
            // Unlike _Execute, this pings regardless of host, makes one attempt and does not check
            // the status code; the body is deserialised whatever the status.
            if (!IsAlive)
            {
                string connectionErrorMessage = string.Format("Error with connection to the server. BaseURL: {0}",_baseUrl);
                ApplicationException connectionException = new ApplicationException(connectionErrorMessage);
                throw connectionException;
            }
            IsInCommunication = true;
            IRestResponse response = GetResponse(request);
            IsInCommunication = false;
            //RestSharp do not thorow any error if the baseURL is incorrect error is only in response.ErrorException
            if (response.ErrorException != null)
            {
                ApplicationException ex = new ApplicationException("Error with connection to the server", response.ErrorException);
                throw ex;

            }
            try
            {
                var deserializer = new JsonDeserializer();
                return deserializer.Deserialize<AuthVerifyLoginResponse>(response);
            }
            catch (Exception e)
            {
                // Deserialisation failures are wrapped as connection errors, with the original
                // exception as inner exception.
                throw new ApplicationException("Error with connection to the server", e);
            }
        }

        private string _GetResponseError(IRestResponse response)
        {
            var deserializer = new JsonDeserializer();
            ErrorJsonResponse e = deserializer.Deserialize<ErrorJsonResponse>(response);
            // Reads only the message field of a JSON error body; formatting through {0} turns a
            // null message into an empty string.
            return string.Format("{0}", e.message);
        }

        private void _CreateBaseUrl()
        {
            //If the web asmx Addin is used the Client code is used without a config manager in DesktopClientPlugin.TestConnection()
            if (mConfigurationManager == null)
                return;
            // Overwrites any previous value, so a configuration change is picked up by the next
            // caller of this method.
            _baseUrl = mConfigurationManager.BaseWebUrl;
        }


        #region General

        /// <summary>
        /// Has an empty body, so the trace calls throughout the class have no effect.
        /// </summary>
        protected void TraceTime(string description) {
        }
        protected RestClient Client {
            get {
                // Built once from the current _baseUrl; later changes to _baseUrl reach it only
                // through Login, which sets BaseUrl explicitly. new Uri throws if _baseUrl is
                // still null at first use.
                return mClient ?? (mClient = new RestClient(new Uri(_baseUrl)));
            }
        }

        //Now WebServiceOnline call and rest the other calls (after login) do not interfere. 
        public bool IsAlive
        {
            // Each read sends a GET to /common/ping with the PingTime timeout through GetResponse;
            // a successful status returns true, and any other status or an exception returns
            // false. _Execute reads it before each call, so every request costs an extra round
            // trip.
            get
            {
                mStart = DateTime.Now;
                try
                {
                    var request = new RestRequest("/common/ping", Method.GET);
                    request.Timeout = mConfigurationManager.PingTime;
                    var response = GetResponse(request, "End Ping");
                    if(response.IsSuccessful) {
                        return true;
                    }
                    TraceTime("End Ping False: " + response.Content + "/" + response.ResponseStatus);
                    return false;

                }
                catch (Exception ex)
                {
                    TraceTime("Error Ping Error: " + ex.Message);
                    return false;
                }
            }
        }
        // ContactInfo contains escaped line breaks and quotes
        // This method turns it into a multiline string
        private string SantizeAdminContactInfo(string originalAdminContact)
        {
            // The text "Call\nIT", including its quotes and a literal backslash-n, becomes Call, a
            // newline, then IT. A null input throws NullReferenceException.
            string adminContactInfo = originalAdminContact;
            
            adminContactInfo = adminContactInfo.Replace("\\n", System.Environment.NewLine);
            adminContactInfo = adminContactInfo.Replace("\"", "");
            return adminContactInfo;

        }

        private WebClientReturn.GxPVerifyLogin VerifyAuthentication(string url, string username, string password)
        {
            // Sends the credentials together with the session's bearer token and returns only the
            // success flag and error message.
            RestRequest request = _createRequest(url, Method.POST);
            request.AddJsonBody(new
            {
                username,
                password
            });
            WebClientResponse.AuthVerifyLoginResponse response = _ExecuteVerifyLogin(request);
            return new WebClientReturn.GxPVerifyLogin(response.Success, response.ErrorMessage);
        }


        /// <summary>
        /// Every request path ends here. The lock on the shared client serialises calls across
        /// threads and instances, so a slow request delays the ping timer and other callers;
        /// logging runs inside the lock.
        /// </summary>
        protected IRestResponse GetResponse(IRestRequest request, string traceName = "") {
            mStart = DateTime.Now;
            lock(Client) {
                IRestResponse response = Client.Execute(request);
                TraceTime(string.IsNullOrEmpty(traceName) ? "WebStore " + request.Resource + ": " : traceName);
                CreateLogEntry(response);
                return response;
            }
        }

        /// <summary>
        /// Resources.LogFilePath is appended by plain concatenation, not Path.Combine, so any path
        /// separator must be part of that resource.
        /// </summary>
        private string logfilename = Environment.GetFolderPath(
              Environment.SpecialFolder.CommonApplicationData) + Resources.LogFilePath;

        /// <summary>
        /// Writes one tab-separated line per response when ActivateDatabaseLogging is on; otherwise
        /// it returns before touching the request.
        /// </summary>
        private void CreateLogEntry(IRestResponse response) {

            if(!mConfigurationManager.ActivateDatabaseLogging) return;
            bool hasCredentials = response.Request.Resource.Contains("auth/") || response.Request.Resource.Contains("changePassword");
            // Authorization headers are never logged, and for auth/ and changePassword resources
            // the request body parameters are left out too.
            var loggedParameters = response.Request.Parameters.Where(p => !"Authorization".Equals(p.Name, StringComparison.OrdinalIgnoreCase) && !(hasCredentials && p.Type == ParameterType.RequestBody)).ToList();
            string strParams = loggedParameters.Count > 0 ? String.Join(", ", loggedParameters) : "";
            // For resources containing setItem the parameter text gets one trailing space.
            if(response.Request.Resource.Contains("setItem")) strParams += " ";
            string body = response.Request.RootElement != null ? response.Request.RootElement : "";
            string properties = "";
            MemoryStream stream = new MemoryStream();
            foreach(var file in response.Request.Files) {
                // Only a file named documentProperties is written out and decoded as UTF-8 into
                // the properties column.
                if (!"documentProperties".Equals(file.FileName)) continue;
                    file.Writer(stream);
                    byte[] data = stream.ToArray();
                    properties = new UTF8Encoding().GetString(data);
            }

            // The response content is omitted for the same credential-bearing resources.
            string content = hasCredentials ? "" : response.Content;
            // The timestamp uses the round-trip "O" format, and the status code appears both near
            // the start and before the content.
            string line = DateTime.Now.ToString("O") + "\tR:" + response.StatusCode + "\t" + response.Request.Method + "\t" + response.Request.Resource + "\tParams: \t" + strParams + "\t" + body + "\t" + properties + "\t";
            line += "R: " + response.StatusCode + "\t" + content + "\n";
            try {
                // Write errors are swallowed, so a failed file write does not fail the request.
                File.AppendAllText(logfilename, line);
            }
            catch(Exception) {

            }
        }
        #endregion

    }
}
