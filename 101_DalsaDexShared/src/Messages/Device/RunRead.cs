/*
 * Serializable request that nests a SnapImages message and adds the acquisition, a storage id,
 * labware type and model, zones in device coordinates and an experiment run actor reference. Every
 * member has a public setter and none is initialised, so senders must fill what receivers read.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class RunRead 
    {
        public RunRead() { }

        public SnapImages SnapImages { get; set; }

        public AcquisitionRep Acquisition { get; set; }

        public string StorageId { get; set; }

        public LabwareType LabwareType { get; set; }

        public LabwareModel LabwareModel { get; set; }

        public IEnumerable<ZoneNM> ZonesInDeviceCoordinates { get; set; }

        public IActor ExperimentRunActor { get; set; }
    }
}
