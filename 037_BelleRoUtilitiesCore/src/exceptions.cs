using System;
using System.Runtime.Serialization;

namespace BelleRo.Utilities.Core
{
    /// <summary>
    /// Base class for BelleRo utilities core type exceptions.
    /// </summary>
    [Serializable]
    public class CoreUtilitiesFailureException : Exception
    {
        /// <summary>
        /// Constructor for base class for BelleRo utilities core errors.
        /// </summary>
        public CoreUtilitiesFailureException()
        {
        }

        /// <summary>
        /// Constructor for BelleRo utilities core exception that provides a text tag to the base <see cref="Exception"/>.
        /// </summary>
        /// <param name="message"> the exception information</param>
        public CoreUtilitiesFailureException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor for BelleRo utilities core exception that provides more information and a nested exception.
        /// </summary>
        /// <param name="message"> the exception information</param>
        /// <param name="inner"> a nested exception for the base <see cref="Exception"/>.</param>
        public CoreUtilitiesFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Constructor for a core utility library exception that captures serializable information.
        /// </summary>
        /// <param name="info">Serialize information store.</param>
        /// <param name="context">High-level scheme for containing the serialized stream and the
        /// associated serializers.</param>
        protected CoreUtilitiesFailureException(
            SerializationInfo info,
            StreamingContext context )
            : base ( info, context )
        {
        }

    }

    /// <summary>
    /// Error that occurs when a thread manager fails to operate in a valid mode. 
    /// </summary>
    [Serializable]
    public class ThreadManagerFailureException : CoreUtilitiesFailureException
    {
        /// <summary>
        /// Thread manager exception constructor.
        /// </summary>
        public ThreadManagerFailureException()
        {
        }

        /// <summary>
        /// Constructor that provides a text tag to the base <see cref="Exception"/>.
        /// </summary>
        /// <param name="message"> informs the user as to the cause of the error .</param>
        public ThreadManagerFailureException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor that provides a text tag and a nested exception to the base <see cref="Exception"/>.
        /// </summary>
        /// <param name="message"> informs the user as to the cause of the error .</param>
        /// <param name="inner"> a nested exception for the base <see cref="Exception"/>.</param>
        public ThreadManagerFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Constructor to capture serializable information for this exception type.
        /// </summary>
        /// <param name="info">Serialize information store.</param>
        /// <param name="context">High-level scheme for containing the serialized stream and the
        /// associated serializers.</param>
        protected ThreadManagerFailureException(
            SerializationInfo info,
            StreamingContext context )
            : base ( info, context )
        {
        }

    }
}
