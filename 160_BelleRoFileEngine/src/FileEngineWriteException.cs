namespace BelleRo.FileEngine
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;

    /// <summary>
    /// Exception thrown when an problem occurs during the operation of the FileEngine while
    /// writing data to a data file.
    /// This may be triggered by user error (such as with insufficient write permission in the desired location),
    /// limited resources (such as with insufficient memory on the machine to execute the out of process
    /// transaction) or unexpected error.
    /// </summary>
    [Serializable]
    [CLSCompliant(true)]
    public class FileEngineWriteException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileEngineWriteException"/> class.
        /// </summary>
        public FileEngineWriteException()           
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileEngineWriteException"/> class.
        /// </summary>
        /// <param name="message">
        /// A string giving a textual description of the exception, typically containing
        /// additional context beyond the .Net Framework exception type.
        /// </param>
        public FileEngineWriteException(string message)
            : base(message)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileEngineWriteException"/> class.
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
        public FileEngineWriteException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileEngineWriteException"/> class.
        /// </summary>
        /// <param name="info">
        /// The binary data used to reconstruct a serialized <see cref="System.Exception"/> 
        /// representation of the overall exception condition.
        /// </param>
        /// <param name="context">
        /// The context for the exception; typically this is left blank.
        /// </param>
        protected FileEngineWriteException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
