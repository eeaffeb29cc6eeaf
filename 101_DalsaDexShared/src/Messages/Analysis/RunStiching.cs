/*
 * Serializable request with the same members as RunAnalysis: acquisition, image provider and
 * analysis service actors, license token and provider setup message.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class RunStiching
    {
        public Acquisition Acquisition { get; set; }
        public IActor ImageProvider { get; set; }
        public IActor AnalysisSerice { get; set; }
        public string LicenseToken { get; set; }
        public InitializeImageProviderBase ImageProviderInitializeMessage { get; set; }
    }
}
