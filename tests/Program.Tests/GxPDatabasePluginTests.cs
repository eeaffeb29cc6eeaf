/*
 * Tests the database-backed GxP plug-in at three levels. ConfigurationFileManager reads its XML
 * file or creates a default one. DatabaseWebClient is pointed at a local port that nothing listens
 * on. The plug-in's log-on, project, permission and audit logic runs over ScriptedWebClient. Each
 * test instance gets its own temp folder, created in the constructor and deleted recursively in
 * Dispose, so configuration files never carry over between tests. LoggedOnPlugin follows the order
 * the plug-in needs: log on first, then select a project, and it is the project selection that
 * maps the server's permission names onto the session. LogOnHandler keeps the session passed on
 * success and each reported error type for the assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRARIX.GxPInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin;
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse;
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn;
using GALRARIX.SoftMaxProGxPInterface;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The database-backed GxP plug-in (107): its configuration file, its web client against a
    /// port nobody listens on, and its log-on, permission and audit logic over a scripted client
    /// (the status icons it builds with WPF are not reached).
    /// </summary>
    public class GxPDatabasePluginTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps concurrent or repeated runs from sharing a folder.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "GxPDatabasePluginTests_" + Guid.NewGuid().ToString("N"));

        public GxPDatabasePluginTests()
        {
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            Directory.Delete(mFolder, true);
        }

        internal sealed class Credentials : ILogOnCredentials
        {
            public string UserId { get; set; }
            public string Password { get; set; }
        }

        internal sealed class LogOnHandler : ILogOnRequestHandler
        {
            public ISessionSummary Session;
            public readonly List<LogOnRequestHandlerErrorType> Errors = new List<LogOnRequestHandlerErrorType>();
            public void UserLogOn(IGxPInterface iGxPInterface, bool auditAction, bool showInTaskbar) { }
            public void Error(string message, LogOnRequestHandlerErrorType error = LogOnRequestHandlerErrorType.GeneralError) { Errors.Add(error); }
            public void Success(ISessionSummary sessionSummary) { Session = sessionSummary; }
            public void OfflineUserTimeoutMessageBox() { }
        }

        /// <summary>
        /// Answers as the web service would: always online, with the permission names and audit
        /// entries the test gives it, and keeps the audit entries written to it.
        /// </summary>
        internal sealed class ScriptedWebClient : IDatabaseWebClient
        {
            /// <summary>
            /// Empty by default; LoggedOnPlugin fills it before the plug-in asks for roles.
            /// </summary>
            public string[] PermissionNames = new string[0];
            public List<AuditEntryListResponse> AuditEntries = new List<AuditEntryListResponse>();
            public readonly List<string[]> WrittenAuditEntries = new List<string[]>();
            public readonly List<string> BulkAuditEntries = new List<string>();
            /// <summary>
            /// Stays -1 until SetSessionProperties stores the permission value the plug-in sent.
            /// </summary>
            public long SentPermissions = -1;

            public event EventHandler<NetworkEventArgs> OnNetworkChangeEventHandler;
            public GxPLogin Login(string username, string userPassword, string softwareVersion, string computerName, int timeShiftLocal)
            {
                // A fresh Guid is returned on each log-on.
                return new GxPLogin("Full " + username, "admin", Guid.NewGuid(), "token", false, false, username);
            }
            public void Logout() { }
            public void ChangePassword(string oldpassword, string newpassword) { }
            public GxPVerifyLogin VerifyLogin(string username, string password) { return new GxPVerifyLogin(true, null); }
            public List<IGxPProject> GetProjectsForUser() { return new List<IGxPProject>(); }
            public GxPRole GetRolesForUserAndProject(Guid projectId)
            {
                // Each scripted name becomes a permission with a new id, so the plug-in can only
                // tell permissions apart by name.
                return new GxPRole { RoleGuid = Guid.NewGuid(), Permissions = PermissionNames.Select(n => new GxPPermissions(Guid.NewGuid().ToString(), n, n, n + " text")).ToList() };
            }
            public List<Tuple<Guid, string, string>> GetUserNames() { return new List<Tuple<Guid, string, string>>(); }
            public int GetLockTimeout() { return 5; }
            public string GetAdminContact() { return "admin"; }
            public void SetSessionProperties(Guid projectGuid, Guid roleGuid, long permissions) { SentPermissions = permissions; }
            public void WriteAuditEntry(string eventType, string eventMessage, string comment, string commentedEntryId, string itemGuid)
            {
                WrittenAuditEntries.Add(new[] { eventType, eventMessage, itemGuid });
            }
            public int WriteBulkAuditEntry(IEnumerable<string> audits, string itemGuid)
            {
                // Each entry is prefixed with the item guid, so a test can see which item the
                // audits were written for.
                BulkAuditEntries.AddRange(audits.Select(audit => itemGuid + ":" + audit));
                return audits.Count();
            }
            public List<AuditEntryListResponse> GetListOfAuditEntries(string documentGuid) { return AuditEntries; }
            public GxPVerifyLogin VerifySign(string username, string password) { return new GxPVerifyLogin(true, null); }
            public GxPVerifyLogin VerifyUnsign(string username, string password) { return new GxPVerifyLogin(true, null); }
            /// <summary>
            /// Always online, so the plug-in never takes an offline path here.
            /// </summary>
            public ConnectionState IsWebServiceOnline(bool reThrow) { return ConnectionState.Online; }
        }

        private string ConfigPath
        {
            // The Configuration subfolder does not exist at the start, so a test that does not
            // write the file sees the manager create it.
            get { return Path.Combine(mFolder, "Configuration", "GxPConfiguration.xml"); }
        }

        /// <summary>
        /// The plug-in over the scripted client, configured from the given file, where "anna" is
        /// logged on into a project with the given server permissions.
        /// </summary>
        internal static IGxPInterface LoggedOnPlugin(string configPath, ScriptedWebClient client, LogOnHandler handler, params string[] permissionNames)
        {
            // Set before the plug-in exists so that the roles answer during project selection
            // carries these names.
            client.PermissionNames = permissionNames;
            var plugin = GxPSMPDatabaseBasedPlugin.NewInstance(client, new ConfigurationFileManager(configPath));
            plugin.LogOnUser(new Credentials { UserId = "anna", Password = "pw" }, "localhost", handler);
            plugin.SetProjectSelection(new GxPProject { ProjectId = Guid.NewGuid(), ProjectName = "Assays" }, handler);
            return plugin;
        }

        [Fact]
        public void MissingConfigurationIsWrittenPointingAtThisMachine()
        {
            // Constructing the manager alone writes the default file when none exists.
            var configuration = new ConfigurationFileManager(ConfigPath);

            Assert.True(File.Exists(ConfigPath));
            Assert.Equal("https://localhost:8210/api", configuration.BaseWebUrl);
            Assert.Equal("http://localhost:8211/api", configuration.BaseDataUrl);
            Assert.Equal(20000, configuration.GeneralTime);
            // A second manager reads the written file back, and its data port matches the port in
            // BaseDataUrl.
            Assert.Equal("8211", new ConfigurationFileManager(ConfigPath).LoadConfigFile()
                .SelectSingleNode("/Configurations/Configuration/DataPortNumber").Attributes["Port"].Value);
        }

        [Fact]
        public void ConfigurationValuesOverrideDefaultsUnlessUnreadable()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            // The file mixes usable values with unusable ones to show which settings fall back to
            // their defaults.
            File.WriteAllText(ConfigPath,
                "<Configurations><Configuration>" +
                "<IPAddressWebService IP=\"127.0.0.1\"/><WebPortNumber Port=\"9000\"/><ServiceWebType Name=\"http\"/>" +
                "<PingTime Time=\"5s\"/><GeneralTime Time=\"\"/><DataTime Time=\"100\"/><ActivateDatabaseLogging Bool=\"yes\"/>" +
                "</Configuration></Configurations>");

            var configuration = new ConfigurationFileManager(ConfigPath);

            // The configured IP, port and scheme replace all three parts of the default web URL.
            Assert.Equal("http://127.0.0.1:9000/api", configuration.BaseWebUrl);
            // The file has no data address entries, so the data URL keeps its default.
            Assert.Equal("http://localhost:8211/api", configuration.BaseDataUrl);
            Assert.Equal(5000, configuration.PingTime);
            // The empty Time falls back to the same 20000 default seen when the file is missing.
            Assert.Equal(20000, configuration.GeneralTime);
            Assert.Equal(100, configuration.DataTime);
            // "yes" is not read as true.
            Assert.False(configuration.ActivateDatabaseLogging);
        }

        [Fact]
        public void ClosedServicePortGivesTheConnectionErrorPath()
        {
            // Borrows a helper from another test class that returns a port no process is listening
            // on.
            var port = AutomationServerClientTests.FreePort();
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.WriteAllText(ConfigPath,
                "<Configurations><Configuration><IPAddressWebService IP=\"127.0.0.1\"/><WebPortNumber Port=\"" + port + "\"/>" +
                "<ServiceWebType Name=\"http\"/><PingTime Time=\"2000\"/><GeneralTime Time=\"2000\"/><DataTime Time=\"2000\"/></Configuration></Configurations>");
            var configuration = new ConfigurationFileManager(ConfigPath);
            var client = new DatabaseWebClient(configuration);

            // With nothing listening, Login throws ApplicationException, and the message names the
            // address and port.
            var error = Assert.Throws<ApplicationException>(() => client.Login("anna", "pw", "7.1", "bench", 0));
            // Importing through the same unreachable client returns 0 instead of throwing.
            var imported = GxPSMPDatabaseBasedPlugin.NewInstance(client, configuration).ImportAuditTrail(new[] { "entry" }, "doc");

            Assert.Contains("127.0.0.1:" + port, error.Message);
            Assert.Equal(0, imported);
        }

        [Fact]
        public void ProjectSelectionMapsServerPermissionsOntoTheSession()
        {
            var handler = new LogOnHandler();
            // The three server permission names map, in order, to the three admin permissions
            // asserted below.
            var plugin = LoggedOnPlugin(ConfigPath, new ScriptedWebClient(), handler, "Smp_SaveDataFiles", "Smp_SaveProtocolFilesPermission", "Doc_OpenInWork");
            var sessionId = handler.Session.GetSessionId();

            Assert.Empty(handler.Errors);
            Assert.Equal(sessionId, plugin.ActiveSessionId);
            Assert.Equal("anna", handler.Session.GetUserId());
            Assert.Equal("Assays", handler.Session.GetProjectName());
            Assert.Equal(new[] { GxPAdminPermission.kOverwritePermission, GxPAdminPermission.kSaveProtocolP, GxPAdminPermission.kDocOpenInWork },
                handler.Session.GetAdminPermissions());
            Assert.True(plugin.HasUserPermission(GxPAdminPermission.kDocOpenInWork, sessionId));
            Assert.False(plugin.HasUserPermission(GxPAdminPermission.kESignaturePermission, sessionId));
            // Both save permissions are granted, so both save filters are offered. With data
            // saving alone, only "sdax" is offered.
            Assert.Equal(new[] { "sdax", "sprx" }, plugin.GetFilterEntriesForSave(sessionId).Keys);
            Assert.Equal(8, plugin.GetFilterEntriesForOpen("7.1").Count);
        }

        [Fact]
        public void PermissionRulesRejectUnknownNamesAndEndWithLogOff()
        {
            var refused = new LogOnHandler();
            // One unknown permission name fails the whole log-on with a LogOn error and leaves the
            // active session id as Guid.Empty.
            var refusedPlugin = LoggedOnPlugin(ConfigPath, new ScriptedWebClient(), refused, "Smp_SaveDataFiles", "Smp_Unheard");
            var limited = new LogOnHandler();
            var limitedPlugin = LoggedOnPlugin(ConfigPath, new ScriptedWebClient(), limited, "Smp_SaveDataFiles");
            var sessionId = limited.Session.GetSessionId();
            var noAddress = new LogOnHandler();

            // An empty computer address also fails with a LogOn error.
            refusedPlugin.LogOnUser(new Credentials { UserId = "anna", Password = "pw" }, string.Empty, noAddress);
            var saveFilters = limitedPlugin.GetFilterEntriesForSave(sessionId).Keys.ToArray();
            // LogOff returns true and replaces the session's permissions, so permissions granted
            // before log-off no longer apply.
            var logOff = limitedPlugin.LogOff(sessionId, false);

            Assert.Equal(LogOnRequestHandlerErrorType.LogOn, Assert.Single(refused.Errors));
            Assert.Equal(Guid.Empty.ToString(), refusedPlugin.ActiveSessionId);
            Assert.Equal(LogOnRequestHandlerErrorType.LogOn, Assert.Single(noAddress.Errors));
            Assert.Equal(new[] { "sdax" }, saveFilters);
            Assert.True(logOff);
            Assert.False(limitedPlugin.HasUserPermission(GxPAdminPermission.kOverwritePermission, sessionId));
            Assert.Equal("LogOffUserPermission", limitedPlugin.GetSessionSummary(sessionId).GetPermissions());
        }

        [Fact]
        public void AuditTrailsComeBackWithImportsInDateOrder()
        {
            var client = new ScriptedWebClient();
            // Entries whose description starts with this marker carry the imported document's own
            // date after "Date: ", formatted with the current culture.
            const string imported = "The audit trail from imported document was successfully added.\r\nDate: ";
            // The entry times and the embedded import dates run in opposite orders, which shows
            // which one decides the sort.
            client.AuditEntries.Add(new AuditEntryListResponse { dateTime = new DateTime(2024, 3, 1), userName = "anna", description = imported + new DateTime(2021, 5, 2).ToString() + "\r\nfile b" });
            client.AuditEntries.Add(new AuditEntryListResponse { dateTime = new DateTime(2024, 3, 2), userName = "ben", description = imported + new DateTime(2020, 1, 7).ToString() + "\r\nfile a" });
            var plugin = GxPSMPDatabaseBasedPlugin.NewInstance(client, new ConfigurationFileManager(ConfigPath));

            var trails = plugin.GetAuditTrails("doc-1").ToList();

            // The second entry comes first because its embedded import date is earlier, even
            // though its entry time is later.
            Assert.Equal(new[] { "ben", "anna" }, trails.Select(a => a.UserName));
            // The displayed DateTime is the entry time, formatted as year-month-day and 24-hour
            // time.
            Assert.Equal("2024-03-02 00:00:00", trails[0].DateTime);
            // GetAuditTrails remembers the document key it was last called with.
            Assert.Equal("doc-1", plugin.SelectedAuditKey);
            // An entry without the import marker is not ordered against an imported one: Compare
            // returns 0.
            Assert.Equal(0, new CompareImportedAuditTrail().Compare(trails[0], new Audit("now", "u", "User", "u", "plain note")));
        }
    }
}
