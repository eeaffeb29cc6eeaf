/*
 * Keeps crash-recovery copies of open documents as files marked with a "~" prefix in an autosave
 * folder. It also finds those copies again after a restart. GenerateDataRecovery writes a copy
 * through the document's own serializer. Before it writes, it moves any earlier copy to a .tmp
 * backup and removes that backup only after a successful write.
 * GetUnhandledDataRecoveryAutoSaveFiles scans the folder for copies and backups. It deletes empty
 * files and turns each orphaned .tmp backup back into a normal copy before listing it. The .tmp
 * path of the current save is kept in a field that GenerateDataRecovery sets and the temp-file
 * cleanup reads, so cleanup depends on that method running first.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using SoftMaxPro;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;
using FileOperationResult = SoftMaxPro.FileOperationResult;

namespace GALRARIX.LoadSaveFilebasedControl
{
    internal class AutoRecovery : IRecovery
    {
        /// <summary>
        /// Every autosave name starts with this prefix, and IsAutoRecoveredFile and the folder scan
        /// rely on it to tell copies from other files.
        /// </summary>
        private const string ConstDataRecoveryAutoSavePrefix = "~";
        /// <summary>
        /// Set by GenerateDataRecovery to the autosave name with a .tmp extension.
        /// RemoveDataRecoveryAutoSaveTempFile deletes whatever path it holds.
        /// </summary>
        private string mDataRecoveryAutoSaveTmpFileName;

        public void ReInitializeDatastore()
        {
            // do nothing. not necessary to handle for file based implementation
        }

        /// <summary>
        /// The guid is not consulted. A missing file is ignored, and IO or access errors are only
        /// traced, so the caller never sees a failure.
        /// </summary>
        public void DeleteDocument(string fileName, Guid guid)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return;
            }

            try
            {
                File.Delete(fileName);
            }
            catch (IOException ioe)
            {
                Trace.WriteLine(fileName + " - " + ioe.Message);
            }
            catch (UnauthorizedAccessException uae)
            {
                Trace.WriteLine(fileName + " - " + uae.Message);
            }
        }

        /// <summary>
        /// A file counts as recovered only when its directory matches the autosave folder as a
        /// case-insensitive string and its name begins with "~". The paths must be written in the
        /// same form, because no normalization is done.
        /// </summary>
        public bool IsAutoRecoveredFile(string fileName, string autoSaveFolder)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            var autoSavePath = Path.GetDirectoryName(fileName);
            var autoSaveNameInfo = new FileInfo(fileName);
            return string.Equals(autoSavePath, autoSaveFolder, StringComparison.CurrentCultureIgnoreCase)
                && autoSaveNameInfo.Name.StartsWith(ConstDataRecoveryAutoSavePrefix);
        }

        /// <summary>
        /// Returns (document name, keep extension, reset original filename) for a recovered copy.
        /// The branch taken depends on whether the document was ever saved under a real name.
        /// </summary>
        public Tuple<string, bool, bool> SetAutoRecoveredFile(string dataFileName, string originalFileName)
        {
            var documentName = string.Empty;
            var keepExtension = false;
            var resetOriginalFilename = false;

            // Never-saved document: "C:\auto\~Untitled1.x" becomes "C:\auto\ Untitled1.x", then
            // loses all spaces and yields "Untitled1". Both flags stay false.
            if (string.IsNullOrEmpty(originalFileName) && dataFileName.Contains("Untitled"))
            {
                var trimCharacter = ConstDataRecoveryAutoSavePrefix.ToCharArray()[0];
                dataFileName = dataFileName.Replace(trimCharacter, ' ').Trim();
                dataFileName = dataFileName.Replace(" ", string.Empty);
                documentName = Path.GetFileNameWithoutExtension(dataFileName);
            }
            else if (dataFileName.Contains("~Untitled") && originalFileName.Equals(Path.GetFileNameWithoutExtension(dataFileName.Replace("~", string.Empty))))
            {
                documentName = Path.GetFileNameWithoutExtension(originalFileName);
                keepExtension = true;
            }
            else
            {
                // Any other case prefers the original name and falls back to the data file name
                // with every "~" removed. The caller is then told to reset the original filename.
                documentName = string.IsNullOrEmpty(originalFileName) ? documentName = Path.GetFileNameWithoutExtension(dataFileName.Replace(ConstDataRecoveryAutoSavePrefix, string.Empty)) : documentName = Path.GetFileNameWithoutExtension(originalFileName);
                resetOriginalFilename = true;
            }

            return new Tuple<string, bool, bool>(documentName, keepExtension, resetOriginalFilename);
        }

        public string GetDirectoryName(string filename)
        {
            return Path.GetDirectoryName(filename);
        }

        public Collection<AutoRecoveryFile> GetUnhandledDataRecoveryAutoSaveFiles(string extension, string autoSaveFolder)
        {
            var autoSaveFilesFound = new Collection<AutoRecoveryFile>();
            // For extension "abc" this gives "~*.abc,~*.tmp". GetFiles splits the list on the
            // comma. The extension is expected without a leading dot.
            var searchName = string.Format(CultureInfo.CurrentCulture, "{0}*.{1},{0}*.{2}", ConstDataRecoveryAutoSavePrefix, extension,"tmp");

            AddAutoSaveFilesFound(autoSaveFilesFound, searchName, extension, autoSaveFolder);

            return autoSaveFilesFound;
        }

        private void AddAutoSaveFilesFound(Collection<AutoRecoveryFile> autoSaveFilesFound, string searchName, string extension, string autoSaveFolder)
        {
            // Files of size zero are deleted rather than listed. A .tmp backup is resolved to its
            // document extension first and is listed only if the resolved path exists.
            var dataRecoveryFilesFound = GetFiles(autoSaveFolder, searchName);
            if (dataRecoveryFilesFound == null || dataRecoveryFilesFound.Length == 0)
            {
                return;
            }

            var fileToBeAdded = string.Empty;

            foreach (var file in dataRecoveryFilesFound)
            {
                fileToBeAdded = file;
                var fileResult = new FileInfo(fileToBeAdded);
                if (fileResult.Length == 0 && File.Exists(fileToBeAdded))
                {
                    //clean up all the leftover 0 size files.
                    DeleteExistingFile(fileToBeAdded);
                    continue;
                }
                fileToBeAdded = GetFileToBeAdded(file, fileToBeAdded, extension);
                if (File.Exists(fileToBeAdded))
                {
                    autoSaveFilesFound.Add(new AutoRecoveryFile(fileToBeAdded, File.GetLastWriteTime(fileToBeAdded)));
                }
            }
        }

        public void DeleteExistingFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return;
            }

            try
            {
                File.Delete(fileName);
            }
            catch (IOException ioe)
            {
                Trace.WriteLine(fileName + " - " + ioe.Message);
            }
            catch (UnauthorizedAccessException uae)
            {
                Trace.WriteLine(fileName + " - " + uae.Message);
            }
        }

        private static string[] GetFiles(string path, string searchPattern)
        {
            var searchPatterns = searchPattern.Split(',');
            var files = new System.Collections.Generic.List<string>();
            foreach (var sp in searchPatterns)
            {
                // A three-character extension in a Directory.GetFiles pattern also matches longer
                // extensions that start with it. The EndsWith check on the pattern, with "~" and
                // "*" removed (e.g. ".abc"), keeps only exact endings.
                files.AddRange(Directory.GetFiles(path, sp).Where(s => s.EndsWith(sp.Replace("~", string.Empty).Replace("*", string.Empty), StringComparison.OrdinalIgnoreCase)));
            }
            return files.ToArray();
        }

        /// <summary>
        /// A .tmp backup is left over from an interrupted save. If a non-empty copy with the real
        /// extension exists, the backup is dropped. If no such copy exists, the backup is renamed
        /// into its place. If the copy exists but is empty, neither happens and the real-extension
        /// path is returned unchanged.
        /// </summary>
        private static string GetFileToBeAdded(string file, string fileToBeAdded, string extension)
        {
            if (fileToBeAdded.Contains(".tmp"))
            {
                fileToBeAdded = fileToBeAdded.Replace(".tmp", "." + extension);
                if (File.Exists(fileToBeAdded) && new FileInfo(fileToBeAdded).Length > 0)
                {
                    File.Delete(file);
                }
                else if (!File.Exists(fileToBeAdded) && File.Exists(file))
                {
                    File.Move(file, fileToBeAdded);
                }
            }

            return fileToBeAdded;
        }

        /// <summary>
        /// Call order matters here. The names are filled in first, then any existing copy is moved
        /// aside to .tmp, then the new copy is written. If the write fails, the partial copy is
        /// deleted and the .tmp backup stays for the next scan to restore.
        /// </summary>
        public void GenerateDataRecovery(AutoSaveFile autoSaveItem)
        {
            if (!string.IsNullOrEmpty(autoSaveItem.DocumentModelName)
                && string.IsNullOrEmpty(autoSaveItem.DocumentOriginalName))
            {
                autoSaveItem.DocumentOriginalName = autoSaveItem.DocumentModelName;
            }

            if (string.IsNullOrEmpty(autoSaveItem.DocumentAutoSaveName))
            {
                autoSaveItem.DocumentAutoSaveName = GetDataRecoveryAutoSaveFileName(autoSaveItem);
            }

            // This is computed even when no earlier copy exists, so the cleanup after a successful
            // save always targets this document's backup.
            mDataRecoveryAutoSaveTmpFileName = Path.ChangeExtension(autoSaveItem.DocumentAutoSaveName, "tmp");
            // If the file exists rename the orginal file to .tmp to take a back up copy first.
            try
            {
                // An older .tmp is deleted before the move so that the move does not fail on an
                // existing target. If the move fails, the error is traced and the save still goes
                // ahead.
                if (!string.IsNullOrEmpty(autoSaveItem.DocumentAutoSaveName) &&
                    File.Exists(autoSaveItem.DocumentAutoSaveName))
                {
                    Trace.WriteLine("[Document.AutoSave] Removing old tmp file.", "AutoSave");
                    RemoveDataRecoveryAutoSaveTempFile();
                    File.Move(autoSaveItem.DocumentAutoSaveName, mDataRecoveryAutoSaveTmpFileName);
                    Trace.WriteLine("[Document.AutoSave] Moved autosave file to tmp.", "AutoSave");
                }
            }
            catch (UnauthorizedAccessException uae)
            {
                Trace.WriteLine("File operation exception" + uae.Message);
            }
            catch (IOException ioe)
            {
                Trace.WriteLine("File operation exception" + ioe.Message);
            }
            // This removes the old file.
            Trace.WriteLine("[Document.AutoSave] Saving File.", "AutoSave");

            if (DataRecoveryAutoSave(autoSaveItem))
            {
                Trace.WriteLine("[Document.AutoSave] File saved.", "AutoSave");
                RemoveDataRecoveryAutoSaveTempFile();
            }
            else
            {
                Trace.WriteLine("[Document.AutoSave] Auto Save failed.", "AutoSave");
                DeleteExistingFile(autoSaveItem.DocumentAutoSaveName);
            }
        }
        /// <summary>
        /// Returns false only for IO and out-of-memory failures. An invalid folder raises an
        /// ArgumentException that names the file and folder, and exceptions from the serializer
        /// pass through to the caller of GenerateDataRecovery.
        /// </summary>
        private bool DataRecoveryAutoSave(AutoSaveFile autoSaveItem)
        {
            // Set Path of Working file.
            var path = Path.GetDirectoryName(autoSaveItem.DocumentAutoSaveName);
            FileSelection fileSelection;
            try
            {
                // Building the permission validates the path. Its ArgumentException is wrapped
                // with the offending names, and the permission object itself is not used further.
                var permission = new FileIOPermission(PermissionState.None);
                permission.SetPathList(FileIOPermissionAccess.Write, path);
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException(string.Format(@"File ""{0}"" and its folder name ""{1}"" is invalid", autoSaveItem.DocumentAutoSaveName, path), ex);
            }
            fileSelection = new FileSelection { FileName = autoSaveItem.DocumentAutoSaveName, FileType = SMPFileType.DataRecoveryFile };
            // Write document to file system.
            try
            {
                CheckDirectoryExists(path, true);
                // The stream is opened with FileMode.CreateNew, which fails when the file exists,
                // so any existing file is deleted first.
                if (File.Exists(fileSelection.FileName))
                {
                    File.Delete(fileSelection.FileName);
                }
                using (var fs = new FileStream(fileSelection.FileName, FileMode.CreateNew, FileAccess.ReadWrite))
                {
                    // The document writes itself into the open stream, and the FileSelection tells
                    // it that this is a data-recovery file.
                    autoSaveItem.SerializeFunction.Invoke(fileSelection, fs);
                    fs.Close();
                }
            }
            catch (IOException)
            {
                Trace.WriteLine("[Document.AutoSave] File cannot be accessed.", "AutoSave");
                return false;
            }
            catch (OutOfMemoryException)
            {
                Trace.WriteLine("[Document.AutoSave] Out of memory.", "AutoSave");
                return false;
            }
            return true;
        }
        /// <summary>
        /// A missing folder is created only when asked. DirectoryUtility.CreateAndShareFolder does
        /// the work.
        /// </summary>
        private static void CheckDirectoryExists(string path, bool createIfNot)
        {
            if (!Directory.Exists(path) && createIfNot)
            {
                DirectoryUtility.CreateAndShareFolder(path);
            }
        }

        private void RemoveDataRecoveryAutoSaveTempFile()
        {
            DeleteExistingFile(mDataRecoveryAutoSaveTmpFileName);
        }

        /// <summary>
        /// The extension comes from the original name if that name has one, otherwise from
        /// DocumentExtension with a dot added. Example: DocumentName "Plate" and original
        /// "C:\d\Plate.abc" give "~Plate.abc" in the autosave folder.
        /// </summary>
        public string GetDataRecoveryAutoSaveFileName(AutoSaveFile autoSaveItem)
        {
            var documentName = autoSaveItem.DocumentName;
            var extension = string.Empty;
            if (!string.IsNullOrEmpty(autoSaveItem.DocumentOriginalName))
            {
                var hasExtension = new FileInfo(autoSaveItem.DocumentOriginalName);
                extension = hasExtension.Extension;
            }

            if (string.IsNullOrEmpty(extension))
            {
                extension = string.Format(CultureInfo.CurrentCulture, ".{0}", autoSaveItem.DocumentExtension);
            }

            documentName = ConstDataRecoveryAutoSavePrefix + documentName + extension;

            var fileName = Path.Combine(autoSaveItem.DocumentAutoSaveFolder, documentName);

            // A folder not created yet holds no copies to clash with.
            if (!Directory.Exists(autoSaveItem.DocumentAutoSaveFolder))
            {
                return fileName;
            }

            // The scan itself deletes empty files and restores .tmp backups. Each listed copy
            // whose Name equals the candidate adds one more "~", so an existing "~Plate.abc" leads
            // to "~~Plate.abc".
            foreach (var dataRecoveryFile in GetUnhandledDataRecoveryAutoSaveFiles(autoSaveItem.DocumentExtension, autoSaveItem.DocumentAutoSaveFolder))
            {
                if (dataRecoveryFile.Name == documentName)
                {
                    documentName = ConstDataRecoveryAutoSavePrefix + documentName;
                    fileName = Path.Combine(autoSaveItem.DocumentAutoSaveFolder, documentName);
                }
            }

            return fileName;
        }
    }
}
