using DalsaDex.Shared.Interfaces.Experiment;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Contains storage experiment parameters.
    /// </summary>
    [Serializable]
    public class ExperimentStorage : ICachedObject<ExperimentStorage>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentStorage"/> class.
        /// </summary>
        /// <param name="experiment">The experiment.</param>
        /// <param name="analysisIds">The analysis ids.</param>
        /// <param name="stains">The stains.</param>
        /// <param name="sharedUsers">The shared users.</param>
        public ExperimentStorage(ExperimentIndex experiment, ICollection<string> analysisIds = null, ICollection<ExperimentStain> stains = null, ICollection<SharedUser> sharedUsers = null)
        {
            // Null collections are swapped for empty ones, so consumers can enumerate them without
            // checking for null. Only the analysis ids get a growable list; the stains and shared
            // users get fixed-size arrays, and Add on those throws.
            Experiment = experiment;
            // A list is chosen here so that analysis ids can be added later through the collection
            // interface.
            AnalysisIds = analysisIds ?? new List<string>();
            Stains = stains ?? new ExperimentStain[0];
            SharedUsers = sharedUsers ?? new SharedUser[0];
        }

        /// <summary>
        /// Gets or sets the analysis ids.
        /// </summary>
        /// <value>
        /// The analysis ids.
        /// </value>
        public ICollection<string> AnalysisIds { get; set; }

        /// <summary>
        /// Gets or sets the experiment.
        /// </summary>
        /// <value>
        /// The experiment.
        /// </value>
        public ExperimentIndex Experiment { get; set; }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key { get { return Experiment.Id; } }

        /// <summary>
        /// Gets the object.
        /// </summary>
        /// <value>
        /// The object.
        /// </value>
        public ExperimentStorage Object { get { return this; } }

        /// <summary>
        /// Gets or sets the stains.
        /// </summary>
        /// <value>
        /// The stains.
        /// </value>
        public ICollection<ExperimentStain> Stains { get; set; }

        /// <summary>
        /// Gets or sets the shared users.
        /// </summary>
        public ICollection<SharedUser> SharedUsers { get; set; }        
    }
}
