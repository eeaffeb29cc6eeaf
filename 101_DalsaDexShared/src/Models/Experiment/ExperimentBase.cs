using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Serves as a container for all the data related to the acquisition experiment and/or analysis results
    /// a single experiment might have.
    /// </summary>
    [Serializable]
    public class ExperimentBase
    {
        /// <summary>
        /// Modifier.
        /// </summary>
        private string _modifier;

        /// <summary>
        /// creator.
        /// </summary>
        private string _creator;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentBase"/> class.
        /// </summary>
        public ExperimentBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentBase"/> class.
        /// </summary>
        /// <param name="exp">The experiment.</param>
        public ExperimentBase(ExperimentBase exp)
        {
            // Avatar shares the same array as the source. Creator and Modifier are read through
            // their getters, so a null in the source becomes an empty string in the copy. A null
            // exp throws.
            Id = exp.Id;
            Name = exp.Name;
            Description = exp.Description;
            Barcode = exp.Barcode;
            Avatar = exp.Avatar;
            Creator = exp.Creator;
            DateCreated = exp.DateCreated;
            Modifier = exp.Modifier;
            DateModified = exp.DateModified;
            Public = exp.Public;
            ReadOnly = exp.ReadOnly;
        }

        /// <summary>
        /// Gets or sets the Experiment Id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the barcode (can be used to associate the became with a labware identifier).
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// Gets or sets the avatar image.
        /// </summary>
        public byte[] Avatar { get; set; }

        /// <summary>
        /// Gets or sets the creator username.
        /// </summary>
        public string Creator
        {
            // Never returns null; an unset creator reads as an empty string.
            get { return _creator ?? string.Empty; }
            set { _creator = value; }
        }

        /// <summary>
        /// Gets or sets the date creater.
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Gets or sets the last modifier username.
        /// </summary>
        public string Modifier
        {
            // Never returns null; an unset modifier reads as an empty string.
            get { return _modifier ?? string.Empty; }
            set { _modifier = value; }
        }

        /// <summary>
        /// Gets or sets the date last modified.
        /// </summary>
        public DateTime DateModified { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this acquisitionExperiment is public to all registered users through Biological Portal.
        /// </summary>
        public bool Public { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the acquisitionExperiment is read only (can not be updated in 2.x Biological Workstation).
        /// </summary>
        public bool ReadOnly { get; set; }
    }
}
