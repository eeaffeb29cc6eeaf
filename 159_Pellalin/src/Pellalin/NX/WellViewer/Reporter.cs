namespace Pellalin.NX.WellViewer
{
    using GALRARIX.CommonComponents.Logging;
    // using GALRARIX.ErrorHandling; (nothing of it is used, and no part holds such a namespace)
    // using GALRARIX.LoggingInterface; (nothing of it is used, and no part holds such a namespace)
    using BelleRo.CacheManager;
    using BelleRo.ExperimentManager;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Core;
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;

    /// <summary>
    /// Analysis application error &amp; logging class.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    internal class Reporter : IExceptionReporter
    {
        #region Methods

        /// <summary>
        /// Does nothing; the settings have nothing to reset.
        /// </summary>
        public void ResetSettings()
        {

        }

        /// <summary>
        /// Publish exception according to current settings.
        /// </summary>
        /// <param name="ex">
        /// Exception to handle.
        /// </param>
        /// <param name="status">
        /// Status action to take.
        /// </param>
        public void HandleException(Exception ex, ExceptionStatus status)
        {

        }
        #endregion Methods

        #region Implementing IExceptionReporter
        public void SetHandlingOptions(ExceptionStatus status, ExceptionHandlingOptions options)
        {

        }

        public bool VerboseMode { get; set; }

        /// <summary>
        /// Gets the handling options for each status.
        /// </summary>
        public Dictionary<ExceptionStatus, ExceptionHandlingOptions> Settings
        {
            // A new empty dictionary on each get, so changes made to it are not kept.
            get
            {
                // Pass back empy dictionaru in this component
                return new Dictionary<ExceptionStatus, ExceptionHandlingOptions>();
            }
        }
        #endregion Implementing IExceptionReporter
    }
}
