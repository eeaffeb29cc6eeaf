using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Represents an error that occurs because a product key has no available seats left to activate the product.
    /// </summary>
    [Serializable]
    public class ExhaustedKeyException : LicensingException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExhaustedKeyException"/> class.
        /// </summary>
        public ExhaustedKeyException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExhaustedKeyException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ExhaustedKeyException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExhaustedKeyException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <remarks>
        /// An exception that is thrown as a direct result of a previous exception should include a reference to the previous exception in the InnerException property.
        /// The InnerException property returns the same value that is passed into the constructor, or a null reference if the InnerException property does not supply the inner exception value to the constructor.
        /// </remarks>
        public ExhaustedKeyException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExhaustedKeyException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected ExhaustedKeyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
#endif
}
