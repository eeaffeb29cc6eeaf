/*
 * Configures the inherited name-validation rule for database documents and folders: it sets the
 * character limit to 50 and rejects periods plus every character the file system forbids in file
 * names or paths.
 */
using System.Collections.Generic;
using System.IO;
using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    public class DatabaseDocumentAndPathNameValidationRule : DocumentAndPathNameValidationRule
    {
        public DatabaseDocumentAndPathNameValidationRule()
        {
            MaxAllowedChars = 50;

            var invalids = new List<char>();
            invalids.Add('.');
            invalids.AddRange(Path.GetInvalidFileNameChars());
            invalids.AddRange(Path.GetInvalidPathChars());
            // The HashSet drops characters that appear in both invalid-name and invalid-path
            // lists.
            NotAllowedChars = new HashSet<char>(invalids);
        }
    }
}
