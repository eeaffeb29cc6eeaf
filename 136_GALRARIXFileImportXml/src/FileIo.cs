/*
 * Implements IFileIo by returning the whole text of the file at the given path, read with
 * File.ReadAllText.
 */
using System.IO;
using GALRARIX.Import.FileBased.Interfaces;
using GALRARIX.Import.Interfaces;
using System.Xml.Schema;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml
{
    class FileIo : IFileIo
    {
        public string ReadFile(string filePath)
        {
            return File.ReadAllText(filePath);
        }
    }
}
