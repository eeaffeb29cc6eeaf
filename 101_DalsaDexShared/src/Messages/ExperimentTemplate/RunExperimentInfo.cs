/*
 * Serializable record of run details: name, description, barcode, acquisition token id, storage id
 * and storage folder id.
 */
using System;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public class RunExperimentInfo
    {
        public string Name { get; set; }

        public string Description { get; set; }
        public string Barcode { get; set; }
        public string AcquisitionTokenId { get; set; }

        public string StorageId { get; set; }
        public string StorageFolderId { get; set; }
    }
}
