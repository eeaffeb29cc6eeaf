/*
 * Save dialog that connects an OpenSaveDialogViewModel to a path tree control and a list view
 * control. It forwards their selection, cut and paste events to the view model. The constructor
 * hands each control its sub view model and makes this window the owner of their sub-dialogs.
 * Saving, from the button or Enter in the name box, passes several guards before setting
 * DialogResult, notifying the view model and closing. Window placement and ribbon state are
 * restored on creation and saved on closing; F1 or the help command opens the save-dialog help
 * topic.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.LoadSaveDatabaseControl.ViewModels;
using Infragistics.Windows.Ribbon;
using SoftMaxPro.DynamicHelp;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for SaveDialog.xaml
    /// </summary>
    public partial class SaveDialog : XamRibbonWindow
    {
        public static RoutedCommand DialogHelp = new RoutedCommand();
        private OpenSaveDialogViewModel mViewModel;


        /// <summary>
        /// When pathSelectionDisabled is true, the path tree is disabled, so the target folder
        /// cannot be changed.
        /// </summary>
        public SaveDialog(OpenSaveDialogViewModel viewModel, Window owner, bool pathSelectionDisabled = false)
        {
            InitializeComponent();

            Owner = owner;
            // Name is the key SaveWindowLocation uses to store this window's placement.
            Name = "SaveDialog";
            mViewModel = viewModel;
            mViewModel.SubDialogOwner = this;
            DataContext = viewModel;

            PathViewControlObject.IsEnabled = !pathSelectionDisabled;
            PathViewControlObject.ViewModel = mViewModel.PathTreeViewModel;
            mViewModel.PathTreeViewModel.SubDialogOwner = this;

            ListViewControlObject.ViewModel = mViewModel.ListViewViewModel;
            mViewModel.ListViewViewModel.SubDialogOwner = this;

            // The bool returned by GetWindowLocation restores whether the ribbon was minimized.
            Ribbon.IsMinimized = Persistence.GetWindowLocation(this);
        }

        private void SaveWindowLocation()
        {
            // Position and size are truncated to whole numbers before they are stored.
            Persistence.SetLocationAndSize(Name, (int)Top, (int)Left, (int)Height, (int)Width, Ribbon.IsMinimized );
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // False tells the ShowDialog caller that nothing was saved.
            DialogResult = false;
            Close();
        }

        private void Button_SaveClick(object sender, RoutedEventArgs e)
        {
            // Each guard returns early and leaves the dialog open, so the user can correct the
            // problem. The guards are: being online, save being enabled, and no blocking existing
            // file.
            if (!mViewModel.IsOnline())
            {
                return;
            }

            if (!mViewModel.IsSaveEnabled)
            {
                return;
            }

            if (mViewModel == null )
                return;

            // A true result aborts the save; the dialog stays open.
            if (mViewModel.FileExistAlready(true))
            {
                return;
            }

            // DialogResult is set before OnSaveClicked runs, and the window closes only after the
            // view model has handled the save.
            DialogResult = true;
            mViewModel.OnSaveClicked();
            Close();
        }

        private void PathViewControlObject_OnSelectedPathChanged(object sender, PathOnEventArgs e)
        {
            mViewModel.OnSelectedPathChanged(e.SelectedPathItem);
        }

        private void OnListViewChanged(object sender, PropertyChangedEventArgs e)
        {
            // Null asks the view model to refresh without naming a specific item.
            mViewModel.UpdateItemView(null);
        }

        private void OnPasteItem(object sender, PropertyChangedEventArgs e)
        {
            mViewModel.PasteSelectedItem(null);
        }

        private void PathViewControlObject_OnPasteItem(object sender, PathOnEventArgs e)
        {
            // The path item from the event is the paste target; OnPasteItem passes null instead.
            mViewModel.PasteSelectedItem(e.SelectedPathItem);
        }

        private void ListViewControlObject_OnItemCut(object sender, ItemCutEventArgs e)
        {
            // The cut item is stored on the path tree view model, so a later paste onto a path can
            // move it.
            mViewModel.PathTreeViewModel.CopyPasteItem = e.SelectedItem;
        }

        private void TxtName_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same guarded save as the button, but only when a file name has been
            // typed.
            if (e.Key.Equals(Key.Return) && !string.IsNullOrEmpty(mViewModel.NewFileName))
            {
                Button_SaveClick(sender, new RoutedEventArgs());
            }
        }

        private void XamRibbonWindow_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close, whether by Save, Cancel or the window frame.
            SaveWindowLocation();
        }

        private void DialogHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {   
            NavigateToTopicIdInHelpFile();
        }
        

        private static void NavigateToTopicIdInHelpFile()
        {
            string topicId = GALRARIX.LoadSaveDatabaseControl.Properties.Resources.TopicIdSaveDialog;
            DynamicHelp.ShowHelpTopic(null, topicId);
        }

        private void XamRibbonWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }
    }

}
