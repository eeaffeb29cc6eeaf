namespace SoftMaxPro.ViewController.Utilities
{
    /// <summary>
    /// Interface for performing file operations like check if directory already exist and creating necessary directories.
    /// </summary>
    public interface IFileUtilities
    {
        /// <summary>
        /// Returns false when the folder's contents cannot be read.
        /// </summary>
        bool CheckDirectoryContentReadAccess(string folderLocation);

        bool DirectoryExists(string path);

        void CreateDirectory(string path);
    }
}
