using System;


namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Exception used to signal that the source section requested cannot be found
    /// </summary>
    [Serializable]
    public class SourceNotFoundException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SourceNotFoundException()
            : base()
        {
        }

        /// <summary>
        /// Constructor taking error message as string
        /// </summary>
        /// <param name="message">Message describing why the exception occurred</param>
        public SourceNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor taking exception that is the causing exception.
        /// </summary>
        /// <param name="message">Message describing why the exception occurred</param>
        /// <param name="inner">Causing exception</param>
        public SourceNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Shall not be used by user. Required for serialization.
        /// </summary>
        /// <param name="info">Required</param>
        /// <param name="context">Required.</param>
        protected SourceNotFoundException(
           System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
