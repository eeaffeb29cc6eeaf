/*
 * Serializable model derived from ResponseMessageBase, carrying stain changes, the destination
 * Acquisition, sender and next filler actors, optional add-if-missing flags for labware and
 * stains, a validation error and a sync flag.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.User;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public class FillAcquisitionLibraries : ResponseMessageBase
    {
        public IList<StainChange> StainChanges { get; set; }
        public Acquisition Destination { get; set; }
        public IActor Sender { get; set; }
        /// <summary>
        /// GetDevicesForAcquisition, GetImageDependOnExperimentTemplate and RunExperiment set this
        /// in their context-taking constructors.
        /// </summary>
        public IActor NextFiller { get; set; }
        /// <summary>
        /// Nullable, so unset is distinct from false; the same holds for AddStainsIfMissing.
        /// </summary>
        public bool? AddLabwareIfMissing { get; set; }
        public bool? AddStainsIfMissing { get; set; }
        public ErrorInfo ValidationError { get; set; }
        public bool NeedSyncAfterFill { get; set; }
    }
}
