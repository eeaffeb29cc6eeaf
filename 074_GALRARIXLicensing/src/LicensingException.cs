using System;
using System.Runtime.Serialization;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Represents an error raised by the licensing services; the base of the licensing exceptions.
    /// </summary>
    [Serializable]
    public class LicensingException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicensingException"/> class.
        /// </summary>
        public LicensingException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicensingException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public LicensingException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicensingException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.</param>
        public LicensingException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicensingException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information.</param>
        protected LicensingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
#endif
}
