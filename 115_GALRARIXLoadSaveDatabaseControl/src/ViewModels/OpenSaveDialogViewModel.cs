/*
 * Drives a database open/save dialog by combining a path tree view model and a document list view
 * model over one IDatastore, and forwards both children's audit events through its own
 * LogAuditEntry. Changing the selected folder, the document type or the service status reloads the
 * list through UpdateItemView. That call passes the current folder, type, user list and a tag
 * filter. The TagList getter rebuilds the filter on every read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using GALRARIX.LoadSaveDatabaseControl.Definitions;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using GALRARIX.LoadSaveDatabaseControl.Views;
using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl.ViewModels
{
	// "SoftMaxPro." below names the application's namespace, not GALRARIX.SoftMaxPro.
	using SoftMaxPro = global::SoftMaxPro;

	public class OpenSaveDialogViewModel : INotifyPropertyChanged
	{
		private bool mIsSaveDialog;

		private readonly Guid mDefaultGuid = Guid.NewGuid();
		private DocumentTypes mTypeList = new DocumentTypes();
		private DocumentType mSelectedItemType;
		private string mNewFileName;
		private ITagList mTagList = new TagList();
		private IDatastore mDataStore;
		private PathTreeControlViewModel mVPathViewModel;
		private List<Tuple<Guid, string, string>> mListOfUsers;
		private ListViewControlViewModel mListViewModel;

		internal PathTreeControlViewModel PathTreeViewModel
		{
			get { return mVPathViewModel; }
		}
		internal ListViewControlViewModel ListViewViewModel
		{
			get { return mListViewModel; }
		}

		public event EventHandler<IAuditEntry> LogAuditEntry;

		/// <summary>
		/// Subscribes to both children's audit events; the finalizer removes the same handlers. The
		/// default guid is the given one, or a new guid when Guid.Empty is passed, and
		/// OnSaveClicked assigns it to a new document.
		/// </summary>
		internal OpenSaveDialogViewModel(IDatastore dataStore, bool isSaveDialog, bool isGxp, Guid defaultItemGuid, Guid initialFolder, List<Tuple<Guid,string,string>> listOfUsers)
		{
			mDataStore = dataStore;
			mIsSaveDialog = isSaveDialog;

			mListOfUsers = listOfUsers;

			IsGxP = isGxp;
			mVPathViewModel = new PathTreeControlViewModel(mDataStore, initialFolder, Resources.Title_OpenDocument);
			mVPathViewModel.LogAuditEntry += AuditTrail_LogAuditEntry;
			mListViewModel = new ListViewControlViewModel(mDataStore, isGxp);
			mListViewModel.LogAuditEntry += AuditTrail_LogAuditEntry;
			mDefaultGuid = defaultItemGuid != Guid.Empty ? defaultItemGuid : Guid.NewGuid();
		}

		internal bool FileExistAlready(bool notifyUser)
		{
			return ListViewViewModel.FileExistsAlready(notifyUser, NewFileName);
		}

		/// <summary>
		/// Returns false only when a selected item is locked; with no selection it returns true.
		/// </summary>
		internal bool ShallLockedDocumentBeOpened()
		{
			DocumentViewItem item = ListViewViewModel.SelectedItem;
			if (item != null && item.IsLocked)
			{
				return false;
			}

			return true;
		}

		~OpenSaveDialogViewModel()
		{
			if (mVPathViewModel != null)
			{
				mVPathViewModel.LogAuditEntry -= AuditTrail_LogAuditEntry;
			}
			if (mListViewModel != null)
			{
				mListViewModel.LogAuditEntry -= AuditTrail_LogAuditEntry;
			}
		}
		private void AuditTrail_LogAuditEntry(object sender, IAuditEntry e)
		{
			LogAuditEntry?.Invoke(sender, e);
		}

		internal void OnSelectedPathChanged(PathTreeViewItem selectedPathItem)
		{
			if (selectedPathItem != null)
			{
				UpdateItemView(selectedPathItem);
			}
			OnPropertyChanged("SelectedPath");
		}

		/// <summary>
		/// Requires a selection plus the permission that Extensions.GetNecessaryOpenPermission maps
		/// from its status; SelectedItemChanged raises the change notice for it.
		/// </summary>
		public bool IsOpenEnabled
		{
			get
			{
				return ListViewViewModel.SelectedItem != null && 
					HasPermission(Extensions.GetNecessaryOpenPermission(ListViewViewModel.SelectedItem.Status));
			}
		}

		public bool IsSaveEnabled
		{
			get
			{
				// True only when the validation rule accepts NewFileName and the datastore is
				// online; OnDatabaseServiceStatusChanged re-announces it.
				DatabaseDocumentAndPathNameValidationRule validation = new DatabaseDocumentAndPathNameValidationRule();
				return validation.IsAllowed(NewFileName) && IsOnline();
			}
		}

		public bool IsOnline()
		{
			return mDataStore.IsOnline;
		}

		public void SelectedItemChanged()
		{
			OnPropertyChanged("IsOpenEnabled");
		}


		internal string SelectPath
		{
			set
			{
				mVPathViewModel.SelectedPath = SelectedPath;
			}
		}

		internal void PasteSelectedItem(PathTreeViewItem path)
		{
			// Falls back to the tree's selected folder, moves the cut document there, runs the
			// tree's own paste, then reloads the list for the folder now selected.
			path = path ?? PathTreeViewModel.SelectedPathItem;
			mListViewModel.PasteDocument(path);
			mVPathViewModel.PasteCommand(path);
			UpdateItemView();
		}

		public string SelectedPath
		{
			get { return mVPathViewModel.SelectedPathItem?.GetFullPathName(); }
		}

		public string NewFileName
		{
			get { return mNewFileName; }
			set
			{
				mNewFileName = value;
				OnPropertyChanged("NewFileName");
			}
		}

		public DocumentTypes TypeList
		{
			get { return mTypeList; }
			set
			{
				mTypeList = value;
				OnPropertyChanged("TypeList");
			}
		}

		public DocumentType SelectedItemType
		{
			get { return mSelectedItemType; }
			set
			{
				mSelectedItemType = value;
				OnPropertyChanged("SelectedItemType");
				// Reloads the list because the type decides whether the filter holds the Data or
				// the Protocol tag.
				UpdateItemView(mVPathViewModel.SelectedPathItem);
			}
		}

		public bool IsSaveDialog
		{
			get { return mIsSaveDialog; }
		}

		public bool IsGxP { get; set; }

		public ITagList TagList
		{
			get
			{
				// Without a type, a new empty list is returned and mTagList is left unchanged.
				if (mSelectedItemType == null)
				{
					return new TagList();
				}
				// For example, a type name containing "Data" outside GxP gives Software, Data,
				// NonGxP, followed by the user's tags.
				mTagList = new TagList(AddSystemTags(mTagList,
					new List<tagItem>
					{
						tagItem.Tag_Software,
						mSelectedItemType.DocumentTypeName.Contains("Data") ? tagItem.Tag_Data : tagItem.Tag_Protocol,
						IsGxP ? tagItem.Tag_GxP : tagItem.Tag_NonGxP
					}));

				return mTagList;
			}
			set { mTagList = value; }
		}

		/// <summary>
		/// A null list is replaced by an empty one. System tags are removed from the given list
		/// itself. The new items come first, then the remaining tags, and duplicates are dropped,
		/// keeping the first.
		/// </summary>
		public static List<tagItem> AddSystemTags(ITagList list, List<tagItem> itemsToAdd)
		{
			if (list == null)
			{
				list = new TagList();
			}

			list.tags.RemoveAll(s => s.system);
			List<tagItem> newList = new List<tagItem>();
			foreach (var item in itemsToAdd)
			{
				newList.Add(item);
			}
			foreach (var tag in list.tags)
			{
				newList.Add(tag as tagItem);
			}
			return RemoveDoubleEntries(newList);
		}

		private static List<tagItem> RemoveDoubleEntries(List<tagItem> list)
		{
			// Uses List.Contains, so duplicates are judged by tagItem equality and the original
			// order is kept.
			List<tagItem> noDoubles = new List<tagItem>();
			foreach (var item in list)
			{
				if (!noDoubles.Contains(item))
				{
					noDoubles.Add(item);
				}
			}
			return noDoubles;
		}
		internal Window SubDialogOwner { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string v)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(v));
			}
		}

		internal void OnSaveClicked()
		{
			// Builds an unsaved item for the typed name in the selected folder and current
			// project, with the default guid, and makes it the list's selection for callers to
			// read.
			DocumentViewItem newItem = new DocumentViewItem(NewFileName);
			newItem.Path = mVPathViewModel.SelectedPathGuid;
			newItem.Project = mDataStore.User.ProjectGuid;
			newItem.Guid = mDefaultGuid;
			mListViewModel.SelectedItem = newItem;
		}

		internal void UpdateItemView(PathTreeViewItem item = null)
		{
			// Sets the tree's selection before loading so the tree and list show the same folder;
			// does nothing when neither the argument nor the tree gives a folder.
			item = item ?? mVPathViewModel.SelectedPathItem;
			if (item == null)
			{
				return;
			}
			mVPathViewModel.SelectedPathItem = item;
			mListViewModel.UpdateItemView(item, mSelectedItemType, TagList, mListOfUsers);
		}

		internal DocumentViewItem GetSelectedDocument()
		{
			var doc = mListViewModel.SelectedItem;
			if (doc == null)
			{
				// With no selection, a placeholder item is returned. Either way the project guid
				// is set on the returned object, which is the selected item itself when one
				// exists.
				doc = new DocumentViewItem(Resources.InformationNotAvailable);
			}
			doc.Project = mDataStore.User.ProjectGuid;
			return doc;
		}

		public bool HasPermission(SoftMaxPro.FileFolderPermissions permission)
		{
			return mDataStore.User.HasPermission(permission);
		}

		public void OnDatabaseServiceStatusChanged(object o, PropertyChangedEventArgs args)
		{
			// Warns when offline, then refreshes the Save button state and reloads the list.
			if (!IsOnline())
			{
				MessageBox.Show(Resources.WebServiceOffline);
			}
			OnPropertyChanged("IsSaveEnabled");
			UpdateItemView();
		}
	}
}
