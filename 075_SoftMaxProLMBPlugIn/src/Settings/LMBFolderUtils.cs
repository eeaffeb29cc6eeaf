/*
 * Builds paths under an SMPCustomizeAnalysis folder inside the application temp folder.
 * GetTempDirectory calls DirectoryUtility on the directory before returning it, and
 * GetTempFilePath goes through it on every request.
 */
using System.IO;
using SoftMaxPro.Constants;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    internal static class LMBFolderUtils
    {
        internal static string GetTempFilePath(string subfolder, string fileName)
        {
            return Path.Combine(GetTempDirectory(subfolder), fileName);
        }

        internal static string GetTempDirectory(string subfolder)
        {
            string directory = Path.Combine(SMPConstants.GetSmpApplicationTempFolder(), @"SMPCustomizeAnalysis",
                subfolder);
            DirectoryUtility.CheckDirectoryExists(directory, true);
            return directory;
        }
    }
}
