/*
 * Hosts a WPF TreeView that mirrors a tree of NodeModel objects: setting RootNodeModel or
 * RootNodeTreeViewItem rebuilds the items, and each TreeViewItem takes its model as Header and
 * DataContext, with IsSelected and IsExpanded bound to the model. Rendering waits for
 * OnInitialized, which creates the TreeView when none was supplied, attaches the tree-wide
 * handlers and draws the first tree. Each rebuild first detaches item handlers, bindings and the
 * models' LeavesModifiedEvent subscriptions before creating new items. Mouse, keyboard, selection,
 * expand, collapse and drag input are turned into the routed events declared here. Dragging a
 * selected item past a small threshold starts a move with a translucent adorner, and the target
 * recorded in OnDrop is reported once DoDragDrop returns.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Windows.Data;

namespace SoftMaxProApp
{
    public abstract partial class TreeViewBase2<T> : System.Windows.Controls.UserControl where T : NodeModel
    {

        #region Private Fields

        /// <summary>
        /// Position of the last left button press, relative to Tree; OnMouseMove and OnDragOver
        /// measure the drag threshold from this point.
        /// </summary>
        private Point mLastMouseDown;
        /// <summary>
        /// Item being dragged. It is set only while OnMouseMove runs DoDragDrop and is reset to
        /// null afterwards, so DragEnter highlighting and OnDrop react only to drags started from
        /// this tree.
        /// </summary>
        private TreeViewItem mDraggedItem;
        /// <summary>
        /// Drop target recorded by OnDrop during DoDragDrop; OnMouseMove reads it and clears it
        /// after the drag returns.
        /// </summary>
        private TreeViewItem mTarget;
        /// <summary>
        /// Translucent copy of the dragged item; OnDragEventHandler moves it by setting its offsets
        /// while the drag runs.
        /// </summary>
        private DragAdorner mDragAdorner;
        /// <summary>
        /// Layer the drag adorner was added to, kept so RemoveDragAdorner can take the adorner off
        /// again.
        /// </summary>
        private AdornerLayer mAdornerLayer;
        #endregion

        /// <summary>
        /// The value type is T, and the change callback forwards old and new values to the virtual
        /// OnRootNodeModelChanged. Static fields of a generic class exist once per closed type, so
        /// each TreeViewBase2&lt;X&gt; registers its own properties and routed events under its own
        /// owner type.
        /// </summary>
        public static readonly DependencyProperty RootNodeModelProperty =
        DependencyProperty.Register("RootNodeModel", typeof(T), typeof(TreeViewBase2<T>),
            new FrameworkPropertyMetadata(null, RootNodeModelPropertyChanged));
        #region RootNodeModel

        public virtual T RootNodeModel
        {
            get { return (T)GetValue(RootNodeModelProperty); }
            set { SetValue(RootNodeModelProperty, value); }
        }

        private static void RootNodeModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeViewBase2<T>)d).OnRootNodeModelChanged((T)e.OldValue, (T)e.NewValue);
        }
        #endregion

        #region TreeStyle

        public static readonly DependencyProperty TreeStyleProperty =
        DependencyProperty.Register("TreeStyle", typeof(Style), typeof(TreeViewBase2<T>),
            new FrameworkPropertyMetadata(null, TreeStylePropertyChanged));

        public virtual Style TreeStyle
        {
            get { return (Style)GetValue(TreeStyleProperty); }
            set { SetValue(TreeStyleProperty, value); }
        }

        /// <summary>
        /// A null new style is ignored, so the tree keeps its current style. A style set while Tree
        /// is still null is applied later by OnInitialized.
        /// </summary>
        private static void TreeStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeViewBase2<T> tree = (TreeViewBase2<T>)d;
            Style newValue = (Style)e.NewValue;
            if (tree.Tree != null && newValue != null)
            {
                tree.Tree.Style = newValue;
            }
        }

        #endregion

        #region RootNodeTreeViewItem

        /// <summary>
        /// Optional caller-supplied top item. When it is set, RenderTree shows it as the only
        /// top-level item, expanded, and builds the model's leaves as its children.
        /// </summary>
        public static readonly DependencyProperty RootNodeTreeViewItemProperty =
        DependencyProperty.Register("RootNodeTreeViewItem", typeof(TreeViewItem), typeof(TreeViewBase2<T>),
            new FrameworkPropertyMetadata(null, RootNodeTreeViewItemPropertyChanged));

        public TreeViewItem RootNodeTreeViewItem
        {
            get { return (TreeViewItem)GetValue(RootNodeTreeViewItemProperty); }
            set { SetValue(RootNodeTreeViewItemProperty, value); }
        }

        /// <summary>
        /// Any change, including a change to null, rebuilds the items; RenderTree returns at once
        /// while Tree is null.
        /// </summary>
        private static void RootNodeTreeViewItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeViewBase2<T>)d).RenderTree();
        }

        #endregion

        #region TreeNodeStyleProperty

        public static readonly DependencyProperty TreeNodeStyleProperty =
        DependencyProperty.Register("TreeNodeStyle", typeof(Style), typeof(TreeViewBase2<T>),
            new FrameworkPropertyMetadata(null, TreeNodeStylePropertyChanged));

        public virtual Style TreeNodeStyle
        {
            get { return (Style)GetValue(TreeNodeStyleProperty); }
            set { SetValue(TreeNodeStyleProperty, value); }
        }

        private static void TreeNodeStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeViewBase2<T> treeViewBase = (TreeViewBase2<T>)d;

            // Restyling waits for initialization, since before that no items have been created
            // from the model.
            if (!treeViewBase.IsInitialized || treeViewBase == null)
            {
                return;
            }

            // RecursiveNodeList starts below RootNodeTreeViewItem, so a caller-supplied root item
            // keeps its own style. Casting each Header to T holds because CreateItemNode sets the
            // Header to the model.
            foreach (TreeViewItem treeNode in treeViewBase.RecursiveNodeList)
            {
                treeViewBase.ApplyNodeStyle(treeNode, (T)treeNode.Header);
            }
        }

        #endregion

        #region TreeNodeDoubleClickEvent
        /// <summary>
        /// The TreeNodeDoubleClick, TreeMouseMove and TreeNodeKeyDown event fields are private, so
        /// outside code can subscribe to them only through the CLR event wrappers below.
        /// </summary>
        public static RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent("SelectedItemChanged", RoutingStrategy.Bubble, typeof(RoutedTreeItemSelectedEventHandler<T>), typeof(TreeViewBase2<T>));
        private static RoutedEvent TreeNodeDoubleClickEvent = EventManager.RegisterRoutedEvent("TreeNodeDoubleClick", RoutingStrategy.Bubble, typeof(RoutedTreeItemDoubleClickedEventHandler<T>), typeof(TreeViewBase2<T>));
        /// <summary>
        /// Despite its name, this event is raised from OnMouseMove only after a drag ends as a move
        /// onto a target recorded by OnDrop, and it carries the dragged and target items.
        /// </summary>
        private static RoutedEvent TreeMouseMoveEvent = EventManager.RegisterRoutedEvent("TreeMouseMoveEvent", RoutingStrategy.Bubble, typeof(RoutedTreeMouseMoveEventHandler<T>), typeof(TreeViewBase2<T>));

        private static RoutedEvent TreeNodeKeyDownEvent = EventManager.RegisterRoutedEvent("TreeNodeKeyDownEvent", RoutingStrategy.Bubble, typeof(RoutedTreeNodeKeyDownEventHandler<T>), typeof(TreeViewBase2<T>));
        public static readonly RoutedEvent RightClickContextEvent = EventManager.RegisterRoutedEvent("RightClickContext", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TreeViewBase2<T>));
        public static RoutedEvent OnExpandedEvent = EventManager.RegisterRoutedEvent("OnExpanded", RoutingStrategy.Bubble, typeof(RoutedTreeItemOnExpandedEventHandler<T>), typeof(TreeViewBase2<T>));
        public static RoutedEvent OnCollapsedEvent = EventManager.RegisterRoutedEvent("OnCollapsed", RoutingStrategy.Bubble, typeof(RoutedTreeItemOnCollapsedEventHandler<T>), typeof(TreeViewBase2<T>));
        /// <summary>
        /// Add / Remove TreeNode Selection events
        /// </summary>
        public event RoutedTreeItemSelectedEventHandler<T> SelectedItemChanged
        {
            add { AddHandler(SelectedItemChangedEvent, value); }
            remove { RemoveHandler(SelectedItemChangedEvent, value); }
        }

        /// <summary>
        /// Add / Remove Double Click Events
        /// </summary>
        public event RoutedTreeItemDoubleClickedEventHandler<T> TreeNodeDoubleClick
        {
            add { AddHandler(TreeNodeDoubleClickEvent, value); }
            remove { RemoveHandler(TreeNodeDoubleClickEvent, value); }
        }
        /// <summary>
        /// Tree wide control Events.
        /// </summary>
        public event RoutedTreeMouseMoveEventHandler<T> TreeMouseMove
        {
            add { AddHandler(TreeMouseMoveEvent, value); }
            remove { RemoveHandler(TreeMouseMoveEvent, value); }
        }
        /// <summary>
        /// Event for handling when a key is pressed within a tree view.   Useful for handling the Modify Grid keyboard actions.
        /// </summary>
        public event RoutedTreeNodeKeyDownEventHandler<T> TreeNodeKeyDown
        {
            add { AddHandler(TreeNodeKeyDownEvent, value); }
            remove { RemoveHandler(TreeNodeKeyDownEvent, value); }
        }
        /// <summary>
        /// RaiseEvent runs all handlers before returning, so the returned args let the caller read
        /// what the handlers set, such as Handled.
        /// </summary>
        protected RoutedTreeNodeKeyDownEventArgs<T> RaiseTreeNodeKeyDownEvent(Key key)
        {
            RoutedTreeNodeKeyDownEventArgs<T> r = new RoutedTreeNodeKeyDownEventArgs<T>(key);
            r.RoutedEvent = TreeNodeKeyDownEvent;
            RaiseEvent(r);
            return r;
        }
        #endregion

        #region RightClickContextEvent
        /// <summary>
        /// Add / Remove RightClickContext event
        /// </summary>
        public event RoutedEventHandler RightClickContext
        {
            add { AddHandler(RightClickContextEvent, value); }
            remove { RemoveHandler(RightClickContextEvent, value); }
        }
        /// <summary>
        /// With a null target nothing is raised and null is returned. Otherwise the event is raised
        /// with item as its Source, and item itself may be null.
        /// </summary>
        protected RoutedEventArgs RaiseRightClickContextEvent(DependencyObject target, TreeViewItem item)
        {
            if (target == null)
                return null;
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = RightClickContextEvent;
            args.Source = item;
            RaiseEvent(args);
            return args;
        }
        #endregion

        #region OnExpandedEvent
        /// <summary>
        /// Add / Remove OnExpanded event
        /// </summary>
        public event RoutedTreeItemOnExpandedEventHandler<T> OnExpanded
        {
            add { AddHandler(OnExpandedEvent, value); }
            remove { RemoveHandler(OnExpandedEvent, value); }
        }
        #endregion

        #region OnCollapsedEvent
        /// <summary>
        /// Add / Remove OnCollapsed event
        /// </summary>
        public event RoutedTreeItemOnCollapsedEventHandler<T> OnCollapsed
        {
            add { AddHandler(OnCollapsedEvent, value); }
            remove { RemoveHandler(OnCollapsedEvent, value); }
        }
        #endregion

        /// <summary>
        /// OnInitialized creates a TreeView and makes it Content only when none has been assigned.
        /// A TreeView assigned before initialization is used as is and is not placed into Content
        /// here.
        /// </summary>
        public TreeView Tree { get; set; }
        /// <summary>
        /// Walks up from the element that received the input until it reaches a TreeViewItem.
        /// Visuals use their visual parent, and content elements such as text runs, which have no
        /// visual parent, use their logical parent. Returns null when the walk reaches the top
        /// without finding an item.
        /// </summary>
        private static TreeViewItem GetTreeViewItem(RoutedEventArgs e)
        {
            TreeViewItem treeViewItem = null;
            DependencyObject treeNode = e.OriginalSource as DependencyObject;

            // Get the hit test result.
            while (treeNode != null && (!(treeNode is TreeViewItem)))
            {
                if (treeNode is Visual || treeNode is Visual3D)
                {
                    treeNode = VisualTreeHelper.GetParent(treeNode);
                }
                else
                {
                    treeNode = LogicalTreeHelper.GetParent(treeNode);
                }
            }

            if (treeNode is TreeViewItem)
            {
                treeViewItem = treeNode as TreeViewItem;
            }
            return treeViewItem;
        }

        /// <summary>
        /// Drag threshold in device-independent units, checked for each axis on its own: a move
        /// counts when X or Y has changed by more than 10 since the last left press. For a press at
        /// (100, 50) and the pointer at (105, 62), Y differs by 12, so the threshold is passed.
        /// </summary>
        double mMinimumDispalcement = 10d;
        #region Public/Protected Methods

        /// <summary>
        /// Order matters. UnsubscribeEvents dereferences Tree, so it runs before Tree is set to
        /// null. ClearLeavesModifiedSubscription leaves the root's own handler, and setting
        /// RootNodeModel to null then runs OnRootNodeModelChanged, which removes that handler.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeEvents();
            ClearLeavesModifiedSubscription(RootNodeModel);
            ClearCurrentTree();
            RootNodeModel = null;
            Tree = null;
        }

        /// <summary>
        /// This list must stay the same as the one attached in OnInitialized, so every tree-wide
        /// handler attached there is removed here.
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
        /// Enable multiple selection
        /// </summary>
        public bool AllowMultipleSelection { get; set; }

        /// <summary>
        /// Attaches the tree-wide handlers, applies a TreeStyle set earlier
        /// (TreeStylePropertyChanged skips it while Tree is null) and draws the first tree. Root
        /// model changes made before this point are not rendered, because OnRootNodeModelChanged
        /// checks IsInitialized.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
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
            Tree.MouseMove += OnMouseMove;
            Tree.DragOver += OnDragOver;
            Tree.DragEnter += OnTreeDragEnter;
            Tree.DragLeave += OnTreeDragLeave;
            Tree.Drop += OnDrop;

            if (TreeStyle != null)
            {
                Tree.Style = TreeStyle;
            }

            RenderTree();
        }

        /// <summary>
        /// Two layouts are possible. With RootNodeTreeViewItem, that item is the single top-level
        /// entry, shown expanded, and the model's leaves go beneath it. Without it, the leaves
        /// become the top-level items. In both layouts the root model itself has no TreeViewItem
        /// built from it.
        /// </summary>
        private void RenderTree()
        {
            if (Tree == null)
            {
                return;
            }

            // Old items are detached before new ones are built, so items dropped by a re-render
            // keep none of this control's handlers or bindings.
            ClearCurrentTree();

            if (RootNodeTreeViewItem != null)
            {
                RootNodeTreeViewItem.IsExpanded = true;
                Tree.Items.Add(RootNodeTreeViewItem);
    
                // The root item's DataContext is set only when a model exists; without one, the
                // root item is added with no children built here.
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
        /// Makes sure an items are cleared and disposed when changes happen.
        /// </summary>
        private void ClearCurrentTree()
        {
            if (Tree == null)
            {
                return;
            }

            // Clears the whole subtree first; a caller-supplied root item keeps its own header,
            // data context and bindings, and only its children are cleared. The loop below then
            // disposes any items that implement IDisposable, since TreeViewItem itself does not.
            if (RootNodeTreeViewItem != null && Tree.Items.Contains(RootNodeTreeViewItem))
            {
                DisposeTreeViewItems(RootNodeTreeViewItem);
            }
            else
            {
                DisposeTreeViewItems(Tree);
            }

            foreach (var item in Tree.Items)
            {
                var disposableItem = item as IDisposable;
                if (disposableItem != null)
                {
                    disposableItem.Dispose();
                }
            }

            Tree.Items.Clear();
        }

        /// <summary>
        /// Builds one item for childItem under parentNode and then, through RecreateChildNodes, all
        /// of its descendants depth-first, so one call creates a whole subtree. CreateTreeViewItem
        /// runs first because it also subscribes the model's LeavesModifiedEvent. The item handlers
        /// attached here must match the ones DisposeTreeViewItems removes.
        /// </summary>
        protected internal void CreateItemNode(T childItem, ItemsControl parentNode)
        {
            var newItemNode = CreateTreeViewItem(childItem);
            newItemNode.Header = childItem;

            newItemNode.PreviewGotKeyboardFocus += childTreeViewItem_PreviewGotKeyboardFocus;
            newItemNode.PreviewMouseDown += childTreeViewItem_PreviewMouseDown;
            newItemNode.DragEnter += childTreeViewItem_DragEnter;
            newItemNode.DragLeave += childTreeViewItem_DragLeave;
            newItemNode.PreviewMouseDoubleClick += childTreeViewItem_PreviewMouseDoubleClick;
            newItemNode.KeyUp += childTreeViewItem_KeyUpOrDown;
            newItemNode.KeyDown += childTreeViewItem_KeyUpOrDown;
            newItemNode.Expanded += childTreeViewItem_Expanded;
            newItemNode.Collapsed += childTreeViewItem_Collapsed;
            ApplyNodeStyle(newItemNode, childItem);
            parentNode.Items.Add(newItemNode);

            // SetBinding below replaces this local value, so once the binding resolves, the
            // model's IsExpanded decides whether the item is expanded.
            newItemNode.IsExpanded = true;

            // Set Binding for IsSelected property.
            Binding b = new Binding("IsSelected");
            // With multiple selection the model drives IsSelected one way, so TreeView clicks do
            // not write single-item selection back into the models. Otherwise selection syncs in
            // both directions.
            b.Mode = AllowMultipleSelection ? BindingMode.OneWay : BindingMode.TwoWay;
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            // Bind the Is Expanded Property.
            Binding isExpandedBinding = new Binding("IsExpanded");
            isExpandedBinding.Mode = BindingMode.TwoWay;
            isExpandedBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            newItemNode.SetBinding(TreeViewItem.IsSelectedProperty, b);
            newItemNode.SetBinding(TreeViewItem.IsExpandedProperty, isExpandedBinding);

            // The bindings above name no Source, so they resolve against this DataContext, which
            // is the model's IsSelected and IsExpanded.
            newItemNode.DataContext = childItem;

            // The children are built only after this item has been added to its parent.
            RecreateChildNodes(childItem, newItemNode);
        }

        /// <summary>
        /// Attached to both KeyUp and KeyDown, and only the Up and Down arrows are acted on. The
        /// item comes from the event's original source, so on KeyUp it is the item that arrow
        /// navigation has just focused. A disabled item has the key marked handled; any other item
        /// is passed to SelectSection.
        /// </summary>
        void childTreeViewItem_KeyUpOrDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Up || e.Key == System.Windows.Input.Key.Down)
            {
                TreeViewItem treeViewItem = GetTreeViewItem(e);
                if (TreeViewBase2<T>.IsDisabledTreeViewItem(treeViewItem))
                {
                    e.Handled = true;

                }
                else
                {
                    TreeViewBase2<T>.SelectSection(treeViewItem);

                }

            }

        }

        /// <summary>
        /// Removes the border highlight that childTreeViewItem_DragEnter draws.
        /// </summary>
        void childTreeViewItem_DragLeave(object sender, DragEventArgs e)
        {
            TreeViewItem item = GetTreeViewItem(e);
            item.BorderBrush = Brushes.Transparent;
            item.BorderThickness = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Highlights only siblings of the dragged item, never the dragged item itself, and the
        /// border side shows where the item would land. If the dragged item is at index 1 and the
        /// target at index 3, the bottom border is drawn; a target at index 0 gets the top border.
        /// When both are top-level items their parent is not a TreeViewItem, so the index
        /// comparison is skipped and the top border is drawn.
        /// </summary>
        void childTreeViewItem_DragEnter(object sender, DragEventArgs e)
        {
            TreeViewItem item = GetTreeViewItem(e);
            if (mDraggedItem != null &&
              item != mDraggedItem &&
              item.Parent == mDraggedItem.Parent)
            {
                item.BorderBrush = System.Windows.Media.Brushes.LightSkyBlue;
                TreeViewItem parent = item.Parent as TreeViewItem;
                TreeViewItem draggedItemParent = mDraggedItem.Parent as TreeViewItem;
                //Draw border below if the target is at a place where you can move the dragged item down.
                if (parent != null && draggedItemParent != null && parent.Items.IndexOf(item) > draggedItemParent.Items.IndexOf(mDraggedItem))
                {
                    item.BorderThickness = new Thickness(0, 0, 0, 3);
                }
                else  //Draw border above if the target is at a place where you can move the dragged item up.
                {
                    item.BorderThickness = new Thickness(0, 3, 0, 0);
                }

            }
        }

        /// <summary>
        /// Selects the clicked item unless it is disabled. It then checks whether the pointer is
        /// over the "Expander" part of the item's template. Clicks on that toggle are not marked
        /// handled, so expanding and collapsing still work in a multi-select tree.
        /// </summary>
        void childTreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = GetTreeViewItem(e);
            if (!TreeViewBase2<T>.IsDisabledTreeViewItem(treeViewItem))
            {
                TreeViewBase2<T>.SelectSection(treeViewItem);
            }
            bool mouseOverSelector = false;

            TreeViewItem section = sender as TreeViewItem;
            if (section != null)
            {
                //Get the IU Element of the selector
                UIElement TreeSelector = section.Template.FindName("Expander", section) as UIElement;
                if (TreeSelector != null)
                {
                    mouseOverSelector = TreeSelector.IsMouseOver;
                }

            }

            if (e.ChangedButton == MouseButton.Left && AllowMultipleSelection && !mouseOverSelector)
            {
                //For multiple selection capable trees, mark all single left clicks only and abandon it, so as not to destroy extant multiple selections.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Either Shift key counts, and the state is read at the moment of the call, not taken from
        /// the event.
        /// </summary>
        private static bool IsShiftKeyPressed()
        {
            return Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift);
        }

        private static bool IsCtrlKeyPressed()
        {
            return Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl);
        }

        /// <summary>
        /// Depth-first search that compares each Header to searchNode by reference and returns the
        /// first match in pre-order. It returns null for a null collection or when nothing matches.
        /// Every item enumerated is cast to TreeViewItem.
        /// </summary>
        protected internal ItemsControl GetNodeTreeViewItem(ItemCollection treeNodes, T searchNode)
        {
            ItemsControl val = null;
            if (treeNodes == null)
            {
                return val;
            }

            foreach (TreeViewItem treeNode in treeNodes)
            {
                if (treeNode.Header != null && searchNode == treeNode.Header)
                {
                    val = treeNode;
                }
                else
                {
                    val = GetNodeTreeViewItem(treeNode.Items, searchNode);
                }

                if (val != null)
                {
                    break;
                }
            }
            return val;
        }

        /// <summary>
        /// The base implementation subscribes the model to LeavesModifiedEvent before creating the
        /// item. An override that does not call base therefore leaves its nodes without that
        /// subscription.
        /// </summary>
        protected virtual TreeViewItem CreateTreeViewItem(T item)
        {
            item.LeavesModifiedEvent += new EventHandler(item_myLeavesModified);
            return new TreeViewItem();
        }

        /// <summary>
        /// Detaches item_myLeavesModified from every descendant of nodeItem, handling each child
        /// after its own descendants, but not from nodeItem itself. A new EventHandler for the same
        /// method and target compares equal, so -= removes the delegate that CreateTreeViewItem
        /// added.
        /// </summary>
        private void ClearLeavesModifiedSubscription(T nodeItem)
        {
            if (nodeItem != null && nodeItem.Leaves != null)
            {
                foreach (var item in nodeItem.Leaves)
                {
                    var leafN = (T)item;
                    ClearLeavesModifiedSubscription(leafN);
                    leafN.LeavesModifiedEvent -= new EventHandler(item_myLeavesModified);
                }
            }
        }

        /// <summary>
        /// Drops the old model subscriptions and item handlers, then builds fresh items.
        /// CreateTreeViewItem subscribes again, so clearing first stops subscriptions from piling
        /// up when the same models are rendered again. Leaves is enumerated with no null check, and
        /// each leaf must be a T.
        /// </summary>
        private void RecreateChildNodes(T parentNodeModel, ItemsControl parentNode)
        {
            ClearLeavesModifiedSubscription(parentNodeModel);
            DisposeTreeViewItems(parentNode);
            parentNode.Items.Clear();
            foreach (var childItem in parentNodeModel.Leaves)
            {
                var child = (T)childItem;
                CreateItemNode(child, parentNode);
            }
        }
        /// <summary>
        /// Detaches events and functions that are linked to events, and allow garbage to be collected.
        /// </summary>
        private void DisposeTreeViewItems(ItemsControl treeViewItem)
        {
            // Handles the descendants of the passed control, deepest first, but not the control
            // itself. Items that are not ItemsControls are skipped by this null check.
            if (treeViewItem == null)
            {
                return;
            }

            foreach (var item in treeViewItem.Items)
            {
                DisposeTreeViewItems(item as ItemsControl);
                var newItemNode = item as TreeViewItem;
                if (newItemNode != null)
                {
                    //Detatch events
                    newItemNode.PreviewGotKeyboardFocus -= childTreeViewItem_PreviewGotKeyboardFocus;
                    newItemNode.PreviewMouseDown -= childTreeViewItem_PreviewMouseDown;
                    newItemNode.DragEnter -= childTreeViewItem_DragEnter;
                    newItemNode.DragLeave -= childTreeViewItem_DragLeave;
                    newItemNode.PreviewMouseDoubleClick -= childTreeViewItem_PreviewMouseDoubleClick;
                    newItemNode.KeyUp -= childTreeViewItem_KeyUpOrDown;
                    newItemNode.KeyDown -= childTreeViewItem_KeyUpOrDown;
                    newItemNode.Expanded -= childTreeViewItem_Expanded;
                    newItemNode.Collapsed -= childTreeViewItem_Collapsed;
                    //Remove List View Item properties
                    newItemNode.Header = null;
                    // Clearing the Header and DataContext means discarded items no longer
                    // reference their models.
                    newItemNode.DataContext = null;
                    BindingOperations.ClearAllBindings(newItemNode);
                }

            }
        }

        /// <summary>
        /// A null TreeNodeStyle leaves each item's current style in place. Overrides receive the
        /// model so they can pick a style for each node.
        /// </summary>
        protected virtual void ApplyNodeStyle(TreeViewItem treeNode, T item)
        {
            Style tempStyle = TreeNodeStyle;
            if (tempStyle != null)
            {
                treeNode.Style = tempStyle;
            }
        }

        /// <summary>
        /// SelectedItem here is the TreeViewItem itself, because items are added straight to Items.
        /// The condition reads as "no Ctrl and no Shift, or multiple selection off", so in a
        /// multi-select tree a change made while Ctrl or Shift is held neither scrolls nor raises
        /// SelectedItemChanged.
        /// </summary>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is TreeViewItem)
            {
                if (!IsCtrlKeyPressed() && !IsShiftKeyPressed() || !AllowMultipleSelection)
                {
                    (e.NewValue as TreeViewItem).BringIntoView();
                    this.RaiseSelectedItemChangedEvent(e.NewValue as TreeViewItem, e.OldValue as TreeViewItem);
                }
            }
        }

        #endregion

        #region TreeView Drag and Drop

        /// <summary>
        /// Leaving the tree clears the offered effect.
        /// </summary>
        private void OnTreeDragLeave(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// Entering the tree checks the target at once, without the threshold that OnDragOver
        /// applies.
        /// </summary>
        private void OnTreeDragEnter(object sender, DragEventArgs e)
        {
            OnDragEventHandler(e);
            e.Handled = true;
        }

        /// <summary>
        /// Effects are recomputed only after the pointer has passed the threshold from the last
        /// press. For a press at (20, 20) and the pointer at (28, 25), neither axis exceeds 10, so
        /// the effects are left unchanged.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {

            Point currentPosition = e.GetPosition((sender as TreeView));
            if ((Math.Abs((currentPosition.X - mLastMouseDown.X)) > mMinimumDispalcement) ||
              (Math.Abs((currentPosition.Y - mLastMouseDown.Y)) > mMinimumDispalcement))
            {
                OnDragEventHandler(e);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Offers Move only when an item lies under the pointer and CheckDropTarget accepts it as a
        /// target for mDraggedItem. The adorner offsets are the pointer position relative to the
        /// dragged item, so the copy follows the pointer.
        /// </summary>
        private void OnDragEventHandler(DragEventArgs e)
        {
            TreeViewItem treeViewItem = TreeViewBase2<T>.GetTreeViewItem(e);
            if (treeViewItem != null && CheckDropTarget(mDraggedItem, treeViewItem))
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            if (mDragAdorner != null && mDraggedItem != null)
            {
                mDragAdorner.LeftOffset = e.GetPosition(mDraggedItem).X;
                mDragAdorner.TopOffset = e.GetPosition(mDraggedItem).Y;
            }
        }

        private bool CheckDropTarget(TreeViewItem sourceItem, TreeViewItem targetItem)
        {
            // Sources that are direct children of the TreeView (no parent node) accept any target;
            // otherwise the target must share the source's parent, so drag-and-drop only reorders
            // siblings. A null mDraggedItem (a drag started outside this tree) is never a valid
            // source.
            return sourceItem != null && (sourceItem.Parent.Equals(Tree) || sourceItem.Parent.Equals(targetItem.Parent));
        }

        /// <summary>
        /// The drop only records the target; the move is reported by OnMouseMove after DoDragDrop
        /// returns. Effects become Move only when a drag from this tree exists and the source is a
        /// TreeViewItem.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            //Verify that this is a valid drop and then store the treeviewitem

            TreeViewItem TargettreeViewItem = e.Source as TreeViewItem;
            //No matter what other drop target this handles, it's important to clear the border...
            if (TargettreeViewItem != null)
            {
                TargettreeViewItem.BorderThickness = new Thickness(0, 0, 0, 0);
            }
            if (TargettreeViewItem != null && mDraggedItem != null)
            {
                mTarget = TargettreeViewItem;
                e.Effects = DragDropEffects.Move;
            }
        }
        #endregion

        #region TreeView Mouse Events

        /// <summary>
        /// Forwards every key to TreeNodeKeyDown subscribers; the returned args are not used here.
        /// </summary>
        private void OnTreeNodeKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            RaiseTreeNodeKeyDownEvent(e.Key);
        }

        private void OnLeftMouseButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //Only handle left button presses on tree items, don't need a message when it's not a tree item.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                // Stored relative to the tree, as OnMouseMove and OnDragOver measure.
                mLastMouseDown = e.GetPosition(Tree);
            }
        }

        /// <summary>
        /// DoDragDrop blocks until the drop or cancel, and the DragOver and Drop handlers run
        /// during that call, so mTarget set by OnDrop can be read as soon as it returns. Only a
        /// selected item starts a drag, and mDraggedItem is cleared after any move past the
        /// threshold, even when no drag started.
        /// </summary>
        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                Point currentPosition = e.GetPosition(Tree);
                if ((Math.Abs((currentPosition.X - mLastMouseDown.X)) > mMinimumDispalcement) ||
                  (Math.Abs((currentPosition.Y - mLastMouseDown.Y)) > mMinimumDispalcement))
                {
                    mDraggedItem = TreeViewBase2<T>.GetTreeViewItem(e);
                    if (mDraggedItem != null && mDraggedItem.IsSelected)
                    {
                        AddDragAdorner();
                        if (DragDrop.DoDragDrop(Tree, mDraggedItem, DragDropEffects.Move) == DragDropEffects.Move)
                        {
                            if (mTarget != null)
                            {
                                this.RaiseTreeMouseMoveEvent(mDraggedItem, mTarget);
                                mTarget = null;
                            }
                        }
                        RemoveDragAdorner();
                    }
                    mDraggedItem = null;
                }
            }
        }

        /// <summary>
        /// The copy is drawn with a VisualBrush at 0.5 opacity on the adorner layer above the
        /// dragged item.
        /// </summary>
        private void AddDragAdorner()
        {
            mDragAdorner = new DragAdorner(mDraggedItem, mDraggedItem, true, 0.5);
            mAdornerLayer = AdornerLayer.GetAdornerLayer(mDraggedItem);
            mAdornerLayer.Add(mDragAdorner);
        }

        private void RemoveDragAdorner()
        {
            AdornerLayer.GetAdornerLayer(mAdornerLayer).Remove(mDragAdorner);
            // Setting mDragAdorner to null stops OnDragEventHandler from moving the finished
            // adorner.
            mDragAdorner = null;
        }

        /// <summary>
        /// Raises the double click event for the tree view item under the mouse and marks the event as handled.
        /// </summary>
        private void OnTreeNodeDoubleClick(object sender, RoutedEventArgs e)
        {
            // The item is null when the double click lands outside every item, and it is passed on
            // unchanged.
            TreeViewItem treeViewItem = TreeViewBase2<T>.GetTreeViewItem(e);
            RaiseDoubleClickEvent(treeViewItem);
            e.Handled = true;
        }

        /// <summary>
        /// When tree view item is expanded or collapsed it might cause values changes; fire up and collapsed events
        /// to inform the rest of the system about it.
        /// </summary>
        private void childTreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Source is the item whose IsExpanded changed.
            if (e.Source is TreeViewItem)
            {
                RaiseOnExpandedEvent(e.Source as TreeViewItem);
            }
        }
        private void childTreeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            if (e.Source is TreeViewItem)
            {
                RaiseOnCollapsedEvent(e.Source as TreeViewItem);
            }
        }
        #endregion

        /// <summary>
        /// recursively browse tree nodes and return a flat node list.
        /// </summary>
        public IEnumerable<TreeViewItem> RecursiveNodeList
        {
            get
            {
                // With a root item the walk starts from its children, so the root item itself is
                // not in the list.
                return TreeUtilities.BrowseNodes(RootNodeTreeViewItem == null ? Tree.Items : RootNodeTreeViewItem.Items);
            }
        }

        /// <summary>
        /// Update UI when RootNodeModel changed, automatically called always in the background when RootNodeModel is changed.
        /// </summary>
        public virtual void OnRootNodeModelChanged(T oldRootNodeModel, T newRootNodeModel)
        {
            // ClearLeavesModifiedSubscription removes only the descendants' handlers, so the old
            // root's own handler is removed on the next line. The new root's descendants are
            // subscribed when RenderTree creates their items.
            if (oldRootNodeModel != null)
            {
                ClearLeavesModifiedSubscription(oldRootNodeModel);
                oldRootNodeModel.LeavesModifiedEvent -= new EventHandler(item_myLeavesModified);
            }
            if (newRootNodeModel != null)
            {
                newRootNodeModel.LeavesModifiedEvent += new EventHandler(item_myLeavesModified);
            }

            // Before initialization nothing is drawn; OnInitialized renders the tree later.
            if (IsInitialized)
            {
                RenderTree();
            }
        }

        /// <summary>
        /// Marking this preview handled cancels focus moving onto a disabled item, so keyboard
        /// navigation cannot land on it.
        /// </summary>
        private static void childTreeViewItem_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != null && TreeViewBase2<T>.IsDisabledTreeViewItem(e.NewFocus as TreeViewItem))
            {
                e.Handled = true;
                return;
            }

        }

        /// <summary>
        /// Moves keyboard focus forward. An item with children sends focus to its
        /// first-child-of-first-child descendant; otherwise focus goes to the same kind of node in
        /// the next peer found by GetNextPeerItem. Returns false when no such peer exists.
        /// </summary>
        private static bool SelectNextItem(TreeViewItem treeViewItem)
        {
            if (treeViewItem.Items.Count > 0)
            {
                Keyboard.Focus(GetFirstLeafNode(treeViewItem));
                return true;
            }
            else
            {
                TreeViewItem nextItem = GetNextPeerItem(treeViewItem);
                if (nextItem != null)
                {
                    Keyboard.Focus(GetFirstLeafNode(nextItem));
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Focus moves to the previous sibling's last-child-of-last-child descendant, or to the
        /// parent item when this is its first child. The first top-level item has neither, so focus
        /// stays where it is.
        /// </summary>
        private static void SelectPreviousItem(TreeViewItem treeViewItem)
        {

            ItemCollection items = (treeViewItem.Parent as ItemsControl).Items;
            int itemIndex = items.IndexOf(treeViewItem);
            if (items != null)
            {
                if (itemIndex > 0)
                {
                    Keyboard.Focus(GetLastLeafNode(items[itemIndex - 1] as TreeViewItem));

                }
                else if (treeViewItem.Parent is TreeViewItem)
                {
                    Keyboard.Focus(treeViewItem.Parent as ItemsControl);
                }

            }

        }

        /// <summary>
        /// Returns the next sibling, or else climbs to the parent and takes the parent's next
        /// sibling, repeating as needed. For the last child of an item that has a following
        /// sibling, the result is that sibling; at the very end of the tree it is null.
        /// </summary>
        private static TreeViewItem GetNextPeerItem(TreeViewItem treeViewItem)
        {
            TreeViewItem nextItem = null;
            ItemCollection items = (treeViewItem.Parent as ItemsControl).Items;
            int itemIndex = items.IndexOf(treeViewItem);

            if (itemIndex < items.Count - 1)
            {
                nextItem = items[itemIndex + 1] as TreeViewItem;
            }
            else if (treeViewItem.Parent is TreeViewItem)
            {
                nextItem = GetNextPeerItem(treeViewItem.Parent as TreeViewItem);
            }

            return nextItem;
        }

        /// <summary>
        /// Follows the last child down until it reaches an item with no children.
        /// </summary>
        private static TreeViewItem GetLastLeafNode(TreeViewItem node)
        {
            if (node.Items.Count > 0)
            {
                return GetLastLeafNode(node.Items[node.Items.Count - 1] as TreeViewItem);
            }
            return node;
        }

        /// <summary>
        /// Follows the first child down until it reaches an item with no children.
        /// </summary>
        private static TreeViewItem GetFirstLeafNode(TreeViewItem node)
        {
            if (node.Items.Count > 0)
            {
                return TreeViewBase2<T>.GetFirstLeafNode(node.Items[0] as TreeViewItem);
            }
            else
            {
                return node;
            }
        }

        #region Private Classes
        /// <summary>
        /// Adorner that shows a translucent copy of the dragged element.
        /// </summary>
        private class DragAdorner : Adorner
        {
            #region Protected Fields

            /// <summary>
            /// The element the adorner actually draws: either a rounded rectangle painted with a
            /// copy of the item, or the adorned element itself.
            /// </summary>
            protected UIElement mChildUIElement;
            /// <summary>
            /// Offset from the position of the cursor. 
            /// Useful for configuring the relative distance between the top-left of the drag adorner and the drop target.
            /// </summary>
            double leftOffset;
            /// <summary>
            /// Offset from the position of the cursor.  
            /// Useful for configuring the relative distance between the bottom-left of the drag adorner and the drop target.
            /// </summary>
            double topOffset;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the DragAdorner class.
            /// Make UI for the drag.
            /// </summary>
            /// <param name="owner"></param>
            /// <param name="adornElement"></param>
            /// <param name="useVisualBrush"></param>
            /// <param name="opacity"></param>
            public DragAdorner(UIElement owner, UIElement adornElement, bool useVisualBrush, double opacity)
              : base(owner)
            {
                if (useVisualBrush)
                {
                    VisualBrush brush = new VisualBrush(adornElement);
                    brush.Opacity = opacity;
                    Rectangle r = new Rectangle();
                    r.RadiusX = 3;
                    r.RadiusY = 3;
                    // The size is taken from DesiredSize once, at construction, so later size
                    // changes of the item are not picked up.
                    r.Width = adornElement.DesiredSize.Width;
                    r.Height = adornElement.DesiredSize.Height;
                    r.Fill = brush;
                    mChildUIElement = r;
                }
                else
                {
                    mChildUIElement = adornElement;
                }
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// Offset from the position of the cursor. 
            /// Useful for configuring the relative distance between the top-left of the drag adorner and the drop target.
            /// </summary>
            public double LeftOffset
            {
                set
                {
                    leftOffset = value;
                    UpdatePosition();
                }
            }
            /// <summary>
            /// Offset from the position of the cursor.  
            /// Useful for configuring the relative distance between the bottom-left of the drag adorner and the drop target.
            /// </summary>
            public double TopOffset
            {
                set
                {
                    topOffset = value;
                    UpdatePosition();
                }
            }

            #endregion

            #region Private Methods

            void UpdatePosition()
            {
                // Update re-renders the adorners on AdornedElement, which makes the layer ask
                // GetDesiredTransform again with the new offsets.
                AdornerLayer layer = this.Parent as AdornerLayer;
                if (layer != null)
                {
                    layer.Update(this.AdornedElement);
                }
            }

            #endregion

            #region Protected Methods

            protected override Visual GetVisualChild(int index)
            {
                // There is only one child, so the index is ignored, matching VisualChildrenCount
                // of 1.
                return mChildUIElement;
            }

            protected override int VisualChildrenCount
            {
                get
                {
                    return 1;
                }
            }

            protected override System.Windows.Size MeasureOverride(System.Windows.Size finalSize)
            {
                mChildUIElement.Measure(finalSize);
                return mChildUIElement.DesiredSize;
            }

            protected override System.Windows.Size ArrangeOverride(Size finalSize)
            {
                // The child is arranged at the origin at its desired size; its position comes only
                // from GetDesiredTransform.
                mChildUIElement.Arrange(new Rect(mChildUIElement.DesiredSize));
                return finalSize;
            }

            public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
            {
                // Applies the layer's base transform and then shifts by the offsets. Offsets of
                // (40, 12) draw the copy 40 units right of and 12 units below the dragged item's
                // top-left corner, which is where the pointer is.
                GeneralTransformGroup result = new GeneralTransformGroup();
                result.Children.Add(base.GetDesiredTransform(transform));
                result.Children.Add(new TranslateTransform(this.leftOffset, this.topOffset));
                return result;
            }

            #endregion

        }
        #endregion



    }



}
