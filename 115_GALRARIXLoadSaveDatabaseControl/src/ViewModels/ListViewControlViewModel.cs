/*
 * Presents the documents of one database folder as a bindable list and carries out rename, delete,
 * cut-and-paste move and unlock against the IDatastore passed in. GetDocumentViewItems queries the
 * folder and wraps each record in a DocumentViewItem with a resolved user name. It also stores the
 * folder's full path in mCurrentSelectedFullPath, and later audit messages put that path in front
 * of document names. Each change re-reads the record by guid, writes it back and raises
 * LogAuditEntry. CopyPasteItem holds a cut document between CutDocument and PasteDocument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using GALRARIX.LoadSaveDatabaseControl.Definitions;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using GALRARIX.LoadSaveDatabaseControl.Views;
using Resources = GALRARIX.LoadSaveDatabaseControl.Properties.Resources;

namespace GALRARIX.LoadSaveDatabaseControl.ViewModels
{
	// "SoftMaxPro." below names the application's namespace, not GALRARIX.SoftMaxPro.
	using SoftMaxPro = global::SoftMaxPro;

	internal class ListViewControlViewModel : INotifyPropertyChanged
	{
		public event EventHandler<SoftMaxPro.IAuditEntry> LogAuditEntry;
		public bool IsGxP { get; set; }
		internal Window SubDialogOwner { get; set; }
		private IDatastore mDataStore;
		private ObservableCollection<DocumentViewItem> mItemSource = new ObservableCollection<DocumentViewItem>();
		private string mCurrentSelectedFullPath = string.Empty;
		public string TitleOfWindow { get; set; }
		internal ListViewControlViewModel(IDatastore dataStore, bool isGxp)
		{
			mDataStore = dataStore;
			IsGxP = isGxp;
		}

		/// <summary>
		/// Wraps the values in an AuditImpl with EventKinds.NoType and hands it to LogAuditEntry
		/// subscribers; with no subscriber nothing is recorded.
		/// </summary>
		private void WriteAuditLog(string auditType, string message, string oldParameter, string newParameter, string itemGuid)
		{
			AuditImpl entry = new AuditImpl(auditType, message, oldParameter, newParameter, SoftMaxPro.EventKinds.NoType, itemGuid);
			LogAuditEntry?.Invoke(this, entry);
		}

		public ObservableCollection<DocumentViewItem> ItemSourceControl
		{
			get { return mItemSource; }
			set
			{
				mItemSource = value;
				OnPropertyChanged("ItemSourceControl");
			}
		}
		private DocumentViewItem mSelectedItem;

		public DocumentViewItem SelectedItem
		{
			get { return mSelectedItem; }
			set
			{
				mSelectedItem = value;
				OnPropertyChanged("SelectedItem");
			}
		}
		public bool IsOnline { get { return mDataStore.IsOnline; } }

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string v)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(v));
			}
		}

		public bool HasPermission(SoftMaxPro.FileFolderPermissions permission)
		{
			return mDataStore.User.HasPermission(permission);
		}

		internal void UpdateItemView(PathTreeViewItem item, DocumentType type, SoftMaxPro.ITagList list, List<Tuple<Guid,string,string>> listOfUsers)
		{
			ItemSourceControl = GetDocumentViewItems(item, type, list, listOfUsers);
		}

		/// <summary>
		/// Display names are compared through ToUpperInvariant, so "Plate1" matches "PLATE1". Only
		/// documents currently loaded in ItemSourceControl are checked, and the first match can
		/// show an error box before returning true.
		/// </summary>
		public bool FileExistsAlready(bool notifyUser, string newName)
		{
			foreach (DocumentViewItem item in ItemSourceControl)
			{
				if (item.DisplayName.ToUpperInvariant().Equals(newName.ToUpperInvariant()))
				{
					if (notifyUser)
					{
						MessageBox.Show(Resources.DocumentExistsAlready, Resources.Error);
					}
					return true;
				}
			}

			return false;
		}
		internal bool RenameDocument(DocumentViewItem selecteditem)
		{
			if (selecteditem == null)
			{
				return false;
			}

			RenameDocumentDialog dialog;
			// Reopens the dialog, prefilled with the current name, until the user cancels or
			// enters a name not already in the list; a taken name shows the error box and loops
			// again.
			while (true)
			{
				dialog = new RenameDocumentDialog { Owner = SubDialogOwner, NewNameEntered = selecteditem.DisplayName };
				bool? result = dialog.ShowDialog();
				if (!result.Value)
				{
					return false;
				}

				if (!FileExistsAlready(true, dialog.NewNameEntered))
				{
					break;
				}
			}

			// Re-reads the stored record by guid so the change applies to the database copy; if
			// the record is locked it is left unchanged and false is returned.
			var list = mDataStore.GetDocuments(new item { guid = selecteditem.Guid }, false);
			bool success = false;
			if (list.Count > 0)
			{
				var item = list[0];
				if (!(item.locked ?? false))
				{
					item.name = dialog.NewNameEntered;
					item.lastChangeData = DateTime.Now;
					item.userGuid = mDataStore.User.Guid;
					success = mDataStore.SetDocument(item, false);
					// The old and new audit values are the folder path joined to the old and new
					// display names.
					WriteAuditLog("RenameDocument", mDataStore.User.ProjectName, mCurrentSelectedFullPath + selecteditem.DisplayName, mCurrentSelectedFullPath + dialog.NewNameEntered, item.guid.ToString());
					selecteditem.DisplayName = dialog.NewNameEntered;
				}
			}
			return success;
		}
		internal bool DeleteDocument(DocumentViewItem selecteditem)
		{
			if (selecteditem == null)
			{
				return false;
			}
			// Only an explicit Yes continues; No, Cancel or closing the box returns false, and No
			// is the default button.
			if (MessageBox.Show(string.Format(Resources.DeleteDocumentQuestion, selecteditem.DisplayName), Resources.Confirm,
				MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
			{
				return false;
			}

			var list = mDataStore.GetDocuments(new item { guid = selecteditem.Guid }, false);
			bool success = false;
			if (list.Count > 0)
			{
				var item = list[0];
				if (!(item.locked ?? false))
				{
					success = mDataStore.DeleteDocument(selecteditem.Guid, false);
					WriteAuditLog("DeleteDocument", mDataStore.User.ProjectName, string.Empty, mCurrentSelectedFullPath + selecteditem.DisplayName, item.guid.ToString());
				}
			}
			return success;
		}
		internal DocumentViewItem mCopyPasteItem;

		/// <summary>
		/// Setting this announces IsPasteVisible, so the paste command is shown exactly while a cut
		/// document is pending.
		/// </summary>
		public DocumentViewItem CopyPasteItem
		{
			get { return mCopyPasteItem; }
			set {
				mCopyPasteItem = value;
				OnPropertyChanged("IsPasteVisible");
			}
		}

		internal void CutDocument(DocumentViewItem selecteditem)
		{
			if (selecteditem == null)
			{
				return;
			}
			CopyPasteItem = selecteditem;
		}

		internal void UnlockDocument(DocumentViewItem selecteditem)
		{
			if (selecteditem == null)
			{
				return;
			}

			// Calls LockDocument with false and writes an UnlockDocument audit entry, without
			// reading the record first.
			mDataStore.LockDocument(selecteditem.Guid, false);
			WriteAuditLog("UnlockDocument", mDataStore.User.ProjectName, string.Empty, mCurrentSelectedFullPath + selecteditem.DisplayName, selecteditem.Guid.ToString());
		}

		internal bool PasteDocument(PathTreeViewItem path)
		{
			if (CopyPasteItem == null)
			{
				return false;
			}
			// If the name already exists in the target folder, the method stops before changing
			// anything and keeps the cut document.
			if (FileExistsAlready(true, CopyPasteItem.DisplayName))
			{
				return false;
			}

			var list = mDataStore.GetDocuments(new item { guid = CopyPasteItem.Guid }, false);
			bool success = false;
			if (list.Count > 0)
			{
				var item = list[0];
				// The move works by pointing the record's pathGuid at the target folder and
				// saving. For the audit entry, the old path is resolved from the item's original
				// path guid.
				item.pathGuid = path.PathGuid;
				success = mDataStore.SetDocument(item, false);
				string oldPath = PathTreeControlViewModel.GetFullPathName(CopyPasteItem.Path, mDataStore);
				WriteAuditLog("MoveDocument", mDataStore.User.ProjectName, oldPath + CopyPasteItem.DisplayName, path.GetFullPathName() + item.name, item.guid.ToString());
			}
			CopyPasteItem = null;
			return success;
}

		/// <summary>
		/// For a folder with child folders the count is set to 1 without a query. Otherwise the
		/// documents for that path and project are fetched and counted, and a null result counts as
		/// 0. The caller runs the full query for any result above zero.
		/// </summary>
		private int GetNumberOfDocumentsInPath(PathTreeViewItem pathItem)
		{
			if (pathItem.Items.Count > 0)
			{
				pathItem.NumberOfDocumentsInPath = 1;
			}
			else
			{
				item parameter = new item() { pathGuid = pathItem.PathGuid, projectGuid = pathItem.ProjectGuid };
				List<item> itemList = mDataStore.GetDocuments(parameter, false);
				pathItem.NumberOfDocumentsInPath = itemList?.Count ?? 0;
			}
			return pathItem.NumberOfDocumentsInPath;
		}

		internal ObservableCollection<DocumentViewItem> GetDocumentViewItems(PathTreeViewItem pathItem, DocumentType docType, SoftMaxPro.ITagList tagList, List<Tuple<Guid, string, string>> listOfUsers)
		{
			List<item> itemList = null;
			mCurrentSelectedFullPath = pathItem?.GetFullPathName();
			if (GetNumberOfDocumentsInPath(pathItem) > 0)
			{
				var parameter = new item(tagList) { pathGuid = pathItem.PathGuid, projectGuid = pathItem.ProjectGuid };
				// The GxP tag is removed from the filter before the query runs.
				parameter.tags.Remove(SoftMaxPro.tagItem.Tag_GxP);
				itemList = mDataStore.GetDocuments(parameter, false);
			}

			ObservableCollection<DocumentViewItem> itemSource;
			itemSource = new ObservableCollection<DocumentViewItem>();
			// An empty collection is returned rather than null.
			if (itemList == null || itemList.Count == 0)
			{
				return itemSource;
			}

			foreach (var current in itemList)
			{
				DocumentViewItem viewItem = new DocumentViewItem(current);
				viewItem.User = LookUpUserName(listOfUsers, current.userGuid);
				itemSource.Add(viewItem);
			}


			return itemSource;
		}

		/// <summary>
		/// Finds the first tuple whose Item1 equals the guid and returns Item3 when it is
		/// non-empty, else Item2. A null list or no match gives Resources.NotAvailable. For
		/// example, (id, "b", "") yields "b".
		/// </summary>
		private string LookUpUserName(List<Tuple<Guid, string, string>> users, Guid id)
		{
			Tuple<Guid, string, string> user = users?.Find(s => s.Item1 == id);
			if (user == null)
			{
				return Resources.NotAvailable;
			}

			if (!string.IsNullOrEmpty(user.Item3))
			{
				return user.Item3;
			}

			return user.Item2;
		}

		public Visibility IsPasteVisible
		{
			get
			{
				if (CopyPasteItem != null)
				{
					return Visibility.Visible;
				}

				return Visibility.Collapsed;
			}
		}

		public Visibility IsUnlockVisible
		{
			get
			{
				if (!HasPermission(SoftMaxPro.FileFolderPermissions.UnlockProtectedLocation))
				{
					return Visibility.Collapsed;
				}
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// An empty guid returns fixed text. Otherwise the document's name gets ".sprx" when
		/// IsProtocol() is true and ".sdax" when it is not.
		/// </summary>
		public string GetParentDocumentName(Guid guid)
		{
			if (guid == Guid.Empty)
			{
				return "no parent in database";
			}

			var doc = mDataStore.GetDocument(guid, false);
			return doc?.name + (doc.IsProtocol() ? ".sprx" : ".sdax");
		}
	}
}
