using System;
using SoftMaxPro.Enums;

namespace SoftMaxPro.DocumentExtensions
{
    /// <summary>
    /// A document's place in a store and the outcome of the last operation on it. The store's
    /// resolver, when given, turns FileName into the name shown to the user.
    /// </summary>
    public class FileSelection : ICloneable
    {
        private readonly Func<string, string> _resolveFileName;

        public FileSelection()
        {
        }

        public FileSelection(Func<string, string> resolveFileName)
        {
            _resolveFileName = resolveFileName;
        }

        public string FileName { get; set; }

        public string FolderName { get; set; }

        /// <summary>
        /// The reader the file's data came from, shown in messages about the file.
        /// </summary>
        public string ReaderName { get; set; }

        public SMPFileType FileType { get; set; }

        public ITagList TagList { get; set; }

        public FileOperationResult FileOperationResult { get; set; }

        public string ResolvedFileName
        {
            get { return _resolveFileName == null ? FileName : _resolveFileName(FileName); }
        }

        public Guid ItemGuid { get; set; }

        public Guid ParentGuid { get; set; }

        /// <summary>
        /// State of the document in a database store.
        /// </summary>
        public DocumentStatus Status { get; set; }

        /// <summary>
        /// True when another user holds the document in a database store.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// True when the document is kept on disk even though a database store is selected.
        /// </summary>
        public bool UseFilebased { get; set; }

        public bool IsAutoRecover { get; set; }

        public int SelectedFilterIndex { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
