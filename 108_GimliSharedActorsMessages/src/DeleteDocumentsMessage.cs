/*
 * Requests deletion of the documents listed by Guid, with a flag for whether they are on USB.
 */
using System;
using System.Collections.Generic;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class DeleteDocumentsMessage
    {
        public List<Guid> Documents { get; set; }
        public bool OnUsb { get; set; }
    }
}
