/*
 * Keeps the list of open documents as a NodeModel and passes itself as owner when it creates or
 * opens a document. The open paths, whether from auto-save, the recent list, a data-file dialog or
 * a protocol dialog, all end in OpenProtocolOrDataFile. That method asks the DocumentController to
 * load the file, then on success adds the document and can select it. GetSaveDocumentFileInfo
 * works out where a document is saved, prompting through the controller's user service when a new
 * location is needed, with DefaultSaveDirectoryName as the fallback folder.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.DocumentExtensions;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;
using SoftMaxPro.Services.Notification;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// A collection of all documents which are opened in the application.
    /// </summary>
    public class OpenedDocuments : NodeModel, IDocumentOwner
    {
        private readonly ObservableCollection<Document> mOpenedDocuments = new ObservableCollection<Document>();

        private DocumentController DocumentController { get; set; }

        public OpenedDocuments(DocumentController documentController)
        {
            DocumentController = documentController;
        }

        public Document AddNewDocument()
        {
            // The controller builds the document with this collection as its owner; the document
            // is added but not selected.
            var document = DocumentController.CreateDocument(this);
            AddDocument(document);
            return document;
        }

        public void AddDocument(Document document)
        {
            mOpenedDocuments.Add(document);
        }

        #region Overrides of NodeModel

        public override string Name
        {
            // The node name is always the localized OpenDocuments resource, and any assignment is
            // ignored.
            get { return ResourceHelper.GetString("OpenDocuments"); }
            set { }
        }

        #endregion

        public FileSelection OpenAutoSaveFile(FileSelection fileToBeOpened)
        {
            // Marking the selection as auto-recover makes OpenProtocolOrDataFile flag the opened
            // document dirty; the folder is taken from the recovery location of the file name.
            fileToBeOpened.IsAutoRecover = true;
            fileToBeOpened.FolderName = OpenSaveDialogHelper.DataPersistence.Filebased.Recovery.GetDirectoryName(fileToBeOpened.FileName);
            return OpenProtocolOrDataFile(fileToBeOpened, true);
        }

        /// <summary>
        /// Opens a file of the recent-files list from the file system.
        /// </summary>
        public FileSelection OpenRecentFile(string fileName)
        {
            // Recent files are always read through file-based persistence, and the opened document
            // is selected.
            return OpenProtocolOrDataFile(new FileSelection { FileName = fileName, UseFilebased = true }, true);
        }

        public FileSelection OpenDataFile()
        {
            // Asks the user for a data file to read, starting in the last open folder; a null
            // result, or one without a file name, is returned unchanged.
            var fileSelection = DocumentController.User.GetDataFileName(FileAccess.Read, DocumentController.LastOpenFolder, null);
            return OpenProtocolOrDataFile(fileSelection, true);
        }

        public FileSelection OpenProtocolFile()
        {
            var fileSelection = DocumentController.User.GetProtocolFileName(FileAccess.Read);
            return OpenProtocolOrDataFile(fileSelection, true);
        }

        private string GetPathNameForDatabase(string fullName)
        {
            // With file-based persistence the name is kept. With a database it is cut to its last
            // four backslash-separated parts, so a\b\c\d\e gives b\c\d\e. A name with three or
            // fewer parts, or a failure logged to the trace, returns the name whole.
            if (!OpenSaveDialogHelper.DataPersistence.IsDatabaseSelected)
                return fullName;
            try
            {
                var elements = fullName.Split('\\');

                if (elements.Length > 3)
                    return elements[elements.Length - 4] + "\\" + elements[elements.Length - 3] + "\\" +
                           elements[elements.Length - 2] + "\\" + elements[elements.Length - 1];
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error RecentFile: " + ex.Message);
            }
            return fullName;
        }

		/// <summary>
		/// Method to close opened documents where user has no permission to open the document
		/// </summary>
		public void CloseDocumentsWhereUserHasNoPermission()
		{
			// Each open document whose required open permission the current persistence user lacks
			// is passed to the controller to close.
			foreach (var document in mOpenedDocuments)
			{
				if (!OpenSaveDialogHelper.DataPersistence.AutoSelect.User.HasPermission(document.DocumentState.GetNecessaryOpenPermission()))
					DocumentController.CloseDocument(document);
			}
		}

		public FileSelection OpenProtocolOrDataFile(FileSelection fileSelection, bool selectDocument)
        {
            // Without a logged-in user or guest permission, nothing opens and null is returned.
            if (!DocumentController.CommandController.IsUserLoggedIn && !DocumentController.CommandController.IsGuestPermissionEnabled)
                return null;

            if (fileSelection == null || fileSelection.FileName == null)
                return fileSelection;

            fileSelection.FileType = DocumentController.GetSMPFiletype(fileSelection.FileName);

            // A BackupTest file is reported as corrupt before any load is tried.
            if (fileSelection.FileType == Enums.SMPFileType.BackupTest)
            {
                fileSelection.FileOperationResult = FileOperationResult.FailDueToCorruption;
                return fileSelection;
            }

            Document document;

            fileSelection.FileOperationResult = DocumentController.OpenFileAndGetDocument(fileSelection, out document);

            // A legacy file needing conversion on save counts as opened; any other result leaves
            // the document unadded and is only reported on the selection.
            if (fileSelection.FileOperationResult == FileOperationResult.Success ||
                fileSelection.FileOperationResult == FileOperationResult.LegacyFileSelectedSaveConversion)
            {
                document.Owner = this;
                if (fileSelection.IsAutoRecover)
                {
                    document.IsDirty = true;
                }
                AddDocument(document);

                if (selectDocument)
                {
                    DocumentController.SelectDocument(document.Key);
                }
            }
            return fileSelection;
        }

        public override void SubscribeToItemsCollectionChanged()
        {
            mOpenedDocuments.CollectionChanged += ItemsCollectionChanged;
        }

        public override void UnsubscribeToItemsCollectionChanged()
        {
            mOpenedDocuments.CollectionChanged -= ItemsCollectionChanged;
        }

        /// <summary>
        /// Backslash paths use Path.GetDirectoryName; otherwise the text after the last slash is
        /// removed, so proj/folder/name gives proj/folder/, and text with no slash gives an empty
        /// string.
        /// </summary>
        private string GetFolderPart(string folderAndName)
        {
            if (folderAndName.Contains("\\"))
                return Path.GetDirectoryName(folderAndName);
            return folderAndName.Replace(folderAndName.Split('/').Last(), "");
        }

        public FileSelection GetSaveDocumentFileInfo(Document document, bool isSaveAs, bool isAlreadyExists)
        {
            // Starts from the stored save info, which is returned for a plain save; the dialog
            // result replaces it when a new location is chosen.
            var fileSelection = document.DocumentStorageInfo;
            bool isAutoRecovered = document.IsAutoRecoveredFile();

            if (!isSaveAs)
            {
                // For a plain save whose file no longer exists on disk, the user is only notified,
                // and the save still goes ahead.
                if (!string.IsNullOrEmpty(document.DataFileName) && !File.Exists(document.DataFileName) && !OpenSaveDialogHelper.DataPersistence.IsDatabaseSelected)
                {
                    var notification = new NotificationParameters(ConfirmationOption.Ok);
                    notification.MessageKey = "PathDoesNotExistToSaveFile";
                    DocumentController.User.NotifyOrConfirm(notification);
                }
            }

            // Save As, an untitled document and an auto-recovered one all need a location chosen
            // through the dialog.
            if (isSaveAs || document.IsUntitled || isAutoRecovered)
            {
                var folderName = string.Empty;
                string fileName = string.Empty;

                // Folder and name come from the original file name when the document has a title
                // or came from a legacy file.
                if (!document.IsUntitled || Document.IsLegacyFile(document.OriginalFileName))
                {
                    var originalFileNameAvailable = !string.IsNullOrEmpty(document.OriginalFileName);
                    folderName = originalFileNameAvailable ? GetFolderPart(document.OriginalFileName) : string.Empty;
                    fileName = originalFileNameAvailable ? Path.GetFileNameWithoutExtension(document.OriginalFileName) : string.Empty;
                }

                // The default folder is used when the folder is empty, or when it is missing on
                // disk and file-based persistence is in use; with a database, a folder not on disk
                // is kept.
                if (string.IsNullOrEmpty(folderName) || !Directory.Exists(folderName) && !OpenSaveDialogHelper.DataPersistence.IsDatabaseSelected)
                {
                    folderName = DefaultSaveDirectoryName(document);
                }

                // A dirty document with an original file name still offers that name when the step
                // above skipped it, as for an untitled document.
                if (string.IsNullOrEmpty(fileName)
                    && !string.IsNullOrEmpty(document.OriginalFileName) 
                    && document.IsDirty == true)
                {
                    fileName = Path.GetFileNameWithoutExtension(document.OriginalFileName);
                }


                // With a database, a folder holding fewer than 20 digit characters gets a new
                // path: project GUID, last save folder, then the document GUID, or a fresh GUID if
                // the document has none.
                if (OpenSaveDialogHelper.DataPersistence.IsDatabaseSelected && (string.IsNullOrEmpty(folderName) || folderName.Count(char.IsNumber) < 20))  // less then 20 number indicate that its a new document.
                {
					OpenSaveDialogHelper.DataPersistence.AutoSelect.User = DocumentController.GetOpenSaveUser(null);
					folderName = OpenSaveDialogHelper.DataPersistence.AutoSelect.User.ProjectGuid + "/" + DocumentController.LastSaveFolder + "/" +
                                  (document.DocumentGuid == Guid.Empty ? Guid.NewGuid().ToString() : document.DocumentGuid.ToString());


                }
                // The dialog opens for writing at the chosen folder and name; a null selection or
                // one without a file name gives null.
                fileSelection = DocumentController.User.GetDataFileName(FileAccess.Write, folderName, fileName);
                if (fileSelection == null || fileSelection.FileName == null)
                {
                    return null;
                }

            }
            else
            {
                // A plain save reuses the current data file name and sets the type to Auto_Save,
                // except in the BackupTested_Saved_Dirty state, which keeps the stored type.
                fileSelection.FileName = document.DataFileName;
                if (document.DocumentState != DocumentStatus.BackupTested_Saved_Dirty)
                    fileSelection.FileType = Enums.SMPFileType.Auto_Save;
            }

            return fileSelection;
        }

        private string DefaultSaveDirectoryName(Document document)
        {
            string folderName;
            // Untitled documents try the last save folder and fall back to the Personal folder if
            // reading its access control throws; a null last save folder is returned as null.
            // Titled documents always get the Personal folder.
            if (document.IsUntitled)
            {
                folderName = DocumentController.LastSaveFolder;
                if (folderName != null)
                {
                    try
                    {
                        Directory.GetAccessControl(folderName);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        folderName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                    catch (IOException)
                    {
                        folderName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                    catch (SystemException)
                    {
                        folderName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }

            }
            else
            {
                folderName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            return folderName;
        }

        public void ReleaseDocument(Document document)
        {
            // Removing a document that is not in the list does nothing.
            mOpenedDocuments.Remove(document);
        }
    }
}
