/*
 * Serializable request that names an existing experiment plus an analysis name and a description.
 * The three-argument constructor sets all of them, while the parameterless one leaves all three
 * null.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class RunExistingExperiment
    {
        public RunExistingExperiment()
        {
            
        }

        public RunExistingExperiment(string experimentId, string analysisName, string description)
        {
            this.ExperimentId = experimentId;
            this.AnalysisName = analysisName;
            this.Description = description;
        }

        public string ExperimentId { get; set; }
        public string AnalysisName { get; set; }
        public string Description { get; set; }
    }
}
