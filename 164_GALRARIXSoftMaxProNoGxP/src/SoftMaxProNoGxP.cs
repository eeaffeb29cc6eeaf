/*
 * A plugin for the SoftMax Pro GxP interface with compliance features turned off. Most members are
 * no-ops or return fixed, permissive values such as true, success or empty collections. File
 * filters, file extensions, the plugin name and the lock and signature queries are forwarded to a
 * GxPDefault instance created in the constructor. The constructor also inspects this assembly to
 * build a PluginAssemblyInformation, and GetPluginInformation stamps fixed timing values onto it
 * on every read. Statements pass through SoftMaxProStatement wrappers on their way to and from the
 * default plugin.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.GuiAccessor;
using GALRARIX.GuiAccessorInterface;
using GALRARIX.GxPInterface;
using GALRARIX.GxPDefault;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxPInterface;

using SMPUser = GALRARIX.SoftMaxProGxPInterface.User;

namespace GALRARIX.SoftMaxProNoGxP
{
    /// <summary>
    /// The category named here matches the metadata on the NewInstance factory below.
    /// </summary>
    [Plugin(Category = "GxPPlugin")]
    public class SoftMaxProNoGxP : ISoftMaxProGxP
    {
        private IGxPInterface mGxPPlugin;
        private IPluginAssemblyInformation mPluginAssemblyInformation;

        public event EventHandler OnSoftMaxProGxPDataModified;
        public event EventHandler OnSoftMaxProGxPStatementSigned;
        public event EventHandler<NetworkEventArgs> OnNetworkChangeEventHandler;

        public string GetSessionId()
        {
            // Returns an empty id on every call. SetSessionId ignores its argument, so this value
            // never changes.
            return "";
        }

        public string PluginName
        {
            get { return mGxPPlugin.PluginName; }
        }

        public bool HasGxPMenu
        {
            get { return false; }
        }

        public ConnectionState OnlineState
        {
            // Returns the three states combined with bitwise OR, a fixed value on every read.
            get { return ConnectionState.Initializing | ConnectionState.Connecting | ConnectionState.Connected; }
        }

        public SoftMaxProNoGxP()
        {
            // mGxPPlugin must be assigned before anything reads PluginName or the forwarding
            // members, so it comes first.
            mGxPPlugin = new GxPDefault.GxPDefault();
            InitializePluginInformation();
        }

        /// <summary>
        /// Builds paths from the application base directory. It prefers the copy under
        /// Plugins/GxPDefault and falls back to the base directory when that file is not a readable
        /// .NET assembly. Any exception is swallowed, which leaves mPluginAssemblyInformation null,
        /// and GetPluginInformation would then throw NullReferenceException.
        /// </summary>
        private void InitializePluginInformation()
        {
            try
            {
                var location = AppDomain.CurrentDomain.BaseDirectory;
                var plugInPath = string.Format("{0}//Plugins//GxPDefault//GALRARIX.SoftMaxProNoGxP.dll", location);
                var interfacePath = string.Format("{0}//GALRARIX.SoftMaxProGxPInterface.dll", location);

                // IsDotNetAssembly also returns false for a missing file, so the fallback path
                // covers both a missing file and a non-.NET file.
                if (!IsDotNetAssembly(plugInPath))
                    plugInPath = string.Format("{0}//GALRARIX.SoftMaxProNoGxP.dll", location);

                // GetType().ToString() gives the full name, for example
                // GALRARIX.SoftMaxProNoGxP.SoftMaxProNoGxP, which PluginAssemblyInformation
                // compares against Type.ToString() of each type it finds. GetInterface ignores
                // case here.
                mPluginAssemblyInformation = new PluginAssemblyInformation(plugInPath, GetType().ToString(),
                                                                           interfacePath,
                                                                           GetType().GetInterface("ISoftMaxProGxP",
                                                                                                  true).ToString());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the assembly name from the file's metadata without loading the file. Any
        /// exception, not only BadImageFormatException, counts as not an assembly.
        /// </summary>
        private static bool IsDotNetAssembly(string path)
        {
            try
            {
                var name = AssemblyName.GetAssemblyName(path);
            }
            catch (BadImageFormatException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each read overwrites the URIs and timings with fixed values, so anything a caller set on
        /// the returned object is reset on the next read. ActivateDatabaseLogging is not touched
        /// and keeps its default of false.
        /// </summary>
        public IPluginAssemblyInformation GetPluginInformation
        {
            get
            {
                mPluginAssemblyInformation.WebBaseUri = "";
                mPluginAssemblyInformation.DataBaseUri = "";

                mPluginAssemblyInformation.PingTime = 15000;
                mPluginAssemblyInformation.AuditEntryTime = 5000;
                mPluginAssemblyInformation.StayAliveTime = 5000;
                mPluginAssemblyInformation.StayAliveTimer = 5000;
                mPluginAssemblyInformation.GetAuditTime = 5000;
                mPluginAssemblyInformation.GeneralTime = 5000;
                mPluginAssemblyInformation.DataTime = 5000;
                mPluginAssemblyInformation.ConnectionStateTime = 5000;

                return mPluginAssemblyInformation;
            }
        }

        /// <summary>
        /// Each new instance creates its own GxPDefault and repeats the assembly inspection.
        /// </summary>
        [PluginFactory(Metadata = "GxPPlugin")]
        public ISoftMaxProGxP NewInstance()
        {
            return new SoftMaxProNoGxP();
        }

        public void DisplayStatements()
        {
        }

        public void ChangePassword(string sessionId)
        {
        }

        public void DisplayUserAccountInformation()
        {
        }

        public void DisplayAuditTrail(string documentName)
        {
        }

        public int GetIdleTimeout()
        {
            return 0;
        }

        public Dictionary<string, string> GetFilterEntriesForOpen(string smpVersionString)
        {
            return mGxPPlugin.GetFilterEntriesForOpen(smpVersionString);
        }

        public bool IsFileOverWriteAllowed()
        {
            return true;
        }

        public Dictionary<string, string> GetFilterEntriesForSave()
        {
            // Passes null to the default plugin's save-filter call, while GetFilterEntriesForOpen
            // passes the version string through.
            return mGxPPlugin.GetFilterEntriesForSave(null);
        }

        public string GetProtocolAndDataFileExtension()
        {
            return mGxPPlugin.GetDataFileExtension();
        }

        public string GetProtocolFileExtension()
        {
            return mGxPPlugin.GetProtocolFileExtension();
        }

        public bool HasUserPermission(SMPAdminPermissions userPermission)
        {
            // Grants every permission, whatever value is asked about.
            return true;
        }

        public void SetStatementData(Collection<ISoftMaxProStatement> softMaxProStatements)
        {

            // Every element must be a SoftMaxProStatement. Any other ISoftMaxProStatement
            // implementation makes the cast throw InvalidCastException, and a null collection
            // makes Select throw ArgumentNullException. The list copy is wrapped in a new
            // Collection.
            var statements = new Collection<IStatement>(softMaxProStatements.Select(
                softMaxProStatement => ((SoftMaxProStatement)softMaxProStatement).GetGxPStatement()).ToArray().ToList());

            mGxPPlugin.SetStatementData(statements);
        }

        public IEnumerable<ISoftMaxProStatement> GetSoftMaxProStatementData()
        {
            // GetStatementData is called once, here, but the wrapping is lazy. Each enumeration by
            // the caller creates fresh SoftMaxProStatement objects.
            return mGxPPlugin.GetStatementData().Select(statement => new SoftMaxProStatement(statement));
        }

        public Dictionary<string, IEnumerable<ISoftMaxProAudit>> GetSoftMaxProAuditData(
            Collection<string> auditKeys)
        {
            return new Dictionary<string, IEnumerable<ISoftMaxProAudit>>();
        }

        public bool AddAuditTrail(string key, string[] auditData, string documentKey)
        {
            return true;
        }

        public void DisplayAuditTrail(string auditKey, string header)
        {
        }

        public void SetSoftMaxProAuditKey(string auditKey)
        {
        }

        public void FlushAuditData()
        {
        }

        public string SelectedAuditKey
        {
            get { return string.Empty; }
            set { }
        }

        public void AddAuditTrailTemporary(string note)
        {
        }

        public bool StartupLogOn()
        {
            // Log-on always succeeds, and LogOff and LogOnAfterLogOff below likewise always return
            // true.
            return true;
        }

        public List<Tuple<Guid, string, string>> GetUserNames()
        {
            return new List<Tuple<Guid, string, string>>();
        }

        public IGuiAccessor GetGuiAccessor(string name)
        {
            return null;
        }

        public void SuppressDisplays(bool suppress)
        {
        }

        public void DisplayAccountsDatabaseConnection()
        {
            throw new NotImplementedException();
        }

        public bool IsDocumentSigned()
        {
            return mGxPPlugin.IsDocumentSigned();
        }

        /// <summary>
        /// This setter and the other lock setters ignore their arguments. IsDocumentSigned and the
        /// other lock queries therefore report only the default plugin's own state.
        /// </summary>
        public void DocumentSigned(bool isDocumentSigned)
        {
        }

        public void StatementLocked(bool isStatementLocked)
        {
        }

        public bool IsStatementLocked()
        {
            return mGxPPlugin.IsStatementLocked();
        }

        public void StatementPrintLocked(bool isStatementPrintLocked)
        {
        }

        public bool IsStatementPrintLocked()
        {
            return mGxPPlugin.IsStatementPrintLocked();
        }

        public bool LogOff(string sessionId, bool automaticLogOff)
        {
            return true;
        }

        public LockReturnStatus Lock(bool instrumentReadInProgress)
        {
            // Locking always reports success, whether or not an instrument read is in progress.
            return LockReturnStatus.Success;
        }

        public bool LogOnAfterLogOff()
        {
            return true;
        }

        public bool GuestLogonSupport
        {
            get { return false; }
        }
        public object PrintStatements()
        {
            throw new NotImplementedException();
        }

        public object PrintAuditTrail(out double[] pageBreakRowCandidates)
        {
            throw new NotImplementedException();
        }


        public void SetAuditTrailPrintLocked(bool locked)
        {
        }

        public bool IsAuditTrailPrintLocked()
        {
            return mGxPPlugin.IsAuditTrailPrintLocked();
        }

        public string ApplicationSubTitle
        {
            get { return string.Empty; }
        }

        public string GetSplashScreenPage
        {
            // Returns a file name rather than an image.
            get { return "NoGxPSplashPage.png"; }
        }

        public SMPUser GetLoggedInUser(string sessionId)
        {
            // Every session id yields NOT_LOGGED_IN.
            return SMPUser.NOT_LOGGED_IN;
        }

        public void DocumentIsLocked(bool isLocked)
        {
        }

        public int ImportAuditTrail(string key, List<string[]> auditList, string documentKey)
        {
            // Reports zero imported entries and does not read the list.
            return 0;
        }

        public void SetSessionId(string id)
        {
        }
    }
}
