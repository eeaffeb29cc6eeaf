/*
 * Serializable message carrying an AcquisitionRep, optional add-if-missing flags for labware and
 * stains, a next filler actor and a validation error; FillAcquisitionLibraries carries similar
 * members.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Errors;
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public class FillNewAcquisitionData
    {
        public AcquisitionRep Acquisition { get; set; }
        public bool? AddLabwareIfMissing { get; set; }
        public bool? AddStainsIfMissing { get; set; }
        public IActor NextFiller { get; set; }
        public ErrorInfo ValidationError { get; set; }
    }
}
