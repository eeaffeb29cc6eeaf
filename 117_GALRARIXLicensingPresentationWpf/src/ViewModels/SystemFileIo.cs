/*
 * Implements IFileIo directly on System.IO; each method opens and disposes its own stream, so no
 * file stays open between calls.
 */
using System.IO;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    /// <summary>
    /// IFileIo on the file system.
    /// </summary>
    internal class SystemFileIo : IFileIo
    {
        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public string ReadAllFileText(string path, FileMode mode, FileAccess access)
        {
            using (var stream = new FileStream(path, mode, access))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public void CreateFile(string path, byte[] bytes, int count)
        {
            // FileMode.Create truncates an existing file, so after the write it holds exactly the
            // first count bytes.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                stream.Write(bytes, 0, count);
            }
        }
    }
}
