/*
 * Response that points to a temporary directory and a list of files in it, plus a Size held as a
 * long.
 */
using System;
using System.Collections.Generic;

namespace Gimli.Shared.Actors.Messages.ExportImport
{
    [Serializable]
    public class GetDocumentAsResponseMessage : GimliResponse
    {
        public System.IO.DirectoryInfo TempDirectory { get; set; }
        public List<System.IO.FileInfo> FileInfos { get; set; }
        public long Size { get; set; }
    }
}
