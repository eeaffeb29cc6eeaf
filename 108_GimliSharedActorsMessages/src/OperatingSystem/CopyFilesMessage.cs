using System;
using System.IO;

namespace Gimli.Shared.Actors.Messages.OperatingSystem
{
    [Serializable]
    public class CopyFilesMessage
    {
        /// <summary>
        /// Must be a directoryInfo object with a valid path
        /// </summary>
        public DirectoryInfo Source { get; set; }

        /// <summary>
        /// Must be a directoryInfo object with a valid and writeable path
        /// </summary>
        public DirectoryInfo Target { get; set; }

        public string[] Filenames { get; set; }

        /// <summary>
        /// Off by default, so copied files stay visible unless asked.
        /// </summary>
        public bool FilesHidden { get; set; } = false;
    }
}
