namespace BelleRo.Acquisition
{
    using System;
    using System.Runtime.Serialization;
    using BelleRo.Utilities.BaseTypes;

    /// <summary>
    /// Exception used to report anything that goes wrong with Acquisition
    /// </summary>
    [Serializable]
    public class AcquisitionFailureException : Exception
    {
        /// <summary>
        /// Stores the value of AcquisitionExceptionId for this exception.
        /// </summary>
        [NonSerialized]
        private AcquisitionExceptionId _id;

        /// <summary>
        /// Gets or sets the AcquisitionExceptionId that has characterized this exception.
        /// </summary>
        public AcquisitionExceptionId Id
        {
            // _id is not serialized, so after deserialization Id holds the enum's default value,
            // not the value set before serialization.
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Initializes a new instance of the AcquisitionException class.
        /// </summary>
        public AcquisitionFailureException()
        {
            // Constructors without an id argument mark the exception as Unspecified.
            this.Id = AcquisitionExceptionId.Unspecified;
        }

        /// <summary>
        /// Initializes a new instance of the AcquisitionException class using the message.
        /// </summary>
        /// <param name="message">A message string to display.</param>
        public AcquisitionFailureException(string message)
            : base(message)
        {
            this.Id = AcquisitionExceptionId.Unspecified;
        }

        /// <summary>
        /// Initializes a new instance of the AcquisitionException class using a message and the inner exception.
        /// </summary>   
        /// <param name="message">A message string to display.</param>
        /// <param name="inner">An inner exception.</param>
        public AcquisitionFailureException(string message, Exception inner)
            : base(message, inner)
        {
            this.Id = AcquisitionExceptionId.Unspecified;
        }

        /// <summary>
        /// Initializes a new instance of the AcquisitionException class using a message and exception id.
        /// </summary>
        /// <param name="message">A message string to display.</param>
        /// <param name="id">Exception id to assign to Exception.</param>
        public AcquisitionFailureException(string message, AcquisitionExceptionId id)
            : base(message)
        {
            // Only this constructor sets a specific id; derived exceptions that call the other
            // constructors always start as Unspecified.
            this.Id = id;
        }

        /// <summary>
        /// Initializes a new instance of the AcquisitionException class using a serialization info and a streaming context.
        /// </summary>
        /// <param name="info">A SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">A StreamingContext that contains contextual information about the source or destination.</param>
        protected AcquisitionFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
