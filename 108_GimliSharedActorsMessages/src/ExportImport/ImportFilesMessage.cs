/*
 * Request that names the files to import by their Guid ids.
 */
using System;

namespace Gimli.Shared.Actors.Messages.ExportImport
{
    [Serializable]
    public class ImportFilesMessage
    {
        public Guid[] Files { get; set; }
    }
}
