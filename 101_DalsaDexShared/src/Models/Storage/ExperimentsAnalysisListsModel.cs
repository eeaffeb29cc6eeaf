/*
 * Pairs a collection of experiment storage records with a collection of analysis index entries.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using Experiment;

    [Serializable]
    public class ExperimentsAnalysisListsModel
    {
        public ICollection<ExperimentStorage> Experiments { get; set; }
        public ICollection<AnalysisIndex> Analyses { get; set; }
    }
}
