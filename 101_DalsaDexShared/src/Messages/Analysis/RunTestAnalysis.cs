/*
 * Messages for a test analysis on one acquisition: RunTestAnalysis carries the acquisition, its
 * token id, image number, capturing mode and the actor to answer. The result types derive from the
 * request and are built from it through copy constructors, then add either analysis parameters and
 * channels or an intensity with a min and max. RunTestAnalysisFinished only holds a collection of
 * summary results.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class RunTestAnalysis
    {
        public RunTestAnalysis()
        {
        }

        /// <summary>
        /// Copies token id, acquisition, sender and capturing mode; ImageNumber is not copied and
        /// stays at its default of 0.
        /// </summary>
        public RunTestAnalysis(RunTestAnalysis src)
        {
            AcquisitionTokenId = src.AcquisitionTokenId;
            Acquisition = src.Acquisition;
            Sender = src.Sender;
            CapturingMode = src.CapturingMode;
        }

        public string AcquisitionTokenId { get; set; }
        public Acquisition Acquisition { get; set; }
        public int ImageNumber { get; set; }
        public int CapturingMode { get; set; }
        public IActor Sender { get; set; }
    }

    [Serializable]
    public class RunTestAnalysisResult : RunTestAnalysis
    {
        public RunTestAnalysisResult()
        {
        }

        /// <summary>
        /// Copies all five request fields, ImageNumber included; Result and AnalysisChannels remain
        /// null until the caller assigns them.
        /// </summary>
        public RunTestAnalysisResult(RunTestAnalysis src)
        {
            Acquisition = src.Acquisition;
            AcquisitionTokenId = src.AcquisitionTokenId;
            ImageNumber = src.ImageNumber;
            CapturingMode = src.CapturingMode;
            Sender = src.Sender;
        }

        public ICollection<AlgorithmParameter> Result { get; set; }
        public ICollection<ImageChannelWithData> AnalysisChannels { get; set; }
    }

    public class RunAutoClickToFindResult:RunTestAnalysis
    {
        public RunAutoClickToFindResult(){}

        /// <summary>
        /// Copies only acquisition, token id and sender, so ImageNumber and CapturingMode keep
        /// their default of 0.
        /// </summary>
        public RunAutoClickToFindResult(RunTestAnalysis src)
        {
            Acquisition = src.Acquisition;
            AcquisitionTokenId = src.AcquisitionTokenId;
            Sender = src.Sender;
        }

        public int Intensity { get; set; }

        public int Min { get; set; }
        public int Max { get; set; }
    }

    [Serializable]
    public class RunTestAnalysisFinished
    {
        public ICollection<SummaryResult> Result { get; set; }
    }
}
