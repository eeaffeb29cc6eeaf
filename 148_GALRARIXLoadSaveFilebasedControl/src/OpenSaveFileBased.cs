/*
 * Implements the open and save services directly on the local file system. Reads copy a whole file
 * into memory, and writes copy a stream to a file. Failures are turned into FileOperationResult
 * values and reported as "ErrorDocument" audit entries through LogAuditEntry. File choice goes
 * through open and save dialogs. The fields mName and mExtension carry the proposed name in and
 * the chosen path out across GetFilename, SetProperties and GetProperties. Folder guids, metadata
 * and import lookups have no file-system meaning here, so they return empty guids or throw
 * NotSupportedException. Autosave recovery is handed to AutoRecovery.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.CommonDialogs;
using GALRARIX.LoadSaveFilebasedControl.Properties;
using SoftMaxPro;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;
using ValidationRule = System.Windows.Controls.ValidationRule;

namespace GALRARIX.LoadSaveFilebasedControl
{
    public class OpenSaveFileBased : IOpenSaveData, IGxPOpenSave, IOpenSaveData2
    {
        private readonly List<string> mAuditLog = new List<string>();
        private readonly IRecovery mRecovery = new AutoRecovery();
        private string mExtension;
        /// <summary>
        /// Holds the initial name shown in the dialog, and after GetProperties the chosen path that
        /// GetFilename returns.
        /// </summary>
        private string mName;
        /// <summary>
        /// Raised once per caught failure with an AuditImpl of kind Unknown. Nothing is reported
        /// when no handler is attached.
        /// </summary>
        public event EventHandler<IAuditEntry> LogAuditEntry;

        public bool IsGxP { get; set; }

        public IOpenSaveUser User { get; set; }

        public Version Version { get; set; }
        public ITagList TagList { get; set; }

        public Tuple<int, int> StatementInformation { get; set; } = new Tuple<int, int>(0, 0);
        public IRecovery Recovery => mRecovery;

        /// <summary>
        /// Plain folders have no guid, so Guid.Empty is returned for any path.
        /// </summary>
        public Guid GetFolderGuid(string resolvedPathName)
        {
            return Guid.Empty;
        }

        /// <summary>
        /// Copies the file into a MemoryStream positioned at 0, so the file handle is released in
        /// finally and the caller owns an independent stream. On failure it returns null and puts
        /// the reason in fileSelection.FileOperationResult.
        /// </summary>
        public Stream GetData(FileSelection fileSelection)
        {
            FileStream dataFile = null;
            mAuditLog.Clear();
            string fileName = fileSelection.FileName;
            try
            {
                Trace.WriteLine("[OpenSaveFileBases.GetData] Document open " + fileName);
                dataFile = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                var result = new MemoryStream();
                dataFile.Position = 0;
                dataFile.CopyTo(result);
                result.Position = 0;
                fileSelection.FileOperationResult = FileOperationResult.Success;
                return result;
            }
            catch (AccessViolationException)
            {
                fileSelection.FileOperationResult = FileOperationResult.InsufficientPrivileges;
                WriteAuditLog(Resources.LowPermission, fileName);
            }
            catch (UnauthorizedAccessException)
            {
                fileSelection.FileOperationResult = FileOperationResult.InsufficientPrivileges;
                WriteAuditLog(Resources.LowPermission, fileName);
            }
            catch (FileNotFoundException)
            {
                fileSelection.FileOperationResult = FileOperationResult.FileNotFound;
                WriteAuditLog(Resources.DoesNotExist, fileName);
            }
            catch (DirectoryNotFoundException)
            {
                fileSelection.FileOperationResult = FileOperationResult.FileNotFound;
                WriteAuditLog(Resources.DoesNotExist, fileName);
            }
            catch (IOException)
            {
                fileSelection.FileOperationResult = FileOperationResult.FileInUse;
                WriteAuditLog(Resources.OpenedByAnotherProcess, fileName);
            }
            finally
            {
                if (dataFile != null) dataFile.Close();
                dataFile?.Dispose();
            }

            return null;
        }

        private void WriteAuditLog(string message)
        {
            WriteAuditLog(message, string.Empty, string.Empty);
        }

        private void WriteAuditLog(string message, string parameter)
        {
            WriteAuditLog(message, parameter, string.Empty);
        }

        /// <summary>
        /// The old parameter usually carries the file name, or an exception message for dialog
        /// errors.
        /// </summary>
        private void WriteAuditLog(string message, string oldParameter, string newParameter)
        {
            var audit = new AuditImpl("ErrorDocument", message, oldParameter, newParameter);
            LogAuditEntry?.Invoke(this, audit);
        }

        public FileOperationResult SaveData(FileSelection selection, Stream data, Tuple<int, int> statements = null)
        {
            // The statements argument is not passed on. The protocol flag is derived from the
            // selection's file type.
            return SaveData(selection.FileName, data, (selection.FileType == SMPFileType.Protocol), selection.TagList);
        }

        private FileOperationResult SaveData(string name, Stream data, bool isProtocol, ITagList tagList)
        {
            FileStream targetStream = null;
            mAuditLog.Clear();
            try
            {
                Trace.WriteLine("[OpenSaveFileBases.SaveData] Document save to file: " + name);
                // FileMode.Create replaces any existing file. The source stream must be seekable,
                // because it is rewound to 0 before copying.
                targetStream = new FileStream(name, FileMode.Create, FileAccess.Write);
                data.Position = 0;
                data.CopyTo(targetStream);
                return FileOperationResult.Success;
            }
            catch (System.Security.SecurityException)
            {
                WriteAuditLog(Resources.LowPermission, name);
                return FileOperationResult.InsufficientPrivileges;
            }
            catch (DirectoryNotFoundException)
            {
                WriteAuditLog(Resources.DirectoryDoesNotExist, name);
                return FileOperationResult.FileNotFound;
            }
            catch (IOException)
            {
                WriteAuditLog(Resources.OpenedByAnotherProcess, name);
                return FileOperationResult.FileInUse;
            }
            catch (UnauthorizedAccessException)
            {
                WriteAuditLog(Resources.LowPermission, name);
                return FileOperationResult.InsufficientPrivileges;
            }
            catch (Exception)
            {
                WriteAuditLog(Resources.LowPermission, name);
                return FileOperationResult.InsufficientPrivileges;
            }
            finally
            {
                // Runs after the return value is chosen, so the data is flushed and the handle
                // closed for both success and failure.
                if (targetStream != null) targetStream.Flush();
                if (targetStream != null) targetStream.Close();
                targetStream?.Dispose();
            }
        }

        public FileSelection CreateFileSelection(string documentName, string documentFolder, string documentSuffix, SMPFileType documentType, Guid documentGuid)
        {
            // The suffix must include its dot: ("Plate", "C:\Docs", ".abc") gives
            // "C:\Docs\Plate.abc". The selection resolves names through ResolveFileName, which
            // returns its input unchanged.
            var listItem = new FileSelection(ResolveFileName)
            {
                FolderName = documentFolder,
                FileName = documentFolder + Path.DirectorySeparatorChar + documentName + documentSuffix,
                FileType = documentType
            };

            return listItem;
        }

        /// <summary>
        /// FileName is empty when the dialog is cancelled or fails.
        /// </summary>
        public FileSelection GetFileSelection(Window owner, string name, string initialFolder, Collection<FileTypeFilterEntry> searchTags, bool saveDialog, string title, List<Tuple<Guid, string, string>> listOfUsers, bool pathSelectionDisabled = false)
        {
            var filename = GetFilename(owner, name, initialFolder, CreateFilterArray(searchTags), saveDialog, title, pathSelectionDisabled);
            var fileSelection = new FileSelection
            {
                FileName = filename
            };

            return fileSelection;
        }

        public string GetFilename(Window owner, string name, string initialFolder, string searchTags, bool saveDialog, string title)
        {
            return GetFilename(owner, name, initialFolder, CreateFilterArray(searchTags), saveDialog, title);
        }

        /// <summary>
        /// The order is fixed: mName is set, the dialog is configured from it, shown, and then read
        /// back into mName. A cancel returns an empty string without touching mName again.
        /// </summary>
        private string GetFilename(Window owner, string name, string initialFolder, string[] searchTags, bool saveDialog, string title, bool pathSelectionDisabled = false)
        {
            mName = name;
            FileDialog fileDialog = null;
            mAuditLog.Clear();
            try
            {
                if (saveDialog)
                {
                    fileDialog = new SaveFileDialog();
                }
                else
                {
                    fileDialog = new OpenFileDialog();
                }
                SetProperties(fileDialog, initialFolder, searchTags, saveDialog, title);
                if (fileDialog.ShowDialog(owner) != true)
                {
                    return string.Empty;
                }
                GetProperties(fileDialog, saveDialog);

                return mName;
            }
            catch (Exception ex)
            {
                // Dialog failures are not rethrown. They become an audit entry with the exception
                // message, and the result is an empty string.
                WriteAuditLog(saveDialog ? Resources.ErrorShowingSaveDialog : Resources.ErrorShowingOpenDialog,
                              ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the zero-based index of the first filter entry whose last four characters end
        /// the file name. For "Data|*.abc|Protocol|*.xyz" and "x.xyz" the first entry fails and the
        /// second matches, giving 1. No match gives the entry count, and an empty name gives 0.
        /// </summary>
        public int GetFilterIndex(string filterString, string fileName)
        {
            var filterIndex = 0;
            var displayFilterStringList = CreateFilterArray(filterString);

            if (!string.IsNullOrEmpty(fileName))
            {
                for (int index = 0; index < displayFilterStringList.Count(); index++)
                {
                    if (fileName.EndsWith(displayFilterStringList[index].Substring(displayFilterStringList[index].Length - 4, 4)))
                    {
                        break;
                    }

                    filterIndex++;
                }
            }

            return filterIndex;
        }

        private static string[] CreateFilterArray(Collection<FileTypeFilterEntry> filterCollection)
        {
            var filter = new string[filterCollection.Count()];
            var index = 0;
            foreach (var fileType in filterCollection)
            {
                filter[index++] = fileType.GetFilterDisplayText();
            }

            return filter;
        }

        /// <summary>
        /// Pairs the parts of a "description|pattern|description|pattern" string back into single
        /// entries. The input is expected to hold an even number of parts.
        /// </summary>
        private static string[] CreateFilterArray(string filterString)
        {
            var filterArray = filterString.Split('|');
            var filter = new List<string>();
            for (var i = 0; i < filterArray.Count(); i += 2)
            {
                filter.Add(filterArray[i] + "|" + filterArray[i + 1]);
            }

            return filter.ToArray();
        }

        /// <summary>
        /// RestoreDirectory makes the dialog put the process working directory back after it
        /// closes. Save dialogs also ask before overwriting.
        /// </summary>
        private void SetProperties(FileDialog fDialog, string initialFolder, string[] searchTags, bool canCreateProtocol, string title)
        {
            fDialog.InitialDirectory = initialFolder;
            fDialog.FileName = string.IsNullOrEmpty(mName) ? "" : mName;
            fDialog.Title = title;
            fDialog.Filter = BuildFilterDisplayString(canCreateProtocol, searchTags);
            fDialog.RestoreDirectory = true;
            var dialog = fDialog as SaveFileDialog;
            if (dialog != null)
            {
                dialog.OverwritePrompt = true;
            }
        }

        /// <summary>
        /// A file that already exists is taken as chosen. Otherwise the extension comes from the
        /// pattern of the selected filter.
        /// </summary>
        private void GetProperties(FileDialog fDialog, bool saveDialog)
        {
            mExtension = fDialog.Filter;
            if (File.Exists(fDialog.FileName))
            {
                mName = fDialog.FileName;
                mExtension = Path.GetExtension(fDialog.FileName);
                return;
            }

            // FilterIndex is 1-based and the parts alternate description and pattern, so the
            // pattern sits at index*2-1. With "Data|*.abc|Protocol|*.xyz" and index 2, this is
            // "*.xyz", which yields ".xyz".
            var filters = fDialog.Filter.Split('|');
            var currentFilter = filters[(fDialog.FilterIndex * 2) - 1];
            var filterSections = currentFilter.Split(new[] { ".", ";", "*", " " }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var section in filterSections)
            {
                mExtension = "." + section;
                // Saving uses only the first extension of the pattern and appends it unless the
                // name already ends with it.
                if (saveDialog)
                {
                    if (mExtension.Equals(Path.GetExtension(fDialog.FileName), StringComparison.OrdinalIgnoreCase))
                    {
                        mName = fDialog.FileName;
                        return;
                    }
                    else
                    {
                        mName = fDialog.FileName + mExtension;
                        return;
                    }
                }
                else
                {
                    // Opening tries each extension in turn and takes the first file that exists.
                    // If none exists, mName keeps the name passed to GetFilename.
                    if (File.Exists(fDialog.FileName + mExtension))
                    {
                        mName = fDialog.FileName + mExtension;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Joins the entries with "|" and drops the trailing separator, so ["Data|*.abc",
        /// "Protocol|*.xyz"] becomes "Data|*.abc|Protocol|*.xyz".
        /// </summary>
        private string BuildFilterDisplayString(bool canCreateProtocol, string[] searchTags)
        {
            const string seperator = "|";

            var builder = new StringBuilder();
            foreach (var filter in searchTags)
            {
                builder.Append(filter);
                builder.Append(seperator);
            }
            builder.Remove(builder.Length - seperator.Length, seperator.Length);

            return builder.ToString();
        }

        /// <summary>
        /// Returns the chosen path with an empty guid, or an empty path when the dialog is
        /// cancelled.
        /// </summary>
        public Tuple<string, Guid> GetFolder(Window owner, string initialFolder, string title)
        {
            var folderBrowser = new FolderBrowserDialog
            {
                DialogTitle = "Assigned Folder",
                SelectedPath = initialFolder
            };

            if (folderBrowser.ShowDialog(owner))
            {
                return new Tuple<string, Guid>(folderBrowser.SelectedPath, Guid.Empty);
            }

           return new Tuple<string, Guid>(string.Empty, Guid.Empty);
        }

        /// <summary>
        /// Files are not locked by this implementation, so every name is reported as unlocked.
        /// </summary>
        public FileOperationResult UnlockDocument(string name)
        {
            return FileOperationResult.Unlocked;
        }

        public string ResolveFileName(string fileName)
        {
            return fileName;
        }

        public Guid GetImportFolderGuid(string file, string rootFolder, Guid destinationFolderGuid)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A folder given as a guid string returns true without any check. Otherwise the file is
        /// looked up at folder + separator + name.
        /// </summary>
        public bool DocumentExistsInFolder(string name, string folder)
        {
            Guid guid;
            if (Guid.TryParse(folder, out guid))
            {
                return true;
            }
            return File.Exists(folder + Path.DirectorySeparatorChar +  name);
        }

        public bool IsFolderExisting(string resolvedPathnameOrGuid)
        {
            return Directory.Exists(resolvedPathnameOrGuid);
        }

        public FileSelection GetMetadata(Guid guid)
        {
            throw new NotSupportedException();
        }

        public FileSelection GetMetadata(Guid folder, string documentName)
        {
            throw new NotSupportedException();
        }

        public void ReInitializeDatastore()
        {
            // do nothing. not necessary to handle for file based implementation
        }

        /// <summary>
        /// The cleaning is done by the base rule's LeaveOnlyNumbersAndChars, using the file-system
        /// character settings.
        /// </summary>
        public string GetValidDocumentName(string documentname)
        {
            var validation = new FileSystemDocumentAndPathNameValidationRule();
            return validation.LeaveOnlyNumbersAndChars(documentname);
        }

        public ValidationRule GetValidationRule()
        {
            return new FileSystemDocumentAndPathNameValidationRule();
        }

        /// <summary>
        /// Walks the tree depth first and lists a folder once, before its children, when it
        /// directly holds *.sda files (type "data" or "all") or *.spr files (type "protocol" or
        /// "all"). Because each recursive call catches its own errors, an unreadable folder drops
        /// only its own subtree.
        /// </summary>
        private List<string> GetSubFolders(string curFolder, string type)
        {
            var subFolders = new List<string>();
            try
            {
                if (string.IsNullOrEmpty(type))
                {
                    type = "all";
                }
                // The type is compared case-insensitively. An unknown type adds no folders but
                // still recurses through the whole tree.
                var typeToLower = type.ToLowerInvariant();
                if (typeToLower == "data" || typeToLower == "all")
                {
                    if (new DirectoryInfo(curFolder).GetFiles("*.sda").Length != 0)
                    {
                        subFolders.Add(curFolder);
                    }
                }

                if (typeToLower == "protocol" || typeToLower == "all")
                {
                    if (new DirectoryInfo(curFolder).GetFiles("*.spr").Length != 0 && !subFolders.Contains(curFolder))
                    {
                        subFolders.Add(curFolder);
                    }
                }

                var directories = Directory.GetDirectories(curFolder);
                foreach (var dir in directories)
                {
                    subFolders.AddRange(GetSubFolders(dir, type));
                }
            }
            catch (UnauthorizedAccessException uae)
            {
                Trace.WriteLine("No access to folder: " + uae.Message);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error adding folder: " + ex.Message);
            }
            return subFolders;
        }

        public string[] GetAllFolders(string folder = "", string type = "all")
        {
            if (string.IsNullOrEmpty(folder))
            {
                // The default start is the root of the drive that holds the system folder, for
                // example "C:\".
                folder = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
            }
            return GetSubFolders(folder, type).ToArray();
        }

        /// <summary>
        /// Returns bare file names, not paths. "data" searches *.sda, "all" searches both patterns,
        /// and any other type searches *.spr. Any error is traced and an empty list is returned,
        /// because names are collected only after every search succeeds.
        /// </summary>
        public string[] GetAllDocuments(string folder, string type)
        {
            var files = new List<string>();
            if (string.IsNullOrEmpty(type))
            {
                type = "data";
            }
            try
            {
                var searchPattern = type.ToLowerInvariant() == "data" ? "*.sda" : "*.spr";
                searchPattern = type.ToLowerInvariant() == "all" ? "*.spr|*.sda" : searchPattern;
                var fileInfos = new List<FileInfo>();
                foreach (var sp in searchPattern.Split('|'))
                {
                    fileInfos.AddRange(new DirectoryInfo(folder).GetFiles(sp));
                }
                foreach (var info in fileInfos)
                {
                    if (!info.Name.ToLowerInvariant().EndsWith("x"))
                    //File names ending with .spr and .sda should be considered valid. Do not consider temporary .spr and .sda files created in .tmp folder.
                    {
                        files.Add(info.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error GetAllDocuments: " + ex.Message);
            }
            return files.ToArray();
        }
    }
}
