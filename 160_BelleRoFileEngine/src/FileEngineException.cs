namespace BelleRo.FileEngine
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;

    /// <summary>
    /// Exception thrown when a problem occurs during the operation of the FileEngine.
    /// This should not be triggered by user error, but rather by program error
    /// or a corrupt data file.
    /// </summary>
    [Serializable]
    [CLSCompliant(true)]
    public class FileEngineException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileEngineException"/> class.
        /// </summary>
        public FileEngineException()            
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileEngineException"/> class.
        /// </summary>
        /// <param name="message">
        /// A string giving a textual description of the exception, typically containing
        /// additional context beyond the .Net Framework exception type.
        /// </param>
        public FileEngineException(string message)
            : base(message)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileEngineException"/> class.
        /// </summary>
        /// <param name="message">
        /// A string giving a textual description of the exception, typically containing
        /// additional context beyond the .Net Framework exception type.
        /// </param>
        /// <param name="inner">
        /// An exception from the .Net Framework or another module. This should not be obfuscated;
        /// if the underlying exception is useful, it should be included as the inner
        /// exception so that full information about the problem that triggered
        /// the ImageIO exception can be preserved.
        /// </param>
        public FileEngineException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileEngineException"/> class.
        /// </summary>
        /// <param name="info">
        /// The binary data used to reconstruct a serialized <see cref="System.Exception"/> 
        /// representation of the overall exception condition.
        /// </param>
        /// <param name="context">
        /// The context for the exception; typically this is left blank.
        /// </param>
        protected FileEngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
