namespace BelleRo.NX.Logic
{
    using System;

    /// <summary>
    /// Event arguments describing measurement request from host application.
    /// </summary>
    public class HostApplicationRequestEventArgs : EventArgs
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the HostApplicationRequestEventArgs class.
        /// </summary>
        /// <param name="category">Specifies the request category.</param>
        /// <param name="description">Specifies a textual description of the request.</param>
        public HostApplicationRequestEventArgs(HostRequestCategory category, string description)
        {
            // Both values are stored as given; null or empty descriptions are allowed.
            this.Category = category;
            this.Description = description;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the Category
        /// </summary>
        public HostRequestCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        public string Description { get; set; }

        #endregion
    }
}
