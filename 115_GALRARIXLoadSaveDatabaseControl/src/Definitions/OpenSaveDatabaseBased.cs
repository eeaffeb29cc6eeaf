/*
 * Connects the application's open, save, folder and recovery interfaces to a web-service
 * datastore, so documents are read and written as database items instead of files. A document is
 * addressed by a slash-separated name of project GUID, folder GUID, document GUID and name with
 * extension. The static parsers read each GUID by its position counted from the end. GetData
 * checks the project, folder and permission before fetching, and SaveData builds a tagged item for
 * SetDocument. Dialog runs pass state through fields: SetProperties stores mPreName, then
 * GetProperties fills mName and TagList for GetFilename to return.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using GALRARIX.LoadSaveDatabaseControl.ViewModels;
using GALRARIX.LoadSaveDatabaseControl.Views;
using GALRARIX.LoadSaveDatabaseControl.WebService;

namespace GALRARIX.LoadSaveDatabaseControl.Definitions
{
	// "SoftMaxPro." below names the application's namespace, not GALRARIX.SoftMaxPro.
	using SoftMaxPro = global::SoftMaxPro;

	public class OpenSaveDatabaseBased : SoftMaxPro.IOpenSaveData, SoftMaxPro.IGxPOpenSave, SoftMaxPro.IOpenSaveData2, SoftMaxPro.IOpenSaveData3
	{
		#region Attributes

		/// <summary>
		/// Every datastore call goes through this field. ReInitializeDatastore replaces it and
		/// carries the current user over to the new instance.
		/// </summary>
		private IDatastore mDataStore;
		/// <summary>
		/// Name passed into the last dialog, stored by SetProperties. When it is non-empty,
		/// GetProperties gives the selected document a new GUID.
		/// </summary>
		private string mPreName;
		/// <summary>
		/// Separator used by FormatFolder and GetFolderGuid. The name parsers instead split on the
		/// Slash resource and a backslash.
		/// </summary>
		private readonly string mSlash = "/";
		/// <summary>
		/// Document name produced by GetProperties after a dialog closes and read by GetFilename.
		/// It is null when nothing was selected.
		/// </summary>
		private string mName = "";
		private AutoRecovery mRecovery;
		/// <summary>
		/// Start time for TraceTime. GetFolderGuid and GetAllFolders both reset it, so each trace
		/// measures from the latest reset.
		/// </summary>
		private DateTime mStart = DateTime.Now;
		/// <summary>
		/// User list stored by GetFileSelection and passed to the next dialog view model. The
		/// string-based GetFilename reuses whatever was stored last.
		/// </summary>
		private List<Tuple<Guid, string, string>> mListOfUsers;

		#endregion

		public OpenSaveDatabaseBased()
		{
			// The web service URI goes to the constructor and the data service URI to BaseUri.
			// ReInitializeDatastore repeats the same setup.
			mDataStore = new DataStore(SoftMaxPro.ServicesImpl.WebServiceUri) {BaseUri = SoftMaxPro.ServicesImpl.DataServiceUri};
			mRecovery = new AutoRecovery();
		}

		/// <summary>
		/// Raised for every audit entry written by this class. It also carries entries forwarded
		/// from the open/save dialog view model while a dialog is open.
		/// </summary>
		public event EventHandler<SoftMaxPro.IAuditEntry> LogAuditEntry;

		/// <summary>
		/// Read only by SaveData, to choose between the GxP and non-GxP tag. The dialogs take their
		/// GxP flag from ServicesImpl instead.
		/// </summary>
		public bool IsGxP { get; set; }

		#region Properties

		/// <summary>
		/// The user lives in the datastore. ReInitializeDatastore therefore reads it first and sets
		/// it on the new instance.
		/// </summary>
		public SoftMaxPro.IOpenSaveUser User
		{
			get => mDataStore.User;
			set => mDataStore.SetUser(value);
		}

		/// <summary>
		/// Normalises a folder path to forward slashes, no leading slash and a trailing slash, the
		/// form compared with full path names. Example: \Proj\A becomes /Proj/A, then Proj/A, then
		/// Proj/A/.
		/// </summary>
		private string FormatFolder(string path)
		{
			string result = path.Replace("\\", mSlash);
			if (result.StartsWith(mSlash)) result = result.TrimStart(Convert.ToChar(mSlash));
			if (!result.EndsWith(mSlash)) result = result + mSlash;
			return result;
		}

		/// <summary>
		/// Resolves a readable path to its folder GUID. It computes the full path name of every
		/// path item and compares each with the path, ignoring case. It returns Guid.Empty when the
		/// list is null or nothing matches.
		/// </summary>
		public Guid GetFolderGuid(string resolvedPathName)
		{
			List<VirtualPathItem> vlist = mDataStore.GetPathlist(null);

			if (vlist == null) return Guid.Empty;
			// Reset after the path list is fetched, so the traces below time only the search and
			// not the fetch.
			mStart = DateTime.Now;
			string path = FormatFolder(resolvedPathName);
			// Example: Proj/A/run.sdax formats to Proj/A/run.sdax/ and matches no folder. Its last
			// part, run.sdax, has a dot, so the fallback below searches Proj/A/.
			string trimmed = path.TrimEnd(Convert.ToChar(mSlash));
			Func<string, VirtualPathItem> find = p => vlist.FirstOrDefault(item => PathTreeControlViewModel.GetFullPathName(item, vlist, User.ProjectName).Equals(p, StringComparison.CurrentCultureIgnoreCase));
			VirtualPathItem hit = find(path);
			TraceTime("LoadSaveControl GetFolderGuid: ");
			// For a name whose last part has a '.' and that matches no folder, the document part is
			// cut off at the last slash of the formatted path, keeping the trailing slash.
			if (hit == null && trimmed.Substring(trimmed.LastIndexOf(mSlash) + 1).Contains('.') && trimmed.Contains(mSlash)) hit = find(trimmed.Substring(0, trimmed.LastIndexOf(mSlash) + 1));
			TraceTime("LoadSaveControl GetFolderGuid - Empty: ");
			return hit?.guid ?? Guid.Empty;
		}

		private void TraceTime(string description)
		{
			// Writes the label padded to 60 characters and the milliseconds since mStart, under
			// the Trace category.
			Trace.WriteLine($"{description,-60}: {DateTime.Now.Subtract(mStart).TotalMilliseconds,7:N0} ms", "Trace");
		}

		#endregion

		/// <summary>
		/// Builds a fresh datastore with the same URIs and moves the current user onto it.
		/// </summary>
		public void ReInitializeDatastore()
		{
			SoftMaxPro.IOpenSaveUser user = User;
			mDataStore = new DataStore(SoftMaxPro.ServicesImpl.WebServiceUri) {BaseUri = SoftMaxPro.ServicesImpl.DataServiceUri};
			mDataStore.SetUser(user);
		}

		/// <summary>
		/// This will replace the invalid characters from the documentname. 
		/// SMax checks at the beginning for the invalid characters.
		/// If the protocol is run without checking the validationrule,
		/// the method will be called to clean the document name.
		/// </summary>
		/// <returns>Clean documentname</returns>
		public string GetValidDocumentName(string documentname)
		{
			DatabaseDocumentAndPathNameValidationRule v = new DatabaseDocumentAndPathNameValidationRule();
			return v.LeaveOnlyNumbersAndChars(documentname);
		}

		/// <summary>
		/// Returns a new rule instance on each call. It is the same rule class that
		/// GetValidDocumentName uses.
		/// </summary>
		public ValidationRule GetValidationRule()
		{
			return new DatabaseDocumentAndPathNameValidationRule();
		}

		public Version Version { get; set; }

		/// <summary>
		/// Opens a document in a fixed order: datastore online, project and folder checks, open
		/// permission for the stored status, then the fetch itself. Each failure is written to
		/// fileSelection.FileOperationResult and the method returns null, so the caller reads the
		/// outcome from there.
		/// </summary>
		public Stream GetData(SoftMaxPro.DocumentExtensions.FileSelection fileSelection)
		{
			try
			{
				if (!mDataStore.IsOnline)
				{
					fileSelection.FileOperationResult = SoftMaxPro.FileOperationResult.DatabaseError;
					return null;
				}

				// Only the project check writes its own audit entry. The folder and permission
				// failures return without one and skip the catch block.
				fileSelection.FileOperationResult = IsProjectAndPathOk(fileSelection.FileName);
				if (fileSelection.FileOperationResult != SoftMaxPro.FileOperationResult.Ok) return null;
				fileSelection.FileOperationResult = HasUserPermission(fileSelection.FileName);
				if (fileSelection.FileOperationResult != SoftMaxPro.FileOperationResult.Ok) return null;

				// The document is fetched by the GUID that sits just before the document name.
				// IsAutoRecover is passed through to the datastore.
				item item = mDataStore.GetDocument(GetProtocolGuidFromName(fileSelection.FileName), fileSelection.IsAutoRecover);
				MemoryStream ms = item?.data as MemoryStream;
				// A missing item, data that is not a MemoryStream, or a stored name that differs
				// from the requested one all throw into the catch. The catch sets the error result
				// and writes a DocumentOpenError audit entry.
				if (ms == null || DocumentsAndDataNameEquals(fileSelection.FileName, item) != SoftMaxPro.FileOperationResult.Ok) throw new Exception();

				fileSelection.IsLocked = (bool) item.locked;
				fileSelection.Status = item.status;
				// TagList is shared state. It is overwritten with the loaded document's tags and
				// later read by CreateFileSelection and the dialogs.
				TagList = new SoftMaxPro.TagList(item.tags);

				Trace.WriteLine("[OpenSaveDatabase.GetData] Document load from Database. Size: " + (ms.Length / 1000).ToString("#,##0. KB"), "");
				// Rewound so the caller reads from the start of the stream.
				ms.Position = 0;
				return ms;
			}
			catch (Exception)
			{
				fileSelection.FileOperationResult = SoftMaxPro.FileOperationResult.GeneralError;
				// A specific datastore error code replaces GeneralError when one was recorded.
				if (mDataStore != null && mDataStore.ErrorCode != SoftMaxPro.FileOperationResult.Ok) fileSelection.FileOperationResult = mDataStore.ErrorCode;
				WriteAuditLog("DocumentOpenError", ResolveFileName(fileSelection.FileName), "", GetSmpVersion(), SoftMaxPro.EventKinds.None, fileSelection.ItemGuid.ToString());
			}
			return null;
		}

		/// <summary>
		/// Builds the version label from this assembly's version: major.minor, with .build appended
		/// only when build is not zero. So 7.1.0 gives 7.1 and 7.1.2 gives 7.1.2 inside the label,
		/// followed by GxP.
		/// </summary>
		private string GetSmpVersion()
		{
			string result = $"{Assembly.GetExecutingAssembly().GetName().Version.Major}.{Assembly.GetExecutingAssembly().GetName().Version.Minor}";
			if (Assembly.GetExecutingAssembly().GetName().Version.Build != 0) result += $".{Assembly.GetExecutingAssembly().GetName().Version.Build}";
			return $"SoftMax Pro {result} GxP";
		}

		/// <summary>
		/// Looks up the document by its GUID and checks that the user holds the open permission
		/// required for the first match's status. AccessDenied is returned otherwise.
		/// </summary>
		private SoftMaxPro.FileOperationResult HasUserPermission(string name)
		{
			List<item> items = mDataStore.GetDocuments(new item {guid = GetProtocolGuidFromName(name)}, false);
			if (items.Count < 0) return SoftMaxPro.FileOperationResult.GeneralError;
			// An empty result makes items[0] throw, which GetData catches.
			SoftMaxPro.DocumentStatus status = items[0].status;
			if (!mDataStore.User.HasPermission(SoftMaxPro.Extensions.GetNecessaryOpenPermission(status))) return SoftMaxPro.FileOperationResult.AccessDenied;
			return SoftMaxPro.FileOperationResult.Ok;
		}

		/// <summary>
		/// Both checks must pass; either failure maps to GeneralError.
		/// </summary>
		private SoftMaxPro.FileOperationResult IsProjectAndPathOk(string name)
		{
			if (!IsDocumentsProjectAllowed(name)) return SoftMaxPro.FileOperationResult.GeneralError;
			if (!IsPathAccessibleForCurrentUser(name)) return SoftMaxPro.FileOperationResult.GeneralError;
			return SoftMaxPro.FileOperationResult.Ok;
		}

		/// <summary>
		/// True only when the name yields a non-empty folder GUID and the datastore returns a path
		/// item for it.
		/// </summary>
		private bool IsPathAccessibleForCurrentUser(string name)
		{
			Guid childPathGuid = GetPathGuidFromName(name);
			VirtualPathItem path = new GetVirtualPathItem().GetPathItem(mDataStore, childPathGuid);
			if (path == null || childPathGuid == Guid.Empty) return false;
			return true;
		}

		/// <summary>
		/// The name's project GUID must be non-empty and equal to the user's selected project. A
		/// mismatch writes a DocumentOpenError audit entry with the resolved file name.
		/// </summary>
		private bool IsDocumentsProjectAllowed(string name)
		{
			Guid projectGuid = GetProjectGuidFromName(name);
			if (projectGuid == Guid.Empty || projectGuid != mDataStore.User.ProjectGuid)
			{
				WriteAuditLog("DocumentOpenError", Properties.Resources.DocumentsProjectEqualsNotSelectedProject + " - " + ResolveFileName(name), "", GetSmpVersion());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Compares the raw name parsed from the requested name with the stored item name, ignoring
		/// case. An item with no stored name passes.
		/// </summary>
		private SoftMaxPro.FileOperationResult DocumentsAndDataNameEquals(string name, item data)
		{
			if (string.IsNullOrEmpty(data?.name)) return SoftMaxPro.FileOperationResult.Ok; // found in tests
			if (!GetRawNameFromName(name).ToLowerInvariant().Equals(data?.name.ToLowerInvariant()))
			{
				WriteAuditLog("DocumentOpenError", Properties.Resources.DocumentNameAndStoredNameDoesNotMatch + " - " + ResolveFileName(name), "", GetSmpVersion());
				return SoftMaxPro.FileOperationResult.GeneralError;
			}

			return SoftMaxPro.FileOperationResult.Ok;
		}


		/// <summary>
		/// Matches the LogAuditEntry signature, so GetFilename can also subscribe it to the dialog
		/// view model and forward that model's entries.
		/// </summary>
		private void WriteAuditLog(object sender, SoftMaxPro.IAuditEntry e)
		{
			LogAuditEntry?.Invoke(sender, e);
		}

		/// <summary>
		/// Shortest overload: empty old and new parameters, no event kind and no item GUID.
		/// </summary>
		private void WriteAuditLog(string auditType, string message)
		{
			WriteAuditLog(auditType, message, string.Empty, string.Empty, SoftMaxPro.EventKinds.None, null);
		}

		/// <summary>
		/// message is a format string whose {0} is filled with parameter.
		/// </summary>
		private void WriteAuditLog(string auditType, string message, string parameter)
		{
			WriteAuditLog(auditType, string.Format(message, parameter));
		}

		/// <summary>
		/// Goes straight to AuditImpl with EventKinds.None and no item GUID.
		/// </summary>
		private void WriteAuditLog(string auditType, string message, string oldParameter, string newParameter)
		{
			WriteAuditLog(this, new AuditImpl(auditType, message, oldParameter, newParameter, SoftMaxPro.EventKinds.None));
		}

		private void WriteAuditLog(string auditType, string message, string oldParameter, string newParameter, SoftMaxPro.EventKinds eventKind, string itemGuid)
		{
			WriteAuditLog(this, new AuditImpl(auditType, message, oldParameter, newParameter, eventKind, itemGuid));
		}

		/// <summary>
		/// [Software Project path] / [Protocol folder] / [Protocol Guid] / [Protocol Name].extension
		/// </summary>
		private static Guid GetProjectGuidFromName(string name)
		{
			// Position 4 counts from the end, so for P/F/D/run.sdax it reads P. When the last part
			// has no dot, the count shifts by one, so P/F/D/ also gives P.
			if (string.IsNullOrEmpty(name)) return Guid.Empty;
			return GetGuidFromString(name.Split(new string[] { Properties.Resources.Slash, "\\" }, StringSplitOptions.RemoveEmptyEntries), 4);
		}

		/// <summary>
		/// A name with a single part never carries a document GUID. Position 2 reads D in both
		/// P/F/D/run.sdax and P/F/D/.
		/// </summary>
		private static Guid GetProtocolGuidFromName(string name)
		{
			if (string.IsNullOrEmpty(name)) return Guid.Empty;
			string[] somCheckArray = name.Split(new string[] { Properties.Resources.Slash, "\\" }, StringSplitOptions.RemoveEmptyEntries);
			if (somCheckArray.Length == 1) return Guid.Empty;
			return GetGuidFromString(somCheckArray, 2);
		}

		/// <summary>
		/// A single part is read with position 2, which for a bare GUID string without a dot parses
		/// that string itself. Longer names read position 3, which is F in P/F/D/run.sdax.
		/// </summary>
		private static Guid GetPathGuidFromName(string name)
		{
			if (string.IsNullOrEmpty(name)) return Guid.Empty;
			string[] somCheckArray = name.Split(new string[] { Properties.Resources.Slash, "\\" }, StringSplitOptions.RemoveEmptyEntries);
			if (somCheckArray.Length == 1) return GetGuidFromString(somCheckArray, 2);
			return GetGuidFromString(somCheckArray, 3);
		}

		/// <summary>
		/// Counts position from the end of the split name, one less when the last part has no dot,
		/// treating such a name as lacking the document part. Out-of-range positions and unparsable
		/// text both give Guid.Empty. Example: [P,F,D,run.sdax] with position 3 reads index 4-3=1,
		/// which is F.
		/// </summary>
		private static Guid GetGuidFromString(string[] inArray, int position)
		{
			int offset = inArray[inArray.Length - 1].Contains('.') ? 0 : 1;
			if (inArray == null || position - offset > inArray.Length) return Guid.Empty;

			Guid result = Guid.Empty;
			Guid.TryParse(inArray[inArray.Length - (position - offset)], out result);
			return result;
		}



		/// <summary>
		/// Splits on slashes, backslashes and the Point resource and returns the second-to-last
		/// piece. NotAvailable is returned when there are two pieces or fewer.
		/// </summary>
		internal static string GetRawNameFromName(string name) 
		{
			string[] somCheckArray = name.Split(new string[] { Properties.Resources.Slash, "\\", Properties.Resources.Point }, StringSplitOptions.RemoveEmptyEntries);
			if (somCheckArray.Length <= 2) return Properties.Resources.NotAvailable;
			return somCheckArray[somCheckArray.Length - 2];
		}		

		/// <summary>
		/// Saves by building a new database item from the name's parts and the stream. Except for
		/// templates, an online datastore must already hold the target folder, or GeneralError is
		/// returned.
		/// </summary>
		public SoftMaxPro.FileOperationResult SaveData(SoftMaxPro.DocumentExtensions.FileSelection selection, Stream data, Tuple<int, int> statementsInfo = null)
		{
			string name = selection.FileName;
			bool isProtocol = selection.FileType == SoftMaxPro.Enums.SMPFileType.Protocol || selection.FileType == SoftMaxPro.Enums.SMPFileType.ProcessMonitoringProtocol;

			try
			{
				// A null stream throws here and ends in the catch.
				Trace.WriteLine("[OpenSaveDatabase.SaveData] Document save to file. Size: " + (data.Length / 1000).ToString("#,##0. KB"));
				data.Position = 0;

				Guid projectGuid = GetProjectGuidFromName(name);
				// A name from another project returns VersionMismatch without contacting the
				// datastore.
				if (projectGuid != User.ProjectGuid) return SoftMaxPro.FileOperationResult.VersionMismatch;

				Guid folderGuidFromName = GetPathGuidFromName(selection.FileName);
				if (selection.FileType != SoftMaxPro.Enums.SMPFileType.TemplateFile && mDataStore.IsOnline && !IsFolderExisting(folderGuidFromName.ToString())) return SoftMaxPro.FileOperationResult.GeneralError;

				item newDatabaseItem = new item {
					guid = GetProtocolGuidFromName(name),
					name = GetRawNameFromName(name),
					pathGuid = folderGuidFromName,
					projectGuid = projectGuid,
					data = data
				};
				// Adds the Software tag, then Protocol or Data by file type, then GxP only when
				// IsGxP is set and the file name ends in x. With IsGxP true, run.sprx gets GxP and
				// run.spr gets NonGxP.
				newDatabaseItem.tags = OpenSaveDialogViewModel.AddSystemTags(selection.TagList, new List<SoftMaxPro.tagItem>() {SoftMaxPro.tagItem.Tag_Software, isProtocol ? SoftMaxPro.tagItem.Tag_Protocol : SoftMaxPro.tagItem.Tag_Data, IsGxP && selection.FileName.ToLowerInvariant().EndsWith("x") ? SoftMaxPro.tagItem.Tag_GxP : SoftMaxPro.tagItem.Tag_NonGxP});
				newDatabaseItem.lastChangeData = DateTime.Now;
				newDatabaseItem.parentGuid = selection.ParentGuid;
				newDatabaseItem.sizeData = data.Length;
				newDatabaseItem.userGuid = User.Guid;
				newDatabaseItem.user = User.Name;
				// Every save writes version 1 and zero protocol statement counts. The data
				// statement counts come from statementsInfo, and are zero when it is null.
				newDatabaseItem.version = "1";
				newDatabaseItem.status = selection.Status;
				newDatabaseItem.locked = !newDatabaseItem.IsProtocol();
				newDatabaseItem.statements = statementsInfo != null ? statementsInfo.Item1 : 0;
				newDatabaseItem.statementsSigned = statementsInfo != null ? statementsInfo.Item2 : 0;
				newDatabaseItem.statementsProtocol = 0;
				newDatabaseItem.statementsProtocolSigned = 0;

				// A false result from SetDocument turns into the datastore error code in the catch
				// block. WriteError is returned when the datastore reports no error code.
				if (!mDataStore.SetDocument(newDatabaseItem, selection.FileType == SoftMaxPro.Enums.SMPFileType.TemplateFile)) throw new Exception();

				return SoftMaxPro.FileOperationResult.Ok;
			}
			catch (Exception)
			{
				// ErrorCode is returned only when it is not Ok; otherwise WriteError is returned.
				if (mDataStore != null && mDataStore.ErrorCode != SoftMaxPro.FileOperationResult.Ok) return mDataStore.ErrorCode;
				return SoftMaxPro.FileOperationResult.WriteError;
			}
		}

		public SoftMaxPro.ITagList TagList { get; set; }

		internal IDatastore DataStore => mDataStore;

		#region DatabaseSpecificInterface

		public SoftMaxPro.IRecovery Recovery
		{
			get
			{
				// Points the shared recovery object back at this instance on every read.
				mRecovery.Control = this;
				return mRecovery;
			}
		}

		/// <summary>
		/// Builds a selection for a known document without a dialog. documentFolder must be a GUID
		/// string; otherwise only a VersionMismatch result comes back. The file name joins the
		/// user's project, the folder, the document GUID and name plus suffix with the Slash
		/// resource, the layout the name parsers read.
		/// </summary>
		public SoftMaxPro.DocumentExtensions.FileSelection CreateFileSelection(string documentName, string documentFolder, string documentSuffix, SoftMaxPro.Enums.SMPFileType documentType, Guid documentGuid)
		{
			Guid guid;
			Guid.TryParse(documentFolder, out guid);
			if (!Guid.TryParse(documentFolder, out guid))
			{
				return new SoftMaxPro.DocumentExtensions.FileSelection
				{
					FileOperationResult = SoftMaxPro.FileOperationResult.VersionMismatch
				};
			}

			// Users with SaveFile permission start with NotSignable, others with Open. GetFilename
			// applies the same rule.
			SoftMaxPro.DocumentExtensions.FileSelection result = new SoftMaxPro.DocumentExtensions.FileSelection(ResolveFileName)
			{
				FolderName = documentFolder,
				FileType = documentType,
				TagList = TagList,
				Status = User.HasPermission(SoftMaxPro.FileFolderPermissions.SaveFile) ? SoftMaxPro.DocumentStatus.NotSignable : SoftMaxPro.DocumentStatus.Open
			};
			result.FileName = User.ProjectGuid + Properties.Resources.Slash + documentFolder + Properties.Resources.Slash + documentGuid + Properties.Resources.Slash + documentName + documentSuffix;
			return result;
		}

		/// <summary>
		/// Documents providing GUID instead of database pathname due backwards compatibility.
		/// </summary>
		public SoftMaxPro.DocumentExtensions.FileSelection GetFileSelection(Window owner, string name, string initialFolder, Collection<SoftMaxPro.Enums.FileTypeFilterEntry> searchTags, bool saveDialog, string title, List<Tuple<Guid, string, string>> listOfUsers, bool pathSelectionDisabled = false)
		{
			// Returns null, not a selection, when the datastore is offline.
			if (!mDataStore.IsOnline) return null;

			while (searchTags.Count > 2) searchTags.RemoveAt(searchTags.Count - 1);
			// The loop above removes entries from the caller's own collection until at most two
			// remain; four filter entries leave the first two. The user list is kept for the
			// dialog view model.
			mListOfUsers = listOfUsers;
			return GetFilename(owner, name, initialFolder, CreateFilterArray(searchTags), saveDialog, title, pathSelectionDisabled);
		}

		/// <summary>
		/// Following UsecasesLoadSaveDatabaseInterfaceImplInterfaceConcept.docx, this method is unsupported by database. Deprecated, but still in use.
		/// </summary>
		public string GetFilename(Window owner, string name, string initialFolder, string searchTags, bool saveDialog, string title)
		{
			// Returns only the FileName. It is empty on cancel or error, and null from a save
			// dialog closed with no document selected.
			return GetFilename(owner, name, initialFolder, CreateFilterArray(searchTags), saveDialog, title, false).FileName;
		}

		/// <summary>
		/// Runs the modal dialog. It checks the web service, builds the view model from the initial
		/// folder's GUIDs, hooks audit forwarding and status changes, presets fields, shows the
		/// window, then reads the choice back through GetProperties and mName. The finally block
		/// unhooks both handlers and closes the window on every path.
		/// </summary>
		private SoftMaxPro.DocumentExtensions.FileSelection GetFilename(Window owner, string name, string initialFolder, string[] searchTags, bool saveDialog, string title,
			bool pathSelectionDisabled = false)
		{
			OpenSaveDialogViewModel viewModel = null;
			Window openSaveDatabaseWindow = null;

			try
			{
				if (!mDataStore.IsAlive)
					// webservice is not running, user need to be able to close the window else the application will hang.
					throw new Exception(Properties.Resources.WebServiceNotRunning);

				viewModel = new OpenSaveDialogViewModel(mDataStore, saveDialog, SoftMaxPro.ServicesImpl.IsGxP, GetProtocolGuidFromName(initialFolder), GetPathGuidFromName(initialFolder), mListOfUsers);
				viewModel.LogAuditEntry += WriteAuditLog;
				mDataStore.DatabaseServiceStatusChanged += viewModel.OnDatabaseServiceStatusChanged;

				openSaveDatabaseWindow = saveDialog ? new SaveDialog(viewModel, owner, pathSelectionDisabled) : new OpenDialog(viewModel, owner);
				SetProperties(viewModel, name, initialFolder, searchTags, saveDialog, title);

				// Any dialog result other than true yields Cancelled with an empty name.
				if (openSaveDatabaseWindow.ShowDialog() != true) return new SoftMaxPro.DocumentExtensions.FileSelection {FileName = string.Empty, FileOperationResult = SoftMaxPro.FileOperationResult.Cancelled};

				// Must run after ShowDialog, because it fills mName and TagList from the closed
				// dialog.
				GetProperties(viewModel);

				SoftMaxPro.DocumentExtensions.FileSelection result = new SoftMaxPro.DocumentExtensions.FileSelection(ResolveFileName)
				{
					FileName = mName,
					TagList = TagList,
					Status = User.HasPermission(SoftMaxPro.FileFolderPermissions.SaveFile) ? SoftMaxPro.DocumentStatus.NotSignable : SoftMaxPro.DocumentStatus.Open
				};

				// A save dialog stops here. An open dialog goes on to copy status, lock and parent
				// from the selected document.
				if (saveDialog) return result;
				// With no selected document the next line throws, and the catch returns an empty
				// name.
				DocumentViewItem selectedDoc = viewModel.GetSelectedDocument();
				result.Status = selectedDoc.Status;
				result.IsLocked = selectedDoc.IsLocked;
				result.ParentGuid = selectedDoc.ParentGuid;
				return result;
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error SaveDatabaseDialog: " + e.Message);
				SoftMaxPro.DocumentExtensions.FileSelection fileName = new SoftMaxPro.DocumentExtensions.FileSelection{FileName = string.Empty};
				// Only the web-service message shows a message box and sets DatabaseError. Other
				// errors return an empty name without setting a result.
				if (Properties.Resources.WebServiceNotRunning.Equals(e.Message))
				{
					MessageBox.Show(e.Message);
					fileName.FileOperationResult = SoftMaxPro.FileOperationResult.DatabaseError;
				}

				return fileName;
			}
			finally
			{
				if (viewModel != null)
				{
					viewModel.LogAuditEntry -= WriteAuditLog;
					mDataStore.DatabaseServiceStatusChanged -= viewModel.OnDatabaseServiceStatusChanged;
				}

				openSaveDatabaseWindow?.Close();
			}
		}

		/// <summary>
		/// Returns the index of the first filter whose last four characters end the file name. For
		/// example, Data|*.sdax|Protocol|*.sprx with run.sprx gives 1. No match gives the filter
		/// count, and an empty file name gives 0.
		/// </summary>
		public int GetFilterIndex(string filterString, string fileName)
		{
			int result = 0;
			string[] searchTags = CreateFilterArray(filterString);
			if (!string.IsNullOrEmpty(fileName))
			{
				for (int i = 0; i < searchTags.Count(); i++)
				{
					// Entries shorter than four characters make Substring throw.
					if (fileName.EndsWith(searchTags[i].Substring(searchTags[i].Length - 4, 4))) break;
					result++;
				}
			}

			return result;
		}

		/// <summary>
		/// One display string per filter entry, in collection order.
		/// </summary>
		private static string[] CreateFilterArray(Collection<SoftMaxPro.Enums.FileTypeFilterEntry> filterCollection)
		{
			string[] result = new string[filterCollection.Count()];
			int i = 0;
			foreach (SoftMaxPro.Enums.FileTypeFilterEntry filterEntry in filterCollection) result[i++] = filterEntry.GetFilterDisplayText();
			return result;
		}

		/// <summary>
		/// Pairs the |-separated parts into description|pattern entries, so A|*.a|B|*.b gives two
		/// entries. The part count must be even, or tmpArray[i + 1] runs past the end.
		/// </summary>
		private static string[] CreateFilterArray(string filterString)
		{
			string[] tmpArray = filterString.Split('|');
			List<string> filterArray = new List<string>();
			for (int i = 0; i < tmpArray.Count(); i += 2) filterArray.Add(tmpArray[i] + "|" + tmpArray[i + 1]);

			return filterArray.ToArray();
		}

		/// <summary>
		/// Presets the view model before the dialog shows. initialFolder supplies the tree
		/// selection by path GUID. name supplies SelectPath and is remembered in mPreName for
		/// GetProperties.
		/// </summary>
		private void SetProperties(OpenSaveDialogViewModel viewModel, string name, string initialFolder, string[] searchTags, bool isSaveDialog, string title)
		{
			if (name == null) name = string.Empty;
			viewModel.NewFileName = Properties.Resources.DefaultNewName;
			Guid guid = GetPathGuidFromName(initialFolder);
			if (guid != Guid.Empty) viewModel.PathTreeViewModel.SelectedPathGuid = guid;
			viewModel.SelectPath = GetPathGuidFromName(name).ToString();
			viewModel.TypeList = new DocumentTypes().AddType(searchTags);
			// The first type is the default. An open dialog for a user with SaveFile permission
			// and at least two types starts on the second.
			if (viewModel.TypeList.Count > 0) viewModel.SelectedItemType = viewModel.TypeList[0];
			if (viewModel.TypeList.Count > 1 && !isSaveDialog && User.HasPermission(SoftMaxPro.FileFolderPermissions.SaveFile)) viewModel.SelectedItemType = viewModel.TypeList[1];
			// A null folder becomes a fresh GUID, which matches no existing tree item, so nothing
			// is selected.
			if (initialFolder == null) initialFolder = Guid.NewGuid().ToString();
			if (viewModel.PathTreeViewModel.PathList.Count > 0) SetTreeViewItemSelected(viewModel.PathTreeViewModel.PathList[0], initialFolder);
			viewModel.TagList = TagList;

			mPreName = name;
		}

		/// <summary>
		/// Depth-first search from baseItem for the item whose GUID text equals guid; the match is
		/// marked selected and returned, or null when none. The comparison is ordinal on
		/// Guid.ToString(), so guid must be lowercase and hyphenated without braces to match.
		/// </summary>
		private PathTreeViewItem SetTreeViewItemSelected(PathTreeViewItem baseItem, string guid)
		{
			if (baseItem.PathGuid.ToString() == guid)
			{
				baseItem.IsSelected = true;
				return baseItem;
			}

			foreach (PathTreeViewItem item in baseItem.Items)
			{
				PathTreeViewItem pathtreeViewItem = SetTreeViewItemSelected(item, guid);
				if (pathtreeViewItem != null)
				{
					pathtreeViewItem.IsSelected = true;
					return pathtreeViewItem;
				}
			}

			return null;
		}

		/// <summary>
		/// Sets the name of the selected file to the internal mName.
		/// </summary>
		/// <param name="viewModel">Viewmodel, containing the selecteddocument</param>
		private void GetProperties(OpenSaveDialogViewModel viewModel)
		{
			TagList = viewModel.TagList;

			DocumentViewItem selectedDocument = viewModel.GetSelectedDocument();
			if (selectedDocument == null)
			{
				mName = null;
				return;
			}

			if (selectedDocument.Tags != null) TagList = selectedDocument.Tags;
			// A non-empty preset name gives the selected document a new GUID, so the returned name
			// carries a different GUID from the one the item had.
			if (!string.IsNullOrEmpty(mPreName)) selectedDocument.Guid = Guid.NewGuid();
			string extension = viewModel.SelectedItemType.TypeExtension;
			// A NonGxP tag switches to the type's non-GxP extension. TagList must not be null at
			// this point.
			if (TagList.tags.Contains(SoftMaxPro.tagItem.Tag_NonGxP)) extension = viewModel.SelectedItemType.GetNonGxPExtension();
			// Built with literal slashes as project/path/guid/name.extension, the layout the name
			// parsers expect.
			mName = selectedDocument.Project + "/" + selectedDocument.Path + "/" + selectedDocument.Guid + "/" + selectedDocument.DisplayName + "." + extension;
		}

		/// <example>
		/// Due the fact, the VirtualPath is Guid based there is a mesh of PathGuids from the expected PathName/FolderName
		/// To make use of this, following format for the parameter must be created as follow:
		/// [PathGuid]/0/0
		/// The Database has to demask the PathGuid with the resolved PathName.
		/// </example>
		public Tuple<string, Guid> GetFolder(Window owner, string initialFolder, string title)
		{
			Window owndialog = null;
			PathTreeControlViewModel pathtreeViewModel = null;

			try
			{
				Guid initialFolderGuid = Guid.Empty;
				// An unparsable initialFolder leaves Guid.Empty.
				Guid.TryParse(initialFolder, out initialFolderGuid);
				pathtreeViewModel = new PathTreeControlViewModel(mDataStore, initialFolderGuid, title);
				// Subscribed before the online check. The finally block unsubscribes whenever the
				// view model exists, so this also covers the offline return.
				mDataStore.DatabaseServiceStatusChanged += pathtreeViewModel.OnDatabaseServiceStatusChanged;

				if (!mDataStore.IsOnline) return new Tuple<string, Guid>(string.Empty, Guid.Empty);

				owndialog = new SelectPathDialog(pathtreeViewModel, owner);
				// Cancel yields an empty name with Guid.Empty; otherwise the selected path text
				// and GUID are returned.
				return owndialog.ShowDialog() != true ? new Tuple<string, Guid>(string.Empty, Guid.Empty) : new Tuple<string, Guid>(pathtreeViewModel.SelectedPath, pathtreeViewModel.SelectedPathGuid);
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error FolderDatabaseDialog: " + e.Message);
				if (Properties.Resources.WebServiceNotRunning.Equals(e.Message)) MessageBox.Show(e.Message);
				return new Tuple<string, Guid>(string.Empty, Guid.Empty);
			}
			finally
			{
				owndialog?.Close();
				if (pathtreeViewModel != null) mDataStore.DatabaseServiceStatusChanged -= pathtreeViewModel.OnDatabaseServiceStatusChanged;
			}
		}

		/// <summary>
		/// Unlocks by the document GUID taken from the name. A name without one gives GeneralError,
		/// and a refused unlock gives LockFail.
		/// </summary>
		public SoftMaxPro.FileOperationResult UnlockDocument(string name)
		{
			Guid guid = GetProtocolGuidFromName(name);
			if (guid.Equals(Guid.Empty)) return SoftMaxPro.FileOperationResult.GeneralError;
			return mDataStore.LockDocument(guid, false) ? SoftMaxPro.FileOperationResult.Unlocked : SoftMaxPro.FileOperationResult.LockFail;
		}

		/// <summary>
		/// Turns a GUID-based name into a readable one: the folder's full path name followed by the
		/// raw document name. Names without a folder GUID come back unchanged.
		/// </summary>
		public string ResolveFileName(string fileName)
		{
			Guid pathGuid = GetPathGuidFromName(fileName);
			if (pathGuid == Guid.Empty) return fileName;
			return PathTreeControlViewModel.GetFullPathName(pathGuid, mDataStore) + GetRawNameFromName(fileName);
		}

		public Guid GetImportFolderGuid(string file, string rootFolder, Guid destinationFolderGuid)
		{
			return AddOrGetFolderGuid(file, rootFolder, destinationFolderGuid);
		}

		/// <summary>
		/// Ensures the root ends in a backslash, so stripping it leaves a relative path without a
		/// leading separator.
		/// </summary>
		private Guid AddOrGetFolderGuid(string file, string rootFolder, Guid destinationFolder)
		{
			string actualRootFolder = rootFolder.EndsWith("\\") ? rootFolder : rootFolder + "\\";
			return GetDestinationDbFolderGuid(file, actualRootFolder, destinationFolder);
		}

		/// <summary>
		/// Maps a file's folders below rootFolder to database folders under destinationFolder,
		/// creating missing ones. Example: root C:\Imp\ and file C:\Imp\A\B\run.sda give
		/// A\B\run.sda. run.sda is dropped, A is found or created under destinationFolder and B
		/// under A, and B's GUID is returned. file must start with rootFolder, since only its
		/// length is removed.
		/// </summary>
		private Guid GetDestinationDbFolderGuid(string file, string rootFolder, Guid destinationFolder)
		{
			string result = file.Remove(0, rootFolder.Length);
			// A file directly in the root has no backslash left and lands in destinationFolder.
			if (string.IsNullOrEmpty(result) || result == "\\" || !result.Contains("\\")) return destinationFolder;
			string[] subFolders = result.Split('\\');
			string lastFolder = subFolders.Last().ToLowerInvariant();

			// Only these extensions mark the last part as a file; Contains also matches longer
			// suffixes such as .sdax. Any other last part is treated as a folder name.
			if (lastFolder.Contains(".sda") || lastFolder.Contains(".spr") || lastFolder.Contains(".eda") || lastFolder.Contains(".epr") || lastFolder.Contains(".pda") || lastFolder.Contains(".ppr"))
			{
				subFolders[subFolders.Length - 1] = string.Empty;
			}

			Guid newFolderGuid = destinationFolder;
			foreach (string folder in subFolders)
			{
				if (folder == string.Empty) continue;
				// Existing folders are matched by exact, case-sensitive name among the non-deleted
				// children of the current folder. The path list is fetched again for each part.
				IEnumerable<VirtualPathItem> paths = mDataStore.GetPathlist(null).Where(p => p.parentGuid == newFolderGuid && p.name == folder && !p.deleted);
				if (paths.Count() > 0)
					newFolderGuid = paths.First().guid;
				else
					newFolderGuid = CreatePath(folder, newFolderGuid);
			}

			return newFolderGuid;
		}

		/// <summary>
		/// Imports use this form: an active folder with the description Imported Folder.
		/// </summary>
		internal Guid CreatePath(string pathName, Guid parentGuid)
		{
			return CreatePath(pathName, parentGuid, "Imported Folder", false);
		}

		/// <summary>
		/// Creates a folder with a new GUID in the user's project and returns that GUID.
		/// </summary>
		internal Guid CreatePath(string pathName, Guid parentGuid, string description, bool isInactive)
		{
			VirtualPathItem newDatabaseFolder = new VirtualPathItem {parentGuid = parentGuid, guid = Guid.NewGuid(), name = pathName, inactive = isInactive, projectGuid = mDataStore.User.ProjectGuid, description = description};
			mDataStore.SetPath(newDatabaseFolder);
			return newDatabaseFolder.guid;
		}

		public bool DocumentExistsInFolder(string name, string folder)
		{
			return GetDocumentGuid(name, folder) == Guid.Empty ? false : true;
		}

		/// <summary>
		/// Looks up a document by name in a folder given as a GUID string; other folder text
		/// throws. The last dot separates the suffix, so run.1.sprx searches for run.1 as a
		/// protocol. A name without a dot is searched as data, and only the suffix sdax selects the
		/// Data tag.
		/// </summary>
		public Guid GetDocumentGuid(string name, string folder)
		{
			Guid guidFolder;
			if (!Guid.TryParse(folder, out guidFolder)) throw new Exception("Filepath instead of database path present.");
			item gxpItem = new item();
			string[] splittedName = name.Split('.');
			string suffix = splittedName[splittedName.Length - 1];
			string documentName = "";

			if (suffix.Equals(name))
			{
				documentName = name;
				suffix = "sdax";
			}
			else
			{
				for (int i = 0; i < splittedName.Length - 1; i++)
				{
					if (documentName != "") documentName += ".";
					documentName = documentName + splittedName[i];
				}
			}

			gxpItem.pathGuid = guidFolder;
			gxpItem.statements = int.MinValue;
			gxpItem.statementsSigned = int.MinValue;
			gxpItem.statementsProtocol = int.MinValue;
			gxpItem.statementsProtocolSigned = int.MinValue;
			gxpItem.sizeData = long.MinValue;
			List<item> documentsInFolder = mDataStore.GetDocuments(gxpItem, false);
			SoftMaxPro.tagItem type = suffix.ToLowerInvariant().Equals("sdax") ? SoftMaxPro.tagItem.Tag_Data : SoftMaxPro.tagItem.Tag_Protocol;
			// Names compare case-insensitively, and the first document with both the name and the
			// type tag wins.
			return documentsInFolder.Find(s => s.name.ToLowerInvariant() == documentName.ToLowerInvariant() && s.tags.Contains(type))?.guid ?? Guid.Empty;
		}

		/// <summary>
		/// A GUID string is checked against every path item, including deleted and inactive ones.
		/// Any other text is resolved through GetFolderGuid.
		/// </summary>
		public bool IsFolderExisting(string resolvedPathnameOrGuid)
		{
			Guid guid;
			if (Guid.TryParse(resolvedPathnameOrGuid, out guid)) return mDataStore.GetPathlist(null).Select(x => x.guid).Contains(guid);
			return GetFolderGuid(resolvedPathnameOrGuid) != Guid.Empty;
		}

		/// <summary>
		/// Get folder path and document name with suffix or get virtual GUID path and null.
		/// </summary>
		public SoftMaxPro.DocumentExtensions.FileSelection GetMetadata(Guid guid)
		{
			item gxpItem = new item();
			gxpItem.guid = guid;
			List<item> items = mDataStore.GetDocuments(gxpItem, false);
			// Uses the first match. FileName is the stored raw name, not a full path.
			if (items.Count > 0) return new SoftMaxPro.DocumentExtensions.FileSelection(ResolveFileName)
			{
				FileName = items[0].name,
				Status = items[0].status,
				ParentGuid = items[0].parentGuid
			};

			return null;
		}

		public SoftMaxPro.DocumentExtensions.FileSelection GetMetadata(Guid folder, string documentName)
		{
			item gxpItem = new item();
			gxpItem.pathGuid = folder;
			gxpItem.name = documentName;
			List<item> items = mDataStore.GetDocuments(gxpItem, false);
			if (items.Count > 0) // workaround! file services http should be able to handle instead of this.
			{
				// Always builds the name with the .sdax suffix and literal slashes, whatever the
				// document's type.
				string filename = $"{items[0].projectGuid}/{items[0].pathGuid}/{items[0].guid}/{items[0].name}.sdax";
				return new SoftMaxPro.DocumentExtensions.FileSelection(ResolveFileName)
				{
					FileName = filename,
					Status = items[0].status,
					ParentGuid = items[0].parentGuid
				};
			}

			return null;
		}

		/// <summary>
		/// Returns the Folder as Database Guid - Path for example:  [DatabasePath]/00000000-0000-0000-0000-00000000/0
		/// </summary>
		public string[] GetAllFolders(string folder = "", string type = "data") // it is not clear, what the folder is supposed to provide.
		{
			// GetAllDocuments below calls GetFolderGuid, which resets this timer again, so the
			// final trace measures from the last reset.
			mStart = DateTime.Now;
			List<VirtualPathItem> pathList = mDataStore.GetPathlist(null);

			// Only active, non-deleted folders are resolved to full path names.
			string[] resolvedPathArray = pathList.Where(item => !item.inactive).Where(item => !item.deleted).Select(item => PathTreeControlViewModel.GetFullPathName(item, pathList, mDataStore.User.ProjectName)).ToArray();
			folder = folder.Replace("\\", "/");
			List<string> returnValue = new List<string>(); // we need just the first folder containing the secondfolder if there is documents cointained in it.
			// A folder is kept when its name starts with folder, ignoring case, and it lists at
			// least one document of the type. The default empty folder matches every name.
			foreach (string item in resolvedPathArray)
				if (item.ToLowerInvariant().StartsWith(folder.ToLowerInvariant()) && GetAllDocuments(item, type).Length != 0) returnValue.Add(item);

			TraceTime("GetAllFolders");
			return returnValue.ToArray();
		}

		/// <summary>
		/// Returns the Documents in the Folder as Guid - Path for example: [DatabasePath]/0/0.[TagItem] GxP if so.
		/// </summary>
		public string[] GetAllDocuments(string folder, string type = "data")
		{
			List<string> returnValue = new List<string>();
			if (!string.IsNullOrEmpty(folder)) folder = folder.Replace("\\", "/");
			// Backslashes are turned into slashes before resolving. An unknown folder returns an
			// empty array.
			Guid folderGuid = GetFolderGuid(folder);
			VirtualPathItem path = mDataStore.GetPathlist(null).FirstOrDefault(x => x.guid == folderGuid);
			if (path == null) return returnValue.ToArray();
			List<SoftMaxPro.tagItem> tags = new List<SoftMaxPro.tagItem>();
			tags.Add(SoftMaxPro.tagItem.Tag_Software);
			// Queries the folder and its project with the Software tag.
			item gxpItem = new item(new SoftMaxPro.TagList(tags)) {pathGuid = folderGuid, projectGuid = path.projectGuid};
			// An empty type means all. Type values other than all, data and protocol match
			// nothing.
			if (string.IsNullOrEmpty(type)) type = "all";
			foreach (item databaseItem in mDataStore.GetDocuments(gxpItem, false))
			{
				// Deleted, obsolete and other-user-locked documents are skipped, as are those the
				// user lacks the open permission for.
				if (databaseItem.status == SoftMaxPro.DocumentStatus.Deleted || databaseItem.status == SoftMaxPro.DocumentStatus.Obsolete || databaseItem.status == SoftMaxPro.DocumentStatus.LockedByOtherUser) continue;
				if (!mDataStore.User.HasPermission(SoftMaxPro.Extensions.GetNecessaryOpenPermission(databaseItem.status))) continue;
				// Data documents are listed as name.sdax and protocols as name.sprx. A document
				// with both tags appears twice.
				if (databaseItem.tags.Contains(SoftMaxPro.tagItem.Tag_Data) && (type.ToLowerInvariant() == "all" || type.ToLowerInvariant() == "data")) returnValue.Add(databaseItem.name + ".sdax");
				if (databaseItem.tags.Contains(SoftMaxPro.tagItem.Tag_Protocol) && (type.ToLowerInvariant() == "all" || type.ToLowerInvariant() == "protocol")) returnValue.Add(databaseItem.name + ".sprx");
			}

			return returnValue.ToArray();
		}

		#endregion
	}
}
