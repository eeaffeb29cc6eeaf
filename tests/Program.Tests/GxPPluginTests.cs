/*
 * Tests SoftMaxProGxP layered over the database back end, with the scripted web client from
 * GxPDatabasePluginTests standing in for a server. Each test instance gets its own temp folder:
 * the constructor creates it, and Dispose removes it with everything in it. The back end's
 * configuration file and the settings file both live there. LoggedOnPlugin logs "anna" on with the
 * chosen server permission names and gives that session id to the plug-in, so permission,
 * statement and audit calls run in her session. The settings tests redirect a private static file
 * path by reflection and restore it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin;
using GALRARIX.SoftMaxProGxP;
using GALRARIX.SoftMaxProGxP.Audit;
using GALRARIX.SoftMaxProGxPInterface;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The GxP plug-in (073) over the database back end (107) with a scripted web client: the
    /// permission mapping between the application's and the back end's permissions, statements,
    /// the audit trail, the audit preparer choice and the settings file (its dialogs need WPF and
    /// are not reached).
    /// </summary>
    public class GxPPluginTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so every test instance gets a folder
        /// name of its own.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "GxPPluginTests_" + Guid.NewGuid().ToString("N"));

        public GxPPluginTests()
        {
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            // The recursive delete also removes the Configuration subfolder and the settings file.
            Directory.Delete(mFolder, true);
        }

        /// <summary>
        /// A plain audit record, used as input for audit point conversion and for the audit trail
        /// preparers.
        /// </summary>
        private sealed class AppAudit : ISoftMaxProAudit
        {
            public string DateTime { get; set; }
            public string UserName { get; set; }
            public string UserId { get; set; }
            public string Note { get; set; }
            public string UserNameLabel { get; set; }
        }

        private string ConfigPath
        {
            get { return Path.Combine(mFolder, "Configuration", "GxPConfiguration.xml"); }
        }

        /// <summary>
        /// The back end is created but not logged on; the preparer test needs only its file
        /// extensions.
        /// </summary>
        private IGxPInterface BackEnd(GxPDatabasePluginTests.ScriptedWebClient client)
        {
            return GxPSMPDatabaseBasedPlugin.NewInstance(client, new ConfigurationFileManager(ConfigPath));
        }

        /// <summary>
        /// The plug-in over a back end where "anna" is logged on into a project with the given
        /// server permissions, her session being the plug-in's session.
        /// </summary>
        private SoftMaxProGxP LoggedOnPlugin(GxPDatabasePluginTests.ScriptedWebClient client, params string[] permissionNames)
        {
            var handler = new GxPDatabasePluginTests.LogOnHandler();
            var plugin = new SoftMaxProGxP(GxPDatabasePluginTests.LoggedOnPlugin(ConfigPath, client, handler, permissionNames));
            // Without this call the plug-in has no session. The permission tests show that a null
            // session id makes every permission granted.
            plugin.SetSessionId(handler.Session.GetSessionId());
            return plugin;
        }

        [Fact]
        public void ApplicationPermissionsMapOntoTheSessionsServerPermissions()
        {
            var plugin = LoggedOnPlugin(new GxPDatabasePluginTests.ScriptedWebClient(), "Smp_ESignaturePermission", "Doc_OpenInWork");

            Assert.True(plugin.HasUserPermission(SMPAdminPermissions.ESignaturePermission));
            Assert.True(plugin.HasUserPermission(SMPAdminPermissions.DocOpenInWork));
            Assert.False(plugin.HasUserPermission(SMPAdminPermissions.ClearAuditPermission));
            // ClearAudit alone is refused, but combined with the held ESignature flag the check
            // passes, so holding any one flag of a combination is enough.
            Assert.True(plugin.HasUserPermission(SMPAdminPermissions.ClearAuditPermission | SMPAdminPermissions.ESignaturePermission));
            // The two server names map back to exactly these two application flags. They are
            // sorted so the comparison ignores the order the session lists them in.
            Assert.Equal(new List<SMPAdminPermissions> { SMPAdminPermissions.ESignaturePermission, SMPAdminPermissions.DocOpenInWork },
                plugin.GetLoggedInUser(plugin.GetSessionId()).GetPermissions().OrderBy(p => p).ToList());
            Assert.Equal("anna", plugin.GetLoggedInUser(plugin.GetSessionId()).GetUserName());
        }

        [Fact]
        public void PermissionsWithoutGxPCounterpartAreRefusedAndUnknownOnesGranted()
        {
            var plugin = LoggedOnPlugin(new GxPDatabasePluginTests.ScriptedWebClient(), "Smp_ESignaturePermission");

            // RemoteControl has no GxP counterpart, so it is refused even though the user is
            // logged on.
            Assert.False(plugin.HasUserPermission(SMPAdminPermissions.RemoteControlPermission));
            // Bit 60 is not a defined flag, and such unknown values are granted, as None is.
            Assert.True(plugin.HasUserPermission((SMPAdminPermissions)(1L << 60)));
            Assert.True(plugin.HasUserPermission(SMPAdminPermissions.None));
            plugin.SetSessionId(null);
            Assert.True(plugin.HasUserPermission(SMPAdminPermissions.ClearAuditPermission));
            Assert.Same(User.NOT_LOGGED_IN, plugin.GetLoggedInUser(null));
        }

        [Fact]
        public void StatementsReachTheBackEndAndComeBackAsCopies()
        {
            var plugin = LoggedOnPlugin(new GxPDatabasePluginTests.ScriptedWebClient());
            var signer = Guid.NewGuid();
            var statement = new SoftMaxProStatement(new Statement { StatementTitle = "Review", Content = "checked", Note = "ok", IsSigned = true, SignatureUserId = "anna", SignatureUserGuid = signer });

            plugin.SetStatementData(new Collection<ISoftMaxProStatement> { statement });
            // Marking the document signed is what makes IsDocumentSigned true below.
            plugin.DocumentSigned(true);
            var back = plugin.GetSoftMaxProStatementData().Single();

            Assert.NotSame(statement, back);
            Assert.Equal(new[] { "Review", "checked", "ok", "anna" }, new[] { back.StatementTitle, back.Content, back.Note, back.SignatureUserId });
            Assert.Equal(signer, back.SignatureUserGuid);
            Assert.True(back.IsSigned);
            Assert.True(plugin.IsDocumentSigned());
        }

        [Fact]
        public void AuditEntriesAreWrittenForTheDocumentWithTheirMessages()
        {
            var client = new GxPDatabasePluginTests.ScriptedWebClient();
            var plugin = LoggedOnPlugin(client);

            // The action name and its three arguments produce the message: "Review", "Approved"
            // and "anna" become "Review: 'Approved' by 'anna' has been added", written with key
            // "doc-1".
            Assert.True(plugin.AddAuditTrail("SignStatement", new[] { "Review", "Approved", "anna" }, "doc-1"));
            // Two rows give a count of 2 and two bulk entries, each the document key followed by
            // ":Audit Trail Imported".
            Assert.Equal(2, plugin.ImportAuditTrail("ImportedAuditTrail", new List<string[]> { new[] { "a" }, new[] { "b" } }, "doc-2"));

            Assert.Equal(new[] { "SignStatement", "Review: 'Approved' by 'anna' has been added", "doc-1" }, client.WrittenAuditEntries.Single());
            Assert.Equal(new[] { "doc-2:Audit Trail Imported", "doc-2:Audit Trail Imported" }, client.BulkAuditEntries);
        }

        [Fact]
        public void ApplicationAuditPointsBecomeBackEndAuditPointsPerKey()
        {
            var plugin = LoggedOnPlugin(new GxPDatabasePluginTests.ScriptedWebClient());
            var audit = new AppAudit { DateTime = "2024-01-02 03:04:05", UserId = "anna", UserNameLabel = "User", UserName = "Anna", Note = "read" };

            // Each key gets its own list of points, and a key with no audits still appears, with
            // an empty list.
            var points = plugin.CreateGxPAuditPoint(new Dictionary<string, IEnumerable<ISoftMaxProAudit>> { { "doc-1", new[] { audit } }, { "doc-2", new ISoftMaxProAudit[0] } });

            var point = points["doc-1"].Single();
            Assert.Equal(new[] { "2024-01-02 03:04:05", "anna", "User", "Anna", "read" }, new[] { point.DateTime, point.UserId, point.UserNameLabel, point.UserName, point.Note });
            Assert.Empty(points["doc-2"]);
        }

        [Fact]
        public void AuditTrailIsPreparedForPersistingByTheFileExtension()
        {
            var backEnd = BackEnd(new GxPDatabasePluginTests.ScriptedWebClient());
            var audits = new ISoftMaxProAudit[] { new AppAudit { Note = "first" }, new AppAudit { Note = "second" } };
            var factory = AuditTrailPreparerFactory.Instance();

            // The data extension is upper-cased here and still matched, so the extension check
            // ignores case. A protocol file also keeps every audit, while ".txt" or no extension
            // at all yields an empty result.
            Assert.Equal(audits, factory.Generate("run." + backEnd.GetDataFileExtension().ToUpperInvariant(), backEnd, null).Prepare(audits, null));
            Assert.Equal(audits, factory.Generate("run." + backEnd.GetProtocolFileExtension(), backEnd, null).Prepare(audits, null));
            Assert.Empty(factory.Generate("run.txt", backEnd, null).Prepare(audits, null));
            Assert.Empty(factory.Generate("run", backEnd, null).Prepare(audits, null));
        }

        [Fact]
        public void SettingsAreSavedAndReadByKeyWithoutCase()
        {
            _WithSettingsFile(path =>
            {
                // Before anything is saved, the default passed in is returned.
                Assert.Equal("none", PropertiePersistence.GetProperty("ProjectName", "none"));

                PropertiePersistence.SaveProperty("ProjectName", "Assays");
                // This key differs from the one above only in case, so it overwrites "Assays"
                // instead of adding a second entry.
                PropertiePersistence.SaveProperty("projectname", "Stability");
                PropertiePersistence.SaveProperty("Server", "db1");

                Assert.Equal("Stability", PropertiePersistence.GetProperty("PROJECTNAME", "none"));
                Assert.Equal("db1", PropertiePersistence.GetProperty("server", "none"));
                // Counts "<PropertiesTable>" opening tags: splitting on the tag gives one more
                // piece than there are tags. Two means ProjectName and Server, one each.
                Assert.Equal(2, File.ReadAllText(path).Split(new[] { "<PropertiesTable>" }, StringSplitOptions.None).Length - 1);
            });
        }

        [Fact]
        public void SavingOverAnUnreadableSettingsFileKeepsTheStoredSettings()
        {
            _WithSettingsFile(path =>
            {
                PropertiePersistence.SaveProperty("Server", "db1");
                PropertiePersistence.SaveProperty("ProjectName", "Assays");
                // A write that was cut short leaves the file without its closing tags.
                string stored = File.ReadAllText(path);
                // "<PropertiesTable>" is 17 characters, so adding 20 keeps the last tag plus three
                // more characters and drops everything after it.
                stored = stored.Substring(0, stored.LastIndexOf("<PropertiesTable>", StringComparison.Ordinal) + 20);
                File.WriteAllText(path, stored);

                PropertiePersistence.SaveProperty("Operator", "anna");

                // Saving over the cut-off file leaves it exactly as it was, so the new "Operator"
                // value is not written.
                Assert.Equal(stored, File.ReadAllText(path));
            });
        }

        /// <summary>
        /// Points the settings store at a file in this test's folder while the test runs.
        /// </summary>
        private void _WithSettingsFile(Action<string> test)
        {
            // Reaches the private static mConfigFileName field of PropertiePersistence. If either
            // name changes, GetType or GetField returns null and the next call throws.
            var configFile = typeof(SoftMaxProGxP).Assembly.GetType("GALRARIX.SoftMaxProGxP.PropertiePersistence")
                .GetField("mConfigFileName", BindingFlags.NonPublic | BindingFlags.Static);
            string path = Path.Combine(mFolder, "SoftMaxGxPProExe.config");
            // A static field is set with null as the target.
            configFile.SetValue(null, path);
            try
            {
                test(path);
            }
            finally
            {
                // Runs even when the test fails, so later tests do not keep writing into a folder
                // Dispose is about to delete.
                configFile.SetValue(null, null);
            }
        }
    }
}
