/*
 * Code-behind for a WPF list of DocumentViewItem entries, where routed command handlers decide
 * whether rename, delete, cut, paste and unlock are enabled and then call the view model. Enabling
 * checks the view model's online state, its permissions and usually whether the selected item is
 * locked. The ViewModel setter must run before any command handler, because every CanExecute
 * handler that gets past the selection check reads mViewModel. A cut stores the item in the view
 * model's CopyPasteItem, which is what enables paste; paste itself moves nothing here but raises
 * OnPasteItem for a listener to act on. Each executed handler that passes its guards ends by
 * raising OnViewChanged with "ViewChanged".
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.LoadSaveDatabaseControl.ViewModels;
using SoftMaxPro;
using MouseEventHandler = System.Windows.Forms.MouseEventHandler;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for ListViewControl.xaml
    /// </summary>
    public partial class ListViewControl : UserControl
    {
        #region Class Members

        ListViewControlViewModel mViewModel;
        internal ListViewControlViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }

            set
            {
                mViewModel = value;
                // Setting DataContext makes the new view model the binding source for the XAML;
                // assigning only the field would leave bindings on the previous object.
                DataContext = mViewModel;
            }
        }

        /// <summary>
        /// Gets the <see cref="DocumentViewItem"/> that is selected.
        /// If no <see cref="DocumentViewItem"/> is selected is returns <value>null</value>.
        /// </summary>
        public DocumentViewItem SelectedItem 
        {
            // Read from the list's own selection, not from the view model's SelectedItem; a
            // non-DocumentViewItem selection also yields null.
            get { return listView.SelectedItem as DocumentViewItem; }
        }

        /// <summary>
        /// Event that notifies a <see cref="DocumentViewItem"/> has changed.
        /// </summary>
        /// <remarks>
        /// <b>This event is raised on the UI thread.</b>
        /// </remarks>
        public event EventHandler<PropertyChangedEventArgs> OnViewChanged;

        bool mIsDragging;

        #endregion // Class Members

        /// <summary>
        /// Instantiate a new instance of the ListViewControl class.
        /// </summary>
        public ListViewControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised to notify the main state has been changed.
        /// </summary>
        /// <param name="value">A const string that identifies the property that has changed.</param>
        void ViewChanged(string value)
        {
            if (OnViewChanged != null)
                OnViewChanged(this, new PropertyChangedEventArgs(value));
        }

        #region Cut and Paste Events

        public event EventHandler<ItemCutEventArgs> OnCutItem;

        void ItemCut(DocumentViewItem value)
        {
            // The view model is updated before listeners are told, so PasteDocument_CanExecute
            // sees a non-null CopyPasteItem and enables paste.
            mViewModel.CopyPasteItem = value;

            if (OnCutItem != null)
                OnCutItem(this, new ItemCutEventArgs(value));
        }

        public event EventHandler<PropertyChangedEventArgs> OnPasteItem;

        void ItemPaste(string value)
        {
            if (OnPasteItem != null)
                OnPasteItem(this, new PropertyChangedEventArgs(value));
        }

        #endregion

        #region Commands

        void RenameDocument_CanExecute(object inSender, CanExecuteRoutedEventArgs inArgs)
        {
            // Returning early leaves CanExecute at its default of false, so the command is
            // disabled with no selection or when offline; the other CanExecute handlers use the
            // same pattern.
            if (SelectedItem == null)
                return;

            if (!mViewModel.IsOnline)
                return;

            // For example, with Rename permission on a locked item the result is false, and
            // without the permission it is false whatever the lock state.
            inArgs.CanExecute = (mViewModel.HasPermission(FileFolderPermissions.Rename) &&
                         !SelectedItem.IsLocked);
        }

        void RenameDocument_Executed(object inSender, ExecutedRoutedEventArgs inArgs)
        {
            if (SelectedItem == null)
                return;

            mViewModel.RenameDocument(SelectedItem);

            ViewChanged("ViewChanged");
        }

        void DeleteDocument_CanExecute(object inSender, CanExecuteRoutedEventArgs inE)
        {
            if (SelectedItem == null)
                return;

            if (!mViewModel.IsOnline)
                return;

            inE.CanExecute = (mViewModel.HasPermission(FileFolderPermissions.Delete) &&
                         !SelectedItem.IsLocked);
        }

        void DeleteDocument_Executed(object inSender, ExecutedRoutedEventArgs inArgs)
        {
            if (SelectedItem == null)
                return;

            // After a successful delete the selection moves to the first remaining item, or is
            // cleared with -1 when the list is empty; a failed delete keeps the current selection,
            // and ViewChanged is raised in both cases.
            if (mViewModel.DeleteDocument(SelectedItem))
                listView.SelectedIndex = listView.HasItems ? 0 : -1;

            ViewChanged("ViewChanged");
        }

        void CutDocument_CanExecute(object inSender, CanExecuteRoutedEventArgs inArgs)
        {
            if (SelectedItem == null)
                return;

            if (!mViewModel.IsOnline)
                return;

            inArgs.CanExecute = (mViewModel.HasPermission(FileFolderPermissions.Move) &&
                         !SelectedItem.IsLocked);
        }

        void CutDocument_Executed(object inSender, ExecutedRoutedEventArgs inArgs)
        {
            if (SelectedItem == null)
                return;

            mViewModel.CutDocument(SelectedItem);

            // ItemCut records the item as CopyPasteItem and raises OnCutItem after the view model
            // has processed the cut.
            ItemCut(SelectedItem);

            ViewChanged("ViewChanged");
        }

        void PasteDocument_CanExecute(object inSender, CanExecuteRoutedEventArgs inArgs)
        {
            // Paste does not need a list selection; Move permission plus a pending cut item is
            // enough.
            if (!mViewModel.IsOnline)
                return;

            inArgs.CanExecute = (mViewModel.HasPermission(FileFolderPermissions.Move) &&
                                 mViewModel.CopyPasteItem != null);
        }

        void PasteDocument_Executed(object inSender, ExecutedRoutedEventArgs inArgs)
        {
            // The paste target and the move are left to OnPasteItem subscribers; "PasteDocument"
            // is only the name carried in the event args.
            ItemPaste("PasteDocument");

            ViewChanged("ViewChanged");
        }

        void UnlockDocument_CanExecute(object inSender, CanExecuteRoutedEventArgs inArgs)
        {
            if (!mViewModel.IsOnline)
                return;

            // Unlock is judged from the view model's SelectedItem rather than the list's, and is
            // enabled only when that item exists and is locked.
            inArgs.CanExecute = (mViewModel.HasPermission(FileFolderPermissions.Unlock) &&
                                 (mViewModel.SelectedItem != null));
            // This null check keeps IsLocked from being read on a missing item once CanExecute is
            // already false.
            if (mViewModel.SelectedItem != null)
                inArgs.CanExecute = inArgs.CanExecute && mViewModel.SelectedItem.IsLocked;
        }

        void UnlockDocument_Executed(object inSender, ExecutedRoutedEventArgs inArgs)
        {
            if (SelectedItem == null)
                return;
            // Executing on an unlocked item does nothing, so ViewChanged is not raised then.
            if (!SelectedItem.IsLocked)
                return;

            mViewModel.UnlockDocument(SelectedItem);

            ViewChanged("ViewChanged");
        }
        #endregion // Commands

        /// <summary>
        /// Raised to notify the selected item has changed.
        /// </summary>
        /// <remarks>
        /// <b>This event is raised on the UI thread.</b>
        /// </remarks>
        public event EventHandler<PropertyChangedEventArgs> OnSelectedItemChanged;

        /// <summary>
        /// Raised when the selection in the list changes.
        /// </summary>
        /// <param name="inSender"></param>
        /// <param name="inE"></param>
        void ListView_OnSelectionChanged(object inSender, SelectionChangedEventArgs inE)
        {
            if (OnSelectedItemChanged != null)
                OnSelectedItemChanged(this, new PropertyChangedEventArgs("SelectedItem"));
        }

        void ListView_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Marking the move handled stops it from bubbling to parent elements.
            e.Handled = true;
        }

        void ListView_OnPreviewMouseRightButtonDown(object sender,
                                MouseButtonEventArgs e)
        {
            // Focusing the list before the right-click is handled makes it the focus target from
            // which routed commands start.
            listView.Focus();
        }

        void ListView_OnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // All of P, either Ctrl and either Shift must be down; for example
            // LeftCtrl+RightShift+P passes, while Ctrl+P alone returns here.
            if (!keyEventArgs.KeyboardDevice.IsKeyDown(Key.P))
                return;
            if (!keyEventArgs.KeyboardDevice.IsKeyDown(Key.LeftCtrl) && !keyEventArgs.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                return;
            if (!keyEventArgs.KeyboardDevice.IsKeyDown(Key.LeftShift) && !keyEventArgs.KeyboardDevice.IsKeyDown(Key.RightShift))
                return;
            if (SelectedItem == null)
                return;

            // The parent is looked up by the selected item's ParentGuid, and its name is shown in
            // a message box.
            string parentLabel = mViewModel.GetParentDocumentName(SelectedItem.ParentGuid);
            MessageBox.Show(@"Parent Document Name: "+parentLabel);
        }
    }

    /// <summary>
    /// Carries the cut item as a plain object, so subscribers must cast it back to
    /// DocumentViewItem.
    /// </summary>
    public class ItemCutEventArgs : EventArgs
    {
        public ItemCutEventArgs(object item)
        {
            SelectedItem = item;
        }

        public object SelectedItem { get; set; }
    }
}
