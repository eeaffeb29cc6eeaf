/*
 * Wraps file-system checks and directory creation behind IFileUtilities, so callers can test
 * folder access without handling exceptions themselves.
 */
using System;
using System.IO;
using System.Security;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.ViewController.Utilities
{
    internal sealed class FileUtilities : IFileUtilities
    {
        public bool CheckDirectoryContentReadAccess(string folderLocation)
        {
            try
            {
                // Returns false for a null, empty or missing path.
                if (!String.IsNullOrEmpty(folderLocation) && Directory.Exists(folderLocation))
                {
                    var dirInf = new DirectoryInfo(folderLocation);
                    // Listing the folder's entries is what proves read access; the result itself
                    // is discarded.
                    dirInf.GetFileSystemInfos();
                    return true;
                }
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                LoggerFactory.Logger.Debug("Checking read access to: " + folderLocation);
                LoggerFactory.Logger.Debug(ex.Message);
                return false;
            }
            catch (SecurityException ex)
            {
                LoggerFactory.Logger.Debug("Checking read access to: " + folderLocation);
                LoggerFactory.Logger.Debug(ex.Message);
                return false;
            }
            catch (IOException ex)
            {
                LoggerFactory.Logger.Debug("Checking read access to: " + folderLocation);
                LoggerFactory.Logger.Debug(ex.Message);
                return false;
            }
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public void CreateDirectory(string path)
        {
            // Also creates missing parent folders, and does nothing if the folder already exists.
            Directory.CreateDirectory(path);
        }
    }
}
