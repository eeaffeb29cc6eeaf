/*
 * Defines the exception raised for cache manager failures, with the usual message and
 * inner-exception constructors plus the serialization constructor that goes with the Serializable
 * attribute.
 */
using System;
using System.Runtime.Serialization;

namespace BelleRo.CacheManager
{
    [Serializable]
    public class CacheManagerFailureException : Exception
    {
        public CacheManagerFailureException() { }
        public CacheManagerFailureException(string message) : base(message) { }
        public CacheManagerFailureException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// The runtime calls this constructor to rebuild the exception during deserialization.
        /// </summary>
        protected CacheManagerFailureException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }
}
