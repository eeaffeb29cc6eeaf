/*
 * Adds a RecentDiplay Display setting to Storage.ExperimentAnalysis; the copy constructor copies
 * only what the base constructor copies and leaves Display unset.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class ExperimentAnalysisRecent : Storage.ExperimentAnalysis
    {
        public ExperimentAnalysisRecent()
        {
        }

        public ExperimentAnalysisRecent(Storage.ExperimentAnalysis exp)
            : base(exp)
        {
        }

        public RecentDiplay Display { get; set; }
    }
}
