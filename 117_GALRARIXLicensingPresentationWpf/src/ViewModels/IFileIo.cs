using System.IO;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    /// <summary>
    /// The file access of offline activation: writing the c2v file and reading the v2c file.
    /// </summary>
    internal interface IFileIo
    {
        bool FileExists(string path);
        string ReadAllFileText(string path, FileMode mode, FileAccess access);
        /// <summary>
        /// Creates (or overwrites) the file with the first count bytes.
        /// </summary>
        void CreateFile(string path, byte[] bytes, int count);
    }
}
