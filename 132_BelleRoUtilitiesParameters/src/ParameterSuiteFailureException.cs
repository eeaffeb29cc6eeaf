namespace BelleRo.Utilities.Parameters
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class implementation for exceptions used when calling into non-BelleRo code 
    /// that indicates a failure in the BelleRo code such as the intended parameter suite.
    /// </summary>
    [Serializable]
    public class ParameterSuiteFailureException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSuiteFailureException"/> class.
        /// Default constructor
        /// </summary>
        public ParameterSuiteFailureException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSuiteFailureException"/> class.
        /// This constructor has a string parameter which is a log message associated with 
        /// this instance of the exception.
        /// </summary>
        /// <param name="message">The message accompanying this exception</param>
        public ParameterSuiteFailureException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSuiteFailureException"/> class.
        /// This constructor has a string parameter and a exception parameter which is a log
        /// message associated with by the inner exception.
        /// </summary>
        /// <param name="message">The message accompanying this exception</param>
        /// <param name="inner">Inner exception class</param>
        public ParameterSuiteFailureException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSuiteFailureException"/> class.
        /// This constructor is used with serializing
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected ParameterSuiteFailureException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
