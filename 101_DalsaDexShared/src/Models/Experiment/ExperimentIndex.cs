using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// An experiment class specifically created for biological portal.
    /// </summary>
    [Serializable]
    public class ExperimentIndex : ExperimentExtended
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentIndex"/> class.
        /// </summary>
        public ExperimentIndex()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentIndex"/> class.
        /// </summary>
        /// <param name="exp">The experiment.</param>
        public ExperimentIndex(ExperimentBase exp) : base(exp)
        {
        }

        /// <summary>
        /// Gets or sets the path where the experiment in Online Archive is saved.
        /// </summary>
        public string Path { get; set; }
    }
}
