/*
 * A store hands out FileSelection objects, made by CreateFileSelection or returned by the
 * GetFileSelection picker; GetData reads from one and SaveData writes to one. User, TagList and
 * Recovery hold the store's user, tags and recovery-copy handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;

namespace SoftMaxPro
{
    /// <summary>
    /// A store that documents are opened from and saved to, with its file pickers.
    /// </summary>
    public interface IOpenSaveData
    {
        IOpenSaveUser User { get; set; }

        ITagList TagList { get; set; }

        IRecovery Recovery { get; }

        Stream GetData(FileSelection fileSelection);

        /// <summary>
        /// statements is optional and null when left out.
        /// </summary>
        FileOperationResult SaveData(FileSelection selection, Stream data, Tuple<int, int> statements = null);

        FileSelection CreateFileSelection(string documentName, string documentFolder, string documentSuffix, SMPFileType documentType, Guid documentGuid);

        /// <summary>
        /// title, userNames and pathSelectionDisabled default to null, null and false, so a caller
        /// may pass only the first five arguments.
        /// </summary>
        FileSelection GetFileSelection(Window owner, string name, string initialFolder, Collection<FileTypeFilterEntry> searchTags, bool saveDialog, string title = null, List<Tuple<Guid, string, string>> userNames = null, bool pathSelectionDisabled = false);

        /// <summary>
        /// Takes the filter as one string, where GetFileSelection takes FileTypeFilterEntry items
        /// whose GetFilterDisplayText gives text such as "Data files|*.sda".
        /// </summary>
        string GetFilename(Window owner, string name, string initialFolder, string searchTags, bool saveDialog, string title);

        int GetFilterIndex(string filterString, string fileName);

        Tuple<string, Guid> GetFolder(Window owner, string initialFolder, string title);

        Guid GetFolderGuid(string resolvedPathName);

        Guid GetImportFolderGuid(string file, string rootFolder, Guid destinationFolderGuid);

        FileOperationResult UnlockDocument(string name);

        string ResolveFileName(string fileName);

        bool DocumentExistsInFolder(string name, string folder);

        bool IsFolderExisting(string resolvedPathnameOrGuid);

        void ReInitializeDatastore();

        string GetValidDocumentName(string documentname);

        ValidationRule GetValidationRule();
    }
}
