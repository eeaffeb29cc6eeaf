using System;
using System.Runtime.Serialization;

namespace BelleRo.Measurement
{
    /// <summary>Indicates that the measurement database could not be opened.</summary>
    [Serializable]
    public class DatabaseOpenFailureException : MeasurementFailureException
    {
        /// <summary>Initializes a new instance of the <see cref="DatabaseOpenFailureException"/> class.</summary>
        public DatabaseOpenFailureException()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DatabaseOpenFailureException"/> class.</summary>
        /// <param name="message">A string that describes the error.</param>
        public DatabaseOpenFailureException(string message)
            : base(message)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DatabaseOpenFailureException"/> class.</summary>
        /// <param name="message">A string that describes the error.</param>
        /// <param name="inner">The exception that caused this one to be thrown.</param>
        public DatabaseOpenFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DatabaseOpenFailureException"/> class.</summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that contains serialized object data.</param>
        /// <param name="context">The source and destination of the exception.</param>
        protected DatabaseOpenFailureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
