/*
 * Connects the main window to the document controller for opening and saving files, locking the
 * session, recovering auto-saved work at startup, and showing messages. Open and save requests
 * build filter entries from the GxP plugin, show a file-based or database dialog, remember the
 * chosen folder and reject names of 256 or more characters. Startup queues auto-save recovery on
 * the dispatcher, then opens a command-line file, a reader default protocol, or a new document.
 * Every open result passes through ShowOpenFileResult, which turns it into a message through
 * NotifyOrConfirm, the single place where notifications become message boxes or modeless dialogs.
 */
using Infragistics.Windows.Controls;
using Infragistics.Windows.Ribbon;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.PlateControl;
using GALRARIX.PluginManager;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Constants;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;
using SoftMaxPro.Logger;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxProApp.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GALRARIX.ExceptionLogging;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
    /// <summary>
    /// The main window for SoftMax Pro application.
    /// </summary>
    public sealed partial class SoftMaxProWindow : XamRibbonWindow, IUser, ISectionImageProvider
    {
        #region Event Handlers

        /// <summary>
        /// Reports the outcome of an open attempt, and returns quietly when there is no selection
        /// or the controller gives back no resource key. The message is formatted per result: a
        /// tamper failure uses no arguments and also writes an audit entry naming the altered file;
        /// the two data-limit results pass the file name, then the reader name twice, as {0}, {1}
        /// and {2}; every other result passes only the file name.
        /// </summary>
        public static void ShowOpenFileResult(FileSelection fileSelection)
        {
            if (fileSelection == null) return;

            string resourceKey = ApplicationController.ApplicationController.DocumentController.ShowOpenFileResult(fileSelection);

            if (String.IsNullOrEmpty(resourceKey)) return;

            string caption = ResourceHelper.GetString("SoftMaxPro");
            string messageText;

            if (fileSelection.FileOperationResult == FileOperationResult.TamperCheckFailed)
            {
                // The tamper message takes no file name, so the file is recorded only in the audit
                // entry below.
                messageText = string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString(resourceKey));

                ApplicationController.ApplicationController.DocumentController.AuditLog.Audit(new FileAlteredOrModifiedAuditMessage(
                    ApplicationController.ApplicationController.DocumentController.SelectedDocument, GetFileNameString(new FileInfo(fileSelection.FileName))));
            }
            else if(fileSelection.FileOperationResult == FileOperationResult.OverInMemoryDataLimit)
            {
                messageText = string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString(resourceKey), GetFileNameString(new FileInfo(fileSelection.FileName)), fileSelection.ReaderName, fileSelection.ReaderName);
            }
            else if (fileSelection.FileOperationResult == FileOperationResult.OverMaxTimepointsLimit)
            {
                messageText = string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString(resourceKey), GetFileNameString(new FileInfo(fileSelection.FileName)), fileSelection.ReaderName, fileSelection.ReaderName);
            }
            else
            {
                //User already knows the file that was opened.  Show the result.
                messageText = string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString(resourceKey), GetFileNameString(new FileInfo(fileSelection.FileName)));
            }

            // The notification only offers OK, so the response from NotifyOrConfirm is ignored.
            NotificationParameters notificationArgs = new NotificationParameters(ConfirmationOption.Ok) { MessageText = messageText, Caption = caption };

            ApplicationController.ApplicationController.DocumentController.User.NotifyOrConfirm(notificationArgs);
        }

        /// <summary>
        /// Numbers recent-file entries from one for display, so index 0 and "plate.spr" give "1 .
        /// plate.spr".
        /// </summary>
        static string GetRecentFileButtonContent(int zeroBasedPositionIndex, string fileName)
        {
            return ((zeroBasedPositionIndex + 1).ToString(CultureInfo.InvariantCulture)) + " . " + fileName;
        }

        /// <summary>
        /// This and the two helpers below treat a modifier as held when either the left or the
        /// right key is down.
        /// </summary>
        static bool IsCtrlKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftCtrl) || keyBoardDevice.IsKeyDown(Key.RightCtrl);
        }

        static bool IsShiftKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftShift) || keyBoardDevice.IsKeyDown(Key.RightShift);
        }

        static bool IsAltKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftAlt) || keyBoardDevice.IsKeyDown(Key.RightAlt);
        }

        /// <summary>
        /// Renaming the experiment takes priority when the experiment node itself is selected;
        /// otherwise a rename happens only when the command controller reports one document and
        /// exactly one section selected, and the section is present. If neither holds, the command
        /// does nothing.
        /// </summary>
        void CommandBindingRenameSection(Object sender, ExecutedRoutedEventArgs e)
        {
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument != null &&
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment != null
                && ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.IsSelected)
            {
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.Rename();
            }
            else if (ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                // The null checks are repeated here because the outer condition comes from the
                // command controller, not from the document objects themselves.
                if (ApplicationController.ApplicationController.DocumentController.SelectedDocument != null &&
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment != null
                    && ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection != null)
                {
                    ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.Rename();
                }
            }
        }

        /// <summary>
        /// Enabling is delegated entirely to the command controller, so the ribbon and the shortcut
        /// agree on when rename is allowed.
        /// </summary>
        void CommandBindingRenameSectionCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.CanRenameSelectedSection;
        }

        #endregion Event Handlers

        /// <summary>
        /// Blocks the window until the GxP plugin reports a successful unlock. The auto-logoff
        /// handler is detached while locked so a second lock cannot be raised on top of this one,
        /// and it is restarted only after the loop exits.
        /// </summary>
        void LockSession()
        {
            IsEnabled = false;

            if (mIdleTimeout > 0)
            {
                SmpAutoLogOffHelper.MakeAutoLogOffEvent -= SmpAutoLogOffHelper_MakeAutoLogOffEvent;
            }

            LockReturnStatus status = LockReturnStatus.UnknownError;

            // Lock is called again after every failed attempt, so a stop request or a refused
            // close brings the lock dialog back instead of unlocking.
            while (status != LockReturnStatus.Success)
            {
                // Sampled before each Lock call so the plugin knows whether a read or workflow is
                // running when it shows the dialog.
                Boolean readInProgress= ReadInProgress;
                status = mGxPPlugin.Lock(readInProgress);

                // The user asked to stop the instrument from the lock dialog; after the prompt the
                // loop locks again whatever the answer.
                if (status == LockReturnStatus.StopInstrument)
                {
                    HandleLockSessionStopInstrument();
                }
                else if (status == LockReturnStatus.UnknownError)  //Close No Save
                {
                    // Sampled again because the state may have changed while the lock dialog was
                    // open.
                    readInProgress = ReadInProgress;
                    Boolean dirtyDocuments = ApplicationController.ApplicationController.DocumentController.HasDirtyDocuments();

                    // Closing is refused while a read runs or any document has unsaved changes;
                    // the user is told why and the loop shows the lock dialog again.
                    if (readInProgress)
                    {
                        MessageBox.Show(Properties.Resources.CloseOnReadMessage, Properties.Resources.SoftMaxPro, MessageBoxButton.OK);
                    }
                    else if (dirtyDocuments)
                    {
                        MessageBox.Show(Properties.Resources.CloseOnDirtyDocumentsMessage, Properties.Resources.SoftMaxPro, MessageBoxButton.OK);
                    }
                    else
                    {
                        //audit log the message
                        ApplicationController.ApplicationController.DocumentController.AuditLog.Audit(new CloseOnLockDialogAuditMessage());

                        // Reached only when no document is dirty, so this step closes the open
                        // documents.
                        ApplicationController.ApplicationController.DocumentController.SaveDirtyDocumentsAndCloseDocuments();
                        // The quick access toolbar layout is persisted before exiting because
                        // Environment.Exit skips the normal window shutdown.
                        QuickAccessToolbarController.SaveQuickAccessToolbarContent(Ribbon.QuickAccessToolbar);
                        // The session is logged off explicitly for the same reason, before the
                        // process ends.
                        mGxPPlugin.LogOff(mGxPPlugin.GetSessionId(), false);

                        SmpLogger.Trace(TraceEventId.Operational, "[SoftMaxPro] Application exiting\r\n\r\n", "");
                        Environment.Exit(Environment.ExitCode);
                    }
                }
            }

            // Restarts idle monitoring only when an idle timeout is configured, matching the
            // earlier unsubscribe.
            if (mIdleTimeout > 0)
            {
                StartAutoLogoffWatcher();
            }
            IsEnabled = true;
        }

        /// <summary>
        /// True when either an automation workflow or a plate read is active; both count as
        /// instrument activity for locking and closing.
        /// </summary>
        Boolean ReadInProgress
        {
            get { return (ApplicationController.ApplicationController.DocumentController.ApplicationServiceProvider.WorkflowAudit.WorkflowIsRunning() ||
                        ApplicationController.ApplicationController.DocumentController.ReadController.ReadIsInProgress()); }
        }

        /// <summary>
        /// On Yes, a running workflow is stopped through the workflow service, otherwise the plain
        /// read is stopped. On No nothing happens, and the caller shows the lock dialog again.
        /// </summary>
        static void HandleLockSessionStopInstrument()
        {
            if (MessageBox.Show(Properties.Resources.StopInstrumentRead, Properties.Resources.SoftMaxPro, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                if (ApplicationController.ApplicationController.DocumentController.ApplicationServiceProvider.WorkflowAudit.WorkflowIsRunning())
                {
                    ApplicationController.ApplicationController.DocumentController.ApplicationServiceProvider.WorkflowAudit.StopWorkflow();
                }
                else
                {
                    ApplicationController.ApplicationController.DocumentController.StopRead();
                }
            }
        }

        /// <summary>
        /// Displays a save file dialog to get a file name including its path.  
        /// </summary>
        /// <param name="filterString">The filter for the file type.</param>
        /// <param name="fileName">The file name including it's path. This parameter is passed uninitialized. Returns Empty string on user cancel, otherwise, this is the full filename for saving.</param>
        /// <param name="initialFileName">This is the file name when the save file dialog is opened. Default value is null. The default value is used for specific Save Multi command calls.</param>
        /// <param name="initialDirectory">This is the directory name when the save file dialog is opened. Default value is null. The default value is used for specific Save Multi command calls.</param>
        /// <returns>True on successfully getting a file name. False if the operation is cancelled or an error occurred.</returns>
        /// <remarks>
        /// International notes:  For consistency, all resource specific to SoftMaxPro go in the SoftMaxProApp folder/project and all global resources go in the CommonWpfLibrary.  Keep in mind foreign language translations
        /// and we must keep the strings consistent for this form and for the rest of the product</remarks>
        public bool GetSaveFileName(string filterString, out string fileName, string initialFileName = null, string initialDirectory = null)
        {
            // The dialog helper returns an empty string when the user cancels, which becomes the
            // false result below.
            fileName = OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(this, initialFileName, initialDirectory, filterString, true, string.Empty);

            return !string.IsNullOrEmpty(fileName);
        }

        /// <summary>
        /// Get the file name and pass back additional information.
        /// </summary>
        public FileSelection GetFileSelection(string initialDirectory, string filterString)
        {
            // Falls back to the user's documents folder when no directory is given or it no longer
            // exists, so the dialog never opens on a missing path.
            string initialDir = string.IsNullOrEmpty(initialDirectory) || !Directory.Exists(initialDirectory) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : initialDirectory;

            // Opens in open mode (false) on the file-based store, whatever data store is selected.
            string fileName = OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(this, string.Empty, initialDir, filterString, false, string.Empty);

            if (!string.IsNullOrEmpty(fileName))
            {
                // The filter index is worked out from the chosen name, so callers know which file
                // type the user picked.
                FileSelection returnValue = new FileSelection { FileName = fileName, SelectedFilterIndex = OpenSaveDialogHelper.DataPersistence.Filebased.GetFilterIndex(filterString, fileName) };

                // Names of 256 characters or more are dropped and the method returns null, the
                // same as a cancel.
                if (returnValue.FileName.Length < 256)
                {
                    return returnValue;
                }
            }

            return null;
        }

        /// <summary>
        /// This is the function used to show a save dialog with a specified file type.
        /// </summary>
        /// <param name="fileAccess">Indicates whether we are opening a file or saving a file.</param>
        public FileSelection GetProtocolFileName(FileAccess fileAccess)
        {
            return GetProtocolOrDataFileName(fileAccess, SMPFileType.Protocol);
        }

        /// <summary>
        /// This is the function used to show a save dialog with a specified file type.
        /// </summary>
        /// <param name="fileAccess">Indicates whether we are opening a file or saving a file.</param>
        /// <returns>Structure containing properties and methods to save or open a file.</returns>
        public FileSelection GetDataFileName(FileAccess fileAccess, string defaultDirectoryName, string defaultFileName)
        {
            return GetProtocolOrDataFileName(fileAccess, SMPFileType.SoftMaxProExport, defaultDirectoryName, defaultFileName);
        }

        /// <summary>
        /// Protocol requests start in the folder last used for the same direction (open or save)
        /// and offer no default file name.
        /// </summary>
        FileSelection GetProtocolOrDataFileName(FileAccess fileAccess, SMPFileType defaultFileType)
        {
            return GetProtocolOrDataFileName(fileAccess, defaultFileType, GetLastOpenOrSaveFolder(fileAccess), null);
        }

        /// <summary>
        /// Open and save keep separate remembered folders, so saving elsewhere does not move the
        /// next open dialog.
        /// </summary>
        static string GetLastOpenOrSaveFolder(FileAccess fileAccess)
        {
            return (fileAccess == FileAccess.Read) ? ApplicationController.ApplicationController.DocumentController.LastOpenFolder : ApplicationController.ApplicationController.DocumentController.LastSaveFolder;
        }
  
        static void SetLastOpenOrSaveFolder(FileAccess fileAccess, string folder)
        {
            if (fileAccess == FileAccess.Read)
            {

                ApplicationController.ApplicationController.DocumentController.LastOpenFolder = folder;
            }
            else
            {

                ApplicationController.ApplicationController.DocumentController.LastSaveFolder = folder;
            }
        }
        #region Internal Methods

        /// <summary>
        /// Returns an empty name when the plugin has no GxP menu; otherwise asks the plugin for the
        /// user logged into the current session.
        /// </summary>
        string GetCurrentUserName()
        {
            ISoftMaxProGxP SoftMaxGxPPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
            User currentUser = SoftMaxGxPPlugin.GetLoggedInUser(SoftMaxGxPPlugin.GetSessionId());
            
            if (!SoftMaxGxPPlugin.HasGxPMenu)
            {
                return "";
            }
            else
            {
                return currentUser.GetUserName();
            }
        }

        /// <summary>
        /// Shows the open or save dialog of the active data store and returns the selection. It
        /// returns null on cancel, when a database store refuses the GxP service action, or when
        /// the name reaches 256 characters. On success it records the file type and remembers the
        /// folder for the next dialog.
        /// </summary>
        FileSelection GetProtocolOrDataFileName(FileAccess fileAccess, SMPFileType defaultFileType, string defaultInitialDirectory, string defaultFileName)
        {
            //List of enabled and external protocol/data file types that can be opened or saved.
            Collection<FileTypeFilterEntry> filterEntries = (fileAccess == FileAccess.Read) ? GetFilterEntriesForOpen() : GetFilterEntriesForSave();

            IDocument document = ApplicationController.ApplicationController.DocumentController.SelectedDocument;
            bool isDocumentSigned = (mIsFileSaving && document != null) ? document.IsDocumentSigned : false;

            // A database store needs the user, the GxP mode and the document's tags set on it
            // before its dialog opens.
            if (OpenSaveDialogHelper.DataPersistence.IsDatabaseSelected)
            {
                OpenSaveDialogHelper.DataPersistence.AutoSelect.User = SoftMaxPro.ViewController.DocumentController.GetOpenSaveUser(null);
                ((SoftMaxPro.IGxPOpenSave)OpenSaveDialogHelper.DataPersistence.AutoSelect).IsGxP = mGxPPlugin.HasGxPMenu;

                if (document != null && document.TagList != null)
                {
                    OpenSaveDialogHelper.DataPersistence.AutoSelect.TagList = document != null ? document.TagList : null;
                }

                // The check runs after those settings are applied; when it fails, no dialog is
                // shown and null is returned.
                if (!ApplicationController.ApplicationController.DocumentController.CanPerformGxPServiceAction(true))
                {
                    return null;
                }
            }

            // The dialog opens in save mode for any access other than Read, and receives the
            // plugin's user names.
            FileSelection fileSelection = OpenSaveDialogHelper.DataPersistence.AutoSelect.GetFileSelection(this, defaultFileName, defaultInitialDirectory, filterEntries, fileAccess != FileAccess.Read, userNames: mGxPPlugin.GetUserNames());

            string fileToOpen = fileSelection?.FileName;
            if (!string.IsNullOrEmpty(fileToOpen))
            {
                // The user is warned when an offline file was copied, before the selection is
                // processed further.
                if (fileSelection != null && fileSelection.FileOperationResult == FileOperationResult.CopiedOfflineFile)
                {
                    NotifyOrConfirm(new NotificationParameters(Properties.Resources.SoftMaxPro, Properties.Resources.Offline, ConfirmationOption.Ok, MessageBoxImage.Exclamation));
                }

                // The wait cursor covers the file type lookup and the folder update; the Normal
                // call releases the token taken here.
                SetWaitVisual(SmpWaitOption.Wait);

                fileSelection.FileType = SoftMaxPro.ViewController.DocumentController.GetSMPFiletype(fileToOpen);

                // For a database path this stores a parent item name rather than a file system
                // folder; see ConvertToDirectory.
                SetLastOpenOrSaveFolder(fileAccess, ConvertToDirectory(fileToOpen));

                SetWaitVisual(SmpWaitOption.Normal);

                if (fileSelection.FileName.Length < 256)
                {
                    return fileSelection;
                }

                // Over-long names are reported with the full name, and the method returns null
                // after the message.
                string errorMessage = string.Format(Properties.Resources.FileNameIsTooLong, fileToOpen);
                NotifyOrConfirm(new NotificationParameters(Properties.Resources.SoftMaxPro, errorMessage, ConfirmationOption.Ok, MessageBoxImage.Exclamation));
            }

            return null;
        }

        /// <summary>
        /// For a file-based store this returns the directory of the path. For a database store the
        /// path is split on both slash kinds and the third part from the end is returned: "a/b/c/d"
        /// gives four parts and returns "b", while three parts or fewer give an empty string.
        /// </summary>
        string ConvertToDirectory(string fileNameAndFolder)
        {
            if (OpenSaveDialogHelper.DataPersistence.IsDatabaseSelected)
            {
                string[] folderParts = fileNameAndFolder.Split(new char[] { '/', '\\' });

                if (folderParts.Length > 3)
                {
                    return folderParts[folderParts.Length - 3];
                }
                else
                {
                    return string.Empty;
                }
            }

            return Path.GetDirectoryName(fileNameAndFolder);
        }

        /// <summary>
        /// The plugin returns extension-to-description pairs for the current version; each becomes
        /// one filter entry in dictionary order.
        /// </summary>
        Collection<FileTypeFilterEntry> GetFilterEntriesForOpen()
        {
            Dictionary<string, string> filterDictionary = mGxPPlugin.GetFilterEntriesForOpen(SMPConstants.GetVersionStringWithPoints);
            Collection<FileTypeFilterEntry> filterEntries = new Collection<FileTypeFilterEntry>();

            foreach (KeyValuePair<string, string> filter in filterDictionary)
            {
                filterEntries.Add(new FileTypeFilterEntry { Description = filter.Value, Extension = filter.Key });
            }

            return filterEntries;
        }

        /// <summary>
        /// Same mapping as for open, except that entries whose extension contains "sprx" are left
        /// out while the selected document is untitled.
        /// </summary>
        Collection<FileTypeFilterEntry> GetFilterEntriesForSave()
        {
            Dictionary<string, string> filterDictionary = mGxPPlugin.GetFilterEntriesForSave();
            Collection<FileTypeFilterEntry> filterEntries = new Collection<FileTypeFilterEntry>();

            foreach (KeyValuePair<string, string> filter in filterDictionary)
            {
                // Reads SelectedDocument on each pass, so save filters are built for whichever
                // document is selected when the dialog opens.
                if (!ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsUntitled || !filter.Key.Contains("sprx"))
                {
                    filterEntries.Add(new FileTypeFilterEntry { Description = filter.Value, Extension = filter.Key });
                }
            }

            return filterEntries;
        }

        #endregion

        #region Auto Recovery Methods

        /// <summary>
        /// Queues recovery on the UI dispatcher at Send priority; the Completed handler then opens
        /// a startup file or a default document from the recovery result.
        /// </summary>
        void RecoverAutoSavedFilesAndOpenDefaultFiles()
        {
            dataRecoveryDispatcherOperation = Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new ReturnBool(RecoverAutoSavedFilesThread));
            dataRecoveryDispatcherOperation.Completed += dataRecoveryDispatcherOperation_Completed;
            }

        void dataRecoveryDispatcherOperation_Completed(object sender, EventArgs e)
        {
            // Result holds the bool returned by RecoverAutoSavedFilesThread: true only when at
            // least one recovered file was opened.
            Boolean dataRecoveryOccurred = (Boolean)dataRecoveryDispatcherOperation.Result;
            bool fileExists = File.Exists(SoftMaxProApplication.FileToOpen);
            bool defaultDocumentCreated = false;
            IDocument createdDefaultDocument = null;
            // A default document is created only when nothing was recovered, no startup file
            // exists and the GxP menu is absent, so recovered or requested documents are not
            // joined by an empty one.
            if (!dataRecoveryOccurred && !fileExists && !mGxPPlugin.HasGxPMenu)
            {
                defaultDocumentCreated = true;
                createdDefaultDocument = CreateDefaultDocument();
            }

            // The startup file is opened through the file-based store and is skipped when the GxP
            // menu is present.
            if (fileExists && !mGxPPlugin.HasGxPMenu)
            {
                OpenFile(SoftMaxProApplication.FileToOpen, true);
            }

            if (!(ApplicationController.ApplicationController.DocumentController.SmpOptions.BrowserTabOptions.IsBrowserTabHidden))
            {
                OpenBrowserPane(BrowserPane.WhatsNewBrowseCommandParameter);
            }

            // The plate wizard is queued at ApplicationIdle so it appears after the window and any
            // browser pane have finished loading; it is shown only for a document created in this
            // handler.
            if (defaultDocumentCreated && createdDefaultDocument != null)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action) delegate { ApplicationController.ApplicationController.DocumentController.OpenPlateWizard(createdDefaultDocument); });
            }
        }
        /// <summary>
        /// Opens a single file. Usually called after something occurred to make us want to open a file.
        /// </summary>
        /// <param name="fileToOpen">name of file to open</param>
        /// <param name="useFilebased">Flag indicates whether to use Filebased or Cloud service action. Cloud Service action is not supported in SMPCloud.</param>
        public static FileSelection OpenFile(string fileToOpen, bool useFilebased)
        {
            FileSelection fileSelected = null;

            // For the file-based store a missing file is skipped and null is returned with no
            // message; for other stores existence is left to the controller.
            if (File.Exists(fileToOpen) || !useFilebased)
            {
                FileSelection selectedFile = new FileSelection
                {
                    FileName = fileToOpen,
                    UseFilebased = useFilebased
                };

                // The open runs through the opened-documents collection, and its result is
                // reported to the user straight away.
                fileSelected = ApplicationController.ApplicationController.DocumentController.OpenedDocuments.OpenProtocolOrDataFile(selectedFile, true);
                ShowOpenFileResult(fileSelected);
            }

            return fileSelected;
        }

        /// <summary>
        /// Runs on the UI dispatcher despite its name, which lets it show the modal recovery
        /// dialog. The datastore is reinitialized before the search so recovery files are read from
        /// a fresh store.
        /// </summary>
        private bool RecoverAutoSavedFilesThread()
        {
            bool returnValue = false;

            ApplicationController.ApplicationController.DocumentController.OpenSavePersistence.AutoSelect.ReInitializeDatastore();

            Collection<AutoRecoveryFile> autoSaveFilesFound = SoftMaxPro.ViewController.DocumentController.GetUnhandledDataRecoveryAutoSaveFiles();

            if (autoSaveFilesFound != null && autoSaveFilesFound.Count > 0)
            {
                // The user picks which recovered files to open; a cancel gives null and nothing is
                // opened.
                Collection<AutoRecoveryFile> fileListToOpen = GetDataRecoverySaveFileList(autoSaveFilesFound);

                if (fileListToOpen != null && fileListToOpen.Count > 0)
                {
                    OpenFiles(fileListToOpen);
                    returnValue = true;
                }

                // Every recovery file found is deleted, whether it was opened, skipped or the
                // dialog was cancelled, so the same files are not offered again at the next start.
                foreach (AutoRecoveryFile file in autoSaveFilesFound)
                {
                    OpenSaveDialogHelper.DataPersistence.Filebased.Recovery.DeleteDocument(file.FilePath, file.ItemGuid);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Opens each recovered auto-save file as a recovered document and reports each result.
        /// </summary>
        private static void OpenFiles(Collection<AutoRecoveryFile> filesToOpen)
        {
            foreach (AutoRecoveryFile file in filesToOpen)
            {
                // Each recovered file keeps its item GUID, which, together with the path,
                // identifies the auto-save entry being opened.
                FileSelection selectedFile = new FileSelection { FileName = file.FilePath, ItemGuid = file.ItemGuid, UseFilebased = true };
                ShowOpenFileResult(ApplicationController.ApplicationController.DocumentController.OpenedDocuments.OpenAutoSaveFile(selectedFile));
            }
        }

        /// <summary>
        /// Returns the files chosen in the recovery dialog, or null unless the user pressed OK; the
        /// dialog is disposed in both cases.
        /// </summary>
        Collection<AutoRecoveryFile> GetDataRecoverySaveFileList(Collection<AutoRecoveryFile> autoSaveFilesFound)
        {
            Collection<AutoRecoveryFile> fileListToOpen = null;

            DataRecoveryFilesDialog dataRecoveryFilesDialog = new DataRecoveryFilesDialog(autoSaveFilesFound);
            dataRecoveryFilesDialog.Owner = this;

            bool? wasOkButtonClicked = dataRecoveryFilesDialog.ShowDialog();
            if (wasOkButtonClicked == true)
            {
                fileListToOpen = dataRecoveryFilesDialog.FilesToSave;
            }

            dataRecoveryFilesDialog.Dispose();

            return fileListToOpen;
        }

        #endregion

        #region Default Document Methods

        /// <summary>
        /// The path argument ends with a dot, so the extension is appended directly: a protocol
        /// folder "C:\P", reader "R" and extension "ext" give "C:\P\R_Default.ext". If that file is
        /// missing, "spr" is tried instead ("C:\P\R_Default.spr"). The opened document is returned
        /// only when the open reports RealTimeOpenSuccess; otherwise null.
        /// </summary>
        IDocument CreateDefaultDocument(string filePathAndName, string fileExtension)
        {
            IDocument defaultDocument = null;

            string defaultFileName = filePathAndName + fileExtension;

            //if MFR sp exists in Protocol folder use that, otherwise if MFR sp does not exist use Default sp in Protocol, else create new protocol.
            if (!File.Exists(defaultFileName))   
            {
                defaultFileName = filePathAndName + "spr";  //default try default file in the protocol folder, otherwise we will create a new protocol
            }

            if (File.Exists(defaultFileName))
            {
                FileSelection selectedFile = OpenFile(defaultFileName, true);

                if (selectedFile != null && selectedFile.FileOperationResult == FileOperationResult.RealTimeOpenSuccess)
                {
                    // The new document is taken from SelectedDocument, which relies on a
                    // successful open selecting the document it opened.
                    defaultDocument = ApplicationController.ApplicationController.DocumentController.SelectedDocument;
                }
            }

            return defaultDocument;
        }

        /// <summary>
        /// Attempts to find a default file for the selected reader to open. If not found, then a new document is created.
        /// </summary>
        IDocument CreateDefaultDocument()
        {
            IDocument defaultDocument = null;
            string defaultFileName = ApplicationController.ApplicationController.DocumentController.DefaultProtocolFolder + Path.DirectorySeparatorChar + ApplicationController.ApplicationController.DocumentController.ReadController.ReaderName + "_Default.";
            defaultDocument = CreateDefaultDocument(defaultFileName, mGxPPlugin.GetProtocolFileExtension());
            
            if (defaultDocument == null)
            { 
                //if MFR protocol doesn't exist, try Default
                defaultFileName = ApplicationController.ApplicationController.DocumentController.DefaultProtocolFolder + Path.DirectorySeparatorChar + "Default.";
                defaultDocument = CreateDefaultDocument(defaultFileName, mGxPPlugin.GetProtocolFileExtension());  
            }

            if (defaultDocument == null)
            {
                ApplicationController.ApplicationController.DocumentController.OpenedDocuments.AddNewDocument();
                defaultDocument = ApplicationController.ApplicationController.DocumentController.SelectedDocument;
            }

            return defaultDocument;
        }

        #endregion

        #region Interface IUser Methods

        /// <summary>
        /// Any option other than Wait ends the wait, releasing the token from the latest Wait call,
        /// so Wait and Normal calls need to be paired.
        /// </summary>
        public void SetWaitVisual(SmpWaitOption smpWaitOption)
        {
                if (smpWaitOption == SmpWaitOption.Wait)
                {
                    mCursorToken = OverrideCursor2.Instance.Wait();
                }
                else
                {
                    OverrideCursor2.Instance.StopWait(mCursorToken);
                }
        }

        /// <summary>
        /// Maps a notification option to a message box or a modeless dialog and converts the result
        /// to a ConfirmResponse. Calls from other threads are marshalled to the UI dispatcher and
        /// block until the dialog closes, so callers always get a response from the UI thread.
        /// </summary>
        public ConfirmResponse NotifyOrConfirm(NotificationParameters smpNotification)
        {
            if (!Dispatcher.CheckAccess())
            {
                NotifyOrConfirmDelegate notifyOrConfirm = NotifyOrConfirm;
                DispatcherOperation operation = Dispatcher.BeginInvoke(notifyOrConfirm, smpNotification);
                operation.Wait();
                return (ConfirmResponse)operation.Result;
            }

            MessageBoxButton button;
            // A resource key, when present, takes precedence over literal message text; an empty
            // caption falls back to the application name.
            string messageText = String.IsNullOrEmpty(smpNotification.MessageKey) ? smpNotification.MessageText : ResourceHelper.GetString(smpNotification.MessageKey);
            string caption = String.IsNullOrEmpty(smpNotification.Caption) ? ResourceHelper.GetString("SoftMaxPro") : smpNotification.Caption;
            LoggerFactory.Logger.Debug("[NotifyOrConfirm] Opt:" + smpNotification.ConfirmationOptions + ", Seq:" + smpNotification.ConfirmationSequence + ",Msg:" + messageText);

            switch (smpNotification.ConfirmationOptions)
            {
                case ConfirmationOption.Confirm:
                    button = MessageBoxButton.OKCancel;
                    break;

                case ConfirmationOption.Ok:
                    button = MessageBoxButton.OK;
                    break;

                // YesNo also offers Cancel, which maps to Canceled below.
                case ConfirmationOption.YesNo:
                    button = MessageBoxButton.YesNoCancel;
                    break;

                // Reuses an already open message window as the first owned window of the main
                // window by retitling it; otherwise a new modeless window is shown. Nothing is
                // awaited, so the response is always None.
                case ConfirmationOption.NotifyDialog:
                    WindowCollection mws = Application.Current.MainWindow.OwnedWindows;
                    if (mws != null && mws.Count > 0)
                    {
                        if (mws[0].Name.Equals(Properties.Resources.MessageBoxName))
                        {
                            mShowMessage = (ShowMessage)mws[0];
                            // Title takes the message text and falls back to the caption when the
                            // text is null.
                            mShowMessage.Title = messageText ?? caption;
                        }
                    }
                    else
                    {
                        mShowMessage = new ShowMessage();
                        mShowMessage.Title = messageText ?? caption;
                        mShowMessage.Content = new TextBox() { Text = smpNotification.MessageText, BorderBrush = Brushes.Transparent, Margin = new Thickness(7), TextWrapping = TextWrapping.Wrap };
                        mShowMessage.Show();
                        mShowMessage.Dispose();
                    }
                    return ConfirmResponse.None;

                // Closes the last dialog stored by a NotifyDialog call; this pairs with that
                // option for progress-style messages.
                case ConfirmationOption.Close:
                    if (mShowMessage != null)
                    {
                        mShowMessage.Close();
                    }
                    return ConfirmResponse.None;

                default:
                    button = MessageBoxButton.OKCancel;
                    break;
            }

            // Stays OK when no message box can be shown, so the error-reporting path below yields
            // Confirmed.
            MessageBoxResult result = MessageBoxResult.OK;
            Window w = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.GetType().Name == "LockDialog");
            // With the main window enabled, the box is owned by the active window or this window;
            // while locked it is shown only if the lock dialog is open, and otherwise the message
            // goes to the automation server as an error.
            if (Application.Current.MainWindow.IsEnabled)
            {
                // Cancel is the default result, so closing the box without a choice counts as
                // Canceled.
                result = MessageBox.Show(Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive) ?? this, messageText, caption, button, smpNotification.MessageBoxImage, MessageBoxResult.Cancel);
            }
            else if (w != null)
            {
                 result = MessageBox.Show(Application.Current.MainWindow, messageText, caption, button, smpNotification.MessageBoxImage, MessageBoxResult.Cancel);
            }
            else
            {
                ApplicationController.ApplicationController.AutomationServer.ApplicationError(messageText);
            }

            ConfirmResponse rc;

            // OK and Yes both mean Confirmed, No means NotConfirmed, and Cancel or any other
            // result means Canceled.
            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
            {
                rc = ConfirmResponse.Confirmed;
            }
            else if (result == MessageBoxResult.No)
            {
                rc = ConfirmResponse.NotConfirmed;
            }
            else
            {
                rc = ConfirmResponse.Canceled;
            }

            LoggerFactory.Logger.Debug("[NotifyOrConfirm] Rsp:" + rc);

            return rc;
        }

        /// <summary>
        /// Shows the notes dialog modally and returns its Notes text, whatever button closed the
        /// dialog.
        /// </summary>
        public string GetNoteEntryFromUser(string message, string caption)
        {
            SimpleNotes dlg = new SimpleNotes(message, caption);
            dlg.Owner = this;
            dlg.ShowDialog();

            return dlg.Notes;
        }

        /// <summary>
        /// The exception is passed as non-terminating; if the user chooses to exit in the dialog,
        /// the process ends immediately, and otherwise the method returns true.
        /// </summary>
        public bool DisplaySMPCommonErrorDialog(SMPCustomException exception)
        {
            SMPCommonErrorDialog smpErrorDialog = new SMPCommonErrorDialog(new UnhandledExceptionEventArgs(exception, false));

            smpErrorDialog.ShowDialog();
            smpErrorDialog.Dispose();

            if(smpErrorDialog.ExitApp)
            {
                Environment.Exit(Environment.ExitCode);
            }

            return true;
        }

        #endregion
    }
}
