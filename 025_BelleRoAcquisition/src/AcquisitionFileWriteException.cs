namespace BelleRo.Acquisition
{
    using System;
    using System.Runtime.Serialization;
    using BelleRo.Acquisition;

    /// <summary>
    /// Exception used to report anything that goes wrong while saving data to disk
    /// </summary>
    [Serializable]
    public class AcquisitionFileWriteException : AcquisitionFailureException
    {
        /// <summary>
        /// Initializes a new instance of the AcquisitionFileWriteException class.
        /// </summary>
        public AcquisitionFileWriteException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the AcquisitionFileWriteException class using the message.
        /// </summary>
        /// <param name="message">A message string to display.</param>
        public AcquisitionFileWriteException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AcquisitionFileWriteException class using a message and the inner exception.
        /// </summary>   
        /// <param name="message">A message string to display.</param>
        /// <param name="inner">An inner exception.</param>
        public AcquisitionFileWriteException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AcquisitionFileWriteException class using a serialization info and a streaming context.
        /// </summary>
        /// <param name="info">A SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">A StreamingContext that contains contextual information about the source or destination.</param>
        protected AcquisitionFileWriteException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
