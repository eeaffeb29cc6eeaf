using System;
using System.IO;
using SoftMaxPro.DocumentExtensions;

namespace SoftMaxPro
{
    /// <summary>
    /// What an open/save service needs to write a recovery copy of an open document.
    /// </summary>
    public class AutoSaveFile
    {
        public AutoSaveFile(string documentOriginalName)
        {
            DocumentOriginalName = documentOriginalName;
        }

        public string DocumentName { get; set; }

        public string DocumentModelName { get; set; }

        /// <summary>
        /// The name the document was opened from; empty for a new document.
        /// </summary>
        public string DocumentOriginalName { get; set; }

        /// <summary>
        /// Full name of the recovery copy, chosen at the first auto-save and kept afterwards.
        /// </summary>
        public string DocumentAutoSaveName { get; set; }

        public string DocumentAutoSaveFolder { get; set; }

        /// <summary>
        /// Extension of the document, without a dot.
        /// </summary>
        public string DocumentExtension { get; set; }

        public Guid ItemGuid { get; set; }

        public FileSelection DocumentFileselection { get; set; }

        /// <summary>
        /// Writes the document into the stream; false when it could not.
        /// </summary>
        public Func<FileSelection, Stream, bool> SerializeFunction { get; set; }
    }
}
