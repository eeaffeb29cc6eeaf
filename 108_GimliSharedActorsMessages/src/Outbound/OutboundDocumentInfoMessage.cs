/*
 * Message that wraps a DocumentUpdateInfo value describing a document update for outbound
 * delivery.
 */
using System;
using Gimli.JsonObjects.Outbound;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class OutboundDocumentInfoMessage
    {
        public DocumentUpdateInfo DocumentUpdateInfo { get; set; }
    }
}
