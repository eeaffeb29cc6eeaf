/*
 * Result of a template change, carrying the analysis template model and the experiment size as a
 * long.
 */
using DalsaDex.Shared.Models.Analysis;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class ChangeAcquisitionAnalysisTemplateResult
    {
        public AnalysisTemplateRep Model { get; set; }
        public long ExperimentSize { get; set; }
    }
}
