using DalsaDex.Shared.Interfaces.Experiment;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// In this implementation Strongly holds the ExperimentIndex object.
    /// Adding the ability to check the reference count. Used by the AnalysisServices.
    /// </summary>
    public class AnalysisStorage : ICachedObject<AnalysisStorage>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisStorage"/> class.
        /// </summary>
        /// <param name="analysis">The analysis.</param>
        public AnalysisStorage(AnalysisIndex analysis)
        {
            // The analysis is held strongly, so it stays in memory for as long as this storage is
            // kept. A null here makes Key throw later.
            Analysis = analysis;
        }

        /// <summary>
        /// Gets or sets the analysis.
        /// </summary>
        /// <value>
        /// The analysis.
        /// </value>
        public AnalysisIndex Analysis { get; set; }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key { get { return Analysis.Id; } }

        /// <summary>
        /// Gets the object.
        /// </summary>
        /// <value>
        /// The object.
        /// </value>
        public AnalysisStorage Object { get { return this; } }
    }
}
