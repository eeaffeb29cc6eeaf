using System;
using System.Runtime.Serialization;

namespace BelleRo.Utilities.Parameters {
    /// <summary>
    /// Exception thrown when a transaction for a component fails
    /// </summary>
    [Serializable]
    public class TransactionFailedException : Exception {
        /// <summary>
        /// Constructor for exception
        /// </summary>
        public TransactionFailedException() {}

        /// <summary>
        /// Constructor for exception
        /// </summary>
        /// <param name="message">Message to include in exception</param>
        public TransactionFailedException( string message ) : base( message ) {}

        /// <summary>
        /// Constructor for exception
        /// </summary>
        /// <param name="message">Message to include in exception</param>
        /// <param name="inner">inner exception</param>
        public TransactionFailedException( string message , Exception inner ) : base( message, inner ) {}

        /// <summary>
        /// Constructor for exception.
        /// Necessary for serialization
        /// </summary>
        /// <param name="info">serialization infor</param>
        /// <param name="context">serialization context</param>
        protected TransactionFailedException( SerializationInfo info , StreamingContext context ) : base( info , context ) {}
    }
}
