/*
 * Groups the read-related messages. They cover copying a plate of a document under a given name,
 * gathering read input for chosen plates of a document with an overwrite flag, and starting a read
 * for a list of documents. The last is a response that returns the document, experiment and plate
 * ids of the started read.
 */
using System;
using System.Collections.Generic;
using Gimli.JsonObjects;


namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class CopyPlateMessage
    {
        public Guid DocumentId { get; set; }
        public Guid PlateId { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class GetInputForReadMessage
    {
        public Guid DocumentId { get; set; }
        public List<Guid> Plates { get; set; }
        public bool Overwrite { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class StartReadMessage
    {
        public List<Document> Documents { get; set; }
    }

    [Serializable]
    public class StartReadResponseMessage : GimliResponse
    {
        public Guid DocumentId { get; set; }
        public Guid ExperimentId { get; set; }
        public Guid PlateId { get; set; }
    }
}
