/*
 * Request to prepare a named directory. By default an existing directory is not deleted and the
 * directory is not hidden.
 */
using System;
using Gimli.Shared.Actors;

namespace Gimli.Shared.Actors.Messages.OperatingSystem
{
    [Serializable]
    public class PrepareDirectoryMessage
    {
        public string DirectoryName { get; set; }
        public bool DeleteIfExists { get; set; } = false;
        public bool DirectoryHidden { get; set; } = false;
    }
}
