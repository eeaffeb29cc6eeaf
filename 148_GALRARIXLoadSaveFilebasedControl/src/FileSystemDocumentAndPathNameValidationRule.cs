/*
 * Sets the base name rule for the file system: at most 255 characters, and no character the
 * platform rejects in file names or paths, merged into one set.
 */
using System.Collections.Generic;
using System.IO;
using SoftMaxPro;

namespace GALRARIX.LoadSaveFilebasedControl
{
    public class FileSystemDocumentAndPathNameValidationRule : DocumentAndPathNameValidationRule
    {
        public FileSystemDocumentAndPathNameValidationRule()
        {
            MaxAllowedChars = 255;

            var invalidChars = new List<char>();
            invalidChars.AddRange(Path.GetInvalidFileNameChars());
            invalidChars.AddRange(Path.GetInvalidPathChars());

            NotAllowedChars = new HashSet<char>(invalidChars);
        }
    }
}
