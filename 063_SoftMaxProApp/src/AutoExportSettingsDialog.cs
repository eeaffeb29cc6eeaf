/*
 * Edits the auto-export settings of a shared auto-save view model in a modal window placed over
 * the main window. The constructor syncs the view model's properties before binding it as the data
 * context. A folder-browse command writes the chosen folder's name and GUID back into the view
 * model. Dispose releases the dialog's option controls once. The AutoExport window creates this
 * dialog, shows it modally and then disposes it, in that order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using SoftMaxPro.ViewController;
using System.Windows.Interop;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for AutoExportSettingsDialog.xaml
    /// </summary>
    public sealed partial class AutoExportSettingsDialog
    {
        #region Fields

        /// <summary>
        /// The same instance the opening AutoExport window holds, so edits made here appear in that
        /// window without copying.
        /// </summary>
        private readonly AutoSaveViewModel mAutoSaveViewModel;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoExportSettingsDialog"/> class.
        /// </summary>
        public AutoExportSettingsDialog(AutoSaveViewModel autoSaveViewModel)
        {
            this.InitializeComponent();
            InitializeWindow();
            this.mAutoSaveViewModel = autoSaveViewModel;
            // Runs before DataContext is assigned, so the bindings attach only after the view
            // model's properties have been synced.
            this.mAutoSaveViewModel.SyncPropertiesToAutoSaveLocation();
            this.DataContext = autoSaveViewModel;

            //Update Context Sensitive help topic id
            CommonHelpViewModel.NewInstance(this).TopicId = Properties.Resources.TopicIdAutoExportProperties;

            // in GxPDataPersistence you cannot select from protocol root folder
            this.mProtocolFolder.IsEnabled = !((SoftMaxPro.IGxPOpenSave)SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.AutoSelect).IsGxP;
        }

        /// <summary>
        /// Set the position and owner of the AutoExportSettings dialog.
        /// </summary>
        private void InitializeWindow()
        {
            if (Application.Current != null)
            {
                // A window cannot own itself, so ownership is skipped when this dialog is the main
                // window.
                if (!ReferenceEquals(this, Application.Current.MainWindow))
                {
                    this.Owner = Application.Current.MainWindow;
                }
            }

            // CenterOwner depends on the Owner set above; without an owner the window is not
            // centred on anything.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Handles the folder browser dialog.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CommandBinding_ShowFolderBrowserDialog(object sender, ExecutedRoutedEventArgs e)
        {
            //Open Select Folder dialog box
            var currentUser = DocumentController.GetOpenSaveUser(null);
            // The current user is set on the auto-selected persistence before the folder picker
            // opens.
            SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.AutoSelect.User = currentUser;
            var folderName = this.mAutoSaveViewModel.SelectedFolderName;
            var folder =
                SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFolder(
                   this, folderName, Properties.Resources.AssignedFolder);

            // An empty name, such as when no folder is picked, leaves both assigned values
            // unchanged; name and GUID are always written together.
            if (!string.IsNullOrEmpty(folder.Item1))
            {
                this.mAutoSaveViewModel.AssignedFolderName = folder.Item1;
                this.mAutoSaveViewModel.AssignedFolderGuid = folder.Item2;
            }
        }

        #endregion

        /// <summary>
        /// Guards Dispose(bool) so the controls are disposed at most once.
        /// </summary>
        private bool disposed;

        public override void Dispose()
        {
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.mExportRaw.Dispose();
                    this.mExportReduced.Dispose();
                    this.mExportRawAndReduced.Dispose();
                    this.mProtocolFolder.Dispose();
                    this.mAssignFolder.Dispose();
                    this.mProtocolName.Dispose();
                    this.mAssignedName.Dispose();
                    this.mCreateNewFile.Dispose();
                    this.mOverwriteExistingFile.Dispose();
                    this.mAppendFile.Dispose();
                }
            }
            // Set outside the check, so the dialog is marked disposed on either path and later
            // calls do nothing.
            this.disposed = true;
        }
    }
}
