namespace BelleRo.FileEngine
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;

    /// <summary>
    /// Exception thrown when an error occurs while calling
    /// native image format DLLs.
    /// This may indicate that the native files are not registered on this machine,
    /// or some other internal problem has occured.
    /// </summary>
    [Serializable]
    [CLSCompliant(true)]
    public class ImageFormatWrapperException : FileEngineException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFormatWrapperException"/> class.
        /// </summary>
        public ImageFormatWrapperException()            
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFormatWrapperException"/> class.
        /// </summary>
        /// <param name="message">
        /// A string giving a textual description of the exception, typically containing
        /// additional context beyond the .Net Framework exception type.
        /// </param>
        public ImageFormatWrapperException(string message)
            : base(message)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFormatWrapperException"/> class.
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
        public ImageFormatWrapperException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFormatWrapperException"/> class.
        /// </summary>
        /// <param name="info">
        /// The binary data used to reconstruct a serialized <see cref="System.Exception"/> 
        /// representation of the overall exception condition.
        /// </param>
        /// <param name="context">
        /// The context for the exception; typically this is left blank.
        /// </param>
        protected ImageFormatWrapperException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
