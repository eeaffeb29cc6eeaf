using System;
using System.Runtime.Serialization;

namespace BelleRo.Measurement
{
    /// <summary>Indicates that no columns are enabled for measurement.</summary>
    [Serializable]
    public class NoColumnsEnabledException : MeasurementFailureException
    {
        /// <summary>Initializes a new instance of the <see cref="NoColumnsEnabledException"/> class.</summary>
        public NoColumnsEnabledException()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="NoColumnsEnabledException"/> class.</summary>
        /// <param name="message">A string that describes the error.</param>
        public NoColumnsEnabledException(string message)
            : base(message)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="NoColumnsEnabledException"/> class.</summary>
        /// <param name="message">A string that describes the error.</param>
        /// <param name="inner">The exception that caused this one to be thrown.</param>
        public NoColumnsEnabledException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="NoColumnsEnabledException"/> class.</summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that contains serialized object data.</param>
        /// <param name="context">The source and destination of the exception.</param>
        protected NoColumnsEnabledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
