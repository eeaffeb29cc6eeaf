/*
 * Tests the no-compliance GxP plug-in and the default back end it wraps. The plug-in is loaded in
 * two ways: through PluginManagerFactory with a "GxPPlugin" scan of the test folder, or through
 * the application's PluginManager inside ProgramDomain.Run. The tests check that it logs on at
 * once, grants permissions, and offers the extensions the view controller treats as its document
 * types. Other tests build the back end and the plug-in directly to check the empty session,
 * statement copying and the assembly information, including how a missing type, interface or file
 * is recorded. The collection attribute stops these tests from running in parallel with others in
 * the same collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using GALRARIX.GxPDefault;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.PluginManager;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.SoftMaxProNoGxP;
using SoftMaxPro.Constants;
using SoftMaxPro.ViewController;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The "no compliance" GxP plug-in (164) over its default back end (100), found the way the
    /// application's plug-in manager finds it: a "GxPPlugin" scan, then the type name it keeps
    /// for the default variant.
    /// </summary>
    [Collection("PluginManagerFactory")]
    public class GxPDefaultTests
    {
        /// <summary>
        /// Compared with GetType().ToString() of each created instance, which for a plain top-level
        /// class is its namespace-qualified name, so the namespace and class must both match
        /// exactly.
        /// </summary>
        private const string GxPDefaultTypeName = "GALRARIX.SoftMaxProNoGxP.SoftMaxProNoGxP";

        /// <summary>
        /// Passed to LogOn. Only Success keeps anything, and it stores the summary for the test to
        /// read. A failed log-on reaches Error, which ignores the call, so Session stays null and
        /// the later assertions throw NullReferenceException.
        /// </summary>
        private sealed class LogOnHandler : ILogOnRequestHandler
        {
            public ISessionSummary Session;
            public void UserLogOn(IGxPInterface iGxPInterface, bool auditAction, bool showInTaskbar) { }
            public void Error(string message, LogOnRequestHandlerErrorType error = LogOnRequestHandlerErrorType.GeneralError) { }
            public void Success(ISessionSummary sessionSummary) { Session = sessionSummary; }
            public void OfflineUserTimeoutMessageBox() { }
        }

        /// <summary>
        /// An ISoftMaxProStatement that is not a SoftMaxProStatement. SetStatementData is expected
        /// to throw InvalidCastException on it, so each item must be of the plug-in's own statement
        /// type.
        /// </summary>
        private sealed class OtherStatement : ISoftMaxProStatement
        {
            public string StatementTitle { get; set; }
            public string Content { get; set; }
            public string Note { get; set; }
            public string SignatureTimeStamp { get; set; }
            public string SignatureUserId { get; set; }
            public string SignatureUserName { get; set; }
            public Guid SignatureUserGuid { get; set; }
            public bool IsSigned { get; set; }
        }

        // The plug-in looks for itself and its interface beside the program, as here beside the tests.
        private static string BaseDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// The cache is cleared so the load starts empty rather than from what another test in the
        /// collection left. LoadPlugins scans BaseDirectory, each factory creates an instance, and
        /// Single throws unless exactly one instance has the default type name.
        /// </summary>
        private static ISoftMaxProGxP LoadDefaultPlugin()
        {
            PluginManagerFactory.ClearCache();
            return PluginManagerFactory.OfType<ISoftMaxProGxP>()
                .LoadPlugins("GxPPlugin", BaseDirectory, "GALRARIX.SoftMaxProNoGxP.dll")
                .Select(factory => factory.CreatePluginInstance())
                .Single(plugin => plugin.GetType().ToString() == GxPDefaultTypeName);
        }

        [Fact]
        public void LoadedPluginLogsOnGrantsEverythingAndOffersTheFileTypes()
        {
            var plugin = LoadDefaultPlugin();

            Assert.True(plugin.StartupLogOn());
            Assert.True(plugin.HasUserPermission(SMPAdminPermissions.ESignaturePermission));
            Assert.Same(User.NOT_LOGGED_IN, plugin.GetLoggedInUser("any"));
            Assert.Equal("PluginName", plugin.PluginName);
            Assert.Equal("spr", plugin.GetProtocolFileExtension());
            Assert.Equal("sda", plugin.GetProtocolAndDataFileExtension());
            // The assertion compares the key sequence, so it checks order as well as content: data
            // and protocol files first, then the two legacy kinds.
            Assert.Equal(new[] { "sda", "spr", "pda", "ppr" }, plugin.GetFilterEntriesForOpen("7.1").Keys);
            Assert.Equal("LegacyDataFileExtensionDescription", plugin.GetFilterEntriesForOpen("7.1")["pda"]);
            Assert.Equal(new[] { "sda", "spr" }, plugin.GetFilterEntriesForSave().Keys);
            // NewInstance is reached through a cast to the concrete type, and it yields another
            // SoftMaxProNoGxP.
            Assert.IsType<SoftMaxProNoGxP>(((SoftMaxProNoGxP)plugin).NewInstance());
        }

        /// <summary>
        /// As the program runs: the plug-in manager loads the default plug-in from the program's
        /// Plugins folder, and the view controller's document code recognises each extension the
        /// plug-in hands the open and save dialogs as a document type that it writes under that
        /// same extension; its default protocols go in a folder under the program's data folder.
        /// </summary>
        [Fact]
        public void TheDialogsExtensionsAreTheDocumentTypesOfTheViewController()
        {
            // The lambda returns one string: the open extensions joined by '|', then '/', then the
            // save extensions. Split turns it back into two parts, with open at index 0 and save
            // at index 1.
            var result = ProgramDomain.Run<string>(AppDomain.CurrentDomain.BaseDirectory, null, null, programFolder =>
            {
                PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, programFolder);
                var plugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
                // Builds the name "Assay.ext", asks the controller for its file type, then asks
                // for that type's extension. An unrecognised extension would come back different,
                // so equality shows each one round-trips.
                Func<string, string> documentExtension = extension => DocumentController.GetExtensionForFileType(DocumentController.GetSMPFiletype("Assay." + extension));
                return string.Join("|", plugin.GetFilterEntriesForOpen(SMPConstants.GetVersionStringWithPoints).Keys.Select(documentExtension))
                    + "/" + string.Join("|", plugin.GetFilterEntriesForSave().Keys.Select(documentExtension));
            }, PluginManagerTests.ProgramFolder).Split('/');
            // The controller's constructor reads the program's settings through Windows access
            // control, which Mono lacks, so its folder is formed here by the same format call.
            var dataFolder = SMPConstants.GetSmpApplicationDataFolder();
            // The resource is a format string whose argument 0 is the data folder.
            var protocolFolder = string.Format(CultureInfo.CurrentCulture, SoftMaxPro.ViewController.Properties.Resources.DefaultProtocolLocation, dataFolder);

            Assert.Equal("sda|spr|pda|ppr", result[0]);
            Assert.Equal("sda|spr", result[1]);
            // The trailing backslash requires the protocol folder to lie inside the data folder,
            // not merely to begin with the same characters.
            Assert.StartsWith(dataFolder + "\\", protocolFolder);
        }

        [Fact]
        public void DefaultBackEndLogsOnAtOnceIntoTheEmptySession()
        {
            // Built directly, without the plug-in manager.
            var gxp = new GxPDefault();
            var handler = new LogOnHandler();

            // The next line reads handler.Session with no wait, so Success must already have been
            // called when LogOn returns.
            gxp.LogOn(handler, true, false);

            // The session id is the empty Guid's text, "00000000-0000-0000-0000-000000000000".
            Assert.Equal(Guid.Empty.ToString(), handler.Session.GetSessionId());
            // Asking with an id the back end never issued still returns the very summary handed to
            // Success.
            Assert.Same(handler.Session, gxp.GetSessionSummary("unknown"));
            Assert.Empty(handler.Session.GetAdminPermissions());
            // Granted even with an empty user name.
            Assert.True(gxp.HasUserPermission(GxPAdminPermission.kDocDeleteDocument, string.Empty));
            Assert.True(gxp.AddAuditTrail(null));
            // Returns 0 even though one entry is passed.
            Assert.Equal(0, gxp.ImportAuditTrail(new[] { "entry" }, "key"));
            Assert.NotSame(gxp, gxp.NewInstance());
        }

        [Fact]
        public void StatementsPassThroughAsCopiesAndTheDefaultKeepsNone()
        {
            var plugin = new SoftMaxProNoGxP();
            var source = new Statement { StatementTitle = "Review", Content = "checked", IsSigned = true, SignatureUserGuid = Guid.NewGuid() };
            // Wraps a back-end Statement. GetGxPStatement then builds a new Statement from the
            // wrapper's values, which is why back is a different object from source.
            var copy = new SoftMaxProStatement(source);

            var back = copy.GetGxPStatement();
            plugin.SetStatementData(new Collection<ISoftMaxProStatement> { copy });

            Assert.NotSame(source, back);
            Assert.Equal("Review", back.StatementTitle);
            Assert.Equal(source.SignatureUserGuid, back.SignatureUserGuid);
            Assert.True(back.IsSigned);
            // SetStatementData accepted one statement just above, yet the default plug-in hands
            // back an empty list.
            Assert.Empty(plugin.GetSoftMaxProStatementData());
            Assert.Throws<InvalidCastException>(() => plugin.SetStatementData(new Collection<ISoftMaxProStatement> { new OtherStatement() }));
        }

        [Fact]
        public void PluginInformationFindsTheLoadedAssemblyAndItsInterface()
        {
            // GetPluginInformation is a property, read here from a plug-in built directly rather
            // than loaded.
            var information = new SoftMaxProNoGxP().GetPluginInformation;

            Assert.True(information.Loaded);
            Assert.Equal(string.Empty, information.Error);
            Assert.Equal("SoftMaxProNoGxP", information.BaseName);
            // The interface version must equal the version of the assembly that defines
            // ISoftMaxProGxP as loaded in this process.
            Assert.Equal(typeof(ISoftMaxProGxP).Assembly.GetName().Version.ToString(), information.InterfaceVersion);
            Assert.Equal(15000, information.PingTime);
            Assert.Equal(5000, information.GeneralTime);
        }

        [Fact]
        public void PluginInformationRecordsWhatItCannotFind()
        {
            var plugin = Path.Combine(BaseDirectory, "GALRARIX.SoftMaxProNoGxP.dll");
            var contract = Path.Combine(BaseDirectory, "GALRARIX.SoftMaxProGxPInterface.dll");

            // Each case points PluginAssemblyInformation at a plug-in file, a type name, a
            // contract file and an interface name, and changes one of them.
            var noType = new PluginAssemblyInformation(plugin, "GALRARIX.SoftMaxProNoGxP.Missing", contract, typeof(ISoftMaxProGxP).FullName);
            var noInterface = new PluginAssemblyInformation(plugin, GxPDefaultTypeName, contract, "GALRARIX.SoftMaxProGxPInterface.IMissing");
            var missingPath = Path.Combine(BaseDirectory, "Plugins", "GxPDefault", "absent.dll");
            var noFile = new PluginAssemblyInformation(missingPath, GxPDefaultTypeName, contract, typeof(ISoftMaxProGxP).FullName);

            Assert.False(noType.Loaded);
            Assert.Equal("Not_Found", noType.Error);
            // When the type is missing, BaseName falls back to the full type name given.
            Assert.Equal("GALRARIX.SoftMaxProNoGxP.Missing", noType.BaseName);
            // When the type is found but the interface is not, Loaded stays true and only Error
            // reports "InterfaceNotFound".
            Assert.True(noInterface.Loaded);
            Assert.Equal("InterfaceNotFound", noInterface.Error);
            Assert.False(noFile.Loaded);
            Assert.Equal(missingPath, noFile.NameAndLocation);
            // Only a non-empty message is required for a missing file, not its wording.
            Assert.False(string.IsNullOrEmpty(noFile.Error));
        }
    }
}
