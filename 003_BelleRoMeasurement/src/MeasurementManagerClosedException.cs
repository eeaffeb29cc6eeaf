namespace BelleRo.Measurement
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Signal that a measurement operation has failed because the measurement manager was closed. 
    /// </summary>
    [Serializable]
    public class MeasurementManagerClosedException : MeasurementFailureException
    {
        /// <summary>
        /// Initializes a new instance of the MeasurementManagerClosedException. 
        /// </summary>
        public MeasurementManagerClosedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MeasurementManagerClosedException. 
        /// </summary>
        /// <param name="message">Message text that can be used. </param>
        public MeasurementManagerClosedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the MeasurementManagerClosedException. 
        /// </summary>
        /// <param name="message">Message text that can be used. </param>
        /// <param name="inner">An inner exception being wrapped. </param>
        public MeasurementManagerClosedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the MeasurementManagerClosedException. 
        /// </summary>
        /// <param name="info">Serialization info. </param>
        /// <param name="context">Streaming context. </param>
        protected MeasurementManagerClosedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
