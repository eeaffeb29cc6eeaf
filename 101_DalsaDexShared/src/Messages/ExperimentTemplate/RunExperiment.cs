/*
 * Serializable request built on RequestMessage with a FillAcquisitionLibraries model, carrying run
 * info, stored images, zones in device coordinates and a storage actor reference.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Models.Image;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public class RunExperiment : RequestMessage<FillAcquisitionLibraries>
    {
        /// <summary>
        /// Passes no FillAcquisitionLibraries model to the base and sets no NextFiller.
        /// </summary>
        public RunExperiment()
        {
        }

        /// <summary>
        /// Hands a new FillAcquisitionLibraries and the context to the base, then sets NextFiller
        /// on Model.
        /// </summary>
        public RunExperiment(IActor nextFiller, IExecutionContext context)
            : base(new FillAcquisitionLibraries(), context)
        {
            this.Model.NextFiller = nextFiller;
        }

        public RunExperimentInfo Info { get;  set; }
        /// <summary>
        /// An array of image lists; the array and each list are separate objects, and neither is
        /// created here.
        /// </summary>
        public IList<ImageData>[] StoredImages { get; set; }
        public IEnumerable<ZoneNM> ZonesInDeviceCoordinates { get; set; }
        public IActor StorageActor { get;  set; }
    }
}
