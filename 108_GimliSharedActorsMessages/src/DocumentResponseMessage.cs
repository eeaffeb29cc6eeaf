/*
 * Response that returns a single Document to the requester.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class DocumentResponseMessage : GimliResponse
    {
        public Document Document { get; set; }
    }
}
