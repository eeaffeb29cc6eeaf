/*
 * Turns the auto-save choices into a FileSelection that says where and under what name a document
 * is stored. GetFileSelection picks a storage system and resolves the folder. If the folder is
 * missing, or if neither the assigned nor the protocol name is chosen, it hands the choice to the
 * storage system. Otherwise it builds the name: the base name plus optional date and time, a
 * numeric suffix, and an extension derived from FileFormat. The suffix goes up while the file
 * already exists or while an appended file already holds NoOfPlates blocks. The private static
 * helpers compute each of these parts.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GALRARIX.Utilities;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;
using SoftMaxPro.FormulaEditor;
using SoftMaxPro.ImportFeature.Interfaces;
using SoftMaxPro.Utilities.NumberFormatting;
using GALRARIX.PluginManager;
using SoftMaxPro.Utilities;
using SoftMaxPro.Constants;
using SoftMaxPro.ViewController.DisplayModel;
using SoftMaxPro.Logger;
using System.Drawing.Imaging;
using System.Collections.ObjectModel;
using SoftMaxPro.ViewController.Properties;
namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// This is a settings model for FileAutoSave.
    /// </summary>
    public class AutoSaveSettingsForLocation : AutoSaveSettingsForLocationBase
    {
        /// <summary>
        /// Defaults to true through its backing field; a plain get/set with no notification.
        /// </summary>
        public bool IsFirstAutoSaveForDocumentInstance
        {
            get { return mIsFirstAutoSaveForDocumentInstance; }
            set
            {
                mIsFirstAutoSaveForDocumentInstance = value;
            }
        }

        public AutoSaveSettingsForLocation()
        {
        }

        private bool mIsFirstAutoSaveForDocumentInstance = true;

        /// <summary>
        /// The EXTENSIONSEPARATOR.
        /// </summary>
        private const char EXTENSIONSEPARATOR = '.';
        /// <summary>
        /// The BLANKSPACE.
        /// </summary>
        private const char BLANKSPACE = ' ';

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="AutoSaveSettingsForLocation" />, to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            AutoSaveSettingsForLocation autoSaveSetting = obj as AutoSaveSettingsForLocation;
            if (autoSaveSetting == null)
            {
                return false;
            }
            else
            {
                // FileName, FileLocation, FileFormat and ExportDataFormat are compared ordinally
                // and ignoring case; the Guid, the flags and NoOfPlates must match exactly.
                // IsXMLFormat5Supported is not compared.
                return (FileName.Equals(autoSaveSetting.FileName, StringComparison.OrdinalIgnoreCase) &&
                    FileLocation.Equals(autoSaveSetting.FileLocation, StringComparison.OrdinalIgnoreCase) &&
                    FileFormat.Equals(autoSaveSetting.FileFormat, StringComparison.OrdinalIgnoreCase) &&
                    PathGuid.CompareTo(autoSaveSetting.PathGuid) == 0 &&
                    IsCreateNewFileSelected.CompareTo(autoSaveSetting.IsCreateNewFileSelected) == 0 &&
                    IsOverwriteFileSelected.CompareTo(autoSaveSetting.IsOverwriteFileSelected) == 0 &&
                    IsDateToBeAppended.CompareTo(autoSaveSetting.IsDateToBeAppended) == 0 &&
                    IsTimeToBeAppended.CompareTo(autoSaveSetting.IsTimeToBeAppended) == 0 &&
                    ExportDataFormat.Equals(autoSaveSetting.ExportDataFormat, StringComparison.OrdinalIgnoreCase) &&
                    IsNotSdaFormat == autoSaveSetting.IsNotSdaFormat &&
                    IsAppendToFileSelected == autoSaveSetting.IsAppendToFileSelected &&
                    NoOfPlates.Equals(autoSaveSetting.NoOfPlates) &&
                    IsAssignedNameSelected == autoSaveSetting.IsAssignedNameSelected &&
                    IsAssignedFolderSelected == autoSaveSetting.IsAssignedFolderSelected &&
                    IsProtocolNameSelected == autoSaveSetting.IsProtocolNameSelected &&
                    IsProtocolFolderSelected == autoSaveSetting.IsProtocolFolderSelected &&
                    IsSignXMLSelected.CompareTo(autoSaveSetting.IsSignXMLSelected) == 0 &&
                    IsXMLFormat5Selected.CompareTo(autoSaveSetting.IsXMLFormat5Selected)==0);
            }
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// A structure that contains the information, where Document is to store.
        /// </summary>
        /// <returns>A Fileselection that contains the information, where Document is to store</returns>
        public SoftMaxPro.DocumentExtensions.FileSelection GetFileSelection()
        {
            // Always passes the file-based store and an empty document Guid, so the storage choice
            // in the overload below is skipped.
            return GetFileSelection(SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased, Guid.Empty);
        }
        public SoftMaxPro.DocumentExtensions.FileSelection GetFileSelection(IOpenSaveData storageSystem, Guid documentGuid)
        {
            SoftMaxPro.DocumentExtensions.FileSelection fileSelection;

            // A null storage system is chosen from PathGuid: an empty Guid means file-based
            // storage, and any other Guid means AutoSelect.
            if (storageSystem == null)
            {
                // If Path is root path, then FileBased Storage is used.
                if (PathGuid.Equals(Guid.Empty))
                {
                    storageSystem = SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased;
                }
                else
                {
                    storageSystem = SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.AutoSelect;
                }
            }

            // The folder is FileLocation for an empty PathGuid and the Guid's text otherwise.
            var folderPath = PathGuid.Equals(Guid.Empty) ? FileLocation : PathGuid.ToString();

            // Falls back to the storage system's own selection when the folder does not exist, or
            // when neither the assigned nor the protocol name is selected.
            if (!storageSystem.IsFolderExisting(folderPath) || (!IsAssignedNameSelected && !IsProtocolNameSelected))
            {
                var useKnownFolder = true;

                if (!storageSystem.IsFolderExisting(folderPath))
                {
                    // string.Concat treats null as empty, so the suggested name becomes a
                    // backslash followed by the document Guid.
                    folderPath = null;
                    useKnownFolder = false;
                }

                fileSelection = new SoftMaxPro.DocumentExtensions.FileSelection { UseFilebased = PathGuid.Equals(Guid.Empty) };
                // Offers a single "Data files" filter. FileType is then set from FileFormat
                // without adding a leading dot, unlike the call at the end of the other branch.
                fileSelection = storageSystem.GetFileSelection(null, "", string.Concat(folderPath, "\\", documentGuid), new System.Collections.ObjectModel.Collection<SoftMaxPro.Enums.FileTypeFilterEntry>
                    { 
                        new SoftMaxPro.Enums.FileTypeFilterEntry{Description = "Data files", Extension = DocumentController.GetExtensionForFileType(SMPFileType.Data)}
                    }, true, string.Empty, null, useKnownFolder);
                fileSelection.FileType = DocumentController.GetSMPFiletype(FileFormat);
            }
            else
            {
                // Passes true for create-new, so date and time are appended whenever their flags
                // are set, whatever IsCreateNewFileSelected holds.
                string baseFileName = GetFileNameWithoutExtension(this.FileName, true, IsDateToBeAppended, IsTimeToBeAppended);
                // No suffix when time is appended or when overwriting without appending; otherwise
                // the first suffix is " 1", because stripping the base from itself leaves nothing
                // to parse. So "Data" becomes "Data 1".
                string newFile = string.Concat(baseFileName, (IsTimeToBeAppended || (this.IsOverwriteFileSelected && !this.IsAppendToFileSelected)) ? string.Empty : GetNewFileNumber(baseFileName, baseFileName));
                string fileExtension = GetFileExtensionOnFileType(FileFormat);
            
                // An empty extension from an unmatched format becomes just ".".
                if (!fileExtension.StartsWith(".")) 
                    fileExtension = "." + fileExtension;

                // Raises the number until no document of that name exists. For example, if "Data
                // 1" exists, GetNewFileNumber("Data 1", "Data") yields " 2", giving "Data 2".
                if (IsCreateNewFileSelected && !IsOverwriteFileSelected)
                {
                    try
                    {
                        while (storageSystem.DocumentExistsInFolder(string.Concat(newFile, fileExtension), folderPath))
                            newFile = string.Concat(baseFileName, GetNewFileNumber(newFile, baseFileName));
                    }
                    catch(Exception)
                    {
                        // Any failure while checking existence ends the call at once with a
                        // FileInUse result and no file name.
                        fileSelection = new SoftMaxPro.DocumentExtensions.FileSelection();
                        fileSelection.FileOperationResult = FileOperationResult.FileInUse;
                        return fileSelection;
                    }
                }

                if (IsAppendToFileSelected)
                {
                    // With NoOfPlates 10, a file that already holds 10 or more blocks moves the
                    // name to the next number. A NoOfPlates of zero or less sets no limit.
                    while (NoOfPlates > 0 && NoOfPlates <= GetFileModificationCount(string.Concat(folderPath, Path.DirectorySeparatorChar, newFile, fileExtension), storageSystem))
                    {
                        newFile = string.Concat(baseFileName, GetNewFileNumber(newFile, baseFileName));
                    }
                }

                // The file type here is looked up with a leading dot added to FileFormat.
                fileSelection = storageSystem.CreateFileSelection(newFile, folderPath, fileExtension,
                    DocumentController.GetSMPFiletype(string.Concat(".", FileFormat)), documentGuid);
            }

            return fileSelection;
        }

        /// <summary>
        /// Function to get Modification Counts
        /// </summary>
        /// <param name="fileNameAndPath">Store data file name</param>
        /// <param name="storageSystem">IOpenSaveData</param>
        /// <returns>data File modification count</returns>
        private static int GetFileModificationCount(string fileNameAndPath, IOpenSaveData storageSystem)
        {
            // Returns 0 when the store returns no stream for the path.
            int totalCount = 0;
            var dataStream = storageSystem.GetData(new FileSelection { FileName = fileNameAndPath });
            if (dataStream == null)
                return totalCount;
            string[] delimiter = new string[] { Properties.Resources.BlockHeader };
            var streamReader = new StreamReader(dataStream);
            string data = streamReader.ReadToEnd();

            // Counts the non-empty pieces between BlockHeader markers. For example, two blocks
            // that each start with the header count as 2, and any text before the first header
            // counts as one more.
            string[] arrayOfBlocks = data.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
            totalCount = arrayOfBlocks.Count();
            streamReader.Close();
            return totalCount;
        }

        /// <summary>
        /// If Assigned Name is selected, this function will return the name of file with date and time.
        /// </summary>
        /// <param name="fileNameWithoutExtension">Name of the file.</param>
        /// <param name="isCreateNewFileSelected">if set to <c>true</c> [is create new file selected].</param>
        /// <param name="isDateToBeAppended">The is date to be appended.</param>
        /// <param name="isTimeToBeAppended">if set to <c>true</c> [is time to be appended].</param>
        /// <returns>new file name</returns>
        private static string GetFileNameWithoutExtension(string fileNameWithoutExtension, bool isCreateNewFileSelected,
            bool isDateToBeAppended, bool isTimeToBeAppended)
        {
            string dateSymbol = Properties.Resources.DateFormat;
            string timeSymbol = Properties.Resources.TimeFormat;

            string newFile = fileNameWithoutExtension;

            // When create-new is set and both flags are on, the result is name, space, date, "-",
            // time in the current culture. When create-new is not set, the name is returned
            // unchanged.
            if (isCreateNewFileSelected && isDateToBeAppended && isTimeToBeAppended)
            {
                newFile = newFile + BLANKSPACE.ToString(CultureInfo.CurrentCulture) + DateTime.Now.ToString(dateSymbol + "-" + timeSymbol, CultureInfo.CurrentCulture);
            }
            else if (isCreateNewFileSelected && isDateToBeAppended)
            {
                newFile = newFile + BLANKSPACE.ToString(CultureInfo.CurrentCulture) + DateTime.Now.ToString(dateSymbol, CultureInfo.CurrentCulture);
            }
            else if (isCreateNewFileSelected && isTimeToBeAppended)
            {
                newFile = newFile + BLANKSPACE.ToString(CultureInfo.CurrentCulture) + DateTime.Now.ToString(timeSymbol, CultureInfo.CurrentCulture);
            }

            return newFile;
        }

        /// <summary>
        ///  This method returns the FileNameextension for the selected fileType
        /// </summary>
        /// <param name="selectedFileFormat">Selected File Type.</param>
        /// <returns>FileNameextension for the Selected File Type</returns>
        private static string GetFileExtensionOnFileType(string selectedFileFormat)
        {
            // Tests are substring checks taken in order, so the first match wins, starting with
            // the GxP plugin's protocol-and-data extension. An unmatched format returns an empty
            // string.
            if (selectedFileFormat.Contains(PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension()))
            {
                return DocumentController.GetExtensionForFileType(SMPFileType.Data);
            }
            else if (selectedFileFormat.Contains(Resources.TextListFileExtensionComoItem) ||
                selectedFileFormat.Contains(Resources.TextPlateFileExtensionComboItem))
            {
                return Resources.TextFileExtension;
            }
            else if (selectedFileFormat.Contains(Resources.XlsListFileExtensionComboItem) ||
                selectedFileFormat.Contains(Resources.XlsPlateFileExtensionComboItem))
            {
                return Resources.XlsFileExtension;
            }
            else if (selectedFileFormat.Contains(Resources.XmlFileExtension))
            {
                return Resources.XmlFileExtension;
            }
            else if (selectedFileFormat.Contains(Resources.PdfFileExtension))
            {
                return Resources.PdfFileExtension;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// This function, returns the new file name when 'Create new file' in the respective data file name is selected.
        /// </summary>
        /// <param name="fileName">File Name</param>
        /// <param name="basefilename">Base File Name</param>
        /// <returns>The New file Number.</returns>
        private static string GetNewFileNumber(string fileName, string basefilename)
        {
            int newFileNumber = 1;
            // Removes every case-sensitive occurrence of the base name, then parses the last piece
            // split on '.' and ' '. " 3" gives 4, and " x" fails to parse, which leaves 0 and then
            // gives 1.
            fileName = fileName.Replace(basefilename, "");
            string[] newFileNameSplit=fileName.Split('.',' ');
            if (newFileNameSplit.Count() > 1)
            {
                int.TryParse(newFileNameSplit[newFileNameSplit.Count() - 1], out newFileNumber);
                newFileNumber++;
            }
            // Keeps the number at 1 or above, for example after parsing a negative value.
            if (newFileNumber < 1)
                newFileNumber = 1;
            
            return BLANKSPACE.ToString(CultureInfo.CurrentCulture) + newFileNumber.ToString(CultureInfo.CurrentCulture);
        }
    }
}
