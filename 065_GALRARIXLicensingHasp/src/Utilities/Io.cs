/*
 * Forwards each IIo file operation directly to System.IO.File with no checks or retries. Missing
 * files and locked paths therefore raise the usual IO exceptions.
 */
namespace GALRARIX.Licensing.Hasp.Utilities
{
    using System;
    using System.IO;

    internal class Io : IIo
    {
        public bool FileExists(string fileLocation)
        {
            return File.Exists(fileLocation);
        }

        public DateTime GetFileLastWriteTime(string fileLocation)
        {
            return File.GetLastWriteTime(fileLocation);
        }

        public void SaveFile(string fileLocation, string fileContent)
        {
            // CreateText writes UTF-8 and overwrites an existing file instead of appending to it.
            using (var n = File.CreateText(fileLocation))
            {
                n.Write(fileContent);
                n.Close();
            }
        }

        public string ReadFile(string fileLocation)
        {
            using (var n = File.OpenText(fileLocation))
            {
                var str = n.ReadToEnd();
                n.Close();

                return str;
            }
        }

        public void DeleteFile(string fileLocation)
        {
            File.Delete(fileLocation);
        }

        public void RenameFile(string tempFileLocation, string fileLocation)
        {
            // File.Move does not overwrite, so an existing file at the destination makes it throw
            // IOException.
            File.Move(tempFileLocation, fileLocation);
        }
    }
}
