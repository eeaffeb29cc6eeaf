/*
 * Runs auto-recovery against a database store reached through the Control property, which must be
 * set before any method that uses it is called. GenerateDataRecovery copies the document's file
 * selection, marks the copy as an auto-save and names it with a "~" prefix, then saves the
 * serialized stream through Control.SaveData. IsAutoRecoveredFile recognises such names by that
 * prefix. GetUnhandledDataRecoveryAutoSaveFiles lists the current user's documents in the current
 * project, and DeleteDocument removes one by GUID. SetAutoRecoveredFile works out the document
 * name to show for a recovered file.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using SoftMaxPro;
using SoftMaxPro.AuditTrail;

namespace GALRARIX.LoadSaveDatabaseControl.Definitions
{
    class AutoRecovery : IRecovery
    {
        public OpenSaveDatabaseBased Control { get; set; }

        public void DeleteDocument(string fileName, Guid guid)
        {
            // An empty GUID means the caller had none, so it is taken from the file name instead;
            // if that also gives an empty GUID, nothing is deleted.
            guid = guid == Guid.Empty ? GetDocumentGuid(fileName) : guid;
            if (guid == Guid.Empty)
                return;

            Control.DataStore.DeleteDocument(guid, true);
        }

        public string GetDirectoryName(string filename)
        {
            return filename;
        }

        const string ConstDataRecoveryAutoSavePrefix = "~";

        public void GenerateDataRecovery(global::SoftMaxPro.AutoSaveFile autoSaveItem)
        {
            global::SoftMaxPro.DocumentExtensions.FileSelection fileSelection = autoSaveItem.DocumentFileselection;
            // The FileType, recovery flag and name set below go on this clone, not on the
            // selection that autoSaveItem holds.
            fileSelection = (global::SoftMaxPro.DocumentExtensions.FileSelection)autoSaveItem.DocumentFileselection.Clone();
            fileSelection.FileType = global::SoftMaxPro.Enums.SMPFileType.Auto_Save;
            fileSelection.IsAutoRecover = true;
            // The auto-save name is also stored on autoSaveItem, so the item keeps the name its
            // recovery copy was saved under.
            autoSaveItem.DocumentAutoSaveName = GetDataRecoveryAutoSaveFileName(autoSaveItem);
            fileSelection.FileName = autoSaveItem.DocumentAutoSaveName;

            // Only IO and out-of-memory failures are caught and traced; any other exception from
            // the serializer or SaveData reaches the caller.
            try
            {
                var data = new MemoryStream();
                autoSaveItem.SerializeFunction.Invoke(fileSelection, data);
                Control.SaveData(fileSelection, data, null);
            }
            catch (IOException)
            {
                System.Diagnostics.Trace.WriteLine("[Document.AutoSave] File cannot be accessed.", "AutoSave");
            }
            catch (OutOfMemoryException)
            {
                System.Diagnostics.Trace.WriteLine("[Document.AutoSave] Out of memory.", "AutoSave");
            }
        }

        public string GetDataRecoveryAutoSaveFileName(AutoSaveFile autoSaveFile)
        {
            // A name that IsAutoRecoveredFile already reports as recovered gets no second prefix.
            // Replace changes every occurrence of the name, e.g. DocumentName "Assay" in
            // DocumentModelName "Assay_1" gives "~Assay_1".
            var prefix = IsAutoRecoveredFile(autoSaveFile.DocumentName, "") ? "" : ConstDataRecoveryAutoSavePrefix;
            return autoSaveFile.DocumentModelName.Replace(autoSaveFile.DocumentName, prefix + autoSaveFile.DocumentName);
        }

        public bool IsAutoRecoveredFile(string fileName, string autoSaveFolder)
        {
            // Null or empty names never count as recovered; autoSaveFolder is not used.
            if (string.IsNullOrEmpty(fileName))
                return false;

            return OpenSaveDatabaseBased.GetRawNameFromName(fileName).StartsWith(ConstDataRecoveryAutoSavePrefix);
        }

        public Tuple<string, bool, bool> SetAutoRecoveredFile(string dataFileName, string originalFileName)
        {
            string documentName = string.Empty;
            bool untitled = false;
            bool originalFileExists = false;
            // With no original name and an untitled data file, each "~" becomes a space, the
            // result is trimmed and all spaces are removed, e.g. "~Untitled 2" becomes
            // "Untitled2"; both flags stay false.
            if (string.IsNullOrEmpty(originalFileName) && dataFileName.Contains("Untitled"))
            {
                var prefixChar = ConstDataRecoveryAutoSavePrefix.ToCharArray()[0];
                dataFileName = dataFileName.Replace(prefixChar, ' ').Trim();
                dataFileName = ((dataFileName.Replace(" ", "")));
                documentName = OpenSaveDatabaseBased.GetRawNameFromName(dataFileName);
            }
            else if (dataFileName.Contains("~Untitled") == true && originalFileName.Equals(OpenSaveDatabaseBased.GetRawNameFromName(dataFileName.Replace("~", ""))) == true)
            {
                documentName = Path.GetFileNameWithoutExtension(originalFileName);
                untitled = true;
            }
            else
            {
                // Every other case counts as having an original file; the name comes from the
                // original when given, otherwise from the data file name with "~" removed.
                documentName = string.IsNullOrEmpty(originalFileName) ? OpenSaveDatabaseBased.GetRawNameFromName(dataFileName.Replace("~", "")) : OpenSaveDatabaseBased.GetRawNameFromName(originalFileName);
                originalFileExists = true;
            }
            return Tuple.Create(documentName, untitled, originalFileExists);

        }

        public Collection<global::SoftMaxPro.AutoRecoveryFile> GetUnhandledDataRecoveryAutoSaveFiles(string extension, string autoSaveFolder)
        {
            var fileList = new Collection<global::SoftMaxPro.AutoRecoveryFile>();
            foreach (var item in Control.DataStore.GetDocuments(new item(), true))
            {
                // Entries with an empty GUID, or owned by another project or user, are skipped;
                // autoSaveFolder is not used.
                if (item.guid == Guid.Empty || item.projectGuid != Control.User.ProjectGuid || item.userGuid != Control.User.Guid)
                    continue;

                // The listed file name is the text from GetNameWithAllGuids followed by "." and
                // the given extension.
                var fileName = item.GetNameWithAllGuids() + "." + extension;
                fileList.Add(new global::SoftMaxPro.AutoRecoveryFile(fileName, item.lastChangeData, item.name, item.guid));
            }

            return fileList;
        }

        /// <summary>
        /// The GUID is read back from a FileSelection whose FileName is the given name, so the
        /// result depends on how FileSelection derives ItemGuid from a name.
        /// </summary>
        private Guid GetDocumentGuid(string filename)
        {
            var fileSelection = new global::SoftMaxPro.DocumentExtensions.FileSelection() { FileName = filename };
            return fileSelection.ItemGuid;
        }
    }
}
