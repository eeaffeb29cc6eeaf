using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Experiment Channel expression model DTO.
    /// </summary>
    [Serializable]
    public class ExperimentStain
    {
        /// <summary>
        /// Name of the stain. Should not contain white space(note) and have to be unique(case insensitive) within one experiment.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentStain"/> class.
        /// </summary>
        public ExperimentStain()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentStain"/> class.
        /// </summary>
        /// <param name="stain">The stain.</param>
        public ExperimentStain(ExperimentStain stain)
        {
            // The name is taken as is; the documented rules of no white space and case-insensitive
            // uniqueness are not checked here. A null stain throws on this read.
            Name = stain.Name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentStain"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public ExperimentStain(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Experiment <see cref="ExperimentStain"/> expression model DTO.
    /// </summary>
    [Serializable]
    public class ExperimentStainExtended : ExperimentStain
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The experiment identifier.
        /// </value>
        public string ExperimentId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentStainExtended"/> class.
        /// </summary>
        public ExperimentStainExtended()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentStainExtended"/> class.
        /// </summary>
        /// <param name="ExperimentId">The experiment identifier.</param>
        /// <param name="stain">The stain.</param>
        public ExperimentStainExtended(string ExperimentId, ExperimentStain stain) : base(stain)
        {
            // The parameter name matches the property name, so the this qualifier is what makes
            // the value land on the property instead of on the parameter itself.
            this.ExperimentId = ExperimentId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentStainExtended"/> class.
        /// </summary>
        /// <param name="ExperimentId">The experiment identifier.</param>
        /// <param name="name">The name.</param>
        public ExperimentStainExtended(string ExperimentId, string name) : base(name)
        {
            this.ExperimentId = ExperimentId;
        }
    }
}
