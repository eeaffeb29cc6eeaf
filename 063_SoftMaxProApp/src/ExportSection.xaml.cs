/*
 * Shows an export options dialog driven by the given ExportOptionsViewModel, which serves as its
 * data context and supplies the project tree. The Browse command is enabled only while the view
 * model validates the chosen options. Running it opens a save-file dialog whose filter depends on
 * the selected export type. It then writes the chosen file name and folder back into the view
 * model, tells the view model a file was selected and closes the window. Dispose releases the base
 * window first, then the tree and the other controls.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using System.Globalization;
using SoftMaxPro.ViewController;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Utilities;
using SoftMaxPro.Enums;
using SoftMaxPro.Constants;

namespace SoftMaxProApp {
    /// <summary>
    /// Provides logic to drive the UI behavior of the Export section window
    /// </summary>
    public sealed partial class ExportOptionsDialog : CustomizableWindow {
        /// <summary>
        /// The exportOptionsViewModel
        /// </summary>
        private readonly ExportOptionsViewModel exportOptionsViewModel = null;

        /// <summary>
        /// Creates a new instance of ExportOptionsDialog
        /// </summary>
        /// <param name="optionsViewModel"></param>
        public ExportOptionsDialog( ExportOptionsViewModel optionsViewModel) {
            InitializeComponent();

            InitializeWindowProperties();

            exportOptionsViewModel = optionsViewModel;
            // From here on, bindings in the window resolve against the view model that was passed
            // in.
            this.DataContext = exportOptionsViewModel;
            // Bind tree nodes with the window control
            this.projectTree.RootNodeModel = exportOptionsViewModel.PopulateTreeView();

            CommonHelpViewModel commonHelpViewModel = CommonHelpViewModel.NewInstance(this);
            // Attaches this dialog's help topic through a help view model tied to this window.
            commonHelpViewModel.TopicId = Properties.Resources.TopicIdExportSectionDialog;

            // The refresh runs last, after the data context and tree root are in place.
            exportOptionsViewModel.RefreshUi();
        }

        //during design mode, there is no current application
        private void InitializeWindowProperties() {
            // Comparing against MainWindow keeps the main window from being made its own owner.
            if (Application.Current != null && this != Application.Current.MainWindow) {
                Owner = Application.Current.MainWindow;
            }
        }

        private void CommandBinding_Browse(object sender, ExecutedRoutedEventArgs e) {
            // Order matters: the file dialog is shown first, and the export runs and the window
            // closes only if a name was chosen and the options still validate.
            if (SelectFileNameToExport() && exportOptionsViewModel != null && exportOptionsViewModel.ValidateExportOption()) {
                exportOptionsViewModel.ExportFileSelected();
                this.Close();
            }
        }

        private void CommandBinding_BrowseCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // CanExecute simply mirrors the view model's validation, so Browse is disabled while
            // the options are invalid.
            if (exportOptionsViewModel != null && exportOptionsViewModel.ValidateExportOption()) {
                e.CanExecute = true;
            }
            else {
                e.CanExecute = false;
            }
        }

        private bool SelectFileNameToExport() {
            // The dialog starts in the last export folder, or in the user's Personal folder with a
            // trailing backslash when none is stored.
            string fileName = string.IsNullOrEmpty(exportOptionsViewModel.SelectedExportFolder)  ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" : exportOptionsViewModel.SelectedExportFolder;
            string filter = string.Empty;
            SMPFileType fileType = exportOptionsViewModel.SelectedFileExtension();
            // Excel and Text share a two-entry filter: the first entry uses the selected type's
            // extension and the second uses the DataTable extension. SMPP and every other type get
            // a single entry.
            switch (fileType) {
                case SMPFileType.Excel:
                case SMPFileType.Text:
                    filter = string.Format(CultureInfo.InvariantCulture, "Text files (*.{0})| *.{0}|Excel files (*.{1})| *.{1}", DocumentController.GetExtensionForFileType(fileType), DocumentController.GetExtensionForFileType(SMPFileType.DataTable));
                    break;

                case SMPFileType.SMPP: 
                    filter = string.Format(CultureInfo.InvariantCulture, "Shared Protocol files (*.{0})| *.{0}", DocumentController.GetExtensionForFileType(fileType));
                    break;

                default:
                    filter = string.Format(CultureInfo.InvariantCulture, "XML files (*.{0})| *.{0}", DocumentController.GetExtensionForFileType(fileType));
                    break;
            }

            // An empty or null result means no file was chosen, and the method falls through to
            // return false.
            string generatedfileName = OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, exportOptionsViewModel.FileName, fileName, filter, true, string.Empty);

            if (!string.IsNullOrEmpty(generatedfileName)) {
                FileSelection currSelection = new FileSelection();
                currSelection.FileType = fileType;
                currSelection.FileName = generatedfileName;
                // Index 0 keeps the selected type's extension, and any other index switches to
                // DataTable. For example, Text with the second entry chosen ends in the DataTable
                // extension.
                int index = OpenSaveDialogHelper.DataPersistence.Filebased.GetFilterIndex(filter, generatedfileName);
                // For the second option of Excel and Text we need to ensure we have the right file extension
                var fileExtension = GetFileExtension(index == 0 ? fileType : SMPFileType.DataTable);
                // The extension is stripped and then appended again, so SelectedFileName carries
                // the extension of the filter entry that was actually chosen.
                currSelection.FileName = ExportOptionsViewModel.StripFileExtension(currSelection.FileName, fileExtension);
                exportOptionsViewModel.SelectedFileName = currSelection.FileName + GetFileExtension(index == 0 ? fileType : SMPFileType.DataTable);
                try {
                    // If extracting the folder throws, automated runs rethrow to the caller, while
                    // interactive runs show the message and return false.
                    exportOptionsViewModel.SelectedExportFolder = System.IO.Path.GetDirectoryName(generatedfileName);
                    return true;
                } catch (Exception e) {
                    if (exportOptionsViewModel.IsAutomated) {
                        throw;
                    }
                    else
                    {
                        MessageBox.Show(e.Message, Properties.Resources.GraphError, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                }

            }

            // Reached when the file dialog returns no name or when the folder lookup failed in
            // interactive mode.
            return false;
        }
 
        /// <summary>
        /// Builds the extension with a leading dot, ready to append to a bare file name.
        /// </summary>
        private static string GetFileExtension(SMPFileType fileType) {
            return string.Concat(".", DocumentController.GetExtensionForFileType(fileType));
        }

        /// <summary>
        /// Clean the object which are they are no more using
        /// </summary>
        public override void Dispose() {
            // Disposes the base window first, then the project tree, then the six m-prefixed
            // members.
            base.Dispose();
            this.projectTree.Dispose();
            mRaw.Dispose();
            mReduced.Dispose();
            mBoth.Dispose();
            mColumns.Dispose();
            mXml.Dispose();
            mPlate.Dispose();
        }

    }

}
