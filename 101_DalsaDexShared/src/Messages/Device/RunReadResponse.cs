/*
 * Serializable reply derived from DeviceMessage, carrying a storage path, read id,
 * import-from-folder flag, experiment run actor and acquisition on top of the inherited Endpoint.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class RunReadResponse : DeviceMessage
    {
        public RunReadResponse() { }

        public string StoragePath { get; set; }
        public string ReadId { get; set; }
        public bool ImportFromFolder { get; set; }
        public IActor ExperimentRunActor { get; set; }
        public AcquisitionRep Acquisition
        {
            get; set;
        }
    }
}
