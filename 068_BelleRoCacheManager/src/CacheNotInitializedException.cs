/*
 * Defines the exception for use of an uninitialized cache, with message, inner-exception and
 * serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace BelleRo.CacheManager
{
    [Serializable]
    public class CacheNotInitializedException : Exception
    {
        public CacheNotInitializedException() { }
        public CacheNotInitializedException(string message) : base(message) { }
        public CacheNotInitializedException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// The runtime calls this constructor to rebuild the exception during deserialization.
        /// </summary>
        protected CacheNotInitializedException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }
}
