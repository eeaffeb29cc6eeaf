namespace BelleRo.Measurement
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Signal conditions in which a measurement does not work because it is in an invalid state.
    /// </summary>
    [Serializable]
    public class MeasurementFailureException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementFailureException"/> class.
        /// </summary>
        public MeasurementFailureException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementFailureException"/> class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        public MeasurementFailureException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementFailureException"/> class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="inner">
        /// The inner.
        /// </param>
        public MeasurementFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementFailureException"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        protected MeasurementFailureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
