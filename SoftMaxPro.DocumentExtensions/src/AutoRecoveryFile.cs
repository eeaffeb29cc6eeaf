using System;
using System.IO;

namespace SoftMaxPro
{
    /// <summary>
    /// A recovery copy left by auto-save, offered for reopening at start-up.
    /// </summary>
    public class AutoRecoveryFile
    {
        /// <summary>
        /// A copy on disk; its name is the file name of the path.
        /// </summary>
        public AutoRecoveryFile(string filePath, DateTime lastWriteTime)
            : this(filePath, lastWriteTime, Path.GetFileName(filePath), Guid.Empty)
        {
        }

        public AutoRecoveryFile(string filePath, DateTime lastWriteTime, string name, Guid itemGuid)
        {
            FilePath = filePath;
            LastWriteTime = lastWriteTime;
            Name = name;
            ItemGuid = itemGuid;
        }

        public string FilePath { get; private set; }

        public DateTime LastWriteTime { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Id of the copy in a document store; empty for a file on disk.
        /// </summary>
        public Guid ItemGuid { get; private set; }
    }
}
