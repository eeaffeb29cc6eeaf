/*
 * Serializable request bundling the Acquisition, image provider and analysis service actor
 * references, a license token and the setup message for the provider; its members match
 * RunStiching one for one.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class RunAnalysis
    {
        public Acquisition Acquisition { get; set; }
        public IActor ImageProvider { get; set; }
        public IActor AnalysisSerice { get; set; }
        public string LicenseToken { get; set; }
        public InitializeImageProviderBase ImageProviderInitializeMessage { get; set; }
    }
}
