/*
 * Response that returns a DocumentsForImport value to the requester.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages.ExportImport
{
    [Serializable]
    public class DocumentsForImportMessage : GimliResponse
    {
        public DocumentsForImport Documents { get; set; }
    }
}
