using System;
using System.Collections.ObjectModel;

namespace SoftMaxPro
{
    /// <summary>
    /// Writes, finds and removes the recovery copies of open documents.
    /// </summary>
    public interface IRecovery
    {
        void GenerateDataRecovery(AutoSaveFile autoSaveItem);

        string GetDataRecoveryAutoSaveFileName(AutoSaveFile autoSaveItem);

        Collection<AutoRecoveryFile> GetUnhandledDataRecoveryAutoSaveFiles(string extension, string autoSaveFolder);

        bool IsAutoRecoveredFile(string fileName, string autoSaveFolder);

        /// <summary>
        /// Returns the document name, whether to keep the extension, and whether the original
        /// file name is to be reset.
        /// </summary>
        Tuple<string, bool, bool> SetAutoRecoveredFile(string dataFileName, string originalFileName);

        string GetDirectoryName(string filename);

        void DeleteDocument(string fileName, Guid guid);
    }
}
