using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GALRARIX.LoadSaveDatabaseControl.ViewModels;
using SoftMaxPro;
using DragEventArgs = System.Windows.DragEventArgs;
using TreeView = System.Windows.Controls.TreeView;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for PathTreeControl.xaml
    /// </summary>
    public partial class PathTreeControl : UserControl
    {
        #region Class Members

        PathTreeControlViewModel mViewModel;
        internal PathTreeControlViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }

            set
            {
                mViewModel = value;
                DataContext = mViewModel;
            }
        }

        /// <summary>
        /// Only ever cleared in treeView_Drop; nothing in this control sets it.
        /// </summary>
        bool mIsDragging;

        #endregion // Class Members

        /// <summary>
        /// Instantiate a new instance of the PathTreeControl class.
        /// </summary>
        public PathTreeControl()
        {
            InitializeComponent();            
        }

        #region SelectedPathChanged

        public event EventHandler<PathOnEventArgs> OnSelectedPathChanged;

        /// <summary>
        /// Raised when a PathTreeViewItem is selected in the control.
        /// </summary>
        /// <param name="inSender"></param>
        /// <param name="inE"></param>
        private void treeView_SelectedItemChanged(object inSender, RoutedPropertyChangedEventArgs<Object> inE)
        {
            SelectedPathItemChanged(inE.NewValue as PathTreeViewItem);
        }

        /// <summary>
        /// The selected PathTreeViewItem.
        /// </summary>
        private PathTreeViewItem SelectedItem
        {
            // The selection lives in the view model, so ViewModel must be assigned before this
            // property is used.
            get { return ViewModel.SelectedPathItem; }
            set { ViewModel.SelectedPathItem = value; }
        }

        /// <summary>
        /// Raised when a path has been selected.
        /// </summary>
        /// <param name="item"></param>
        private void SelectedPathItemChanged(PathTreeViewItem item)
        {
            // Listeners are told before the selection is stored, so during the event the view
            // model still holds the previous item.
            if (OnSelectedPathChanged != null)
                OnSelectedPathChanged(this, new PathOnEventArgs(item));

            SelectedItem = item;
            // Keeps focus on the tree so its command bindings stay active after a selection
            // change.
            treeView.Focus();
        }

        #endregion // SelectedPathChanged

        #region CutAndPasteItem

        /// <summary>
        /// Raised when a PathTreeViewItem has been pasted below another
        /// PathTreeViewItem.
        /// </summary>
        public event EventHandler<PathOnEventArgs> OnPasteItem;

        /// <summary>
        /// Raised when a PathTreeViewItem has been pasted below another
        /// PathTreeViewItem.
        /// </summary>
        /// <param name="targetPath"></param>
        private void SelectedItemPasted(PathTreeViewItem targetPath)
        {
            if (OnPasteItem != null)
                OnPasteItem(this, new PathOnEventArgs(targetPath));
        }
        #endregion // CutAndPasteItem

        #region CommandLambdaDefinations

        private void CutCommand_CanExecute(object inSender, CanExecuteRoutedEventArgs inE)
        {
            inE.CanExecute = ViewModel.IsCutCommandEnabled;
        }

        private void CutCommand_Executed(object inSender, ExecutedRoutedEventArgs inE)
        {
            ViewModel.PutItemIntoClipboard(SelectedItem);
        }

        private void PasteCommand_CanExecute(object inSender, CanExecuteRoutedEventArgs inE)
        {
            inE.CanExecute = ViewModel.IsPasteAllowed(SelectedItem);
        }

        private void PasteCommand_Executed(object inSender, ExecutedRoutedEventArgs inE)
        {
            // With no tree node cut, the paste is passed on to OnPasteItem listeners, such as a
            // document cut in the list; otherwise the view model moves the cut node.
            if (ViewModel.GetCuttedPathTreeViewItem == null)
                SelectedItemPasted(SelectedItem);
            else
                ViewModel.PasteCommand(SelectedItem);
        }

        private void AddCommand_CanExecute(object inSender, CanExecuteRoutedEventArgs inE)
        {
            inE.CanExecute = ViewModel.IsAddCommandEnabled;
        }

        private void AddCommand_Executed(object inSender, ExecutedRoutedEventArgs inE)
        {
            ViewModel.AddNewNode(SelectedItem);
        }

        private void RenameCommand_CanExecute(object inSender, CanExecuteRoutedEventArgs inE)
        {
            inE.CanExecute = ViewModel.IsRenameCommandEnabled;
        }

        private void RenameCommand_Executed(object inSender, ExecutedRoutedEventArgs inE)
        {
            ViewModel.RenameNode(SelectedItem);            
        }

        private void DeleteCommand_CanExecute(object inSender, CanExecuteRoutedEventArgs inE)
        {
            inE.CanExecute = ViewModel.IsDeleteCommandEnabled;
        }

        private void DeleteCommand_Executed(object inSender, ExecutedRoutedEventArgs inE)
        {
            ViewModel.DeleteCommand(SelectedItem);
        }

        private void DeactivateCommand_CanExecute(object inSender, CanExecuteRoutedEventArgs inE)
        {
            inE.CanExecute = ViewModel.IsDeactivateCommandEnabled;
        }

        private void DeactivateCommand_Executed(object inSender, ExecutedRoutedEventArgs inE)
        {
            // The same method serves both commands; true deactivates and false activates.
            ViewModel.DeActivateNode(SelectedItem, true);
        }

        private void ActivateCommand_CanExecute(object inSender, CanExecuteRoutedEventArgs inE)
        {
            inE.CanExecute = ViewModel.IsActivateCommandEnabled;
        }

        private void ActivateCommand_Executed(object inSender, ExecutedRoutedEventArgs inE)
        {
            ViewModel.DeActivateNode(SelectedItem, false);

        }
        #endregion //CommandLambdaDefinations

        #region DragDropRelated

        private void treeView_MouseMove(object sender, MouseEventArgs e)
        {
            // Marks every mouse move as handled so that it does not bubble further up.
            e.Handled = true;
        }

        void treeView_Drop(object sender, DragEventArgs e)
        {
            // Cleared at the start of every drop, including drops that move nothing.
            mIsDragging = false;

            // A drop moves something only while cutting is enabled and the drag ended with a Move
            // effect, as set in DragOver.
            if (ViewModel.IsCutCommandEnabled)
            {
                if (e.Effects == DragDropEffects.Move)
                { 
                    var targetPath = GetItemAtLocation(e.GetPosition(treeView));

                    // A dragged tree node is moved by the view model; any other payload is treated
                    // as an external item pasted onto the target node, which may be null.
                    if (e.Data.GetDataPresent(typeof(PathTreeViewItem)))
                    {
                        var source = (PathTreeViewItem)e.Data.GetData(typeof(PathTreeViewItem));
                        ViewModel.PasteItemOnDrop(source, targetPath);
                    }
                    else
                    {
                        SelectedItemPasted(targetPath);
                    }
                }
            }

            // The cut item is cleared after every drop, even a rejected one, so a later paste
            // cannot reuse it.
            ViewModel.ClearCuttedItem();

            e.Handled = true;
        }

        void treeView_DragOver(object sender, DragEventArgs e)
        {            
            // Sets the drop effect that Drop later checks; a position over no node passes null to
            // IsPasteAllowed.
            if (ViewModel.IsPasteAllowed(GetItemAtLocation(e.GetPosition(treeView))))
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            e.Handled = true;
        }

        private PathTreeViewItem GetItemAtLocation(System.Windows.Point location)
        {
            var hitTestResults = VisualTreeHelper.HitTest(treeView, location);

            // The hit test returns null over empty space, and the hit is used only if it is a
            // FrameworkElement.
            if (hitTestResults != null && hitTestResults.VisualHit is FrameworkElement)
            {
                //check if found item is a valid control of type treeViewItem
                //      yes,  - return
                //      else, run through the parent controls until we find a control of type TreeViewItem
                //              continue until referrence is null or when we find a control of type TreeViewItem     


                object element = hitTestResults.VisualHit as FrameworkElement;
                if (element == null)
                    return null;

                //first of we have to get it to a UiElement from the visual tree
                //if it's not a UiElement we can't get it's parent and this will end badly
                //eventually this can end in the following error: "Specified element is not a descendant of this TreeViewItem"
                UIElement visualTreeItem = VisualTreeHelper.GetParent(element as UIElement) as UIElement;

                //keep searching the parent until we have an TreeViewItem or the parent is null and we'll never going to find it
                while ((null != visualTreeItem) && !(visualTreeItem is PathTreeViewItem))
                {
                    visualTreeItem = VisualTreeHelper.GetParent(visualTreeItem) as UIElement;
                }

                //if it's not null and it's Visible (this is important actually!!!)
                //return us the TreeViewItem
                PathTreeViewItem item = visualTreeItem as PathTreeViewItem;
                // Visual children of collapsed nodes can still be hit, so only a visible item
                // counts as the target.
                if (item != null &&
                    item.IsVisible)
                {
                    return item;
                }
            }

            return null;
        }

        //Ensure if we click on any item with right click, that item gets selected,
        // so commands are run on proper item.
        void treeViewItem_MouseRightButtonDown(object sender,
                                               MouseButtonEventArgs e)
        {
            // Right-clicking empty space sets the selection to null, so commands then run with no
            // item.
            SelectedItem = GetItemAtLocation(e.GetPosition(treeView));
            if (SelectedItem != null)
            {
                SelectedItem.IsSelected = true;
                // Keeps the view model's GUID in step with the node selected by right-click.
                ViewModel.SelectedPathGuid = SelectedItem.PathGuid;
            }
            // Handling the event stops the click from reaching the default TreeViewItem handling
            // further along the route.
            e.Handled = true;
        }

        #endregion // DragDropRelated
    }

    public class PathOnEventArgs : EventArgs
    {
        public PathOnEventArgs(PathTreeViewItem item)
        {
            SelectedPathItem = item;
        }

        /// <summary>
        /// May be null when a drop or paste has no target node.
        /// </summary>
        public PathTreeViewItem SelectedPathItem { get; set; }
    }
}
