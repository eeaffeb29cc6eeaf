/*
 * Runs a dialog for importing legacy files into the database persistence. The user picks a source,
 * previews the files found, removes unwanted ones, picks a destination folder and starts the
 * import, whose results open in a second dialog. Most of the work goes to
 * ImportLegacyFilesViewModel, while the code-behind supplies the persistence objects, the document
 * controller, the wait cursor and the window geometry. The constructor marks the database
 * persistence as GxP, and closing stores the window rectangle that loading reads back.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Enums;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for ImportLegacyFilesDialog.xaml
    /// </summary>
    public partial class ImportLegacyFilesDialog
    {
        #region private member variables

        private ImportLegacyFilesViewModel mViewModel;

        #endregion

        public ImportLegacyFilesDialog(ImportLegacyFilesViewModel viewModel)
        {
            InitializeComponent();

            DataContext = mViewModel = viewModel;
            mViewModel.Owner = this;

            CommonHelpViewModel.NewInstance(this).TopicId = SoftMaxProApp.Properties.Resources.TopicIdImportLegacyFilesDialog;

            ((SoftMaxPro.IGxPOpenSave)OpenSaveDialogHelper.DataPersistence.Database).IsGxP = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Imports with both the database and the file-based persistence, then shows the
            // imported and not-imported lists modally over this dialog.
            mViewModel.ImportSelectedFiles(OpenSaveDialogHelper.DataPersistence.Database, OpenSaveDialogHelper.DataPersistence.Filebased, ApplicationController.DocumentController);
            ImportLegacyResultDialog dlg = new ImportLegacyResultDialog(new ImportLegacyResultViewModel(mViewModel.ImportedFiles, mViewModel.NotImportedFiles));
            dlg.Owner = this;
            dlg.ShowDialog();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Only a confirmed source choice triggers the preview under a wait cursor. The list is
            // refreshed and the cursor reset in both cases, so NormalCursor also runs when no wait
            // cursor was set.
            if (mViewModel.BrowseForSource())
            {
                WaitCursor();
                mViewModel.UpdateFilePreview();
            }
            FileList.Items?.Refresh();
            NormalCursor();
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            // Only sets the view model's cancel flag; no other step is taken here to stop the
            // preview.
            mViewModel.CancelPreview = true;
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // When the GxP service check fails, no folder picker is shown and the destination
            // stays as it was.
            if (!ApplicationController.DocumentController.CanPerformGxPServiceAction(true))
            {
                return;
            }
            // The open/save user is set on the database persistence before GetFolder is called,
            // which receives the current destination folder id as a string and the import title.
            OpenSaveDialogHelper.DataPersistence.Database.User = DocumentController.GetOpenSaveUser(null);
            mViewModel.SetDestination(OpenSaveDialogHelper.DataPersistence.Database.GetFolder(Owner, mViewModel.DestinationFolderGuid.ToString(),
                Properties.Resources.ImportLegacyTitle));
        }

        private void WaitCursor()
        {
            ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Wait);
        }

        private void NormalCursor()
        {
            ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            WaitCursor();
            mViewModel.RemoveItems(FileList.SelectedItems);
            FileList.Items.Refresh();
            NormalCursor();
        }

        #region event handling

        private void XamRibbonWindow_Closing(object sender, CancelEventArgs e)
        {
            // The result is true only when both import result lists are set, whichever button
            // closed the window.
            DialogResult = mViewModel.ImportedFiles != null && mViewModel.NotImportedFiles != null;
            // Left, Top, Width and Height are truncated to integers for storage.
            mViewModel.SaveWindowCoordinates(new Rectangle((int)Left, (int)Top, (int)Width, (int)Height));
        }

        private void XamRibbonWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Rectangle coord = mViewModel.SetWindowCoordinates();
            Top = coord.Top;
            Left = coord.Left;
            // Saved sizes of 200 or less fall back to defaults. A stored 150 x 180 opens as 500 x
            // 400, while 800 x 600 is kept.
            Width = coord.Width > 200 ? coord.Width : 500;
            Height = coord.Height > 200 ? coord.Height : 400;
        }
        
        #endregion

        #region UI-management

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The reader selector is shown only for the four legacy file types listed here and is
            // collapsed for any other type.
            bool visibility = (mViewModel.ImportLegacyDocumentType.FileType == SMPFileType.ExAssayFile || mViewModel.ImportLegacyDocumentType.FileType == SMPFileType.NPXFile || mViewModel.ImportLegacyDocumentType.FileType == SMPFileType.FmaxFile || mViewModel.ImportLegacyDocumentType.FileType == SMPFileType.AutoMateFile);
            ReaderLabel.Visibility = visibility ? Visibility.Visible : Visibility.Collapsed;
            SelectedReaderCombo.Visibility = visibility ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion
    }
}
