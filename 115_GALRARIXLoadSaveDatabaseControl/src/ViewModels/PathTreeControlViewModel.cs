/*
 * Keeps a tree of virtual folders for one project, stored through IDatastore, and exposes it to a
 * WPF view. On construction the flat VirtualPathItem list is loaded from the store, and a root
 * record is seeded when the list is empty. Adding, renaming, moving, deleting and activating or
 * deactivating a folder each edit that flat list in place, persist the changed record with SetPath
 * and raise LogAuditEntry. After each change the tree in PathList is rebuilt with
 * CreateTreeViewList. Cut and paste share state through CopyPasteItem: a cut stores the item, then
 * PasteCommand validates the move, performs it, rebuilds the tree and clears the item. The
 * command-enabled and visibility properties are derived from the selected item, the store's online
 * state and the user's permissions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using GALRARIX.LoadSaveDatabaseControl.Definitions;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using GALRARIX.LoadSaveDatabaseControl.Views;
// using GALRARIX.SoftMaxPro.CommonWpfLibrary.Commands; (nothing of it is used, and the toolkit has no such namespace)
using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl.ViewModels
{
    class PathTreeControlViewModel : INotifyPropertyChanged
    {
        private IDatastore mDataStore;
        /// <summary>
        /// Flat working copy of every folder record; the tree in PathList is always rebuilt from
        /// this list, so any change must land here as well as in the store.
        /// </summary>
        private List<VirtualPathItem> mVirtualPathList;
        private Guid mSelectedPathGuid;
        /// <summary>
        /// Written through CopyPasteItem so that setting or clearing it also notifies
        /// IsPasteVisible.
        /// </summary>
        internal object mCopyPasteItem;

        /// <summary>
        /// Helper that loads the flat record list from the store and builds tree items from it.
        /// </summary>
        private GetVirtualPathItem mVP = new GetVirtualPathItem();

        private PathTreeViewItem mSelectedPathItem;

        private List<PathTreeViewItem> mPathList = new List<PathTreeViewItem>();

        private string mSelectedPath;

        public event EventHandler<IAuditEntry> LogAuditEntry;

        internal PathTreeControlViewModel(IDatastore dataStore)
        {
            mDataStore = dataStore;
            // A null or empty result means the project has no folders yet, so a single root record
            // is created below; its guid and projectGuid are both the project's guid, and no
            // parentGuid is assigned.
            mVirtualPathList = mVP.LoadDataPathList(mDataStore);

            if (mVirtualPathList == null || mVirtualPathList.Count == 0)
            {
                mVirtualPathList = new List<VirtualPathItem>();

                mVirtualPathList.Add(new VirtualPathItem
                {
                    name = Resources.ProjectRootName,
                    guid = dataStore.User.ProjectGuid,
                    projectGuid = dataStore.User.ProjectGuid,
                    description = Resources.ProjectNodeToolTip
                });

                // The seeded root is persisted at once, so the next load finds it instead of
                // seeding another one.
                dataStore.SetPath(mVirtualPathList[0]);
            }
        }
        
        internal PathTreeControlViewModel(IDatastore dataStore, Guid initialFolder, string title)
            :this(dataStore)

        {
            TitleOfWindow = title;
            CreateTreeViewList(initialFolder);
        }


        private void WriteAuditLog(string auditType, string message, string oldParameter, string newParameter)
        {
            // Every audit entry from this class is of Info kind; when nothing subscribes to
            // LogAuditEntry, the entry is dropped.
            AuditImpl auditEntry = new AuditImpl(auditType, message, oldParameter, newParameter, EventKinds.Info);

            LogAuditEntry?.Invoke(this, auditEntry);
        }

        internal List<VirtualPathItem> VirtualPathItems
        {
            get { return mVirtualPathList; }
        }

        /// <summary>
        /// Gets or sets the title of window.
        /// This is determined by the dialog type: Save As or Open or Import
        /// </summary>
        /// <value>
        /// The title of window.
        /// </value>
        public string TitleOfWindow { get; set; }

        /// <summary>
        /// Gets Selected Guid
        /// </summary>
        internal Guid SelectedPathGuid
        {
            get { return mSelectedPathGuid; }
            set { mSelectedPathGuid = value; }
        }

        internal PathTreeViewItem GetCuttedPathTreeViewItem
        {
            // Yields null when the clipboard is empty or holds an object that is not a
            // PathTreeViewItem.
            get { return CopyPasteItem as PathTreeViewItem; }
        }

        internal bool IsPasteAllowed(PathTreeViewItem target)
        {
            // The checks run in order: missing item or target, same object, then the folder-only
            // rules; the first rule that fails decides the result.
            if (CopyPasteItem == null || target == null)
            {
                return false;
            }

            // Cannot drag and drop to itself
            if (CopyPasteItem == target)
            {
                return false;
            }
            PathTreeViewItem source = CopyPasteItem as PathTreeViewItem;
            if (source == null)
            {
                // An object of another type passes here without the parent and descendant checks
                // that follow.
                return true;
            }

            // Cannot paste to the exact same location.
            if (source.ParentGuid == target.PathGuid)
            {
                return false;
            }

            // cannot drop/paste a parent to its child
            if (IsTargetAChildPathOfSource(source, target))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the copied item.
        /// This will be populated when you click on copy name 
        /// in right click context
        /// </summary>
        /// <value>
        /// The copied item.
        /// </value>
        public object CopyPasteItem
        {
            get { return mCopyPasteItem; }
            set
            {
                mCopyPasteItem = value;
                // Paste visibility depends only on this value, so it is re-evaluated on every set,
                // including the clear after a paste.
                OnPropertyChanged("IsPasteVisible");
            }
        }

        /// <summary>
        /// Puts the item into clipboard.
        /// This will cut the current item.
        /// It will be cleared on paste
        /// </summary>
        /// <param name="item"></param>
        internal void PutItemIntoClipboard(PathTreeViewItem item)
        {
            CopyPasteItem = item;
        }

        internal PathTreeViewItem SelectedPathItem
        {
            get
            {
                return mSelectedPathItem;
            }
            set
            {
                // It sets 2 times. So, don't repeat the operation
                if (mSelectedPathItem != value)
                {
                    mSelectedPathItem = value;
                    UpdateProperties();
                }

                // Only when setting other value apart from null
                if (mSelectedPathItem != null)
                {
                    SelectedPath = mSelectedPathItem.GetFullPathName();
                    mSelectedPathGuid = mSelectedPathItem.PathGuid;
                }
            }
        }

        public string SelectedPath
        {
            get { return mSelectedPath; }
            set
            {
                mSelectedPath = value;
                OnPropertyChanged("SelectedPath");
            }
        }

        public List<PathTreeViewItem> PathList
        {
            get { return mPathList; }
            private set
            {
                mPathList = value;
                // The setter raises PathList itself, so bindings pick up the rebuilt tree.
                OnPropertyChanged("PathList");
            }
        }

        internal void PasteCommand(PathTreeViewItem mRightClickItem)
        {
            // A clipboard that is empty or not a tree item is cleared and nothing is moved.
            if (GetCuttedPathTreeViewItem == null)
            {
                ClearCuttedItem();
                return;
            }

            // A refused paste still reaches the rebuild and the clear below, so the clipboard is
            // emptied either way.
            if (IsPasteAllowed(mRightClickItem))
            {
                PasteSelectedNode(mRightClickItem);
            }

            // The rebuild selects the cut item and must run before ClearCuttedItem, because
            // clearing first would make GetCuttedPathTreeViewItem null here.
            CreateTreeViewList(GetCuttedPathTreeViewItem.PathGuid);

            ClearCuttedItem();
        }

        /// <summary>
        /// Drag and drop reuses the cut and paste path: the dragged item is put in the clipboard,
        /// and PasteCommand validates, moves and clears it.
        /// </summary>
        internal void PasteItemOnDrop(PathTreeViewItem pasteItem, PathTreeViewItem targetItem)
        {
            if (targetItem == null)
            {
                return;
            }

            // Put source item in clipboard.
            // It will be cleared on PasteCommand
            PutItemIntoClipboard(pasteItem);

            // Validations & Peform move operation in PasteCommand
            PasteCommand(targetItem);
        }

        internal void ClearCuttedItem()
        {
            CopyPasteItem = null;
        }

        /// <summary>
        /// Depth-first search through source.Items by PathGuid; source itself never matches.
        /// Example: for A containing B containing C, target C is found through the recursive call
        /// on B.
        /// </summary>
        internal bool IsTargetAChildPathOfSource(PathTreeViewItem source, PathTreeViewItem target)
        {
            foreach (PathTreeViewItem child in source.Items)
            {
                if (child.PathGuid == target.PathGuid)
                {
                    return true;
                }
                else
                {
                    if (IsTargetAChildPathOfSource(child, target))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Repeats the IsPasteAllowed folder rules, then requires the record to still be in the
        /// working list (DeleteCommand removes deleted ones) and the name to be free under the
        /// target.
        /// </summary>
        private void PasteSelectedNode(PathTreeViewItem parentPathItem)
        {
            if (GetCuttedPathTreeViewItem == null || parentPathItem == null)
            {
                return;
            }

            if (GetCuttedPathTreeViewItem.PathGuid == parentPathItem.PathGuid)
            {
                return;
            }

           if (GetCuttedPathTreeViewItem.ParentGuid == parentPathItem.PathGuid)
            {
                return;
            }

            if (IsTargetAChildPathOfSource(GetCuttedPathTreeViewItem, parentPathItem))
            {
                return;
            }

            // Item should not be in deleted state
            VirtualPathItem v = mVirtualPathList.Find(s => s.guid == GetCuttedPathTreeViewItem.PathGuid);
            if (v == null)
            {
                return;
            }

            // Item name should not exist in new location
            if (IsNodeNameAlreadyExisting(GetCuttedPathTreeViewItem.Header.ToString(), parentPathItem.PathGuid))
            {
                return;
            }

            string oldParameter = GetCuttedPathTreeViewItem.GetFullPathName();

            // The move only changes parentGuid. The folder takes the inactive flag only from an
            // inactive target, so an inactive folder moved under an active one stays inactive.
            v.parentGuid = parentPathItem.PathGuid;
            if (parentPathItem.Inactive)
            {
                v.inactive = parentPathItem.Inactive;
            }

            mDataStore.SetPath(v);

            WriteAuditLog("MovePath", mDataStore.User.ProjectName, oldParameter, parentPathItem.GetFullPathName() + v.name);

        }

        /// <summary>
        /// Raised when the selection changes, so that bound controls re-read these properties.
        /// </summary>
        private void UpdateProperties()
        {
            OnPropertyChanged("IsAddPathVisible");
            OnPropertyChanged("IsRenamePathVisible");
            OnPropertyChanged("IsDeletePathVisible");
            OnPropertyChanged("IsDeactivatePathVisible");
            OnPropertyChanged("IsActivatePathVisible");
            OnPropertyChanged("IsSeparatorVisible");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string v)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(v));
        }

        /// <summary>
        /// Every command-enabled getter first returns false when nothing is selected or the store
        /// is offline, and only then checks the user's permission for that command.
        /// </summary>
        public bool IsDeleteCommandEnabled
        {
            get
            {
                if (mSelectedPathItem == null)
                {
                    return false;
                }

                if (!mDataStore.IsOnline)
                {
                    return false;
                }

                return mSelectedPathItem.IsDeleteEnabled
                    && HasPermission(FileFolderPermissions.Delete);
            }
        }

        public bool IsRenameCommandEnabled
        {
            get
            {
                if (mSelectedPathItem == null)
                {
                    return false;
                }

                if (!mDataStore.IsOnline)
                {
                    return false;
                }

                // Rename and cut also exclude the root node; add is allowed on the root.
                return HasPermission(FileFolderPermissions.Modity)
                    && !mSelectedPathItem.IsRootNode;
            }
        }

        public bool IsCutCommandEnabled
        {
            get
            {
                if (mSelectedPathItem == null)
                {
                    return false;
                }

                if (!mDataStore.IsOnline)
                {
                    return false;
                }

                return HasPermission(FileFolderPermissions.Cut) 
                    && !mSelectedPathItem.IsRootNode;
            }
        }

        public bool IsAddCommandEnabled
        {
            get
            {
                if (mSelectedPathItem == null)
                {
                    return false;
                }

                if (!mDataStore.IsOnline)
                {
                    return false;
                }

                return HasPermission(FileFolderPermissions.Add);
            }
        }

        public bool IsDeactivateCommandEnabled
        {
            get
            {
                if (mSelectedPathItem == null)
                {
                    return false;
                }

                if (!mDataStore.IsOnline)
                {
                    return false;
                }

                // Deactivate needs the Readonly permission and an active item; activate needs the
                // same permission and an inactive item.
                return HasPermission(FileFolderPermissions.Readonly)
                    && mSelectedPathItem != null
                    && !mSelectedPathItem.Inactive;
            }
        }

        public bool IsActivateCommandEnabled
        {
            get
            {
                if (mSelectedPathItem == null)
                {
                    return false;
                }

                if (!mDataStore.IsOnline)
                {
                    return false;
                }

                return HasPermission(FileFolderPermissions.Readonly)
                    && mSelectedPathItem != null
                    && mSelectedPathItem.Inactive;
            }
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

        /// <summary>
        /// With a selection, exactly one of activate and deactivate is visible, chosen by Inactive;
        /// with no selection both are collapsed.
        /// </summary>
        public Visibility IsActivatePathVisible
        {
            get
            {
                if (mSelectedPathItem == null)
                {
                    return Visibility.Collapsed;
                }

                if (mSelectedPathItem.Inactive)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility IsDeactivatePathVisible
        {
            get
            {
                if (mSelectedPathItem == null)
                {
                    return Visibility.Collapsed;
                }

                if (mSelectedPathItem.Inactive)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Moves the isSelected flag in the flat list from the previously selected record to
        /// initialFolder's record before the tree is built from those flags.
        /// </summary>
        private void CreateTreeViewList(Guid initialFolder)
        {
            mSelectedPathGuid = initialFolder;
            // Stays true, so the root is marked selected below, when initialFolder is Guid.Empty,
            // when it is already the selected record, or when no record has that guid.
            bool isSelected = true;
            if (mSelectedPathGuid != Guid.Empty)
            {
                VirtualPathItem previousSelectedItem = mVirtualPathList.Find(s => s.isSelected == true);
                if (previousSelectedItem == null || previousSelectedItem.guid != mSelectedPathGuid)
                {
                    if (previousSelectedItem != null)
                    {
                        previousSelectedItem.isSelected = false;
                    }

                    VirtualPathItem newSelectedItem = mVirtualPathList.Find(s => s.guid == mSelectedPathGuid);
                    if (newSelectedItem != null)
                    {
                        newSelectedItem.isSelected = true;
                        isSelected = false;
                    }
                }
            }

            // The tree is rebuilt from scratch out of the flat list; any expansion state held by
            // the old tree items is not carried over, apart from the root, which is expanded
            // below.
            PathList = mVP.CreatePathTreeItemList(mVirtualPathList, mDataStore.User.ProjectName);

            if (PathList?.Count > 0)
            {
                PathList[0].IsExpanded = true;
                if (isSelected)
                {
                    PathList[0].IsSelected = true;
                }
            }

            OnPropertyChanged("PathList");
        }

        /// <summary>
        /// Determines whether [has permission] [the specified permission].
        /// </summary>
        /// <param name="permission">The permission.</param>
        /// <returns>
        ///   <c>true</c> if [has permission] [the specified permission]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasPermission(FileFolderPermissions permission)
        {
            return mDataStore.User.HasPermission(permission);
        }
       
        /// <summary>
        /// Used as owner of sub dialog such as AddNewPath, RenameNode, etc.
        /// </summary>
        internal Window SubDialogOwner { get; set; }

        /// <summary>
        /// The dialog is created anew and shown again until the name is unique among tvi's direct
        /// children; cancelling returns without any change.
        /// </summary>
        internal void AddNewNode(PathTreeViewItem tvi)
        {
            if (tvi == null)
            {
                return;
            }

            AddNewPath dialog;
            do
            {
                dialog = new AddNewPath();
                dialog.Owner = SubDialogOwner;
                dialog.NewPathEntered = Resources.DefaultNewName;
                // ShowDialog returns a nullable bool, and only true continues.
                if (!(dialog.ShowDialog().Value))
                {
                    return;
                }
            }
            while (IsNodeNameAlreadyExisting(dialog.NewPathEntered, tvi.PathGuid));

            VirtualPathItem virtualPathItem = new VirtualPathItem();
            virtualPathItem.parentGuid = tvi.PathGuid;
            virtualPathItem.guid = Guid.NewGuid();
            virtualPathItem.name = dialog.NewPathEntered;
            // The new folder inherits its parent's inactive flag, so a folder added under an
            // inactive one starts inactive.
            virtualPathItem.inactive = tvi.Inactive;
            virtualPathItem.projectGuid = mDataStore.User.ProjectGuid;
            virtualPathItem.description = dialog.DescriptionEntered;
            // It is added to the working list before the store, so the rebuild below shows it and
            // selects it.
            mVirtualPathList.Add(virtualPathItem);
            mSelectedPathGuid = virtualPathItem.guid;
            mDataStore.SetPath(virtualPathItem);
            WriteAuditLog("AddPath", mDataStore.User.ProjectName, "", tvi.GetFullPathName() + virtualPathItem.name);

            CreateTreeViewList(virtualPathItem.guid);
        }

        /// <summary>
        /// Recurses to the parent before handling item itself, so activation runs from the top
        /// down. Example: for C under B under A, A is handled first, then B, then C. Only records
        /// that were inactive are persisted and audited.
        /// </summary>
        private void ActivateParentItem(VirtualPathItem item)
        {
            if (item == null || mVirtualPathList == null)
            {
                return;
            }

            List<VirtualPathItem> virtualParentPathItems = mVirtualPathList.FindAll(s => s.guid == item.parentGuid);
            foreach (var parentItem in virtualParentPathItems)
            {
                ActivateParentItem(parentItem);
            }

            if (item.inactive)
            {
                item.inactive = false;
                mDataStore.SetPath(item);
                WriteAuditLog("ActivatePath", mDataStore.User.ProjectName, GetFullPathName(item), Resources.Activated);
            }

        }

        /// <summary>
        /// Handles children before item itself. The root (parentGuid Guid.Empty) is never written,
        /// and a record is persisted and audited only when its flag actually changes.
        /// </summary>
        private void InactivateChildItem(VirtualPathItem item, bool inactive)
        {
            if (item == null || mVirtualPathList == null)
            {
                return;
            }

            List<VirtualPathItem> virtualChildPathItems = mVirtualPathList.FindAll(s => s.parentGuid == item.guid);
            foreach (var childItem in virtualChildPathItems)
            {
                InactivateChildItem(childItem, inactive);
            }

            if (item.parentGuid != Guid.Empty)
            {
                // Project node cannot be deactivated so, inactivate the rest of subnode
                if (item.inactive != inactive)
                {
                    item.inactive = inactive;
                    mDataStore.SetPath(item);
                    WriteAuditLog("InactivatePath", mDataStore.User.ProjectName, GetFullPathName(item), Resources.Inactivated);
                }
            }
        }

        /// <summary>
        /// Reloads the list from the store rather than using a view model's cached list, so it can
        /// run without an instance.
        /// </summary>
        internal static string GetFullPathName(Guid guid, IDatastore datastore)
        {
            GetVirtualPathItem vp = new GetVirtualPathItem();
            List<VirtualPathItem> list = vp.LoadDataPathList(datastore);
            if (list == null)
            {
                return string.Empty;
            }

            var item = list.Find(p => p.guid == guid);
            string itemPath = GetFullPathName(item, list, datastore.User.ProjectName);

            // A result beginning with "Project/" has its first seven characters replaced by the
            // project name, so "Project/A/" becomes the project name followed by "/A/".
            if (itemPath.StartsWith("Project/"))
            {
                itemPath = datastore.User.ProjectName + itemPath.Remove(0, 7);
            }

            return itemPath;
        }

        private string GetFullPathName(VirtualPathItem item)
        {
            return GetFullPathName(item, mVirtualPathList, mDataStore.User.ProjectName);
        }


        /// <summary>
        /// Builds the path recursively from the root down, each level adding name + "/". The root
        /// gives projectName + "/" whatever its own name is. Example: root, A, B gives "Proj/A/B/".
        /// When a parent is missing from items, the path begins at the orphan, as in "B/".
        /// </summary>
        internal static string GetFullPathName(VirtualPathItem item, List<VirtualPathItem> items, string projectName)
        {
            if (item == null || items == null)
            {
                return string.Empty;
            }

            string itemPath = item.name + "/";

            if (item.parentGuid == Guid.Empty)
            {
                return projectName + "/";
            }

            var parentItem = items.Find(s => s.guid == item.parentGuid);
            return GetFullPathName(parentItem, items, projectName) + itemPath;

        }

        /// <summary>
        /// Deactivates the node.
        /// </summary>
        /// <param name="tvi">The TreeViewItem.</param>
        internal void DeActivateNode(PathTreeViewItem tvi, bool inactive)
        {
            if (tvi == null || mVirtualPathList == null)
            {
                return;
            }

            VirtualPathItem item = mVirtualPathList.Find(s => s.guid == tvi.PathGuid);

            // First flag all child item as inactive
            if (inactive)
            {
                InactivateChildItem(item, inactive);
            }
           
            // Then go to the selected item parent item
            if (!inactive && item.parentGuid != Guid.Empty)
            {
                ActivateParentItem(item);
            }
           
            CreateTreeViewList(tvi.PathGuid);
        }

        /// <summary>
        /// The name is checked only against siblings under tvi.ParentGuid; the dialog reopens with
        /// the same preset values until the name is unique or the user cancels.
        /// </summary>
        internal void RenameNode(PathTreeViewItem tvi)
        {
            if (tvi == null)
            {
                return;
            }

            DialogRenamePath dialog;
            do
            {
                dialog = new DialogRenamePath();
                dialog.Owner = SubDialogOwner;
                dialog.DescriptionEntered = tvi.Description;
                dialog.OldPathHeader = tvi.Header.ToString();
                dialog.NewPathHeader = tvi.Header.ToString();

                dialog.TextboxAlphaNumeric.Focus();
                if (!(dialog.ShowDialog().Value))
                {
                    return;
                }

            }
            while (IsNodeNameAlreadyExisting(dialog.NewPathHeader, tvi.ParentGuid));

            VirtualPathItem item = mVirtualPathList.Find(s => s.guid == tvi.PathGuid);
            if (item != null)
            {
                item.name = dialog.NewPathHeader;
                item.description = dialog.DescriptionEntered;
                mDataStore.SetPath(item);
                // The old path comes from the tree item, which still shows the former name; the
                // new path comes from the updated record.
                WriteAuditLog("RenamePath", mDataStore.User.ProjectName, tvi.GetFullPathName(), GetFullPathName(item));
            }

            // When no record matched, Guid.Empty is passed, which leaves the selection flags
            // untouched and selects the root.
            CreateTreeViewList(item == null ? Guid.Empty : item.guid);
        }

        /// <summary>
        /// This method prevents duplicate path name in the same structure
        /// </summary>
        /// <param name="pathName">Path name, need to be added or renamed</param>
        /// <param name="parentPathGuid">Parent Path Guid, under the structure which the above pathname will be added or renamed</param>
        /// <returns>bool if path name is valid or not</returns>
        internal bool IsNodeNameAlreadyExisting(string pathName, Guid parentPathGuid)
        {
            // Matches only the direct children of parentPathGuid, with case-insensitive
            // current-culture comparison, so "Data" and "data" clash.
            if (mVirtualPathList.Where(path => path.parentGuid.Equals(parentPathGuid) && path.name.Equals(pathName, StringComparison.CurrentCultureIgnoreCase)).Count() > 0)
            {
                // The error box is shown from here, so the prompt loops of the callers show it
                // before they prompt again.
                MessageBox.Show(Resources.PathNameExistsAlready, Resources.Error);
                return true;
            }

            return false;
        }

        internal void DeleteCommand(PathTreeViewItem tvi)
        {
            // A node whose Parent is not a PathTreeViewItem, which is how the top-level node
            // appears, cannot be deleted.
            if (tvi == null ||
                !(tvi.Parent is PathTreeViewItem))
            {
                return;
            }

            // The confirmation dialog defaults to No; any answer other than Yes cancels.
            if (MessageBox.Show(string.Format(Resources.DeleteNodeQuestion, tvi.Header)
                , Resources.Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No)
                != MessageBoxResult.Yes)
            {
                return;
            }

            PathTreeViewItem parentTreeViewItem = tvi.Parent as PathTreeViewItem;
            if (parentTreeViewItem == null)
            {
                return;
            }

            // Delete the item
            VirtualPathItem item = mVirtualPathList.Find(s => s.guid == tvi.PathGuid);
            if (item != null)
            {
                // The record is persisted with its deleted flag and then removed from the working
                // list, so later moves and renames can no longer find it.
                item.deleted = true;
                mDataStore.SetPath(item);
            }

            WriteAuditLog("DeletePath", mDataStore.User.ProjectName, "", tvi.GetFullPathName());

            mVirtualPathList.RemoveAll(s => s.guid == tvi.PathGuid);

            // After the delete, the parent is selected in the rebuilt tree.
            mSelectedPathGuid = parentTreeViewItem.PathGuid;
            CreateTreeViewList(mSelectedPathGuid);
        }

        /// <summary>
        /// Meant to be attached to a PropertyChanged event; it ignores which property changed and
        /// warns on every change while the store is offline.
        /// </summary>
        public void OnDatabaseServiceStatusChanged(object o, PropertyChangedEventArgs args)
        {
            if (!mDataStore.IsOnline)
            {
                MessageBox.Show(Resources.WebServiceOffline);
            }
        }
    }
}
