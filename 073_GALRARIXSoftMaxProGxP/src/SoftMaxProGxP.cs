using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

using Infragistics.Collections;

using GALRARIX.CommonComponents.Logging;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.GuiAccessor;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.GuiAccessorInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin;
using GALRARIX.SoftMaxProGxP.Audit;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP
{
	/// <summary>
	/// Business logic wrapper class for GxP
	/// </summary>
	[Plugin(Category = "GxPPlugin")]
	public sealed class SoftMaxProGxP : ISoftMaxProGxP, IDisposable
	{
		#region Events - ISoftMaxProGxP

		/// <summary>
		/// Event for the Data modified in a document
		/// </summary>
		public event EventHandler OnSoftMaxProGxPDataModified;

		/// <summary>
		/// Event for the Statement Signed in a document
		/// </summary>
		public event EventHandler OnSoftMaxProGxPStatementSigned;

		/// <summary>
		/// Event for the Network Change in a SMP Document.
		/// </summary>
		public event EventHandler<NetworkEventArgs> OnNetworkChangeEventHandler;

		#endregion Events

		#region Session Id

		/// <summary>
		/// Returns the Session Identifiers
		/// </summary>
		/// <returns>singleton session id</returns>
		public string GetSessionId()
		{
			// Starts as string.Empty and is replaced by every logon attempt and every successful
			// LogOff. A logon handler that supplies no id leaves null here, which
			// HasUserPermission treats specially.
			return mSessionId;
		}

		/// <summary>
		/// Sets Session Id
		/// </summary>
		/// <param name="sessionId">Session Id</param>
		public void SetSessionId(string sessionId)
		{
			mSessionId = sessionId;
		}

		#endregion

		#region Member Variables - ISoftMaxProGxP

		/// <summary>
		/// Stores the Instance of the GXP PlugIn Instance
		/// </summary>
		private readonly IGxPInterface mGxPPlugin;

		/// <summary>
		/// The instance host
		/// </summary>
		private static SoftMaxProGxP mInstance = null;

		/// <summary>
		/// Session Id
		/// </summary>
		private string mSessionId = string.Empty;

		/// <summary>
		/// Mapping of the SoftMax Pro permissions to the GxP permissions
		/// </summary>
		private readonly Dictionary<SMPAdminPermissions, GxPAdminPermission> mPermissionMapping = new Dictionary<SMPAdminPermissions, GxPAdminPermission>();

		#endregion Member Variables

		#region Plugin Contract Implementation

		private bool mDisposed;

		/// <summary>
		/// Name of the PlugIn
		/// </summary>
		public string PluginName
		{
			get
			{
				return mGxPPlugin.PluginName;
			}
		}

		/// <summary>
		/// Checks if the GxP Plugin has a GxP Menu
		/// </summary>
		public bool HasGxPMenu
		{
			get
			{
				bool hasGxPMenu = false;
				if (mGxPPlugin != null)
				{
					hasGxPMenu = mGxPPlugin.HasGxPMenu;
				}

				return hasGxPMenu;
			}
		}

		/// <summary>
		/// Property to get the Connection State
		/// </summary>
		public ConnectionState OnlineState
		{
			get
			{
				return mGxPPlugin.OnlineState;
			}
		}

		/// <summary>
		/// Gets the mapping of the SoftMax Pro permissions to the GxP permissions
		/// </summary>
		public IEnumerable<KeyValuePair<SMPAdminPermissions, GxPAdminPermission>> EnumMappingCollection
		{
			get
			{
				return mPermissionMapping;
			}
		}

		#endregion  Plugin Contract Implementation

		#region Constructor - GxPInterface

		/// <summary>
		/// Constructor of GXP to intitalise all observable GXP Events
		/// </summary>
		/// <param name="gxpPlugin">The GXP plug in</param>
		public SoftMaxProGxP(IGxPInterface gxpPlugin)
		{
			// A null plugin is not rejected here; it fails at the first event subscription below.
			mGxPPlugin = gxpPlugin;

			// The mapping is filled only here, before HasUserPermission or GetLoggedInUser can use
			// it. Filling it a second time would throw, because Dictionary.Add rejects duplicate
			// keys.
			this.CreatePermissionMapping();
			mGxPPlugin.OnGxPDataModified += this.mGxPPlugin_OnGxPDataModified;
			mGxPPlugin.OnGxPStatementSigned += this.mGxPPlugin_OnGxPStatementSigned;
			mGxPPlugin.OnNetworkChangeEventHandler += this.mGxPPlugin_OnNetworkChangeEventHandler;
			// Runs last and swallows every exception, so a constructed object may have no assembly
			// information at all.
			this.InitializePluginInformation();
		}

		private void InitializePluginInformation()
		{
			try
			{
				var path = AppDomain.CurrentDomain.BaseDirectory;
				// The plugin subfolder is tried first. When that file is missing or is not a
				// managed assembly, the copy in the application base directory is used instead.
				var implAssemblyPath = string.Format("{0}//Plugins//GxPDatabaseBased//GALRARIX.SoftMaxProGxP.dll", path);
				var interfaceAssemblyPath = string.Format("{0}//GALRARIX.SoftMaxProGxPInterface.dll", path);

				// Check if GALRARIX.SoftMaxProGxP.dll is a valid managed DLL
				// This should not Happen as the GxP plugins are ONLY Plugins,this check skips the reflection if something went wrong
				if (!IsDotNetAssembly(implAssemblyPath))
				{
					// Do not throw any exception

					implAssemblyPath = string.Format("{0}//GALRARIX.SoftMaxProGxP.dll", path);
				}

				// Check if Reflection throws an exception then the value of ImplFileVersion would not be assigned to the Default value
				this.mPluginAssemblyInformation = new PluginAssemblyInformation(
					implAssemblyPath,
					this.GetType().ToString(),
					interfaceAssemblyPath,
					this.GetType().GetInterface("ISoftMaxProGxP", true).ToString(),
					mGxPPlugin);
			}
			catch (Exception)
			{ /* Ignore and leave the DEFAULT values for the Metadata.*/
			}
		}

		private IPluginAssemblyInformation mPluginAssemblyInformation;

		/// <summary>
		/// Gets the object containing plugin web and database base url and other Configurable values
		/// </summary>
		public IPluginAssemblyInformation GetPluginInformation
		{
			get
			{
				// Assumes InitializePluginInformation succeeded; when it caught an exception, this
				// field is still null here. Every read overwrites the one shared object with the
				// current configuration, so all callers hold the same instance. GetConfiguration
				// is called once per field.
				this.mPluginAssemblyInformation.WebBaseUri = mGxPPlugin.GetConfiguration().BaseWebUrl;
				this.mPluginAssemblyInformation.DataBaseUri = mGxPPlugin.GetConfiguration().BaseDataUrl;
				this.mPluginAssemblyInformation.PingTime = mGxPPlugin.GetConfiguration().PingTime;
				this.mPluginAssemblyInformation.AuditEntryTime = mGxPPlugin.GetConfiguration().AuditEntryTime;
				this.mPluginAssemblyInformation.StayAliveTime = mGxPPlugin.GetConfiguration().StayAliveTime;
				this.mPluginAssemblyInformation.StayAliveTimer = mGxPPlugin.GetConfiguration().StayAliveTimer;
				this.mPluginAssemblyInformation.GetAuditTime = mGxPPlugin.GetConfiguration().GetAuditTime;
				this.mPluginAssemblyInformation.GeneralTime = mGxPPlugin.GetConfiguration().GeneralTime;
				this.mPluginAssemblyInformation.DataTime = mGxPPlugin.GetConfiguration().DataTime;
				this.mPluginAssemblyInformation.ConnectionStateTime = mGxPPlugin.GetConfiguration().ConnectionStateTime;
				this.mPluginAssemblyInformation.ActivateDatabaseLogging = mGxPPlugin.GetConfiguration().ActivateDatabaseLogging;

				return this.mPluginAssemblyInformation;
			}
		}

		private static bool IsDotNetAssembly(string path)
		{
			try
			{
				// GetAssemblyName reads the manifest without loading the assembly into the domain.
				// A missing or unreadable file lands in the general catch, so false also covers a
				// file that does not exist.
				AssemblyName.GetAssemblyName(path);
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

		#endregion Constructor

		#region Event Handlers - ISoftMaxProGxP

		/// <summary>
		/// Event Handler for GxP Statement Signed Event
		/// </summary>
		/// <param name="sender">reference to the GxP PlugIn from which the handler gets the event</param>
		/// <param name="e">Event Argument</param>
		private void mGxPPlugin_OnGxPStatementSigned(object sender, EventArgs e)
		{
			// Forwards with null arguments rather than EventArgs.Empty, so subscribers must not
			// dereference e. The sender becomes this wrapper instead of the plugin.
			this.OnSoftMaxProGxPStatementSigned?.Invoke(this, null);
		}

		/// <summary>
		/// Event Handler for GxP Data Modified Event
		/// </summary>
		/// <param name="sender">reference to the GxP PlugIn from which the handler gets the event</param>
		/// <param name="e">Event Argument</param>
		public void mGxPPlugin_OnGxPDataModified(object sender, EventArgs e)
		{
			// As with the signed event, e is null and the sender is this wrapper.
			this.OnSoftMaxProGxPDataModified?.Invoke(this, null);
		}

		/// <summary>
		/// Event Handler for Network Change Event Handler
		/// </summary>
		/// <param name="sender">reference to the GxP PlugIn from which the handler gets the event</param>
		/// <param name="e">NetworkEventArgs</param>
		public void mGxPPlugin_OnNetworkChangeEventHandler(object sender, NetworkEventArgs e)
		{
			// The plugin's arguments pass through unchanged; only the sender is replaced.
			this.OnNetworkChangeEventHandler?.Invoke(this, e);
		}

		#endregion

		/// <summary>
		/// This is the unique instance of GxP.
		/// </summary>
		public static SoftMaxProGxP Instance
		{
			get
			{
				// Only the first call builds an instance. Later calls return the same object, even
				// after it has been disposed.
				if (mInstance is null)
				{
					NewInstance();
				}

				return mInstance;
			}
		}

		/// <summary>
		/// Initializes the plugin.
		/// </summary>
		[PluginFactory(Metadata = "GxPPlugin")]
		public static SoftMaxProGxP NewInstance()
		{
			// This check makes the factory idempotent, so Instance and NewInstance share one
			// object. The public constructor can still create separate ones.
			if (mInstance is null)
			{
				// see #6721
				mInstance = new SoftMaxProGxP(GxPSMPDatabaseBasedPlugin.GxPSMPDatabaseBasedPlugin.NewInstance());
			}

			return mInstance;
		}

		#region Resources

		/// <summary>
		/// Resource Manager for the SoftMaxProGxP library. Fix for Bug-ID - 35998
		/// </summary>
		private static readonly ResourceManager mResourceManager = new
		ResourceManager(mResourceBaseName, Assembly.GetExecutingAssembly());

		/// <summary>
		/// Gets string from the specified resource file.
		/// </summary>
		/// <param name="resourceName">Name of the resource.</param>
		/// <returns>The string for the resource name with locale specific culture information.</returns>
		public static string GetString(string resourceName)
		{
			// Looks up by the thread's CurrentCulture, not CurrentUICulture, and falls back to the
			// neutral resources. An unknown name returns null, which the audit formatting methods
			// cannot use as a format.
			return mResourceManager.GetString(resourceName, Thread.CurrentThread.CurrentCulture);
		}
		#endregion Resources

		#region LogOn-LogOff

		/// <summary>
		/// Startups the log on.
		/// </summary>
		/// <returns>
		/// returns true on completion of log on.
		/// </returns>
		public bool StartupLogOn()
		{
			return this.LogOn(false);
		}

		/// <summary>
		/// Logs the on.
		/// </summary>
		/// <param name="auditIt">if set to <c>true</c> [audit it].</param>
		/// <returns>
		/// returns true on completion of log on.
		/// </returns>
		/// <remarks>
		/// Logic is put in place so that a failed log on will return to the start of the log on process.
		/// </remarks>
		private bool LogOn(bool auditIt)
		{
			// repeat logOn while it fails and we are not suppressing displays
			while (!LogOnMethod(auditIt, !GuiAccessor.GuiAccessor.SuppressDisplays) && !GuiAccessor.GuiAccessor.SuppressDisplays)
			{
				this.LogOff(mSessionId, false);
			}

			// Always true, so callers cannot tell a suppressed failed logon from a success. Only
			// the stored session id and GetLoggedInUser reflect the real outcome.
			return true;
		}

		/// <summary>
		/// Displays LogOn/LogOff user account information.
		/// </summary>
		public void DisplayUserAccountInformation()
		{
			var requestHandler = new ManualUserAccountInfo();
			this.mGxPPlugin.UserAccountInformation(requestHandler, this.GetSessionId());
		}

		/// <summary>
		/// Displays LogOn/LogOff statements.
		/// </summary>
		public void DisplayStatements()
		{
			// Replacing the handler disposes the one left from an earlier display or print.
			ManualStatementsRequestHandler = new ManualStatements(this);

			ManualStatementsAction manualStatementsAction = new ManualStatementsAction();

			this.mGxPPlugin.ViewStatements(
				ManualStatementsRequestHandler,
				this.GetSessionId(),
				manualStatementsAction);

			// The action is disposed only after ViewStatements returns, so the plugin must be
			// finished with it by then.
			manualStatementsAction.Dispose();
		}

		/// <summary>
		/// Prints LogOn/LogOff statements.
		/// </summary>
		public object PrintStatements()
		{
			ManualStatementsRequestHandler = new ManualStatements(this);

			ManualStatementsAction manualStatementsAction = new ManualStatementsAction();

			return this.mGxPPlugin.PrintStatements(
				ManualStatementsRequestHandler,
				GetSessionId(),
				manualStatementsAction);
		}

		private ManualStatements _manualStatementsRequestHandler = null;

		internal ManualStatements ManualStatementsRequestHandler
		{
			get
			{
				return this._manualStatementsRequestHandler;
			}

			set
			{
				if (this._manualStatementsRequestHandler == value)
				{
					return;
				}

				// Disposes the previous handler only when a different one replaces it. Assigning
				// the same instance again does nothing, and assigning null disposes the current
				// one.
				this._manualStatementsRequestHandler?.Dispose();

				this._manualStatementsRequestHandler = value;
			}
		}

		/// <summary>
		/// Change the password of the current user.
		/// </summary>
		/// <param name="sessionId">the session id of the user needing to change their password.</param>
		public void ChangePassword(string sessionId)
		{
			ManualChangePassword instance = ManualChangePassword.NewInstance();
			this.mGxPPlugin.ChangePassword(instance, sessionId, string.Empty);
		}

		#endregion LogOn-LogOff

		#region Audit

		/// <summary>
		/// Stores the Requires handler to be passed to the SoftMaxGxPPlugin's AddAuditTrail method
		/// </summary>
		private ManualAuditTrail mManualAuditTrailRequesthandler;

		/// <summary>
		/// Base for name of the resource.
		/// </summary>
		private const string mResourceBaseName = "GALRARIX.SoftMaxProGxP.Audit.AuditTrailMessages";

		/// <summary>
		/// Sets the SoftMaxPro Audit Key.
		/// </summary>
		/// <param name="auditKey"></param>
		public void SetSoftMaxProAuditKey(string auditKey)
		{
			this.SelectedAuditKey = auditKey;
		}

		/// <summary>
		/// Adds the Audit Trail to the GxP PlugIn
		/// </summary>
		/// <param name="key">Key identifying the Event </param>
		/// <param name="auditData">Corresponding Data to be recorded as an Audit</param>
		/// <param name="documentKey">Document Key</param>
		/// <returns> true on Completion</returns>
		public bool AddAuditTrail(string key, string[] auditData, string documentKey)
		{
			// Concatenate all audit trail string object array data in the specified format and return single audit string
			var audit = string.Format(CultureInfo.CurrentCulture, GetString(key), auditData);

			// SoftMax Pro requirement for huge audit trail
			IAddAuditTrailParameters parameters = new AddAuditTrailParameters()
			{
				AuditKey = documentKey, // see #31098
				AuditMessage = audit,
				SessionId = GetSessionId(),
				DateTimeFormat = Properties.Resources.GxPDateTimeFormat,
				AuditEvent = key
			};

			// key is both the resource name that supplies the format and the AuditEvent, while
			// documentKey becomes the AuditKey. The resource text must hold no more placeholders
			// than auditData has entries. For example, "{0} saved as {1}" with {"A1", "Plate.sda"}
			// gives "A1 saved as Plate.sda". A missing resource or a {2} placeholder throws during
			// formatting, before anything is sent.
			return mGxPPlugin.AddAuditTrail(parameters);
		}

		/// <summary>
		/// Displays the Audit Trail of the GxP PlugIn
		/// </summary>
		/// <param name="auditKey">The Audit Key to be passed to show specific Audits</param>
		/// <param name="header">Document title for the audit trail</param>
		public void DisplayAuditTrail(string auditKey, string header)
		{
			ManualAuditTrail requestHandler = new ManualAuditTrail();

			this.mGxPPlugin.ViewAuditTrail(requestHandler, this.GetSessionId(), auditKey, header);
		}

		/// <summary>
		/// This is required due to some entries being empty and does not have a time stamp
		/// </summary>
		/// <param name="pageBreakRowCandidates">potential page break values to prevent weird page breeakes for page break</param>
		/// <returns></returns>
		public object PrintAuditTrail(out double[] pageBreakRowCandidates)
		{
			ManualAuditTrail manualAuditTrailRequestHandler = new ManualAuditTrail();

			return mGxPPlugin.PrintAuditTrail(manualAuditTrailRequestHandler, GetSessionId(), SelectedAuditKey, out pageBreakRowCandidates);
		}

		public void SetAuditTrailPrintLocked(bool locked)
		{
			mGxPPlugin.SetAuditTrailPrintLocked(locked);
		}

		public bool IsAuditTrailPrintLocked()
		{
			return mGxPPlugin.IsAuditTrailPrintLocked();
		}

		public void FlushAuditData()
		{
			mGxPPlugin.FlushAuditData();
		}

		/// <summary>
		/// Gets or sets the selected audit key of the GxP PlugIn
		/// </summary>
		public string SelectedAuditKey
		{
			get
			{
				return mGxPPlugin.SelectedAuditKey;
			}

			set
			{
				mGxPPlugin.SelectedAuditKey = value;
			}
		}

		/// <summary>
		/// Indicates whether overwriting a file is allowed.
		/// </summary>
		/// <returns>true if overwriting is allowed, false otherwise</returns>
		public bool IsFileOverWriteAllowed()
		{
			// Always false, whatever the plugin or the user's permissions say.
			return false;
		}

		#endregion  GxP and SMP Interface methods Audit

		#region Methods - ISoftMaxProGxP

		/// <summary>
		/// Provides the file extension to be associated with the protocol document.
		/// </summary>
		/// <returns></returns>
		public string GetProtocolFileExtension()
		{
			return mGxPPlugin.GetProtocolFileExtension();
		}

		/// <summary>
		/// Provides the protocol and data file extension.
		/// </summary>
		/// <returns>protocol and data file extension as a string</returns>
		public string GetProtocolAndDataFileExtension()
		{
			return mGxPPlugin.GetDataFileExtension();
		}

		/// <summary>
		/// Gets the protocol idle timeout.
		/// </summary>
		/// <returns>idle timeout as an int</returns>
		public int GetIdleTimeout()
		{
			return mGxPPlugin.GetIdleTimeout();
		}

		/// <summary>
		/// Gets all the Filter Entries to be displayed.
		/// </summary>
		/// <param name="smpCurrentVersion">Version as approved by SMP</param>
		/// <returns>Dictionary containing the FilterType and List of FileExtension as the Key/Value</returns>
		/// <remarks>This files returns a dictionary with the desired file extension that the GxP product will have.</remarks>
		public Dictionary<string, string> GetFilterEntriesForOpen(string smpCurrentVersion)
		{
			return this.mGxPPlugin.GetFilterEntriesForOpen(smpCurrentVersion);
		}

		/// <summary>
		/// Gets all the Filter Entries to be displayed.
		/// </summary>
		/// <returns>Dictionary containing the FilterType and List of FileExtension as the Key/Value</returns>
		/// <remarks>This files returns a dictionary with the desired file extension that the GxP product will have.</remarks>
		public Dictionary<string, string> GetFilterEntriesForSave()
		{
			return this.mGxPPlugin.GetFilterEntriesForSave(this.GetSessionId());
		}

		/// <summary>
		/// SoftMax Pro Application sends the Statement data to the GxP plugin using this method
		/// </summary>
		/// <param name="softMaxProStatements">Collection of statements to be Stored in the GxP plugin</param>
		public void SetStatementData(Collection<ISoftMaxProStatement> softMaxProStatements)
		{
			// Statements are converted in their original order. A null collection throws before
			// the plugin is called.
			Collection<IStatement> statements = new Collection<IStatement>();
			foreach (ISoftMaxProStatement softMaxProStatement in softMaxProStatements)
			{
				statements.Add(CreateGxPStatement(softMaxProStatement));
			}

			this.mGxPPlugin.SetStatementData(statements);
		}

		/// <summary>
		/// The Application of SoftMax Pro Application will use this method to Retrieve the Statement Objects in the GxP plugin
		/// </summary>
		/// <returns> Enumerable of Statements</returns>
		public IEnumerable<ISoftMaxProStatement> GetSoftMaxProStatementData()
		{
			// GetStatementData runs immediately, but the wrapping is deferred. Each enumeration of
			// the result creates new SoftMaxProStatement objects over the same plugin statements.
			return this.mGxPPlugin.GetStatementData().Select(statement => new SoftMaxProStatement(statement));
		}

		/// <summary>
		/// Used to Uncheck the Modify Protocol check box in the UI
		/// </summary>
		/// <param name="isLocked">true if document is locked</param>
		public void DocumentIsLocked(bool isLocked)
		{
			this.mGxPPlugin.IsDocumentLocked = isLocked;
		}

		/// <summary>
		/// Sends a signal to the GxP Plugin to mark the Document as Signed.
		/// </summary>
		/// <param name="isDocumentSigned">If the document is locked</param>
		public void DocumentSigned(bool isDocumentSigned)
		{
			this.mGxPPlugin.DocumentSigned(isDocumentSigned);
		}

		/// <summary>
		/// SoftMax Pro Application can use this method to Retrieve the Document Signature State from GxP plugin
		/// </summary>
		/// <returns>bool if document is signed</returns>
		public bool IsDocumentSigned()
		{
			return this.mGxPPlugin.IsDocumentSigned();
		}

		/// <summary>
		/// Sends a Signal to the GxP Plugin to mark the Statement as Locked
		/// </summary>
		/// <param name="isStatementLocked">If the Statement is Locked</param>
		public void StatementLocked(bool isStatementLocked)
		{
			this.mGxPPlugin.StatementLocked(isStatementLocked);
		}

		/// <summary>
		/// SoftMax Pro application can use this Method to retrieve the Statement Lock state
		/// </summary>
		/// <returns> true if the statement is locked.</returns>
		public bool IsStatementLocked()
		{
			return this.mGxPPlugin.IsStatementLocked();
		}

		public void StatementPrintLocked(bool isStatementPrintLocked)
		{
			this.mGxPPlugin.StatementPrintLocked(isStatementPrintLocked);
		}

		public bool IsStatementPrintLocked()
		{
			return this.mGxPPlugin.IsStatementPrintLocked();
		}

		/// <summary>
		/// Has User Permission
		/// </summary>
		/// <param name="userPermission">user permission type</param>
		/// <returns>true if user has the permission, false otherwise</returns>
		public bool HasUserPermission(SMPAdminPermissions userPermission)
		{
			// None is answered from the plugin's no-access flag alone, without the session check
			// or the mapping.
			if (userPermission == SMPAdminPermissions.None)
			{
				return !this.mGxPPlugin.IsUserWithNoAccessRights;
			}

			bool hasPermission = false;

			// When the value prints as several comma-separated names, each name is checked on its
			// own and the results are OR-ed. A single named value gives a one-element array.
			string[] permissions = userPermission.ToString().Split(new[] { "," }, StringSplitOptions.None);

			string sessionId = this.GetSessionId();

			// Only null reaches this branch. Both string.Empty and the text LogOff writes go on to
			// the plugin check with that id.
			if (sessionId is null)
			{
				LoggerFactory.Logger?.Error("Session Id is Null.");

				// bug# 19796: Set feature accessible if user logged off, which will make feature accessible for guest as well, thus fixing the issue.
				return true;
			}

			foreach (string permission in permissions)
			{
				// A name that is not defined counts as granted, and so does a value that prints as
				// a number. Once this sets true, the OR below cannot clear it, so the whole call
				// returns true.
				if (Enum.IsDefined(typeof(SMPAdminPermissions), permission.Trim()))
				{
					var smpPermission =
						(SMPAdminPermissions)Enum.Parse(typeof(SMPAdminPermissions), permission);

					// Names with no mapping entry add nothing. If every name is unmapped, the
					// result is false.
					if (this.mPermissionMapping.ContainsKey(smpPermission))
					{
						// Do an Or For all Permission
						var gxpPermissions = this.mPermissionMapping[smpPermission];
						hasPermission |= this.mGxPPlugin.HasUserPermission(gxpPermissions, sessionId);
					}
				}
				else
				{
					LoggerFactory.Logger?.Error(permission + Properties.Resources.EnumItemNotFound + typeof(
							SMPAdminPermissions));

					hasPermission = true;
				}
			}

			return hasPermission;
		}

		/// <summary>
		/// Create a Mapping For Permission mapping GxP Permission
		/// </summary>
		private void CreatePermissionMapping()
		{
			// Each SMPAdminPermissions value maps to the GxP permission of the same meaning; RemoteControlPermission has none.
			this.mPermissionMapping.Add(SMPAdminPermissions.SaveDataFilesPermission, GxPAdminPermission.kOverwritePermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.ESignaturePermission, GxPAdminPermission.kESignaturePermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.ModifyEStatements, GxPAdminPermission.kModifyEStatements);
			this.mPermissionMapping.Add(SMPAdminPermissions.ClearAuditPermission, GxPAdminPermission.kClearAuditPermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.ChangeAutosavePermission, GxPAdminPermission.kChangeAutosavePermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.ChangeGroupTableANdTmplatePermission, GxPAdminPermission.kChangeTableTmplPermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.ChangeReductionPermission, GxPAdminPermission.kChangeReductionPermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.UseInstSettingPermission, GxPAdminPermission.kUseInstSettingPermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.EditNotesPermission, GxPAdminPermission.kEditNotesPermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.ChangeWellMaskPermission, GxPAdminPermission.kChangeWellMaskPermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.ReadPlatePermission, GxPAdminPermission.kReadPlatePermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.DeletePlateDataPermission, GxPAdminPermission.kDeletePlateDataPermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.RemoveESignaturePermission, GxPAdminPermission.kRemoveESignaturePermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.SaveProtocolFilesPermission, GxPAdminPermission.kSaveProtocolP);
			this.mPermissionMapping.Add(SMPAdminPermissions.ModifyGroupPropertiesPermission, GxPAdminPermission.kModifyGroupPropertiesP);
			this.mPermissionMapping.Add(SMPAdminPermissions.ModifyGroupLayoutPermission, GxPAdminPermission.kModifyGroupLayoutP);
			this.mPermissionMapping.Add(SMPAdminPermissions.LockSectionsPermission, GxPAdminPermission.kLockSectionsP);
			this.mPermissionMapping.Add(SMPAdminPermissions.EditFormulaPermission, GxPAdminPermission.kEditFormulaP);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocSetToBeReviewed, GxPAdminPermission.kDocSetToBeReviewed);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocSetReleased, GxPAdminPermission.kDocSetReleased);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocAddFolder, GxPAdminPermission.kDocAddFolder);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocRenameFolder, GxPAdminPermission.kDocRenameFolder);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocMoveFolder, GxPAdminPermission.kDocMoveFolder);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocDeleteEmptyFolder, GxPAdminPermission.kDocDeleteEmptyFolder);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocHideUnhideFolder, GxPAdminPermission.kDocHideUnhideFolder);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocRenameDocument, GxPAdminPermission.kDocRenameDocument);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocMoveDocument, GxPAdminPermission.kDocMoveDocument);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocDeleteDocument, GxPAdminPermission.kDocDeleteDocument);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOverwriteDocument, GxPAdminPermission.kDocOverwriteDocument);
			this.mPermissionMapping.Add(SMPAdminPermissions.CreateComplianceData, GxPAdminPermission.kCreateComplianceData);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocUnlockDocument, GxPAdminPermission.kDocUnlockDocument);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocSetReviewed, GxPAdminPermission.kDocSetReviewed);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocSetToBeApproved, GxPAdminPermission.kDocSetToBeApproved);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocSetApproved, GxPAdminPermission.kDocSetApproved);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocSetCanceled, GxPAdminPermission.kDocSetCanceled);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenInWork, GxPAdminPermission.kDocOpenInWork);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenInProgress, GxPAdminPermission.kDocOpenInProgress);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenToBeReviewed, GxPAdminPermission.kDocOpenToBeReviewed);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenReviewed, GxPAdminPermission.kDocOpenReviewed);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenToBeApproved, GxPAdminPermission.kDocOpenToBeApproved);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenApproved, GxPAdminPermission.kDocOpenApproved);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenReleased, GxPAdminPermission.kDocOpenReleased);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenOutdated, GxPAdminPermission.kDocOpenOutdated);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenCanceled, GxPAdminPermission.kDocOpenCanceled);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocOpenImported, GxPAdminPermission.kDocOpenImported);
			this.mPermissionMapping.Add(SMPAdminPermissions.SmpFunctionEditor, GxPAdminPermission.kSmpFunctionEditor);
			this.mPermissionMapping.Add(SMPAdminPermissions.SmpUnlockLockInstrument, GxPAdminPermission.kUnlockLockInstrument);
			this.mPermissionMapping.Add(SMPAdminPermissions.ChangeAutoExportPermission, GxPAdminPermission.kChangeAutoExportPermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocImportLegacy, GxPAdminPermission.kDocImportLegacy);
			this.mPermissionMapping.Add(SMPAdminPermissions.RemoveUserESignaturePermission, GxPAdminPermission.kRemoveUserSignaturePermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.EditPrintOptionsPermission, GxPAdminPermission.kEditPrintOptionsPermission);
			this.mPermissionMapping.Add(SMPAdminPermissions.CanRunSimulation, GxPAdminPermission.kCanRunSimulation);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocExportLegacy, GxPAdminPermission.kDocExportLegacy);
			this.mPermissionMapping.Add(SMPAdminPermissions.DocSetOutdated, GxPAdminPermission.kDocSetOutdated);
		}

		#region User

		/// <summary>
		/// Update the Availability of the Instrument.
		/// </summary>
		/// <param name="available">Set to true if it is available.</param>
		public void AvailabilityOfInstrumentControl(bool available)
		{
			// The GxP back-end contract (IGxPInterface) has no call to pass this on to.
		}

		#endregion
		#endregion   Methods

		#region Methods (Private)

		/// <summary>
		/// Creates a GXP statement.
		/// </summary>
		/// <param name="softMaxProStatement"> SoftMax Statement </param>
		/// <returns> GXP Statement </returns>
		private IStatement CreateGxPStatement(ISoftMaxProStatement softMaxProStatement)
		{
			// Builds a new Statement from the eight copied fields; the source object itself is not
			// kept.
			return new Statement
			{
				Content = softMaxProStatement.Content,
				IsSigned = softMaxProStatement.IsSigned,
				Note = softMaxProStatement.Note,
				SignatureTimeStamp = softMaxProStatement.SignatureTimeStamp,
				SignatureUserId = softMaxProStatement.SignatureUserId,
				SignatureUserName = softMaxProStatement.SignatureUserName,
				SignatureUserGuid = softMaxProStatement.SignatureUserGuid,
				StatementTitle = softMaxProStatement.StatementTitle
			};
		}
		#endregion Methods (Private)

		/// <summary>
		/// Crates GXP Audit Point.
		/// </summary>
		/// <param name="softMaxProAuditPoints">SoftMax Audit Points </param>
		/// <returns>GXP Audit Points</returns>
		public Dictionary<string, IEnumerable<IAudit>> CreateGxPAuditPoint(
		Dictionary<string, IEnumerable<ISoftMaxProAudit>> softMaxProAuditPoints)
		{
			var auditPoints = new Dictionary<string, IEnumerable<IAudit>>();

			foreach (KeyValuePair<string, IEnumerable<ISoftMaxProAudit>> pair in softMaxProAuditPoints)
			{
				// Each key keeps its own new collection of plugin-generated audit points in source
				// order. An empty sequence yields an empty collection under that key.
				var collection = new ObservableCollectionExtended<IAudit>();
				foreach (ISoftMaxProAudit softMaxProAudit in pair.Value)
				{
					IAudit audit = this.mGxPPlugin.GenerateAuditPoint(
						softMaxProAudit.DateTime,
						softMaxProAudit.UserId,
						softMaxProAudit.UserNameLabel,
						softMaxProAudit.UserName,
						softMaxProAudit.Note);

					collection.Add(audit);
				}

				auditPoints.Add(pair.Key, collection);
			}

			return auditPoints;
		}

		/// <summary>
		/// Logs off.
		/// </summary>
		/// <param name="sessionId">session to log off</param>
		/// <param name="automaticLogOff">true if automatic, false otherwise</param>
		/// <returns>true if log off successful, false otherwise</returns>
		public bool LogOff(string sessionId, bool automaticLogOff)
		{
			if (this.mGxPPlugin.LogOff(sessionId, automaticLogOff))
			{
				// After a successful logoff the id becomes the text of Guid.Empty, which is
				// neither null nor empty. So HasUserPermission's null branch and GetLoggedInUser's
				// empty check do not treat this as logged off. A failed plugin logoff leaves the
				// id unchanged.
				this.mSessionId = Guid.Empty.ToString();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Locks the SMP document.
		/// </summary>
		/// /// <param name="instrumentReadInProgress">have read lock from instrument</param>
		public LockReturnStatus Lock(bool instrumentReadInProgress)
		{
			// Locking reuses the plugin's logon flow with auditing on and no taskbar window. The
			// handler then reports success and an error type.
			var requestHandler = new ManualLock(this, mSessionId, instrumentReadInProgress);
			mGxPPlugin.LogOn(requestHandler, true, false);

			if (requestHandler.Successful)
			{
				return LockReturnStatus.Success;
			}

			// Every failure other than the instrument-read case stays Failure.
			LockReturnStatus lockFailResult = LockReturnStatus.Failure;

			// handle an intrument being in read lock
			if (requestHandler.ErrorType == LogOnRequestHandlerErrorType.UserStopInstrumentRead)
			{
				lockFailResult = LockReturnStatus.InInstrumentReadLock;
			}

			if (lockFailResult == LockReturnStatus.Failure)
			{
				// A user cancel is an expected outcome, so only the other error types are logged.
				if (requestHandler.ErrorType != LogOnRequestHandlerErrorType.UserCancel)
				{
					LoggerFactory.Logger?.Error(Properties.Resources.ManualLockReturnUnsupportedError + requestHandler.ErrorType);
				}
			}
			return lockFailResult;
		}

		/// <summary>
		/// Logon for guest or rather not logged in state.
		/// </summary>
		/// <param name="auditAction">if set to <c>true</c> [audit action].</param>
		/// <param name="showInTaskbar">if set to <c>true</c> a window is be shown in taskbar.</param>
		/// <returns>true on success, false on failure.</returns>
		private bool LogOnMethod(bool auditAction, bool showInTaskbar)
		{
			ManualLogOn requestHandler = this.LogOn(auditAction, showInTaskbar);

			// The id is stored before the result is checked, so even a failed attempt replaces the
			// previous session id. LogOn's retry loop then logs off this new id.
			this.mSessionId = requestHandler.SessionId;

			// A failed attempt with Back set returns here, before the ExitApp check. A failure
			// without Back falls through and also ends with false unless ExitApp applies.
			if (!requestHandler.Successful && requestHandler.Back && !GuiAccessor.GuiAccessor.SuppressDisplays)
			{
				return false;
			}

			if (requestHandler.ExitApp && !GuiAccessor.GuiAccessor.SuppressDisplays)
			{
				// Ends the process with exit code 0 and never returns. With displays suppressed,
				// ExitApp is ignored and the handler's result is returned instead.
				Environment.Exit(0);
			}

			return requestHandler.Successful;
		}

		/// <summary>
		/// Logon for guest or rather not logged in state.
		/// </summary>
		/// <returns>true on success, false on failure.</returns>
		public bool LogOnAfterLogOff()
		{
			return this.LogOn(false);
		}

		/// <summary>
		/// Logon for guest or rather not logged in state is supported.		
		/// </summary>
		public bool GuestLogonSupport
		{
			get
			{
				// see #31157
				return false;
			}
		}

		/// <summary>
		/// Gets the users.
		/// </summary>
		/// <returns>List of Tuples Userguid,Firstname,Lastname</returns>
		public List<Tuple<Guid, string, string>> GetUserNames()
		{
			return this.mGxPPlugin.GetUserNames();
		}

		/// <summary>
		/// Logs the on.
		/// </summary>
		/// <param name="auditAction">if set to <c>true</c> [audit action].</param>
		/// <param name="showInTaskbar">if set to <c>true</c> [show in taskbar].</param>
		/// <returns>ManualLogOn return status</returns>
		private ManualLogOn LogOn(bool auditAction, bool showInTaskbar)
		{
			if (LoggerFactory.Logger != null)
			{
				// Reads the name through the static Instance. This builds the singleton from the
				// database plugin if none exists yet, even when this object was constructed
				// directly.
				LoggerFactory.Logger.Info(Instance.PluginName + Properties.Resources.GxPLogOnRequested);
			}

			ManualLogOn requestHandler = ManualLogOn.NewInstance();

			this.mGxPPlugin.LogOn(requestHandler, auditAction, showInTaskbar);

			return requestHandler;
		}

		#region GUIs

		/// <summary>
		/// Gets the GUI accessor.
		/// </summary>
		/// <param name="name">Name of the gui.</param>
		/// <returns>The GUIAccessor named 'name'; otherwise null.</returns>
		public IGuiAccessor GetGuiAccessor(string name)
		{
			return GuiAccessor.GuiAccessor.GetGuiAccessor(name);
		}

		/// <summary>
		/// Suppresses the displays by setting the SuppressDisplays static property on the GuiAccessor class.
		/// </summary>
		/// <param name="suppress">if set to <c>true</c> then the displays are suppressed; otherwise the displays will show normally.</param>
		public void SuppressDisplays(bool suppress)
		{
			GuiAccessor.GuiAccessor.SuppressDisplays = suppress;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Releases the event subscriptions to the GxP plugin.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Second and later calls do nothing, so the handlers are removed only once.
			if (mDisposed)
			{
				return;
			}

			if (disposing)
			{
				// Removing the handlers stops forwarding. The plugin and the static instance
				// reference are left as they are.
				mGxPPlugin.OnGxPDataModified -= this.mGxPPlugin_OnGxPDataModified;
				mGxPPlugin.OnGxPStatementSigned -= this.mGxPPlugin_OnGxPStatementSigned;
				mGxPPlugin.OnNetworkChangeEventHandler -= this.mGxPPlugin_OnNetworkChangeEventHandler;
			}

			mDisposed = true;
		}

		#endregion

		/// <summary>
		/// Gets the application sub title
		/// </summary>
		public string ApplicationSubTitle
		{
			get
			{
				return Properties.Resources.ApplicationSubTitle;
			}
		}

		/// <summary>
		/// Stores the SplashScreenImage
		/// </summary>
		public string GetSplashScreenPage
		{
			get
			{
				return "GxPSplashPage.png";
			}
		}

		public User GetLoggedInUser(string sessionId)
		{
			// Stays NOT_LOGGED_IN unless the plugin returns a summary for the id.
			User gxpUser = User.NOT_LOGGED_IN;

			if (string.IsNullOrEmpty(sessionId))
			{
				// The sessionId is empty/null, it means unknown user
				return gxpUser;
			}

			ISessionSummary sessionSummary = mGxPPlugin.GetSessionSummary(sessionId);
			// A session the plugin does not know yields NOT_LOGGED_IN, the same as an empty id.
			if (sessionSummary != null)
			{
				var smpPermissions = new List<SMPAdminPermissions>();
				foreach (GxPAdminPermission gxpPermission in sessionSummary.GetAdminPermissions())
				{
					// GxP permissions without an SMP counterpart are dropped. The reverse lookup
					// relies on each GxP value appearing only once in the mapping; otherwise only
					// the first matching key found would be reported.
					if (mPermissionMapping.ContainsValue(gxpPermission))
					{
						smpPermissions.Add(this.mPermissionMapping.FirstOrDefault(x => x.Value.Equals(gxpPermission)).Key);
					}
				}

				gxpUser = new GxPUser(
				 sessionSummary.GetUserName(),
				 sessionSummary.GetUserGuid(),
				 sessionSummary.GetUserToken(),
				 sessionSummary.GetProjectGuid(),
				 sessionSummary.GetProjectName(),
				 sessionSummary.GetIsLdapUser(),
				 smpPermissions);
			}

			return gxpUser;
		}

		/// <summary>
		/// Import a list of protocol AuditTrail.
		/// </summary>
		/// <param name="key">Key identifying the Event </param>
		/// <param name="auditList">List of AuditTrail to import.</param>
		/// <param name="documentKey">The document Key this AuditTrail should be associated with.</param>
		/// <returns>Number of audits imported</returns>
		public int ImportAuditTrail(string key, List<string[]> auditList, string documentKey)
		{
			// Every row is formatted with the same resource. A single row with too few fields
			// throws, and then nothing is handed to the plugin.
			var audits = new List<string>();

			foreach (string[] fields in auditList)
			{
				// Convert the string array element into a string with formatted file path name.
				var audit = string.Format(CultureInfo.CurrentCulture, GetString(key), fields);

				audits.Add(audit);
			}

			return this.mGxPPlugin.ImportAuditTrail(audits, documentKey);
		}
	}
}
