using GALRARIX.CommonComponents;

namespace SoftMaxPro
{
    /// <summary>
    /// Folder helpers of the application.
    /// </summary>
    public static class DirectoryUtility
    {
        /// <summary>
        /// Creates the folder, when missing, with full access for all users.
        /// </summary>
        public static void CreateAndShareFolder(string folderPath)
        {
            FileFolderUtility.CreateAndShareFolder(folderPath);
        }

        /// <summary>
        /// Gives all users full access to the folder, creating it when missing.
        /// </summary>
        public static void GiveAllUsersFullAccessToFolder(System.IO.DirectoryInfo folder)
        {
            FileFolderUtility.CreateAndShareFolder(folder.FullName);
        }

        /// <summary>
        /// Creates the folder when it is missing and createIfNot is set.
        /// </summary>
        public static void CheckDirectoryExists(string path, bool createIfNot)
        {
            if (!System.IO.Directory.Exists(path) && createIfNot)
            {
                System.IO.Directory.CreateDirectory(path);
            }
        }
    }
}
