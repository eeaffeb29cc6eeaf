/*
 * Request messages that add typed data to an analysis inside an experiment. The base class keeps
 * the analysis id and wraps an UpdateExperiment model that addresses the experiment. The generic
 * subclass adds a payload of type T and a collection of segmentation items. Both parameterless
 * constructors leave Model and AnalysisId unset.
 */
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Models.Analysis;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class AddDataToAnalysisBase : RequestMessage<UpdateExperiment>
    {
        public AddDataToAnalysisBase()
        {

        }

        public AddDataToAnalysisBase(string experimentId, string analysisId, IExecutionContext context)
            : base(context)
        {
            this.AnalysisId = analysisId;
            // Only ExperimentId is filled in, so StorageActorId on the model stays null until
            // something else assigns it.
            Model = new UpdateExperiment() { ExperimentId = experimentId };
        }

        public string AnalysisId { get; set; }
    }

    [Serializable]
    public class AddDataToAnalysis<T> : AddDataToAnalysisBase
    {
        public AddDataToAnalysis()
        {

        }

        public AddDataToAnalysis(string experimentId, string analysisId, IExecutionContext context)
            : base(experimentId, analysisId, context)
        {

        }

        public ICollection<SegmentationItem> Segmentations { get; set; }
        public T Data { get; set; }
    }
}
