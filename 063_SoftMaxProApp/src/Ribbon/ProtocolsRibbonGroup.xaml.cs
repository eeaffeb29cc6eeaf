/*
 * Drives the protocols ribbon group: a drop-down protocol manager menu, a dialog for protocol
 * folder locations, and an export of the active document's first note section in the share format.
 * One view model supplies both the group's data context and the context menu built from it.
 * Confirming the folder dialog rebuilds that menu from a new view model. Command bindings decide
 * availability from the selected document, the GxP plugin's menu, permission and connection state,
 * and guest access.
 */
using Infragistics.Windows.Ribbon;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Constants;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.SerializationModel;
using SoftMaxPro.ViewController.ViewModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GALRARIX.MovableControls;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for ProtocolsRibbonGroup.xaml
    /// </summary>
    public sealed partial class ProtocolsRibbonGroup
    {
        #region Fields

        /// <summary>
        /// Source of the protocol menu, whose CreateMenuItem result becomes ProtocolManager's
        /// DataContext; Dispose hands that menu back to the view model.
        /// </summary>
        private ProtocolManagerViewModel mProtocolManagerViewModel;
        #endregion


        #region CreateMyProtocolsItems Tree ContextMenu
        /// <summary>
        /// The view model must exist before InitializeComponent, and the menu is built only after
        /// the XAML elements exist. File-open results are forwarded to the main window.
        /// </summary>
        public ProtocolsRibbonGroup()
        {
            mProtocolManagerViewModel = new ProtocolManagerViewModel(ApplicationController.DocumentController);
            InitializeComponent();
            DataContext = mProtocolManagerViewModel;
            ProtocolManager.DataContext = mProtocolManagerViewModel.CreateMenuItem();
            mProtocolManagerViewModel.FileOpenResult += MProtocolManagerViewModel_FileOpenResult;
        }

        private void MProtocolManagerViewModel_FileOpenResult(object sender, FileSelection args)
        {
            SoftMaxProWindow.ShowOpenFileResult(args);
        }

        /// <summary>
        /// A fresh view model backs the dialog, and IsOkClicked is reset before showing it. Cancel
        /// returns without saving or rebuilding the menu. OK grants folder access to the
        /// application data folder, saves the configuration and rebuilds the menu.
        /// </summary>
        private void FoldersLocationClick(object sender, RoutedEventArgs e)
        {
            mProtocolManagerViewModel = new ProtocolManagerViewModel(ApplicationController.DocumentController);
            FolderLocation folderLocationWindow = new FolderLocation(mProtocolManagerViewModel);
            mProtocolManagerViewModel.IsOkClicked = false;
            folderLocationWindow.ShowDialog();
            folderLocationWindow.Dispose();
            if (!mProtocolManagerViewModel.IsOkClicked)
            {
                return;
            }
            DirectoryUtility.GiveAllUsersFullAccessToFolder(new DirectoryInfo(SMPConstants.GetSmpApplicationDataFolder()));
            mProtocolManagerViewModel.SaveDataToConfig();
            mProtocolManagerViewModel.FileOpenResult += MProtocolManagerViewModel_FileOpenResult;
            ProtocolManager.DataContext = mProtocolManagerViewModel.CreateMenuItem();
        }
        #endregion

        /// <summary>
        /// Exports only when the active document contains a note section; otherwise the user gets
        /// an error message.
        /// </summary>
        private void CommandBindingExportProtocolForSharingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Collection<SerializableBaseSectionData> simpleSectionDataList =  FindFirstNotesSectionInActiveDocument();
            if (simpleSectionDataList != null)
            {
                FileSelection fileSelection = SelectExportFileLocation();
                if (fileSelection != null)
                {
                    ApplicationController.DocumentController.SMPSerializer.ExportData(simpleSectionDataList,
                        SMPFileType.ShareFormat, fileSelection.FolderName, fileSelection.FileName, ExportOption.Raw, false, null, false);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(Properties.Resources.ExportForSharingErrorMessage, string.Empty, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Copies the whole selected document into serializable form, then returns the first note
        /// section in experiment and section order as a one-item collection. It returns null when
        /// no document is selected or no note section exists.
        /// </summary>
        private static Collection<SerializableBaseSectionData> FindFirstNotesSectionInActiveDocument()
        {
            IDocument document = ApplicationController.DocumentController.SelectedDocument;
            if (document != null)
            {
                SerializableDocumentData tempSerializableDocumentData = new SerializableDocumentData();
                SerializableDocument.CopyToSerializableProperties(document, tempSerializableDocumentData, SMPFileType.Result, string.Empty, false, true);
                foreach (var simpleExperimentSectionData in tempSerializableDocumentData.ExperimentList)
                {
                    foreach (var simpleSectionData in simpleExperimentSectionData.SectionList)
                    {
                        if (simpleSectionData is SerializableNoteSectionData)
                        {
                            return new Collection<SerializableBaseSectionData>() { simpleSectionData };
                        }
                    }
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// The filter has the shape "Shared Protocol files (*.ext)| *.ext" for the share-format
        /// extension. Only FileName is filled, and null is returned when the dialog yields no name.
        /// </summary>
        private static FileSelection SelectExportFileLocation()
        {
            string extension = DocumentController.GetExtensionForFileType(SMPFileType.ShareFormat);
            FileSelection fileSelection = null;
            
            string saveFileName = SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, string.Empty,
                            string.Empty,
                            string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} (*.{1})| *.{1}", "Shared Protocol files", extension),
                            true, string.Empty);

            if (!string.IsNullOrEmpty(saveFileName))
            {
                fileSelection = new FileSelection();
                fileSelection.FileName = saveFileName;
            }

            return fileSelection;
        }

        /// <summary>
        /// Export needs a selected document and is disabled whenever the GxP plugin shows its menu.
        /// </summary>
        private void CommandBindingExportProtocolForSharingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.DocumentController.SelectedDocument != null &&
                            !PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasGxPMenu;
        }

        /// <summary>
        /// Assumes the command came from a ButtonTool that has a ContextMenu. Closing it before
        /// reopening makes the bottom placement apply even if the menu was already open.
        /// </summary>
        private void CommandBindingProtocolManagerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ButtonTool button = e.OriginalSource as ButtonTool;
            ContextMenu contextMenu = button.ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.Placement = PlacementMode.Bottom;
            contextMenu.IsOpen = false;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so any of three cases enables the command: the GxP
        /// menu is absent; or the GxP menu is present with protocol-save permission while online;
        /// or guest permission is enabled.
        /// </summary>
        private void CommandBindingProtocolManagerCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !ApplicationController.DocumentController.GetGxpPlugin().HasGxPMenu ||
                           ApplicationController.DocumentController.GetGxpPlugin().HasGxPMenu &&
                           ApplicationController.DocumentController.GetGxpPlugin().HasUserPermission(SMPAdminPermissions.SaveProtocolFilesPermission) &&
                           EnumExtension.IsOnline(ApplicationController.DocumentController.GxPConnectionState) ||
                           ApplicationController.DocumentController.CommandController.IsGuestPermissionEnabled;
        }

        /// <summary>
        /// Passes the current menu to the view model's Dispose.
        /// </summary>
        internal void Dispose()
        {
            this.mProtocolManagerViewModel.Dispose(ProtocolManager.DataContext as ContextMenu);
        }
    }
}
