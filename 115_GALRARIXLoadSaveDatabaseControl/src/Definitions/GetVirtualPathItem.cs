/*
 * Loads the store's virtual folder list and turns it into a WPF tree of PathTreeViewItem nodes.
 * GetDataPathList fetches all paths, hides inactive ones from users without the
 * administer-files-and-folders permission, and sorts the rest by name. LoadDataPathList and
 * GetPathItem both use it, so each GetPathItem call reloads the whole list. CreatePathTreeItemList
 * labels the root entry with the project name and attaches the children recursively, expanding the
 * ancestors of each selected item. Build times are written to the trace output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using System.Windows.Controls;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using System.Windows;
using System.Diagnostics;
using GALRARIX.LoadSaveDatabaseControl.Views;
using SoftMaxPro;
using SoftMaxPro.Enums;

namespace GALRARIX.LoadSaveDatabaseControl.Definitions
{
    class GetVirtualPathItem
    {
        class AlphabeticalSort : IComparer<VirtualPathItem>
        {
            /// <summary>
            /// string.CompareTo compares culture-sensitively, so the order follows the current
            /// culture's rules rather than raw character codes.
            /// </summary>
            public int Compare(VirtualPathItem x, VirtualPathItem y)
            {
                return x.name.CompareTo(y.name);
            }
        }

        internal List<VirtualPathItem> LoadDataPathList(IDatastore dataStore)
        {
            var pathList = GetDataPathList(dataStore);

            return pathList;
        }

        internal VirtualPathItem GetPathItem(IDatastore dataStore, Guid pathGuid)
        {
            return GetDataPathList(dataStore).Find(p => p.guid == pathGuid);
        }

        private List<VirtualPathItem> GetDataPathList(IDatastore dataStore)
        {
            var pathList = new List<VirtualPathItem>();
            // The store's list replaces the empty list just created; if the store returns null,
            // the null-conditional calls below pass that null back to the caller.
            pathList = dataStore.GetPathlist(null);

            var start = DateTime.Now;

            if (!dataStore.User.HasPermission(FileFolderPermissions.AdministerFilesAndFolders))
            {
                pathList = pathList?.Where(p => p.inactive == false).ToList();
            }

            pathList?.Sort(new AlphabeticalSort());

            TraceTime("Creating List", start);

            return pathList;
        }

        internal List<PathTreeViewItem> CreatePathTreeItemList(List<VirtualPathItem> pathItems, string projectName)
        {
            var start = DateTime.Now;

            var pathTreeViewItemList = new List<PathTreeViewItem>();

            // Null or empty input gives an empty list and leaves mRootItem unchanged.
            if (pathItems == null || pathItems.Count == 0)
                return new List<PathTreeViewItem>();

            // This sorts the caller's list in place, so children are added in name order.
            pathItems.Sort(new AlphabeticalSort());

            // The list must contain an entry with an empty parent GUID; the first such entry
            // becomes the root node.
            var rootPathItem = pathItems.Find(s => s.parentGuid == Guid.Empty);

            mRootItem = new PathTreeViewItem
            {
                Header = projectName,
                Name = rootPathItem.name,
                PathGuid = rootPathItem.guid,
                ToolTip = rootPathItem.description,
                IsExpanded = true,
                IsRootNode = true,
                IsSelected = rootPathItem.isSelected
            };

            pathTreeViewItemList.Add(mRootItem);

            start = DateTime.Now;
            // The root's children start at level 1, so IsExpanded = level < 1 is false for every
            // created node, and only selection expands nodes.
            AddItemToList(mRootItem, pathItems, 1);
            TraceTime("Creating Items", start);

            return pathTreeViewItemList;
        }

        private PathTreeViewItem mRootItem;

        private void TraceTime(string description, DateTime startTime)
        {
            Trace.WriteLine(string.Format("{0,-60}: {1,7} ms", description + ": ", DateTime.Now.Subtract(startTime).TotalMilliseconds.ToString("N0")), "Trace");
        }

        private void AddItemToList(PathTreeViewItem item, List<VirtualPathItem> list, int level)
        {
            // Each call scans the whole list for matching parent GUIDs, so the cost grows with
            // items times nodes; a node with an empty GUID gets no children.
            var itemList = list.FindAll(s => s.parentGuid == item.PathGuid && item.PathGuid != Guid.Empty);

            foreach (var childItem in itemList)
            {
                // A deleted entry is skipped together with its whole subtree, so every created
                // node has IsDeleted false and IsEnabled true.
                if (childItem.deleted)
                    continue;

                var newItem = new PathTreeViewItem
                {
                    Header = childItem.name,
                    PathGuid = childItem.guid,
                    ParentGuid = childItem.parentGuid,
                    ProjectGuid = childItem.projectGuid,
                    Description = childItem.description,
                    Inactive = childItem.inactive,
                    IsDeleted = childItem.deleted,
                    IsEnabled = !childItem.deleted,
                    IsExpanded = level < 1,
                    IsSelected = childItem.isSelected,
                    ToolTip = string.IsNullOrEmpty(childItem.description) ? null : childItem.description,
                    Visibility = Visibility.Visible
                };

                // The node is attached before ExpandAllParentItems runs, so walking Parent from it
                // reaches its ancestors.
                item.Items.Add(newItem);

                if (childItem.isSelected)
                {
                    ExpandAllParentItems(newItem);
                }

                AddItemToList(newItem, list, level + 1);
            }
        }

        /// <summary>
        /// Recurses up to the topmost node first, then expands each node on the way back down,
        /// including the selected node itself. The root created above is held only in a list, so
        /// its Parent is null and the recursion stops there.
        /// </summary>
        private void ExpandAllParentItems(PathTreeViewItem newItem)
        {
            if (newItem.Parent != null)
            {
                ExpandAllParentItems(newItem.Parent as PathTreeViewItem);
            }
            newItem.IsExpanded = true;
        }
    }
}
