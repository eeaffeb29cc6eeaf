/*
 * Response to a file copy request, reporting success as a boolean.
 */
using System;

namespace Gimli.Shared.Actors.Messages.OperatingSystem
{
    [Serializable]
    public class CopyFilesResponseMessage :GimliResponse
    {

        public bool Success { get; set; }
    }
}
