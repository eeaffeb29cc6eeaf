/*
 * Exception type for failures in firmware communication, with the usual three constructors and a
 * serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace GALRARIX.Hw.Communication.Fw.Interfaces
{
    [Serializable]
    public class FwCommunicationException : Exception
    {
        public FwCommunicationException()
        {
        }

        public FwCommunicationException(string message) : base(message)
        {
        }

        public FwCommunicationException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Needed alongside [Serializable] so the exception can be rebuilt from serialized data.
        /// </summary>
        protected FwCommunicationException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
