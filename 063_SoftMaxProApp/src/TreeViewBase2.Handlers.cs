using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxProApp
{
    /// <summary>
    /// The event raising and node handlers that TreeViewBase2.cs calls.
    /// </summary>
    public abstract partial class TreeViewBase2<T>
    {
        #region Raise events

        /// <summary>
        /// Raises SelectedItemChanged with the models of the new and the previous node.
        /// </summary>
        private void RaiseSelectedItemChangedEvent(TreeViewItem newItem, TreeViewItem oldItem)
        {
            var e = new RoutedTreeItemSelectedEventArgs<T>(newItem.Header as T, oldItem == null ? null : oldItem.Header as T);
            e.RoutedEvent = SelectedItemChangedEvent;
            RaiseEvent(e);
        }

        /// <summary>
        /// Raises TreeNodeDoubleClick with the node as source; a double click outside any node
        /// raises nothing.
        /// </summary>
        private void RaiseDoubleClickEvent(TreeViewItem item)
        {
            if (item == null)
            {
                return;
            }

            var e = new RoutedTreeItemDoubleClickedEventArgs<T>(item.Header as T);
            e.RoutedEvent = TreeNodeDoubleClickEvent;
            e.Source = item;
            RaiseEvent(e);
        }

        private void RaiseOnExpandedEvent(TreeViewItem item)
        {
            var e = new RoutedTreeItemOnExpandedEventAgrs<T>(item.Header as T);
            e.RoutedEvent = OnExpandedEvent;
            RaiseEvent(e);
        }

        private void RaiseOnCollapsedEvent(TreeViewItem item)
        {
            var e = new RoutedTreeItemOnCollapsedEventAgrs<T>(item.Header as T);
            e.RoutedEvent = OnCollapsedEvent;
            RaiseEvent(e);
        }

        /// <summary>
        /// Raises TreeMouseMove with the dragged node's model and the model it was dropped on.
        /// </summary>
        private void RaiseTreeMouseMoveEvent(TreeViewItem draggedItem, TreeViewItem target)
        {
            var e = new RoutedTreeMouseMoveEventArgs<T>(draggedItem.Header as T, target.Header as T);
            e.RoutedEvent = TreeMouseMoveEvent;
            RaiseEvent(e);
        }

        #endregion

        #region Node handlers

        /// <summary>
        /// A right click on a node raises RightClickContext for that node.
        /// </summary>
        private void OnRightMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = GetTreeViewItem(e);
            RaiseRightClickContextEvent(item, item);
        }

        /// <summary>
        /// A disabled node swallows the double click, so it is neither expanded nor collapsed by it.
        /// </summary>
        private void childTreeViewItem_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (IsDisabledTreeViewItem(sender as TreeViewItem))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The leaves of a model changed: its nodes are built again, the whole tree for the root.
        /// </summary>
        private void item_myLeavesModified(object sender, EventArgs e)
        {
            // Before initialization there are no nodes; OnInitialized renders the tree.
            if (!IsInitialized)
            {
                return;
            }

            var nodeModel = (T)sender;
            if (nodeModel == RootNodeModel)
            {
                RenderTree();
                return;
            }

            ItemsControl node = GetNodeTreeViewItem(RootNodeTreeViewItem == null ? Tree.Items : RootNodeTreeViewItem.Items, nodeModel);
            if (node != null)
            {
                RecreateChildNodes(nodeModel, node);
            }
        }

        /// <summary>
        /// A node is disabled when its model is; no node (null) is not a disabled one.
        /// </summary>
        private static bool IsDisabledTreeViewItem(TreeViewItem treeViewItem)
        {
            if (treeViewItem == null)
            {
                return false;
            }

            var nodeModel = treeViewItem.Header as NodeModel;
            return nodeModel != null && !nodeModel.IsEnabled;
        }

        /// <summary>
        /// Selects the node's model as a single click with the Ctrl or Shift key held.
        /// </summary>
        private static void SelectSection(TreeViewItem treeViewItem)
        {
            T nodeModel = treeViewItem == null ? null : treeViewItem.Header as T;
            if (nodeModel == null)
            {
                return;
            }

            KeyboardKeyPressed keyPressed = IsCtrlKeyPressed()
                                                ? KeyboardKeyPressed.Ctrl
                                                : IsShiftKeyPressed() ? KeyboardKeyPressed.Shift : KeyboardKeyPressed.None;
            nodeModel.SelectSection(ClickedOn.HeaderBar, keyPressed, ClickCount.SingleClick);
        }

        #endregion
    }
}
