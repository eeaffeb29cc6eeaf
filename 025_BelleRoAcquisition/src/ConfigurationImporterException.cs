namespace BelleRo.Acquisition
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Exception used to report any error when using the <see cref="ConfigurationImporter"/> class
    /// </summary>
    [Serializable]
    public class ConfigurationImporterException : AcquisitionFailureException
    {
        /// <summary>
        /// Initializes a new instance of the ConfigurationImporterException class.
        /// </summary>
        public ConfigurationImporterException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConfigurationImporterException class using the message.
        /// </summary>
        /// <param name="message">A message string to display.</param>
        public ConfigurationImporterException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConfigurationImporterException class using a message and the inner exception.
        /// </summary>   
        /// <param name="message">A message string to display.</param>
        /// <param name="inner">An inner exception.</param>
        public ConfigurationImporterException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConfigurationImporterException class using a serialization info and a streaming context.
        /// </summary>
        /// <param name="info">A SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">A StreamingContext that contains contextual information about the source or destination.</param>
        protected ConfigurationImporterException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
