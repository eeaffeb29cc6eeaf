/*
 * Analysis entry extended with an access time, a favorite flag, its owning experiment, and
 * creation and modification times as Unix timestamps.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using Experiment;
    using Helpers;

    [Serializable]
    public class AnalysisExperiment : AnalysisExtended
    {
        public DateTime? Accessed { get; set; }

        public bool Favorite { get; set; }

        public ExperimentAnalysis Experiment { get; set; }

        public long? TimeCreated { get; set; }

        public long? TimeModified { get; set; }
        
        public AnalysisExperiment()
        {
        }

        /// <summary>
        /// The base constructor copies the analysis fields. DateCreated and DateModified are then
        /// converted through DateTimeHelper.ToUnixTimestamp. Accessed, Favorite and Experiment keep
        /// their defaults.
        /// </summary>
        public AnalysisExperiment(AnalysisBase analysis)
            : base(analysis)
        {
            TimeCreated = DateTimeHelper.ToUnixTimestamp(analysis.DateCreated);
            TimeModified = DateTimeHelper.ToUnixTimestamp(analysis.DateModified);
        }
    }
}
