/*
 * Backs the legacy-file import dialog: the user picks a document type and either a single file or
 * a folder (optionally with subfolders), and the matching paths are listed in
 * FilesFoundToImportSource. Changing the type or the file/folder mode wipes the source, list and
 * destination through CleanUi, and UpdateControls pushes each state change to the bindings. Import
 * is enabled only with a non-empty list and a destination longer than two characters.
 * ImportSelectedFiles hands everything to ImportLegacyImporter inside a progress dialog and then
 * collects the imported and not-imported paths. DocumentTypeClass describes each selectable type,
 * and the dialog's position and size are kept in application settings.
 */
using GALRARIX.CommonDialogs;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.Enums;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SoftMaxPro.ViewController.ViewModel
{
    using Trace = System.Diagnostics.Trace;

    public class ImportLegacyFilesViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Holds true while no preview scan runs; UpdateFilePreview sets it false during the scan
        /// so the cancel control is visible, then sets it back.
        /// </summary>
        public bool CancelPreview { get; set; } = true;
        /// <summary>
        /// Both lists are taken from the importer after ImportSelectedFiles; NotImportedFiles also
        /// receives any listed source path that appears in neither list.
        /// </summary>
        public List<string> ImportedFiles;
        public List<string> NotImportedFiles;

        private ISoftMaxProGxP mSoftMaxProGxP = null;
        private List<DocumentTypeClass> mAllowedExtensions = null;
        private InstrumentClass[] mReaderNames = null;
        private bool _mIsIncludingSubfoldersChecked;

        public ImportLegacyFilesViewModel(ISoftMaxProGxP softMaxProGxP)
        {
            mSoftMaxProGxP = softMaxProGxP;
            // Preselects a reader by fixed index into the lazily loaded reader list, so the list
            // must hold at least fourteen entries.
            ReaderNameSelected = ReaderNames[13];
        }

        public void ImportSelectedFiles(IOpenSaveData saveData, 
            IOpenSaveData readData, 
            DocumentController documentController)
        {
            // Declared outside the lambda so the importer's result lists can be read after the
            // progress dialog finishes.
            var importer = (ImportLegacyImporter)null;
            GALRARIX.Controls.ProgressDialogControl.ProgressDialog progressDialog =
                new GALRARIX.Controls.ProgressDialogControl.ProgressDialog(
                    new GALRARIX.Controls.ProgressDialogControl.ProgressDialogSettings(true, true, true))
                {
                    Topmost = true,
                    Title = Properties.Resources.ImportLegacyTitle,
                    Owner = Owner
                };
                try
                {                
                    // The importer is built and run inside the action given to the progress
                    // dialog; its DocumentController reference is cleared once ImportFiles
                    // returns.
                    progressDialog.Execute(new Action(() =>
                    {
                        importer = new ImportLegacyImporter(saveData, readData, FilesFoundToImportSource, SelectedFolder, DestinationFolderGuid,
                             ImportLegacyDocumentType, CreateCopyIfExists);
                        importer.SoftMaxProGxp = mSoftMaxProGxP;
                        importer.DocumentController = documentController;
                        importer.ImportReaderName = ReaderNameSelected.InternalName;                    
                        importer.ImportFiles();
                        importer.DocumentController = null;   
                    }));
                }
                catch (Exception ex)
                {
                    // Import errors are only traced, not shown; the dialog is closed and disposed
                    // in finally in every case.
                    Trace.WriteLine(ex.Message);
                }
                finally
                {
                    progressDialog.Close();
                    progressDialog.Dispose();
                }

            ImportedFiles = importer.ImportedDocuments;
            NotImportedFiles = importer.NotImportedDocuments;
            AddMissingDocumentsIfExceptionOccuredDuringImport();
        }
        /// <summary>
        /// Matches by substring, so a file name is found in a list that holds full paths; a null or
        /// empty list never matches.
        /// </summary>
        private bool ListContains(List<string> list, string document)
        {
            if (list == null || list.Count == 0)
                return false;
            foreach (var item in list)
            {
                if (item.Contains(document))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Appends to NotImportedFiles every source path found in neither result list. For example,
        /// source {a, b, c} with imported {a} and not-imported {} leaves not-imported as {b, c}.
        /// NotImportedFiles must be non-null whenever the source list has entries.
        /// </summary>
        private void AddMissingDocumentsIfExceptionOccuredDuringImport()
        {
            if (FilesFoundToImportSource == null || FilesFoundToImportSource.Count == 0)
                return;

            foreach (var file in FilesFoundToImportSource)
            {
                if (ListContains(ImportedFiles, file))
                    continue;

                if (ListContains(NotImportedFiles, file))
                    continue;

                NotImportedFiles.Add(file);
            }
        }

        public InstrumentClass ReaderNameSelected { get; set; }

        /// <summary>
        /// Loaded once from InstrumentClass on first access, then cached.
        /// </summary>
        public InstrumentClass[] ReaderNames
        {
            get
            {
                if (mReaderNames == null)
                {
                    mReaderNames = InstrumentClass.GetAllReaderNames();
                }
                return mReaderNames;
            }
        }

        #region Legacy

        public List<DocumentTypeClass> ImportLegacyDocumentTypeList
        {
            get
            {
                // Built on first access. This is also where the selected type defaults to the
                // first entry; it is assigned to the field, so CleanUi does not run.
                // ImportLegacyDocumentType stays null until this getter or its setter has run.
                if (mAllowedExtensions == null)
                {
                    mAllowedExtensions = new List<DocumentTypeClass>
                    {
                        new DocumentTypeClass("SMP 6 & 7 GxP Data (*.sdax)", "sdax", SMPFileType.Data),
                        new DocumentTypeClass("SMP 6 & 7 GxP Protocol (*.sprx)", "sprx", SMPFileType.Protocol),
                        new DocumentTypeClass("SMP 6 & 7 Data (*.sda)", "sda", SMPFileType.Data),
                        new DocumentTypeClass("SMP 6 & 7 Protocol (*.spr)", "spr", SMPFileType.Protocol),

                        new DocumentTypeClass("SMP 4.3 - 5.4 GxP Data (*.eda)", "eda", SMPFileType.ExpressGxPData),
                        new DocumentTypeClass("SMP 4.3 - 5.4 GxP Protocol (*.epr)", "epr", SMPFileType.ExpressGxPProtocol),
                        new DocumentTypeClass("SMP 4.0 - 5.4 Data (*.pda)", "pda", SMPFileType.ExpressData),
                        new DocumentTypeClass("SMP 4.0 - 5.4 Protocol (*.ppr)", "ppr", SMPFileType.ExpressProtocol)
                    };

                    mImportLegacyDocumentType = mAllowedExtensions[0];
                }

                return mAllowedExtensions;
            }
        }

        private DocumentTypeClass mImportLegacyDocumentType = null;

        public DocumentTypeClass ImportLegacyDocumentType
        {
            get { return mImportLegacyDocumentType; }
            set
            {
                // A real change of type discards the source, list and destination, which were
                // filtered for the old extension. CleanUi runs before the new value is stored.
                if (mImportLegacyDocumentType != value)
                    CleanUi();

                mImportLegacyDocumentType = value;
            }
        }

        private bool mIsFileSelectionSelected = true;

        public bool IsFileSelectionSelected
        {
            get { return mIsFileSelectionSelected; }
            set
            {
                // Setting the same mode again keeps the current selection; only a real switch
                // clears it.
                if (mIsFileSelectionSelected == value)
                    return;
                mIsFileSelectionSelected = value;
                CleanUi();
            }
        }

        /// <summary>
        /// Resets the source folder, file list and destination, then raises notifications for the
        /// mode-dependent properties and for everything in UpdateControls. DestinationFolderGuid is
        /// not reset here.
        /// </summary>
        private void CleanUi()
        {
            SelectedFolder = string.Empty;
            FilesFoundToImportSource = new List<string>();
            DestinationFolder = string.Empty;

            OnPropertyChanged("IsFileSelectionSelected");
            OnPropertyChanged("SelectedFileLabel");
            OnPropertyChanged("ShowIncludeSubfolders");

            UpdateControls();
        }

        public bool CreateCopyIfExists { get; set; }
        public Visibility CancelPreviewVisibility
        {
            get
            {
                return CancelPreview ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public Window Owner { get; set; }

        public string SelectedFileLabel { get { return Properties.Resources.ImportLegacySelectedFolder; } }

        public string DestinationFolder { get; set; }
        public Guid DestinationFolderGuid { get; set; }
        public string SelectedFolder { get; set; }
        public string SelectedFolderTag { get; set; }

        public List<string> FilesFoundToImportSource { get; set; }

        public string NumberOfItemsListed
        {
            get
            {
                return $"{(FilesFoundToImportSource == null ? 0 : FilesFoundToImportSource.Count)} {Properties.Resources.ImportLegacyItems}";
            }
        }

        public bool IsImportEnabled
        {
            get
            {
                // False when the list is null or empty, or when the destination is null, empty or
                // at most two characters long; for example "C:" gives false and "C:\Data" gives
                // true.
                return FilesFoundToImportSource == null || FilesFoundToImportSource.Count <= 0 ||
                       string.IsNullOrEmpty(DestinationFolder) || DestinationFolder.Length <= 2 ? false : true;
            }
        }

        public Visibility ShowIncludeSubfolders
        {
            // The subfolder option is shown only in folder mode.
            get { return IsFileSelectionSelected ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// Each selected item removes every list entry that contains its text as a substring;
        /// FilesFoundToImportSource must be non-null when items are passed.
        /// </summary>
        public void RemoveItems(System.Collections.IList selectedItems)
        {
            if (selectedItems == null || selectedItems.Count == 0)
                return;

            foreach (var toRemove in selectedItems)
                FilesFoundToImportSource.RemoveAll(new Predicate<string>((item) => item.Contains(toRemove.ToString())));

            UpdateControls();
        }

        /// <summary>
        /// Raises notifications for all properties derived from the source, list and destination,
        /// so callers change state first and call this last.
        /// </summary>
        private void UpdateControls()
        {
            OnPropertyChanged("SelectedFolder");
            OnPropertyChanged("FilesFoundToImportSource");
            OnPropertyChanged("IsImportEnabled");
            OnPropertyChanged("DestinationFolder");
            OnPropertyChanged("DestinationFolderGuid");
            OnPropertyChanged("CancelPreviewVisibility");
            OnPropertyChanged("NumberOfItemsListed");


        }

        public bool IsIncludingSubfoldersChecked
        {
            get { return _mIsIncludingSubfoldersChecked; }
            // Every assignment triggers a full rescan, even when the value is unchanged.
            set
            {
                _mIsIncludingSubfoldersChecked = value;
                UpdateFilePreview();
            }
        }

        #endregion Legacy

        /// <summary>
        /// Returns true only in folder mode, where the list stays empty after browsing until
        /// UpdateFilePreview scans the folder; in file mode the chosen file is listed directly.
        /// </summary>
        public bool BrowseForSource()
        {
            if (IsFileSelectionSelected)
            {
                BrowseForFile();
            }
            else
            {
                BrowseForDirectory();
            }

            UpdateControls();
            return !IsFileSelectionSelected;
        }

        private void BrowseForFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Produces a filter of the form "description | *.ext" from the selected document type,
            // which must be non-null here.
            var filter = string.Format("{0} | {1}", ImportLegacyDocumentType.Name, ImportLegacyDocumentType.ExtensionWAsteriks);
            openFileDialog.Filter = filter;
            bool? userClickedOK = openFileDialog.ShowDialog(Owner);
            // Cancelling the dialog keeps the previous selection.
            if (userClickedOK != true) return;

            // CleanUi clears SelectedFolder and the list, so it has to run before both are filled
            // from the chosen file.
            CleanUi();
            SelectedFolder = new FileInfo(openFileDialog.FileName).DirectoryName;
            FilesFoundToImportSource = new List<string>
                {
                    openFileDialog.FileName,
                };
            SelectedFolderTag = openFileDialog.FileName;
        }

        private void BrowseForDirectory()
        {
            GALRARIX.CommonDialogs.FolderBrowserDialog openFileDialog = new GALRARIX.CommonDialogs.FolderBrowserDialog();

            if (!openFileDialog.ShowDialog())
                return;

            CleanUi();
            SelectedFolder = openFileDialog.SelectedPath;
            SelectedFolderTag = openFileDialog.SelectedPath;
        }

        /// <summary>
        /// Scans the selected folder (or the whole tree when subfolders are included) on the
        /// calling thread and keeps paths ending in the type's extension, ignoring case; for
        /// example "Run1.SDA" matches "sda". An empty SelectedFolder leaves the list untouched. On
        /// an I/O error the user sees a message and the previous list is kept.
        /// </summary>
        public void UpdateFilePreview()
        {
            CancelPreview = false;
            OnPropertyChanged("CancelPreviewVisibility");

            if (!string.IsNullOrEmpty(SelectedFolder))
            {
                try
                {
                    FilesFoundToImportSource =
                        Directory.EnumerateFiles(SelectedFolder, "*.*",
                            IsIncludingSubfoldersChecked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                            .Where(s => s.EndsWith(ImportLegacyDocumentType.Extension, StringComparison.OrdinalIgnoreCase)).ToList();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, 
                        Properties.Resources.Error, MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    Trace.WriteLine($"Error gettings list: {ex.Message}");
                }
            }

            CancelPreview = true;
            UpdateControls();
        }

        private List<string> GetSubFolders(string curFolder)
        {
            var files = new List<string>();
            try
            {
                foreach (string file in Directory.GetFiles(curFolder, ImportLegacyDocumentType.ExtensionWAsteriks))
                {
                    if (CancelPreview)
                        break;

                    files.Add(file);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Error accessing folder: {ex.Message}");
            }

            try
            {
                foreach (var dir in Directory.GetDirectories(curFolder))
                {
                    if (CancelPreview)
                        break;

                    if (IsIncludingSubfoldersChecked)
                        files.AddRange(GetSubFolders(dir));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Error accessing folder: {ex.Message}");
            }

            return files;
        }
        public void SetDestination(Tuple<string, System.Guid> tuple)
        {
            // Ignored when the tuple or its path is null or empty, so the previous destination is
            // kept.
            if (tuple == null || string.IsNullOrEmpty(tuple.Item1))
                return;

            DestinationFolder = tuple.Item1;
            DestinationFolderGuid = tuple.Item2;

            UpdateControls();
        }

        #region WindowConfig

        /// <summary>
        /// Each value is stored as a string under a fixed key, and SetWindowCoordinates reads the
        /// same keys back.
        /// </summary>
        public void SaveWindowCoordinates(System.Drawing.Rectangle rect)
        {
            SoftMaxPro.Utilities.SettingsUtility.AddOrUpdateAppSetting("ImportLegacyDialogTop", rect.Top.ToString());
            SoftMaxPro.Utilities.SettingsUtility.AddOrUpdateAppSetting("ImportLegacyDialogLeft", rect.Left.ToString());
            SoftMaxPro.Utilities.SettingsUtility.AddOrUpdateAppSetting("ImportLegacyDialogHeight", rect.Height.ToString());
            SoftMaxPro.Utilities.SettingsUtility.AddOrUpdateAppSetting("ImportLegacyDialogWidth", rect.Width.ToString());
        }

        /// <summary>
        /// Falls back to top 100, left 100, height 400 and width 500, which are passed as lookup
        /// defaults and also returned when a stored value fails to parse.
        /// </summary>
        public System.Drawing.Rectangle SetWindowCoordinates()
        {
            return new System.Drawing.Rectangle
            {
                Y = GetValue("ImportLegacyDialogTop", 100),
                X = GetValue("ImportLegacyDialogLeft", 100),
                Height = GetValue("ImportLegacyDialogHeight", 400),
                Width = GetValue("ImportLegacyDialogWidth", 500),
            };
        }
        /// <summary>
        /// Any failure, such as a non-numeric stored value, is traced and the default is returned.
        /// </summary>
        private static int GetValue(string name, int defaultValue)
        {
            try
            {
                return int.Parse(SoftMaxPro.Utilities.SettingsUtility.GetAppSetting(name, defaultValue.ToString()));
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Error getting value: {name} - {ex.Message}");
                return defaultValue;
            }
        }

        #endregion WindowConfig

    }

    /// <summary>
    /// Describes one selectable legacy type. Extension carries no dot, so "sda" yields
    /// ExtensionWDot ".sda" and ExtensionWAsteriks "*.sda".
    /// </summary>
    public class DocumentTypeClass
    {        
        public DocumentTypeClass(string name, string exetnsion, SoftMaxPro.Enums.SMPFileType fileType)
        {
            Name = name;
            Extension = exetnsion;
            FileType = fileType;
        }

        public string Name { get; private set; }
        public string Extension { get; private set; }
        public string ExtensionWDot { get { return "." + Extension; } }
        public string ExtensionWAsteriks { get { return "*" + ExtensionWDot; } }
        public SoftMaxPro.Enums.SMPFileType FileType { get; private set; }
    }
}
