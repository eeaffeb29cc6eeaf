using System;
using GALRARIX.CommonComponents.ErrorHandling;
using BelleRo.Utilities;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Describes a single error with no chain: it is its own first error, and it has no last error
    /// and no arguments.
    /// </summary>
    public class PellalinComponentError: IComponentError
    {
        #region Properties

        public string ComponentID { get; private set; }
        public object[] ErrorArgs { get; private set; }
        public IComponentError LastError { get; private set; }
        public IComponentError FirstError { get; private set; }
        public Exception ErrorException { get; private set; }
        public Int32 ErrorID { get; private set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of a <see cref="PellalinComponentError"/> class.
        /// </summary>
        /// <param name="componentID">The id of the component that is responsible for the error.</param>
        /// <param name="ex">The managed exception with error details.</param>
        /// <param name="errorId">Error id number from the language file.</param>
        public PellalinComponentError(string componentID, Exception ex, int errorId)
        {
            ComponentID = componentID;
            ErrorArgs = null;
            LastError = null;
            // The error points to itself as the first error, so callers walking back to the first
            // error stop here.
            FirstError = this;
            ErrorException = ex;
            ErrorID = errorId;
        }
        #endregion
    }
}
