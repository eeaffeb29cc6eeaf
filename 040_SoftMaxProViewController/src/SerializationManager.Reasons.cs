using System;
using System.IO;
using SoftMaxPro.DocumentExtensions;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;

namespace SoftMaxPro.ViewController
{
    public partial class SerializationManager
    {
        /// <summary>
        /// Why reading a document failed: the file is gone, it may not be read, another process
        /// holds it, or its content could not be read.
        /// </summary>
        private static FileOperationResult GetReasonForException(Exception ex, FileSelection fileSelection)
        {
            if (!File.Exists(fileSelection.FileName))
                return FileOperationResult.FileNotFound;
            if (ex is UnauthorizedAccessException)
                return FileOperationResult.InsufficientPermission;
            if (ex is IOException && !(ex is EndOfStreamException))
                return FileOperationResult.FileOpenedByAnotherProcess;
            return FileOperationResult.FileCorrupted;
        }
    }
}
