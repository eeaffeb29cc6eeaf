/*
 * Implements the GxP plug-in interface with fixed answers instead of real user, audit or statement
 * handling. LogOn reports success at once through the handler and passes one SessionSummary, which
 * the instance creates and also returns from GetSessionSummary, so every caller shares it.
 * Permission checks, audit adds, logoff and database verification return true, many request
 * methods do nothing, and several throw NotImplementedException. File dialog filters are built
 * from resource strings, and legacy formats are offered only for opening.
 */
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxPInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GALRARIX.GxPDefault
{
	/// <summary>
	///     This is a default GxP interface.<br />
	///	    It is meant to be a base implementation for GxP plug-ins.
	/// </summary>
	public class GxPDefault : IGxPInterface
	{
		/// <summary>
		/// None of these events is raised by this class, so subscribers receive no calls from it.
		/// </summary>
		public event EventHandler OnGxPDataModified;
		public event EventHandler OnGxPStatementSigned;
		public event EventHandler<NetworkEventArgs> OnNetworkChangeEventHandler;

		/// <summary>
		/// One summary is created per instance and is never replaced, so LogOn and
		/// GetSessionSummary hand out the same object whatever session id is passed.
		/// </summary>
		private readonly ISessionSummary mSessionSummary = new SessionSummary();

		public int GetIdleTimeout()
		{
			return 0;
		}

		public string PluginName => Properties.Resources.PluginName;

		public bool HasGxPMenu => false;

		public ISessionSummary GetSessionSummary(string sessionId) => mSessionSummary;

		public string UserAccountFile => string.Empty;

		public string OfflineUserAccountFile => string.Empty;

		public string DatabaseFilePath { get; set; }

		/// <summary>
		/// Logon succeeds immediately with the shared summary: no credentials are checked,
		/// auditAction and showInTaskbar are ignored, and a null handler throws
		/// NullReferenceException.
		/// </summary>
		public void LogOn(ILogOnRequestHandler iLogOnRequestHandler, bool auditAction, bool showInTaskbar)
		{
			iLogOnRequestHandler.Success(mSessionSummary);
		}

		public string GetAdminContactInformation()
		{
			return string.Empty;
		}

		/// <summary>
		/// The handler is never called back, so a caller waiting for a logon result gets none.
		/// </summary>
		public void LogOnUser(ILogOnCredentials iLogOnCredentials, ILogOnRequestHandler iLogOnRequestHandler)
		{
		}

		public void LogOnUser(ILogOnCredentials iLogOnCredentials, string ipAddress, ILogOnRequestHandler iLogOnRequestHandler)
		{
		}

		public void ChangePassword(IChangePasswordRequestHandler iChangePasswordRequestHandler, string sessionId, string message)
		{
		}

		public void ChangeUserPassword(IChangePasswordCredentials iChangePasswordCredentials, IChangePasswordRequestHandler iChangePasswordRequestHandler)
		{
		}

		public void AuthenticateUser(ILogOnCredentials iLogOnCredentials, ILogOnRequestHandler iLogOnRequestHandler, AuthenticationRequestType authenticationRequestType)
		{
		}

		public void UserAccountInformation(IAccountInformationRequestHandler iAccountInformationRequestHandler, string sessionId)
		{
		}

		public void ViewStatements(IStatementsRequestHandler iStatementsRequestHandler, string sessionId, IStatementsActionRequestHandler iStatementsActionRequestHandler)
		{
		}

		public void ViewAuditTrail(IAuditTrailRequestHandler iAuditTrailRequestHandler, string sessionId, string auditKey, string header)
		{
		}

		/// <summary>
		/// Both the out array and the return value are null, so callers must test each for null
		/// before use.
		/// </summary>
		public object PrintAuditTrail(IAuditTrailRequestHandler iAuditTrailRequestHandler, string sessionId, string auditKey, out double[] pageBreakRowCandidates)
		{
			pageBreakRowCandidates = null;
			return null;
		}

		public void SetAuditTrailPrintLocked(bool locked)
		{
		}

		/// <summary>
		/// SetAuditTrailPrintLocked discards its argument, so this stays true after any call to it.
		/// </summary>
		public bool IsAuditTrailPrintLocked()
		{
			return true;
		}

		/// <summary>
		/// The new instance has its own SessionSummary, and its DatabaseFilePath and
		/// IsDocumentLocked are unset.
		/// </summary>
		public IGxPInterface NewInstance() => new GxPDefault();

		public string GetProtocolFileExtension()
		{
			return Properties.Resources.ProtocolFileExtension;
		}

		public string GetDataFileExtension()
		{
			return Properties.Resources.DataFileExtension;
		}

		/// <summary>
		/// Returns four entries keyed by extension: data and protocol first, then their legacy
		/// forms. smpCurrentVersion is ignored. Dictionary.Add throws ArgumentException if two of
		/// these resource extensions are equal.
		/// </summary>
		public Dictionary<string, string> GetFilterEntriesForOpen(string smpCurrentVersion)
		{
			Dictionary<string, string> filterEntries = new Dictionary<string, string>();
			filterEntries.Add(Properties.Resources.DataFileExtension, Properties.Resources.DataFileExtensionDescription);
			filterEntries.Add(Properties.Resources.ProtocolFileExtension, Properties.Resources.ProtocolFileExtensionDescription);
			filterEntries.Add(Properties.Resources.LegacyDataFileExtension, Properties.Resources.LegacyDataFileExtensionDescription);
			filterEntries.Add(Properties.Resources.LegacyProtocolFileExtension, Properties.Resources.LegacyProtocolFileExtensionDescription);

			return filterEntries;
		}

		/// <summary>
		/// Only the current data and protocol formats are offered here, so files can be opened in a
		/// legacy format but saved only in a current one.
		/// </summary>
		public Dictionary<string, string> GetFilterEntriesForSave(string sessionId)
		{
			Dictionary<string, string> filterEntries = new Dictionary<string, string>();
			filterEntries.Add(Properties.Resources.DataFileExtension, Properties.Resources.DataFileExtensionDescription);
			filterEntries.Add(Properties.Resources.ProtocolFileExtension, Properties.Resources.ProtocolFileExtensionDescription);

			return filterEntries;
		}

		/// <summary>
		/// Every permission is granted for any session id.
		/// </summary>
		public bool HasUserPermission(GxPAdminPermission userPermission, string sessionId)
		{
			return true;
		}

		/// <summary>
		/// The collection is discarded, and GetStatementData returns a new empty collection on each
		/// call, so statements set here are never returned.
		/// </summary>
		public void SetStatementData(Collection<IStatement> statements)
		{
		}

		public IEnumerable<IStatement> GetStatementData()
		{
			return new Collection<IStatement>();
		}

		/// <summary>
		/// Reports success without storing anything, so FlushAuditData has nothing to write.
		/// </summary>
		public bool AddAuditTrail(IAddAuditTrailParameters iAddAuditTrailParameters)
		{
			return true;
		}

		public void FlushAuditData()
		{
		}

		/// <summary>
		/// The getter always returns an empty string and the setter discards the value.
		/// </summary>
		public string SelectedAuditKey { get => string.Empty; set { } }

		public bool LogOff(string sessionId, bool automaticLogOff) => true;

		public string ActiveSessionId => string.Empty;

		public bool IsDocumentSigned()
		{
			return false;
		}

		public void DocumentSigned(bool isDocumentSigned)
		{
			if (isDocumentSigned)
				IsDocumentSigned();
		}

		public void StatementLocked(bool isStatementLocked)
		{
			if (isStatementLocked)
				IsStatementLocked();
		}

		public bool IsStatementLocked()
		{
			return false;
		}

		public void StatementPrintLocked(bool isStatementPrintLocked)
		{
			if (isStatementPrintLocked)
				IsStatementPrintLocked();
		}

		public bool IsStatementPrintLocked()
		{
			return true;
		}

		public bool VerifyDatabaseConnection()
		{
			return true;
		}

		public bool IsOfflineDatabaseConnected => false;

		public bool IsDatabaseConnected => true;

		public ConnectionState OnlineState => ConnectionState.Database;

		public bool IsGuestLogOnSupport => false;

		public bool IsUserWithNoAccessRights => false;

		/// <summary>
		/// Throws on every call, and so do the project, user-name, session-selection, audit-trail,
		/// IP-address and configuration members below. Callers must not reach them with this
		/// plug-in.
		/// </summary>
		public object PrintStatements(IStatementsRequestHandler iStatementsRequestHandler, string sessionId, IStatementsActionRequestHandler iStatementsActionRequestHandler)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Because this throws, Audit objects are never created through this class.
		/// </summary>
		public IAudit GenerateAuditPoint(string formattedDateTime, string userId, string userNameLabel, string userName, string note)
		{
			throw new NotImplementedException();
		}

		public string LastLoggedOnUserName => string.Empty;

		public bool IsDocumentLocked { get; set; }

		public IEnumerable<IGxPProject> GetProjectList(ILogOnRequestHandler iLogOnRequestHandler, out IGxPProject defaultProject)
		{
			throw new NotImplementedException();
		}

		public void SetProjectSelection(IGxPProject project, ILogOnRequestHandler iLogOnRequestHandler)
		{
			throw new NotImplementedException();
		}

		public List<Tuple<Guid, string, string>> GetUserNames()
		{
			throw new NotImplementedException();
		}

		public void SetSessionSelection(long smpAdminPermissions, ILogOnRequestHandler iLogOnRequestHandler)
		{
			throw new NotImplementedException();
		}

		public IEnumerable<IAudit> GetAuditTrails(string auditKey)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns 0 without reading auditEntries or key.
		/// </summary>
		public int ImportAuditTrail(IEnumerable<string> auditEntries, string key)
		{
			return 0;
		}

		public void IpAddress(string typeWithIpAndPort)
		{
			throw new NotImplementedException();
		}

		public IConfigurationManager GetConfiguration()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns File, independently of OnlineState, which returns Database.
		/// </summary>
		public ConnectionState GetOnlineState
		{
			get
			{
				return ConnectionState.File;
			}
		}
	}

	/// <summary>
	/// Every getter returns a constant: empty strings, false, Guid.Empty, or a new empty permission
	/// list.
	/// </summary>
	internal class SessionSummary : ISessionSummary
	{
		private readonly string mSessionId;

		/// <summary>
		///     Initializes a new instance of the <see cref="SessionSummary" /> class.
		/// </summary>
		internal SessionSummary()
		{
			// The id is computed once here, so GetSessionId returns the same string on every call.
			mSessionId = Guid.Empty.ToString();
		}

		public string GetSessionId()
		{
			return mSessionId;
		}

		public string GetUserId()
		{
			return "";
		}

		public string GetUserName()
		{
			return "";
		}

		public string GetPermissions()
		{
			return "";
		}

		public string GetLogOnTime()
		{
			return "";
		}

		public bool GetIsLdapUser()
		{
			return false;
		}

		public Guid GetUserGuid()
		{
			return Guid.Empty;
		}

		public string GetUserToken()
		{
			return string.Empty;
		}

		public Guid GetProjectGuid()
		{
			return Guid.Empty;
		}

		public string GetProjectName()
		{
			return string.Empty;
		}

		public ICollection<GxPAdminPermission> GetAdminPermissions()
		{
			// A new list is built on each call, so anything a caller adds to it is not seen by
			// later calls.
			return new List<GxPAdminPermission>();
		}
	}
}
