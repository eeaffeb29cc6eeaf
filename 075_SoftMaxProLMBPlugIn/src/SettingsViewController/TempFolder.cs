/*
 * A temp directory named from an optional prefix and a new GUID. Generate builds the name and
 * resolves it through LMBFolderUtils. Path creates the directory again if it has gone missing.
 * Delete removes it with all its contents and logs any failure. Clone gives a new, empty folder
 * with the same prefix.
 */
using System;
using System.Globalization;
using System.IO;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    internal class TempFolder : ITempFolder
    {
        internal static ITempFolder Generate(string prefix)
        {
            var tempFolder = new TempFolder(prefix);
            tempFolder.CreateTempFolder();
            return tempFolder;
        }

        private TempFolder(string prefix)
        {
            _prefix = prefix;
        }

        private void CreateTempFolder()
        {
            Guid guid = Guid.NewGuid();
            // For example, the prefix "img" gives "img_" followed by the GUID. A null or empty
            // prefix gives the GUID alone.
            _guidString = string.IsNullOrEmpty(_prefix) ? guid.ToString() : _prefix + "_" + guid;
            _tempFolder = LMBFolderUtils.GetTempDirectory(_guidString);
        }
        public void Delete()
        {
            var folder = _tempFolder;
            if (Directory.Exists(folder))
            {
                try
                {
                    // The delete is recursive, so every image file inside is removed with the
                    // folder.
                    Directory.Delete(folder, true);
                }
                catch (Exception e)
                {
                    LoggerHelper.Error(string.Format(CultureInfo.InvariantCulture, LogMessageResources.ErrorClearingTempImageFolders, folder, e.Message), true);
                }
            }
        }

        public string Path
        {
            get
            {
                if (Directory.Exists(_tempFolder))
                {
                    return _tempFolder;
                }
                // Reading Path recreates a deleted folder, so files can still be written after
                // Delete.
                Directory.CreateDirectory(_tempFolder);
                return _tempFolder;
            }
        }

        public ITempFolder Clone()
        {
            // The clone gets a fresh GUID and a separate directory, and no files are copied.
            return TempFolder.Generate(_prefix);
        }

        private string _guidString;
        private string _tempFolder;
        private string _prefix;
    }
}
