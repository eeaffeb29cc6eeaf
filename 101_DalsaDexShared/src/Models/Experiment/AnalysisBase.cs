using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Analysis base model (p - aggregate for experiment).
    /// </summary>
    [Serializable]
    public class AnalysisBase
    {
        /// <summary>
        /// These backing fields let the getters turn a null into an empty string while the setters
        /// still store null.
        /// </summary>
        private string _modifier;
        private string _creator;
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisBase"/> class.
        /// </summary>
        public AnalysisBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisBase"/> class.
        /// </summary>
        /// <param name="analysis">The analysis.</param>
        public AnalysisBase( AnalysisBase analysis)
        {
            // Settings and the other strings are shared by reference, and Avatar shares the same
            // byte array as the source. Creator and Modifier go through their getters, so a null
            // in the source becomes an empty string in the copy.
            Id = analysis.Id;
            Name = analysis.Name;
            Type = analysis.Type;
            Description = analysis.Description;
            Settings = analysis.Settings;
            Creator = analysis.Creator;
            DateCreated = analysis.DateCreated;
            Modifier = analysis.Modifier;
            DateModified = analysis.DateModified;
            Public = analysis.Public;
            Avatar = analysis.Avatar;
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        public string Settings { get; set; }

        /// <summary>
        /// Gets or sets the creator.
        /// </summary>
        public string Creator
        {
            // Readers never get null back, even right after a null is assigned.
            get { return _creator ?? String.Empty; }
            set { _creator = value; }
        }

        /// <summary>
        /// Gets or sets the date the analysis was created.
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Gets or sets the modifier.
        /// </summary>
        public string Modifier
        {
            get { return _modifier ?? String.Empty; }
            set { _modifier = value; }
        }

        /// <summary>
        /// Gets or sets the date modified.
        /// </summary>
        public DateTime DateModified { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AnalysisBase"/> is public.
        /// </summary>
        /// <value>
        ///   <c>true</c> if public; otherwise, <c>false</c>.
        /// </value>
        public bool Public { get; set; }

        /// <summary>
        /// Gets or sets the avatar.
        /// </summary>
        public byte[] Avatar { get; set; }
    }
}
