/*
 * Request that names the documents to push by their Guid ids.
 */
using System;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class PushDocumentsMessage
    {
        public Guid[] Documents { get; set; }
    }
}
