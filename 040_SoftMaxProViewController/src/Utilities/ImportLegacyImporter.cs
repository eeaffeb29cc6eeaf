/*
 * Imports a batch of legacy files into the database-backed store one at a time and records one
 * tab-separated result line for each file. ImportFiles first resolves a destination folder for
 * each file. SMP 4/5-family files are then opened into a Document through DocumentController on an
 * STA thread and saved as a document. Other files are read as a raw stream: their GxP statement
 * count, signed-statement count and audit rows are taken from it, and the stream is saved
 * directly. After a successful save, audit rows go to the GxP store in batches of 2500.
 */
namespace SoftMaxPro.ViewController.Utilities
{
    using global::SoftMaxPro.DataPersistence;
    using global::SoftMaxPro.DocumentExtensions;
    using global::SoftMaxPro.Enums;
    using global::SoftMaxPro.Utilities;
    using global::SoftMaxPro.ViewController.ViewModel;
    using global::SoftMaxPro.Reduction;
    using global::SoftMaxPro.ViewController.Properties;
    using GALRARIX.CommonComponents.ReaderWriter;
    using GALRARIX.Controls.ProgressDialogControl;
    using GALRARIX.SoftMaxProGxPInterface;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using GALRARIX.CommonComponents.ErrorHandling;
    using System.Threading;

    internal class ImportLegacyImporter
    {
        /// <summary>
        /// Source file paths to import, in the order they are processed.
        /// </summary>
        private List<string> mFilesFoundToImportSource;
        private Guid mDestinationFolderGuid;
        private string mSelectedFolder;
        /// <summary>
        /// When true, a name clash in the destination folder leads to a numbered copy name. When
        /// false, the clashing file is reported as already existing.
        /// </summary>
        private bool mCreateCopyIfExists;
        /// <summary>
        /// Source document type. Its FileType selects the import path and the target extension, and
        /// its ExtensionWDot is removed from source names.
        /// </summary>
        private DocumentTypeClass mImportLegacyDocumentType;

        internal ImportLegacyImporter(IOpenSaveData saveData, IOpenSaveData readData, List<string> filesToImport, string selectedFolder, Guid destinationFolderGuid, DocumentTypeClass importLegacyDocumentType, bool createCopyIfExists)
        {
            this.SaveDataObject = saveData;
            this.ReadDataObject = readData;
            this.mFilesFoundToImportSource = filesToImport;
            this.mSelectedFolder = selectedFolder;
            this.mDestinationFolderGuid = destinationFolderGuid;
            this.mImportLegacyDocumentType = importLegacyDocumentType;
            this.mCreateCopyIfExists = createCopyIfExists;
        }

        /// <summary>
        /// Used to open, get the type of and close SMP 4/5 documents, so it must be set before
        /// ImportFiles reaches such a file.
        /// </summary>
        public DocumentController DocumentController { get; set; }

        internal string ImportReaderName { get; set; }

        /// <summary>
        /// Read in ImportFiles for OnlineState and used for all audit-trail imports, so it should
        /// be set before ImportFiles.
        /// </summary>
        public GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP SoftMaxProGxp { get; set; }

        /// <summary>
        /// Filled by ImportFiles with entries of the form "source\tto resolved target name".
        /// </summary>
        internal List<string> ImportedDocuments { get; set; }

        /// <summary>
        /// Filled by ImportFiles with entries of the form "source\treason".
        /// </summary>
        internal List<string> NotImportedDocuments { get; set; }

        internal IOpenSaveData SaveDataObject { get; }

        internal IOpenSaveData ReadDataObject { get; }

        /// <summary>
        /// Rebuilds both result lists on every call. Each file is then handled inside its own try
        /// block, so an exception is only traced and the loop goes on to the next file.
        /// </summary>
        public void ImportFiles()
        {
            this.NotImportedDocuments = new List<string>();
            this.ImportedDocuments = new List<string>();

            int fileNumber = 0;

            try
            {
                foreach (var file in this.mFilesFoundToImportSource)
                {
                    try
                    {
                        if (ProgressDialog.Current != null)
                        {
                            // Progress is an integer percentage of files reached so far. For
                            // example, the third of eight files gives 3*100/8 = 37, shown with the
                            // text "3 of 8".
                            ProgressDialog.Current.Report((++fileNumber * 100) / mFilesFoundToImportSource.Count, $"{fileNumber} of {mFilesFoundToImportSource.Count}");

                            // After a cancel request, every remaining file is still visited,
                            // reported and recorded as canceled, but it is not imported.
                            if (ProgressDialog.Current.CheckCancellationPending())
                            {
                                this.NotImportedDocuments.Add($"{file}\t{Resources.ImportLegacyImportCanceled}");
                                continue;
                            }
                        }

                        var folderGuidResult = this.GetFolderGuidToImport(this.SaveDataObject, file, this.NotImportedDocuments);

                        // A file whose folder could not be resolved is already in the not-imported
                        // list. When the GxP connection is offline, files are skipped without any
                        // entry.
                        if (folderGuidResult.Item1 == false || this.SoftMaxProGxp.OnlineState == ConnectionState.Offline)
                        {
                            continue;
                        }

                        // These legacy types cannot be stored as a raw stream. They are opened
                        // into a Document and saved as SDA or SPR instead.
                        if (this.mImportLegacyDocumentType.FileType == SMPFileType.SDTX || this.mImportLegacyDocumentType.FileType == SMPFileType.PDA || this.mImportLegacyDocumentType.FileType == SMPFileType.SDP || this.mImportLegacyDocumentType.FileType == SMPFileType.SMP5)
                        {
                            this.ImportSmp5FileIntoDatabase(this.SaveDataObject, folderGuidResult.Item2, file, this.NotImportedDocuments, this.ImportedDocuments);
                            continue;
                        }

                        var streamResult = this.GetMemoryStreamFromImportFile(this.ReadDataObject, file, this.NotImportedDocuments);

                        if (streamResult.Item1 == false)
                        {
                            continue;
                        }

                        // Returns statement count, signed count and audit data. Counts are passed
                        // to the save only when audit data exists; otherwise statementsInfo stays
                        // null.
                        var gxpInfo = this.GetGxPStatementAndSigns(streamResult.Item2, file);
                        Tuple<int, int> statementsInfo = null;
                        if (gxpInfo?.Item3 != null)
                        {
                            statementsInfo = new Tuple<int, int>(gxpInfo.Item1, gxpInfo.Item2);
                        }

                        // Reading the GxP section advanced the stream, so it is rewound to make
                        // SaveData store the file from its first byte.
                        streamResult.Item2.Position = 0;
                        var fileResult = this.ImportFileIntoDatabase(this.SaveDataObject, file, folderGuidResult.Item2, streamResult.Item2, statementsInfo, this.NotImportedDocuments, this.ImportedDocuments);

                        // Audit rows are imported only after a save that returned Success, because
                        // the saved item's ItemGuid ties the rows to the new document.
                        if (fileResult.FileOperationResult == FileOperationResult.Success && gxpInfo != null && this.SoftMaxProGxp != null)
                        {
                            this.ImportAuditTrailIntoDatabase(gxpInfo.Item3, fileResult, this.ImportedDocuments);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Streams audit rows to the GxP store in batches of 2500 and reuses one list, which
        /// ImporteAuditList clears after each batch. For example, 6000 rows go as 2500, 2500 and
        /// then a final 1000.
        /// </summary>
        private void ImportAuditTrailIntoDatabase(SerializableAuditData gxpData, FileSelection fileSelection, List<string> importedList)
        {
            if (gxpData == null)
            {
                return;
            }

            var timeStart = DateTime.Now;
            int totalItems = 0;
            int bulkSize = 2500;
            int bulkSizeRunning = 0;
            int totalTransferred = 0;

            var dataList = new List<string[]>();
            foreach (var item in gxpData.SerializableAudit)
            {
                dataList.Add(new[] { item.UserId, item.UserName, item.UserNameLabel, item.DateTime, item.Note });
                totalItems++;
                bulkSizeRunning++;

                if (bulkSizeRunning >= bulkSize)
                {
                    // Transfer all audittrail rows in one step to the GxP Store.
                    totalTransferred += ImporteAuditList(fileSelection, dataList);
                    bulkSizeRunning = 0;
                }
            }

            // Sends the last batch, which is smaller than bulkSize. It is skipped when the row
            // count is an exact multiple of 2500.
            if (dataList.Count > 0)
            {
                // Transfer all audittrail rows in one step to the GxP Store.
                totalTransferred += ImporteAuditList(fileSelection, dataList);
            }

            var msg = string.Format(CultureInfo.CurrentCulture, "Importing {0} AuditTrails of {1} items", totalTransferred, totalItems);
            Trace.WriteLine($"{msg,-60}: {DateTime.Now.Subtract(timeStart).TotalMilliseconds,7:N0} ms", "Trace");

            // A shortfall is appended to the last imported entry, which is the line just added for
            // this file by the save step.
            if (totalTransferred != totalItems)
            {
                importedList[importedList.Count - 1] += $"\t{string.Format(Resources.ErrorImportingBulkAuditTrail, totalTransferred, totalItems)}";
            }
        }

        /// <summary>
        /// Sends one batch and writes an ImportAuditTrailError audit entry with file name,
        /// transferred count and expected count when they differ. It then clears the list so the
        /// caller can fill the next batch, and returns the number of rows transferred.
        /// </summary>
        private int ImporteAuditList(FileSelection fileSelection, List<string[]> list)
        {
            var transferred = this.SoftMaxProGxp.ImportAuditTrail("ImportedAuditTrail", list, fileSelection.ItemGuid.ToString());
            if (transferred != list.Count)
            {
                this.SoftMaxProGxp.AddAuditTrail("ImportAuditTrailError", new[] { fileSelection.ResolvedFileName, transferred.ToString(), list.Count.ToString() }, fileSelection.ItemGuid.ToString());
            }
            list.Clear();
            return transferred;
        }

        /// <summary>
        /// Reads the "Doc" section of the binary stream and counts all statements and signed
        /// statements. It returns (0, 0, null) when the file is not an eligible sdax-style file or
        /// has no statement section.
        /// </summary>
        private Tuple<int, int, SerializableAuditData> GetGxPStatementAndSigns(Stream streamResult, string fileName)
        {
            IComponentError errorInfo;
            var reader = BinaryDataReader.CreateBinaryReader(streamResult, out errorInfo, true);
            var sectionReader = reader.GetSectionReader("Doc");

            // Not an sdax with gxpstatmen data
            var version = SerializableDocumentData.DataPersistenceVersionNumber;
            // The file continues only when its name ends in "x" (case-insensitive) and the
            // persistence version number is either zero or less or at least the section's version.
            if (!(version <= 0 || version >= sectionReader.GetSectionObject().Version) || !fileName.ToLowerInvariant().EndsWith("x"))
            {
                return new Tuple<int, int, SerializableAuditData>(0, 0, null);
            }

            var serObject = new SerializableDocumentData
            {
                IsGxPPluginAvailable = this.SoftMaxProGxp.HasGxPMenu,
                IsProtocolOrDataFile = true,
            };
            serObject.Deserialize(sectionReader);

            if (serObject.GxPData?.StatementSection == null || serObject.GxPData.StatementSection.SerializableStatement == null)
            {
                return new Tuple<int, int, SerializableAuditData>(0, 0, null);
            }

            var totalStatements = serObject.GxPData.StatementSection.SerializableStatement.Count;
            var countSigns = 0;

            foreach (var item in serObject.GxPData.StatementSection.SerializableStatement)
            {
                if (item.IsSigned)
                {
                    countSigns++;
                }
            }

            return new Tuple<int, int, SerializableAuditData>(totalStatements, countSigns, serObject.GxPData.AuditData);
        }

        /// <summary>
        /// The store gives Guid.Empty when no import folder can be resolved for the file. That case
        /// adds a CannotCreateFolder entry and returns false with the empty Guid.
        /// </summary>
        private Tuple<bool, Guid> GetFolderGuidToImport(IOpenSaveData saveData, string file, ICollection<string> notImportedList)
        {
            var folderGuidResult = saveData.GetImportFolderGuid(file, this.mSelectedFolder, this.mDestinationFolderGuid);
            var result = true;

            if (folderGuidResult == Guid.Empty)
            {
                notImportedList.Add(file + "\t" + Resources.CannotCreateFolder);
                result = false;
            }

            return new Tuple<bool, Guid>(result, folderGuidResult);
        }

        /// <summary>
        /// A null stream from GetData adds a CannotReadSourceFile entry and returns false.
        /// Otherwise the stream is returned with true.
        /// </summary>
        private Tuple<bool, Stream> GetMemoryStreamFromImportFile(IOpenSaveData readData, string file, List<string> notImportedList)
        {
            var result = true;
            var streamSmp5 = readData.GetData(new FileSelection { FileName = file });

            if (streamSmp5 == null)
            {
                notImportedList.Add(file + "\t" + Resources.CannotReadSourceFile);
                result = false;
            }

            return new Tuple<bool, Stream>(result, streamSmp5);
        }

        /// <summary>
        /// Opens an SMP 4/5-family file into a Document, saves it under a free name in the target
        /// folder, closes it, and imports any audit rows it carried. Each failure adds one
        /// not-imported line with the last error chosen.
        /// </summary>
        private void ImportSmp5FileIntoDatabase(
            IOpenSaveData saveData,
            Guid pathGuid,
            string file,
            List<string> notImportedList,
            List<string> importedList)
        {
            var error = Resources.CannotReadSourceFile;

            // open/read Smp4/5 File into Document
            Trace.WriteLine("[ImportLegacy.Open] Open SMP 4/5 file into Document", "Trace");
            Document document = null;

            var fileSelection = new FileSelection() { FileName = file, FileType = DocumentController.GetSMPFiletype(file) };
            var openResult = FileOperationResult.Empty;
            var auditDetails = new Tuple<int, int, SerializableAuditData>(0, 0, null);
            // The open runs on a dedicated thread set to STA, and Join blocks until it ends, so
            // openResult, document and auditDetails are assigned before they are read.
            var openThread = new Thread(() =>
            {
                openResult = this.DocumentController.OpenSMP5FileAndGetDocument(fileSelection, this.ImportReaderName, out document, out auditDetails);
            });

            openThread.SetApartmentState(ApartmentState.STA);
            openThread.Start();
            openThread.Join();

            if (openResult != FileOperationResult.Success)
            {
                notImportedList.Add(file + "\t" + Resources.CannotReadSourceFile);
                fileSelection = new FileSelection() { FileOperationResult = FileOperationResult.FailedToRead };
                return;
            }

            // save Document into database
            Trace.WriteLine("[ImportLegacy.Save] Save document to database", "Trace");
            var fileSelectionTo = new FileSelection(saveData.ResolveFileName);

            fileSelectionTo.FileType = this.mImportLegacyDocumentType.FileType;
            fileSelectionTo.IsLocked = false;
            fileSelectionTo.Status = DocumentStatus.NotQuarantined;

            // An empty name means the name exists and copies are not allowed. The document is
            // closed on both rejection branches because no save follows.
            var newFile = this.GetFileNameForImport(saveData, file, pathGuid);
            if (string.IsNullOrEmpty(newFile))
            {
                error = Resources.ImportLegacyDocumentAlreadyExists;
                this.DocumentController.CloseDocument(document);
            }
            else if (!saveData.GetValidationRule().Validate(newFile, CultureInfo.CurrentUICulture).IsValid)
            {
                error = Resources.ImportLegacyDocumentNameNotAllowed;
                error = $"{error} {saveData.GetValidationRule().Validate(newFile, CultureInfo.CurrentUICulture).ErrorContent}";
                this.DocumentController.CloseDocument(document);
            }
            else
            {
                // SDTX and SDP sources become SPR files with ".sprx"; every other type in this
                // path becomes SDA with ".sdax".
                var extendsion = ".sdax";
                fileSelectionTo.FileType = SMPFileType.SDA;
                if (this.mImportLegacyDocumentType.FileType == SMPFileType.SDTX || this.mImportLegacyDocumentType.FileType == SMPFileType.SDP)
                {
                    extendsion = ".sprx";
                    fileSelectionTo.FileType = SMPFileType.SPR;
                }
                // Each import gets its own new Guid folder below the project and destination
                // folder, and the readable name sits at the end.
                fileSelectionTo.FileName = $"{saveData.User.ProjectGuid}\\{pathGuid}\\{Guid.NewGuid()}\\{newFile}{extendsion}";

                try
                {
                    var saveResult = document.Save(fileSelectionTo, true);
                    fileSelectionTo.FileOperationResult = saveResult ? FileOperationResult.SaveSuccess : FileOperationResult.WriteError;
                    importedList.Add(file + "\tto " + fileSelectionTo.ResolvedFileName);
                }
                catch (Exception)
                {
                    error = Resources.CannotReadSourceFile;
                    fileSelectionTo.FileOperationResult = FileOperationResult.WriteError;
                }
                finally
                {
                    // The opened document is closed whether the save succeeds, fails or throws.
                    this.DocumentController.CloseDocument(document);
                }
            }

            // Only SaveSuccess leads to the audit import. WriteError or an unset result records
            // the chosen error text instead.
            if (fileSelectionTo.FileOperationResult == FileOperationResult.SaveSuccess)
            {
                if (auditDetails.Item3 != null)
                {
                    this.ImportAuditTrailIntoDatabase(auditDetails.Item3, fileSelectionTo, this.ImportedDocuments);
                }
            }
            else
            {
                notImportedList.Add(file + "\t" + error);
            }
        }

        /// <summary>
        /// Saves the raw stream with the optional statement counts and returns the FileSelection.
        /// Callers check its FileOperationResult against Success and use it for the audit import.
        /// </summary>
        private FileSelection ImportFileIntoDatabase(
            IOpenSaveData saveData,
            string file,
            Guid pathGuid,
            Stream stream,
            Tuple<int, int> statementsInfo,
            List<string> notImportedList,
            List<string> importedList)
        {
            var fileSelectionTo = new FileSelection(saveData.ResolveFileName);

            fileSelectionTo.FileType = this.mImportLegacyDocumentType.FileType;
            fileSelectionTo.IsLocked = false;
            fileSelectionTo.Status = DocumentStatus.NotQuarantined;

            var newFile = this.GetFileNameForImport(saveData, file, pathGuid);
            if (string.IsNullOrEmpty(newFile))
            {
                fileSelectionTo.FileOperationResult = FileOperationResult.SaveErrorDocumentAlreadyExists;
            }
            else if (!saveData.GetValidationRule().Validate(newFile, CultureInfo.CurrentUICulture).IsValid)
            {
                fileSelectionTo.FileOperationResult = FileOperationResult.SaveNameNotAllowed;
            }
            else
            {
                fileSelectionTo.FileName = $"{saveData.User.ProjectGuid}\\{pathGuid}\\{Guid.NewGuid()}\\{newFile}{this.mImportLegacyDocumentType.ExtensionWDot}";
                fileSelectionTo.FileOperationResult = saveData.SaveData(fileSelectionTo, stream, statementsInfo);
            }

            // Known failures are turned into resource messages. Any other result is reported by
            // its enum name, and a disallowed name also gets the validator's error content.
            if (FileOperationResult.Success != fileSelectionTo.FileOperationResult)
            {
                var error = fileSelectionTo.FileOperationResult.ToString();
                if (fileSelectionTo.FileOperationResult == FileOperationResult.SaveErrorDocumentAlreadyExists)
                    error = Resources.ImportLegacyDocumentAlreadyExists;

                if (fileSelectionTo.FileOperationResult == FileOperationResult.FileNotFound)
                    error = Resources.ImportLegacyDocumentDoesNotExists;

                if (fileSelectionTo.FileOperationResult == FileOperationResult.SaveNameNotAllowed)
                {
                    error = Resources.ImportLegacyDocumentNameNotAllowed;
                    error = $"{error} {saveData.GetValidationRule().Validate(newFile, CultureInfo.CurrentUICulture).ErrorContent}";
                }

                notImportedList.Add(file + "\t" + error);
            }
            else
            {
                importedList.Add(file + "\tto " + saveData.ResolveFileName(fileSelectionTo.FileName));
            }

            return fileSelectionTo;
        }

        /// <summary>
        /// Builds the name used for the import without folder or extension and keeps it free in the
        /// destination folder. For example, "C:\data\Assay.sda" with extension ".sda" gives
        /// "Assay". If "Assay.sdax" exists, it tries "Assay Copy (2)", then "Assay Copy (3)", and
        /// so on.
        /// </summary>
        private string GetFileNameForImport(IOpenSaveData saveData, string file, Guid pathGuid)
        {
            // cut off path and extension
            var segments = file.Split('\\');
            var name = segments.Last();

            // The source extension is removed only by length from the end, once the name contains
            // it anywhere, whatever its case.
            if (segments.Last().Contains(this.mImportLegacyDocumentType.ExtensionWDot, StringComparison.InvariantCultureIgnoreCase))
            {
                name = segments.Last().Remove(segments.Last().Length - this.mImportLegacyDocumentType.ExtensionWDot.Length);
            }

            var testFilename = name;

            // Check if filename allready exists
            var maxFiles = 100;
            var i = 1;
            // The existence check uses the extension the saved file will have: ".sprx" for SDTX,
            // SDP and SPR, ".sdax" for all others.
            var extension = this.mImportLegacyDocumentType.FileType != SMPFileType.SDTX
                && this.mImportLegacyDocumentType.FileType != SMPFileType.SDP
                && this.mImportLegacyDocumentType.FileType != SMPFileType.SPR
                ? ".sdax"
                : ".sprx";

            // Because i starts at 1 and the loop stops once i reaches 100, at most 99 copy names
            // ("Copy (2)" to "Copy (100)") are tried. The last candidate is returned as is.
            while (saveData.DocumentExistsInFolder(testFilename + extension, pathGuid.ToString()) && i < maxFiles)
            {
                if (!this.mCreateCopyIfExists)
                {
                    return string.Empty;
                }

                testFilename = $"{name} Copy ({++i})";
            }

            return testFilename;
        }
    }
}
