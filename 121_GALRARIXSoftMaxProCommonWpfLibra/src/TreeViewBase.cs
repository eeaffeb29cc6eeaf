#region Using Directives

using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

#endregion

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public abstract partial class TreeViewBase<T> : System.Windows.Controls.UserControl where T : NodeModel
    {
        #region Dependency properties

        /// <summary>
        /// The Root Node Model dependency property.
        /// </summary>
        public static readonly DependencyProperty RootNodeModelProperty =
            DependencyProperty.Register("RootNodeModel",
                                        typeof (T),
                                        typeof (TreeViewBase<T>),
                                        new FrameworkPropertyMetadata(null,
                                                                      RootNodeModelPropertyChanged));

        public static readonly DependencyProperty TreeStyleProperty =
            DependencyProperty.Register("TreeStyle",
                                        typeof(Style),
                                        typeof(TreeViewBase<T>),
                                        new FrameworkPropertyMetadata(null,new PropertyChangedCallback(TreeStylePropertyChanged)));

        public static readonly DependencyProperty RootNodeTreeViewItemProperty = DependencyProperty.Register("RootNodeTreeViewItem",
                                                                                                              typeof (TreeViewItem),
                                                                                                              typeof (TreeViewBase<T>),
                                                                                                              new FrameworkPropertyMetadata(null,
                                                                                                                                            RootNodeTreeViewItemPropertyChanged));

        public static readonly DependencyProperty TreeNodeStyleProperty = DependencyProperty.Register("TreeNodeStyle",
                                                                                                       typeof (Style),
                                                                                                       typeof (TreeViewBase<T>),
                                                                                                       new FrameworkPropertyMetadata(null,
                                                                                                                                     TreeNodeStylePropertyChanged));
        #endregion

        #region Events

        /// <summary>
        /// The Selected Item Changed event.
        /// </summary>
        public static RoutedEvent SelectedItemChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedItemChanged",
                                             RoutingStrategy.Bubble,
                                             typeof (RoutedTreeItemSelectedEventHandler<T>),
                                             typeof (TreeViewBase<T>));

        /// <summary>
        /// Occurs when [tree node double click].
        /// </summary>
        private static readonly RoutedEvent TreeNodeDoubleClickEvent =
            EventManager.RegisterRoutedEvent("TreeNodeDoubleClick",
                                             RoutingStrategy.Bubble,
                                             typeof (RoutedTreeItemDoubleClickedEventHandler<T>),
                                             typeof (TreeViewBase<T>));

        /// <summary>
        /// Occurs when [tree mouse move].
        /// </summary>
        private static readonly RoutedEvent TreeMouseMoveEvent = EventManager.RegisterRoutedEvent("TreeMouseMoveEvent",
                                                                                                  RoutingStrategy.Bubble,
                                                                                                  typeof (
                                                                                                      RoutedTreeMouseMoveEventHandler
                                                                                                      <T>),
                                                                                                  typeof (
                                                                                                      TreeViewBase<T>
                                                                                                      ));

        /// <summary>
        /// Occurs when [tree node key down].
        /// </summary>
        private static readonly RoutedEvent TreeNodeKeyDownEvent = EventManager.RegisterRoutedEvent("TreeNodeKeyDownEvent",
                                                                                                 RoutingStrategy.Bubble,
                                                                                                 typeof(RoutedTreeNodeKeyDownEventHandler<T>),
                                                                                                 typeof(TreeViewBase<T>));
        /// <summary>
        /// Occurs when [right click context].
        /// </summary>
        public static readonly RoutedEvent RightClickContextEvent = EventManager.RegisterRoutedEvent("RightClickContext", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TreeViewBase<T>));

        /// <summary>
        /// Occurs when [On Expanded].
        /// </summary>
        public static RoutedEvent OnExpandedEvent =
            EventManager.RegisterRoutedEvent("OnExpanded", 
            RoutingStrategy.Bubble, 
            typeof(RoutedTreeItemOnExpandedEventHandler<T>), 
            typeof(TreeViewBase<T>));

        /// <summary>
        /// Occurs when [On collapsed].
        /// </summary>
        public static RoutedEvent OnCollapsedEvent =
            EventManager.RegisterRoutedEvent("OnCollapsed",
            RoutingStrategy.Bubble,
            typeof(RoutedTreeItemOnCollapsedEventHandler<T>),
            typeof(TreeViewBase<T>));

        #endregion

        #region Events

        /// <summary>
        /// The Selected Item Changed event.
        /// </summary>
        public event RoutedTreeItemSelectedEventHandler<T> SelectedItemChanged
        {
            add { AddHandler(SelectedItemChangedEvent, value); }
            remove { RemoveHandler(SelectedItemChangedEvent, value); }
        }

        /// <summary>
        /// Occurs when [tree node double click].
        /// </summary>
        public event RoutedTreeItemDoubleClickedEventHandler<T> TreeNodeDoubleClick
        {
            add { AddHandler(TreeNodeDoubleClickEvent, value); }
            remove { RemoveHandler(TreeNodeDoubleClickEvent, value); }
        }

        /// <summary>
        /// Occurs when [tree mouse move].
        /// </summary>
        public event RoutedTreeMouseMoveEventHandler<T> TreeMouseMove
        {
            add { AddHandler(TreeMouseMoveEvent, value); }
            remove { RemoveHandler(TreeMouseMoveEvent, value); }
        }

        public event RoutedTreeNodeKeyDownEventHandler<T> TreeNodeKeyDown
        {
            add { AddHandler(TreeNodeKeyDownEvent, value); }
            remove { RemoveHandler(TreeNodeKeyDownEvent, value); }
        }

        /// <summary>
        /// The args are returned so the caller can check whether a handler set Handled.
        /// </summary>
        protected RoutedTreeNodeKeyDownEventArgs<T>  RaiseTreeNodeKeyDownEvent(Key key)
        {
            var e = new RoutedTreeNodeKeyDownEventArgs<T>(key);
            e.RoutedEvent = TreeNodeKeyDownEvent;
            RaiseEvent(e);
            return e;
        }

        /// <summary>
        /// Occurs when [right click context].
        /// </summary>
        public event RoutedEventHandler RightClickContext
        {
            add { AddHandler(RightClickContextEvent, value); }
            remove { RemoveHandler(RightClickContextEvent, value); }
        }

        protected RoutedEventArgs RaiseRightClickContextEvent(DependencyObject target, TreeViewItem item)
        {
            // With no target no event is raised and null is returned.
            if (target == null)
                return null;

            var e = new RoutedEventArgs();
            e.RoutedEvent = RightClickContextEvent;
            e.Source = item;
            RaiseEvent(e);
            return e;
        }

        /// <summary>
        /// Occurs when [On Expanded].
        /// </summary>
        public event RoutedTreeItemOnExpandedEventHandler<T> OnExpanded
        {
            add { AddHandler(OnExpandedEvent, value); }
            remove { RemoveHandler(OnExpandedEvent, value); }
        }

        /// <summary>
        /// Occurs when [On Collapsed].
        /// </summary>
        public event RoutedTreeItemOnCollapsedEventHandler<T> OnCollapsed
        {
            add { AddHandler(OnCollapsedEvent, value); }
            remove { RemoveHandler(OnCollapsedEvent, value); }
        }

        #endregion

        #region Constructors
        #endregion

        #region Public parameters

        /// <summary>
        /// Gets or sets the Root Node Model.
        /// </summary>
        public virtual T RootNodeModel
        {
            get { return (T)GetValue(RootNodeModelProperty); }
            set { SetValue(RootNodeModelProperty, value); }
        }

        #region Root Node

        private static void RootNodeModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeViewBase<T>)d).OnRootNodeModelChanged((T)e.OldValue, (T)e.NewValue);
        }

        #endregion

        #region Tree Style

        public virtual Style TreeStyle
        {
            get { return (Style)GetValue(TreeStyleProperty); }
            set { SetValue(TreeStyleProperty, value); }
        }

        private static void TreeStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeViewBase = (TreeViewBase<T>)d;
            var newStyle = (Style)e.NewValue;

            // A null style is ignored and the tree keeps whatever style it had.
            if (treeViewBase.Tree != null && newStyle != null)
            {
                treeViewBase.Tree.Style = newStyle;
            }
        }
        #endregion


        #region RootNodeTemplate

        public TreeViewItem RootNodeTreeViewItem
        {
            get { return (TreeViewItem)GetValue(RootNodeTreeViewItemProperty); }
            set { SetValue(RootNodeTreeViewItemProperty, value); }
        }

        private static void RootNodeTreeViewItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeViewBase<T>)d).RenderTree();
        }

        #endregion

        #region TreeNodeStyle

        public virtual Style TreeNodeStyle
        {
            get { return (Style) GetValue(TreeNodeStyleProperty); }
            set { SetValue(TreeNodeStyleProperty, value); }
        }

        private static void TreeNodeStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeViewBase = (TreeViewBase<T>) d;

            // Before initialization no nodes exist, so there is nothing to restyle; OnInitialized
            // and CreateItemNode apply the style later.
            if (!treeViewBase.IsInitialized || treeViewBase == null)
            {
                return;
            }

            foreach (var treeNode in treeViewBase.RecursiveNodeList)
            {
                // Each node's Header is the model item it was created for, so the cast holds for
                // nodes built by CreateItemNode.
                treeViewBase.ApplyNodeStyle(treeNode, (T) (treeNode).Header);
            }
        }

        #endregion

        public TreeView Tree { get; set; }

        /// <summary>
        /// Releases the tree, its nodes and the model subscriptions.
        /// </summary>
        public void Dispose()
        {
            // Order matters: event handlers go first, then model subscriptions, then the nodes.
            // Resetting RootNodeModel runs OnRootNodeModelChanged, which drops the root's own
            // handler; Tree is cleared last because the steps before it use it.
            UnsubscribeEvents();
            ClearLeavesModifiedSubscription(RootNodeModel);
            ClearCurrentTree();
            RootNodeModel = default(T);
            Tree = null;
        }

        /// <summary>
        /// Unsubscribes the tree events.
        /// </summary>
        private void UnsubscribeEvents()
        {
            Tree.SelectedItemChanged -= OnSelectedItemChanged;
            Tree.MouseLeftButtonDown -= OnLeftMouseButtonDown;
            Tree.MouseRightButtonDown -= OnRightMouseButtonDown;
            Tree.MouseDoubleClick -= OnTreeNodeDoubleClick;
            Tree.KeyDown -= OnTreeNodeKeyDown;
            Tree.MouseMove -= OnMouseMove;
            Tree.DragOver -= OnDragOver;
            Tree.DragEnter -= OnTreeDragEnter;
            Tree.DragLeave -= OnTreeDragLeave;
            Tree.Drop -= OnDrop;
        }

        /// <summary>
        /// Gets list of TreeViewItems recursively.
        /// </summary>
        /// <value>The recursive node list.</value>
        public IEnumerable<TreeViewItem> RecursiveNodeList
        {
            get
            {
                return
                    TreeUtilities.BrowseNodes(RootNodeTreeViewItem == null
                                                  ? Tree.Items
                                                  : RootNodeTreeViewItem.Items);
            }
        }

        public bool AllowMultipleSelection { get; set; }
        #endregion

        #region Events Handling

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // A subclass may supply its own Tree before this runs; only otherwise is a plain
            // TreeView created and used as content.
            if (Tree == null)
            {
                Tree = new TreeView();
                Content = Tree;
            }
            Tree.SelectedItemChanged += OnSelectedItemChanged;
            Tree.MouseLeftButtonDown += OnLeftMouseButtonDown;
            Tree.MouseRightButtonDown += OnRightMouseButtonDown;
            Tree.MouseDoubleClick += OnTreeNodeDoubleClick;
            Tree.KeyDown += OnTreeNodeKeyDown;
            //Subscribing the mouse move over the tree
            Tree.MouseMove += OnMouseMove;
            /*raised when the user moves their cursor over the TreeView 
            and a drag-and-drop operation is underway A UIElement 
            must be decorated with the P:System.Windows.UIElement.AllowDrop 
            property (set to true) in order for the DragOver event to occur.
            If multiple elements are within the bounds of a UIElement 
             and each element has a P:System.Windows.UIElement.DragOver  event, 
             the P:System.Windows.DragEventArgs.OriginalSource is the 
             topmost element. This event also occurs as part of the M:System.Windows.DragDrop.DoDragDrop method.
             The P:System.Windows.DragEventArgs.Data property contains the data for this event.*/
            Tree.DragOver += OnDragOver;

            //Occurs when the drag-and-drop operation enters the P:System.Windows.UIElement bounds of the TreeView
            Tree.DragEnter += OnTreeDragEnter;
            Tree.DragLeave += OnTreeDragLeave;

            Tree.Drop += OnDrop;
               
            //apply the style on tree
            if (TreeStyle != null)
            {
                Tree.Style = TreeStyle;
            }
            RenderTree();
        }

        /// <summary>
        /// Renders the tree. it will add a root node and all the other child nodes
        /// </summary>
        private void RenderTree()
        {
            if(Tree==null)
            {
                return;
            }
            ClearCurrentTree();

            //if a custom root node parameters are set then set the tree on this root node. If custom root is not set use the root node that is set externally
            if (RootNodeTreeViewItem != null)
            {
                //always make root node visible and expanded
                RootNodeTreeViewItem.IsExpanded = true;
                // The custom root item is always shown expanded, and the model's children are
                // placed under it instead of directly under the tree.
                Tree.Items.Add(RootNodeTreeViewItem);

                if (RootNodeModel != null)
                {
                    RootNodeTreeViewItem.DataContext = RootNodeModel;
                    RecreateChildNodes(RootNodeModel, RootNodeTreeViewItem);
                }
            }
            else if (RootNodeModel != null)
            {
                RecreateChildNodes(RootNodeModel, Tree);
            }
        }

       

        /// <summary>
        /// Clears the current tree.
        /// </summary>
        private void ClearCurrentTree()
        {
            if (Tree == null)
            {
                return;
            }
            // Detaches handlers and bindings of all nodes before the items are dropped, so the old
            // nodes no longer react to model changes. A caller-supplied root item keeps its own
            // header, data context and bindings; only its children are detached.
            if (RootNodeTreeViewItem != null && Tree.Items.Contains(RootNodeTreeViewItem))
            {
                DisposeTreeViewItems(RootNodeTreeViewItem);
            }
            else
            {
                DisposeTreeViewItems(Tree);
            }

            foreach (object node in Tree.Items)
            {
                var Idisposableobject = node as IDisposable;
                if (Idisposableobject != null)
                {
                    Idisposableobject.Dispose();
                }
            }
            Tree.Items.Clear();
        }

        /// <summary>
        /// Creates the item node.
        /// </summary>
        /// <param name="childItem">The child item.</param>
        /// <param name="parentNode">The parent node.</param>
        protected internal void CreateItemNode(T childItem, ItemsControl parentNode)
        {
            TreeViewItem treeNode = CreateTreeViewItem(childItem);

            //default header value is item. 
            //This should be changed if a different header is to be used at the top level
            treeNode.Header = childItem;

            treeNode.PreviewGotKeyboardFocus += childTreeViewItem_PreviewGotKeyboardFocus;
            treeNode.PreviewMouseDown += childTreeViewItem_PreviewMouseDown;
            // Every handler attached here must also be detached in DisposeTreeViewItems; the two
            // lists have to stay in step or rebuilt nodes keep this control alive through their
            // events.
            treeNode.DragEnter += childTreeViewItem_DragEnter;
            treeNode.DragLeave += childTreeViewItem_DragLeave;
            treeNode.PreviewMouseDoubleClick += childTreeViewItem_PreviewMouseDoubleClick;
            treeNode.KeyUp += childTreeViewItem_KeyUpOrDown;
            treeNode.KeyDown += childTreeViewItem_KeyUpOrDown;
            treeNode.Expanded += childTreeViewItem_Expanded;
            treeNode.Collapsed += childTreeViewItem_Collapsed;
            ApplyNodeStyle(treeNode, childItem);

            // The node is added to its parent before its own children are built, so parent links
            // already exist while the subtree is created.
            parentNode.Items.Add(treeNode);

            //Expanding the node automatically.
            treeNode.IsExpanded = true;


            // With multiple selection the model owns which nodes are selected, so the binding is
            // OneWay and the TreeView's single-selection changes are never written back into the
            // model; with single selection it is TwoWay so clicks update the model.
            var isSelectedBinding = new Binding("IsSelected")
                {
                    Mode = AllowMultipleSelection ? BindingMode.OneWay : BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };


            var isExpandedBinding = new Binding("IsExpanded")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };



            // The bindings resolve against DataContext, which is set just below; until then they
            // have no source.
            treeNode.SetBinding(TreeViewItem.IsSelectedProperty, isSelectedBinding);
            treeNode.SetBinding(TreeViewItem.IsExpandedProperty, isExpandedBinding);
            treeNode.DataContext = childItem;
            // Recurses once per model level, so the call depth equals the depth of the model
            // hierarchy.
            RecreateChildNodes(childItem, treeNode);
        }

        private void childTreeViewItem_KeyUpOrDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                TreeViewItem origenTreeViewItem = GetTreeViewItem(e);

                //selecting next/previous child based on if the enable property of the child
                if (!IsDisabledTreeViewItem(origenTreeViewItem))
                {
                    SelectSection(origenTreeViewItem);
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        void childTreeViewItem_DragLeave(object sender, DragEventArgs e)
        {
            TreeViewItem item = GetTreeViewItem(e);
            item.BorderBrush = Brushes.Transparent;
            item.BorderThickness = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// this event is executed to provide visual feedback to the user as to where the item would be placed in the list
        /// </summary>
        private void childTreeViewItem_DragEnter(object sender, DragEventArgs e)
        {
            //if item belongs to the same group, highlight it and show position
            TreeViewItem targetItem = GetTreeViewItem(e);
            // Only siblings of the dragged item get drop feedback; the item itself and items under
            // another parent are left unmarked.
            if (mDraggedItem == null || targetItem == mDraggedItem ||
                targetItem.Parent != mDraggedItem.Parent)
            {
                return;
            }

            //always highlight
            targetItem.BorderBrush = Brushes.LightSkyBlue;

            var targetItemParent = targetItem.Parent as TreeViewItem;
            var draggedItemParent = mDraggedItem.Parent as TreeViewItem;

            // A 3-unit bottom border means the dragged item would go below the target, a top
            // border above it. For example dragging index 1 over index 3 shows a bottom border,
            // over index 0 a top border. Items at tree level, whose parent is not a TreeViewItem,
            // always get the top border.
            if (targetItemParent != null &&
                (draggedItemParent != null && targetItemParent.Items.IndexOf(targetItem) > draggedItemParent.Items.IndexOf(mDraggedItem)))
            {
                targetItem.BorderThickness = new Thickness(0, 0, 0, 3);
            }
            else
            {
                targetItem.BorderThickness = new Thickness(0, 3, 0, 0);
            }
        }

        private void childTreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem origenTreeViewItem = GetTreeViewItem(e);
            if (!IsDisabledTreeViewItem(origenTreeViewItem))
                SelectSection(origenTreeViewItem);
            var isExpander = false;
            var item = sender as TreeViewItem;
            if (item != null)
            {
                var defaultExpander = item.Template.FindName("Expander", item) as UIElement;
                if (defaultExpander != null)
                {
                    isExpander = defaultExpander.IsMouseOver;
                }
            }

            // In multiple-selection mode a left click is marked handled so the TreeView does not
            // apply its own single selection on top of SelectSection. Clicks on the expander
            // toggle are let through so expanding and collapsing still work.
            if (e.ChangedButton == MouseButton.Left && AllowMultipleSelection && !isExpander)
                e.Handled = true;
        }

        #endregion

        #region Private parameters


        private double mMinimumDispalcement = 10;
        #endregion

        #region Utility methods



        private static Boolean IsShiftKeyPressed()
        {
            return (Keyboard.IsKeyDown(Key.LeftShift) ||
                    Keyboard.IsKeyDown(Key.RightShift));
        }

        private static Boolean IsCtrlKeyPressed()
        {
            return (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                    Keyboard.IsKeyDown(Key.RightCtrl));
        }


        /// <summary>
        /// Gets the node tree view item.
        /// </summary>
        /// <param name="treeNodes">The tree nodes.</param>
        /// <param name="searchNode">The search node.</param>
        /// <returns></returns>
        protected internal ItemsControl GetNodeTreeViewItem(ItemCollection treeNodes, T searchNode)
        {
            ItemsControl foundNode = null;

            if (treeNodes == null)
                return foundNode;

            foreach (TreeViewItem item in treeNodes)
            {
                // Matches by reference on Header, which CreateItemNode sets to the model item; the
                // first match in depth-first order wins.
                if (item.Header != null && searchNode == item.Header)
                {
                    foundNode = item;
                }
                else
                {
                    foundNode = GetNodeTreeViewItem(item.Items, searchNode);
                }

                if (foundNode != null)
                    break;
            }
            return foundNode;
        }

        #endregion

        #region virtual methods

        /// <summary>
        /// Called when the root node model changes.
        /// </summary>
        /// <param name="oldRootNodeModel">The previous root node model.</param>
        /// <param name="newRootNodeModel">The new root node model.</param>
        public virtual void OnRootNodeModelChanged(T oldRootNodeModel, T newRootNodeModel)
        {
            if (oldRootNodeModel != null)
            {
                ClearLeavesModifiedSubscription(oldRootNodeModel);
                // ClearLeavesModifiedSubscription only covers descendants, so the old root's own
                // handler is removed here.
                oldRootNodeModel.LeavesModifiedEvent -= item_myLeavesModified;
            }
            if (newRootNodeModel != null)
            {
                newRootNodeModel.LeavesModifiedEvent += item_myLeavesModified;
            }

            // Before initialization Tree does not exist yet; OnInitialized renders the tree once
            // it is created.
            if (IsInitialized)
            {
                RenderTree();
            }
        }

        /// <summary>
        /// Creates the tree view item. once the item is created the method will add an event the item shuold be notified when the model changes and needs to be updated
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected virtual TreeViewItem CreateTreeViewItem(T item)
        {
            // Each created node's model is subscribed, so its subtree can be rebuilt when its
            // leaves change; the subscription is undone by ClearLeavesModifiedSubscription.
            item.LeavesModifiedEvent += item_myLeavesModified;
            return new TreeViewItem();
        }

        /// <summary>
        /// Clears the leaves modified subscription.
        /// </summary>
        /// <param name="nodeItem">The nodeItem.</param>
        private void ClearLeavesModifiedSubscription(T nodeItem)
        {
            if (nodeItem != null && nodeItem.Leaves != null)
            {
                foreach (NodeModel nodeModel in nodeItem.Leaves)
                {
                    var owner = (T)nodeModel;
                    ClearLeavesModifiedSubscription(owner);
                    owner.LeavesModifiedEvent -= item_myLeavesModified;
                }
            }
        }

        /// <summary>
        /// Recreates the child nodes.
        /// </summary>
        /// <param name="parentNodeModel">The parent node model.</param>
        /// <param name="parentNode">The parent node.</param>
        private void RecreateChildNodes(T parentNodeModel, ItemsControl parentNode)
        {
            // CreateTreeViewItem subscribes each child model again, so the existing handlers on
            // the whole subtree are removed first; otherwise every rebuild would add a duplicate
            // LeavesModified handler per node.
            ClearLeavesModifiedSubscription(parentNodeModel);

            DisposeTreeViewItems(parentNode);
            parentNode.Items.Clear();

            foreach (NodeModel vrChildItem in parentNodeModel.Leaves)
            {
                //always using the generic.
                var item = (T)vrChildItem;
                CreateItemNode(item, parentNode);
            }
        }

        private void DisposeTreeViewItems(ItemsControl treeViewItem)
        {
            if (treeViewItem == null)
                return;
            foreach (object item in treeViewItem.Items)
            {
                DisposeTreeViewItems(item as ItemsControl);
                var childTreeNode = item as TreeViewItem;
                if (childTreeNode == null)
                    continue;

                childTreeNode.PreviewGotKeyboardFocus -= childTreeViewItem_PreviewGotKeyboardFocus;
                childTreeNode.PreviewMouseDown -= childTreeViewItem_PreviewMouseDown;
                childTreeNode.DragEnter -= childTreeViewItem_DragEnter;
                childTreeNode.DragLeave -= childTreeViewItem_DragLeave;
                childTreeNode.PreviewMouseDoubleClick -= childTreeViewItem_PreviewMouseDoubleClick;
                childTreeNode.KeyUp -= childTreeViewItem_KeyUpOrDown;
                childTreeNode.KeyDown -= childTreeViewItem_KeyUpOrDown;
                childTreeNode.Expanded -= childTreeViewItem_Expanded;
                childTreeNode.Collapsed -= childTreeViewItem_Collapsed;

                childTreeNode.Header = null;
                childTreeNode.DataContext = null;
                BindingOperations.ClearAllBindings(childTreeNode);
            }
        }

        protected virtual void ApplyNodeStyle(TreeViewItem treeNode, T item)
        {
            Style defaultStyle = TreeNodeStyle;

            if (defaultStyle != null)
            {
                treeNode.Style = defaultStyle;
            }
            
        }

        #endregion

        #region Events Handlers

        /// <summary>
        /// Called when [selected item changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedPropertyChangedEventArgs`1"/> instance containing the event data.</param>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is TreeViewItem)
            {
                //bring to view
                //NOTE: this is very important when the selection is changed from code
                //also required for scrolling if tree is scrollable

                var newValue = e.NewValue as TreeViewItem;
                // While Ctrl or Shift is held in multiple-selection mode the change is part of
                // building a multi-selection, so the item is not scrolled into view and
                // SelectedItemChanged is not raised.
                if (newValue != null && (!IsCtrlKeyPressed() && !IsShiftKeyPressed() || !AllowMultipleSelection))
                {
                    newValue.BringIntoView();
                    RaiseSelectedItemChangedEvent((TreeViewItem) e.NewValue, e.OldValue as TreeViewItem);
                }
            }
        }

        private void OnTreeDragLeave(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }


        private void OnTreeDragEnter(object sender, DragEventArgs e)
        {
            OnDragEventHandler(e);
            e.Handled = true;
        }


        private void OnDragOver(object sender, DragEventArgs e)
        {
            Point currentPosition = e.GetPosition(sender as TreeView);

            // A drag counts only after moving more than mMinimumDispalcement (10) on either axis
            // from the last left press; for example a press at (5,5) and a position of (12,20)
            // passes because 15 > 10 on Y.
            if (Math.Abs(currentPosition.X - mLastMouseDown.X) > mMinimumDispalcement ||
                Math.Abs(currentPosition.Y - mLastMouseDown.Y) > mMinimumDispalcement)
            {
                OnDragEventHandler(e);
            }

            e.Handled = true;
        }

        private void OnDragEventHandler(DragEventArgs e)
        {
            var target = GetTreeViewItem(e);
            if (target != null && CheckDropTarget(mDraggedItem, target))
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            if (mDragAdorner != null && mDraggedItem != null)
            {
                // The adorner follows the cursor by offsetting it by the cursor position relative
                // to the dragged item.
                mDragAdorner.LeftOffset = e.GetPosition(mDraggedItem).X;
                mDragAdorner.TopOffset = e.GetPosition(mDraggedItem).Y;
            }
        }

        private bool CheckDropTarget(TreeViewItem sourceItem, TreeViewItem targetItem)
        {
            // Items directly under the tree may be dropped on any item; other items only on items
            // with the same parent. A drag started outside this tree has no source item and is
            // never valid.
            return sourceItem != null && (sourceItem.Parent.Equals(Tree) || sourceItem.Parent.Equals(targetItem.Parent));
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            var target = e.Source as TreeViewItem;

            if(target == null)
            {
                return;
            }

            // Clears the feedback border set in childTreeViewItem_DragEnter, since DragLeave does
            // not fire for the item dropped on.
            target.BorderThickness = new Thickness(0, 0, 0, 0);

            if (target != null && mDraggedItem != null)
            {
                mTarget = target;
                e.Effects = DragDropEffects.Move;
            }
        }

        #endregion

        /// <summary>
        /// Handles the TreeNodeKeyDown event of the Element control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnTreeNodeKeyDown(object sender, KeyEventArgs e)
        {
            RaiseTreeNodeKeyDownEvent(e.Key);

        }
        /// <summary>
        /// Handles the MouseLeftButtonDown event of the Element control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnLeftMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                mLastMouseDown = e.GetPosition(Tree);
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentPosition = e.GetPosition(Tree);

                // Same 10-unit threshold as OnDragOver, so small jitters during a click do not
                // start a drag.
                if ((Math.Abs(currentPosition.X - mLastMouseDown.X) > mMinimumDispalcement) ||
                    (Math.Abs(currentPosition.Y - mLastMouseDown.Y) > mMinimumDispalcement))
                {
                    mDraggedItem = GetTreeViewItem(e);
                    if (mDraggedItem != null && mDraggedItem.IsSelected)
                    {
                        AddDragAdorner();

                        //if the drag operation was succesful
                        if (DragDrop.DoDragDrop(Tree, mDraggedItem, DragDropEffects.Move) == DragDropEffects.Move)
                        {
                            //if user selected a valid node added to dragItem(which he was originally dragging) move it to target and make the other disabled
                            if (mTarget != null)
                            {
                                // mTarget is reset after use so a later drag that ends without a
                                // drop on an item cannot reuse the old target.
                                RaiseTreeMouseMoveEvent(mDraggedItem, mTarget);
                                mTarget = null;
                            }
                        }
                        RemoveDragAdorner();
                    }

                    // Cleared on every move past the threshold, even when no drag started, so
                    // DragEnter and the drop checks see no stale dragged item.
                    mDraggedItem = null;
                }
            }
        }

        /// <summary>
        /// Adds the drag adorner.
        /// </summary>
        private void AddDragAdorner()
        {
            mDragAdorner = new DragAdorner(mDraggedItem, mDraggedItem, true, 0.5);
            mAdornerLayer = AdornerLayer.GetAdornerLayer(mDraggedItem);
            mAdornerLayer.Add(mDragAdorner);
        }

        /// <summary>
        /// Removes the drag adorner.
        /// </summary>
        private void RemoveDragAdorner()
        {
            AdornerLayer.GetAdornerLayer(mAdornerLayer).Remove(mDragAdorner);
            mDragAdorner = null;
        }

        //Drag-Drop variables
        private Point mLastMouseDown;
        private TreeViewItem mDraggedItem;
        private TreeViewItem mTarget;
        private DragAdorner mDragAdorner;
        private AdornerLayer mAdornerLayer;

        private class DragAdorner : Adorner
        {
            #region constructor
            public DragAdorner(UIElement owner, UIElement adornElement,
                bool useVisualBrush, double opacity)
                : base(owner)
            {
                if (useVisualBrush)
                {
                    var brush = new VisualBrush(adornElement);
                    brush.Opacity = opacity;

                    var rect = new Rectangle();
                    rect.RadiusX = 3;
                    rect.RadiusY = 3;
                    // Uses the item's size at drag start; the copy does not follow later layout
                    // changes.
                    rect.Width = adornElement.DesiredSize.Width;
                    rect.Height = adornElement.DesiredSize.Height;
                    rect.Fill = brush;
                    mChildUIElement = rect;
                }
                else
                {
                    mChildUIElement = adornElement;
                }
            }

            #endregion

            #region Properties
            public double LeftOffset
            {
                set
                {
                    leftOffset = value;
                    UpdatePosition();
                }
            }

            public double TopOffset
            {
                set
                {
                    topOffset = value;
                    UpdatePosition();
                }
            }
            #endregion

            protected UIElement mChildUIElement;
            private double leftOffset;
            private double topOffset;

            #region Methods
            /// <summary>
            /// Update the position of the adorner.
            /// </summary>
            private void UpdatePosition()
            {
                var adornerLayer = (AdornerLayer) Parent;
                if (adornerLayer != null)
                {
                    adornerLayer.Update(AdornedElement);
                }
            }

            protected override Visual GetVisualChild(int index)
            {
                // There is exactly one child, so the index is not checked.
                return mChildUIElement;
            }

            protected override int VisualChildrenCount
            {
                get { return 1; }
            }

            protected override Size MeasureOverride(Size finalSize)
            {
                mChildUIElement.Measure(finalSize);
                return mChildUIElement.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                mChildUIElement.Arrange(new Rect(mChildUIElement.DesiredSize));
                return finalSize;
            }

            public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
            {
                var result = new GeneralTransformGroup();
                result.Children.Add(base.GetDesiredTransform(transform));
                // The cursor offset is applied after the base transform so it moves the copy
                // within the adorner layer's space.
                result.Children.Add(new TranslateTransform(leftOffset, topOffset));

                return result;
            }
            #endregion
        }

        #region Public Events

        private void OnTreeNodeDoubleClick(object sender, RoutedEventArgs e)
        {
            //get the tree view item that was double clicked on
            var item = GetTreeViewItem(e);
            RaiseDoubleClickEvent(item);
            e.Handled = true;
        }

        void childTreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded and Collapsed bubble, so a parent's handler also sees its children's
            // events; Source is the node that actually changed.
            if (e.Source is TreeViewItem)
                RaiseOnExpandedEvent(e.Source as TreeViewItem);
        }

        void childTreeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            if (e.Source is TreeViewItem)
                RaiseOnCollapsedEvent(e.Source as TreeViewItem);
        }


        #endregion

        #region Private Utility Methods

        #region Tree Navigation


        /// <summary>
        /// Handles the PreviewGotKeyboardFocus event of the childTreeViewItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
        private static void childTreeViewItem_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Disabled items never take keyboard focus; marking the event handled cancels the
            // focus change.
            if (e.NewFocus != null && IsDisabledTreeViewItem(e.NewFocus as TreeViewItem))
            {
                e.Handled = true;
                return;
            }
        }


        /// <summary>
        /// Selects the next TreeViewItem
        /// </summary>
        /// <param name="treeViewItem"></param>
        /// <returns>true if selected, false otherwise</returns>
        private static Boolean SelectNextItem(TreeViewItem treeViewItem)
        {
            // first try child nodes, then try the next 
            if (treeViewItem.Items.Count > 0)
            {
                Keyboard.Focus(GetFirstLeafNode(treeViewItem));
                return true;
            }
            TreeViewItem item = GetNextPeerItem(treeViewItem);

            if (item != null)
            {
                Keyboard.Focus(GetFirstLeafNode(item));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Selects the previous TreeViewItem
        /// </summary>
        /// <param name="treeViewItem"></param>          
        private static void SelectPreviousItem(TreeViewItem treeViewItem)
        {
            // Find this item in its parent's items list. If not the first, get the previous sibling.
            var items = (treeViewItem.Parent as ItemsControl).Items;
            int index = items.IndexOf(treeViewItem);

            if (items != null)
            {
                // The previous sibling's deepest last descendant gets focus; the first child moves
                // focus up to its parent, and a first item at tree level does nothing.
                if (index > 0)
                {
                    Keyboard.Focus(GetLastLeafNode(items[index - 1] as TreeViewItem));
                }
                else
                {
                    if (treeViewItem.Parent is TreeViewItem)
                        Keyboard.Focus(treeViewItem.Parent as ItemsControl);
                }
            }
        }

        /// <summary>
        /// Gets the next peer item of a TreeViewItem
        /// </summary>
        /// <param name="treeViewItem"></param>
        /// <returns></returns>
        private static TreeViewItem GetNextPeerItem(TreeViewItem treeViewItem)
        {
            TreeViewItem result = null;
            var items = (treeViewItem.Parent as ItemsControl).Items;
            int index = items.IndexOf(treeViewItem);
            // When the item is the last among its siblings the search climbs to the parent's next
            // sibling, repeating up the levels; at the top level with no next sibling it returns
            // null.
            if (index < items.Count - 1)
            {
                result = items[index + 1] as TreeViewItem;
            }
            else if (treeViewItem.Parent is TreeViewItem)
            {
                result = GetNextPeerItem(treeViewItem.Parent as TreeViewItem);
            }

            return result;
        }

        /// <summary>
        /// Returns the last child node in the tree
        /// </summary>
        /// <param name="node">cannot be null</param>
        /// <returns>last childnode in the tree or node itself if no children</returns>
        private static TreeViewItem GetLastLeafNode(TreeViewItem node)
        {
            if (node.Items.Count > 0)
            {
                return GetLastLeafNode(node.Items[node.Items.Count - 1] as TreeViewItem);
            }
            return node;
        }

        /// <summary>
        /// Returns the first child node in the tree
        /// </summary>
        /// <param name="node">cannot be null</param>
        /// <returns>first childnode in the tree, node itself or null if no children</returns>
        private static TreeViewItem GetFirstLeafNode(TreeViewItem node)
        {
            if (node.Items.Count > 0)
            {
                return GetFirstLeafNode(node.Items[0] as TreeViewItem);
            }
            return node;
        }

        #endregion

        /// <summary>
        /// Extracts a TreeViewItem node from a routed event arg
        /// </summary>
        /// <param name="e">The event args to extract from</param>
        /// <returns>A TreeViewItem that sent the event or null if none</returns>
        private static TreeViewItem GetTreeViewItem(RoutedEventArgs e)
        {
            TreeViewItem treeViewItem = null;
            var source = e.OriginalSource as DependencyObject;
            while (source != null && !(source is TreeViewItem))
            {
                // VisualTreeHelper.GetParent accepts only Visual or Visual3D, so content elements
                // such as text runs are walked through their logical parent instead.
                if (source is Visual || source is Visual3D)
                    source = VisualTreeHelper.GetParent(source);
                else
                    source = LogicalTreeHelper.GetParent(source);
            }

            // Null when the event started outside any TreeViewItem, for example on empty tree
            // space.
            if (source is TreeViewItem)
            {
                treeViewItem = source as TreeViewItem;
            }
            return treeViewItem;
        }
        #endregion
    }
}
