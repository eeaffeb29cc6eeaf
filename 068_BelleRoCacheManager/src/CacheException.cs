using System;
using System.Runtime.Serialization;

namespace BelleRo.CacheManager
{
    /// <summary>
    /// Exception raised when the loading of a cacheable item has been canceled;
    /// </summary>
    [Serializable]
    public class CacheableItemLoadCanceledException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        /// <summary>
        /// Constructs an exception an empty message.
        /// </summary>
        public CacheableItemLoadCanceledException()
        {
        }

        /// <summary>
        /// Constructs an exception with a message, which is intended for human readers.
        /// </summary>
        /// <param name="message">Description of the problem which can be <see langword="null" />
        /// (<see langword="Nothing" /> in Visual Basic).</param>
        public CacheableItemLoadCanceledException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructs an exception with a message and inner exception. The former is intended
        /// for human readers while the latter is intended for program readers.
        /// </summary>
        /// <param name="message">Description of the problem which can be <see langword="null" />
        /// (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="inner">Exception object with additional information about the problem, or
        /// <see langword="null" /> (<see langword="Nothing" /> in Visual Basic) if no inner error
        /// exists.
        /// </param>
        public CacheableItemLoadCanceledException(string message, Exception inner):base(message,inner)
        {
        }

        /// <summary>
        /// Constructs an exception with serialized data about the exception being thrown.
        /// </summary>
        /// <param name="info">Object that holds the serialized object data about the exception being
        /// thrown.
        /// </param>
        /// <param name="context">Contains contextual information about the source or destination of the
        /// exception.
        /// </param>
        protected CacheableItemLoadCanceledException(SerializationInfo info, StreamingContext context):base(info,context)
        {
        }
    }

    /// <summary>
    /// Exception raised when a cacheable item fails to load;
    /// </summary>
    [Serializable]
    public class CacheableItemLoadFailureException : Exception
    {

        /// <summary>
        /// Constructs an exception an empty message.
        /// </summary>
        public CacheableItemLoadFailureException()
        {
        }

        /// <summary>
        /// Constructs an exception with a message, which is intended for human readers.
        /// </summary>
        /// <param name="message">Description of the problem which can be <see langword="null" />
        /// (<see langword="Nothing" /> in Visual Basic).</param>
        public CacheableItemLoadFailureException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructs an exception with a message and inner exception. The former is intended
        /// for human readers while the latter is intended for program readers.
        /// </summary>
        /// <param name="message">Description of the problem which can be <see langword="null" />
        /// (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="inner">Exception object with additional information about the problem, or
        /// <see langword="null" /> (<see langword="Nothing" /> in Visual Basic) if no inner error
        /// exists.
        /// </param>
        public CacheableItemLoadFailureException(string message, Exception inner):base(message,inner)
        {
        }

        /// <summary>
        /// Constructs an exception with serialized data about the exception being thrown.
        /// </summary>
        /// <param name="info">Object that holds the serialized object data about the exception being
        /// thrown.
        /// </param>
        /// <param name="context">Contains contextual information about the source or destination of the
        /// exception.
        /// </param>
        protected CacheableItemLoadFailureException(SerializationInfo info, StreamingContext context)
			: base(info, context)
        {
        }

    }
}
