using System;
using System.Runtime.Serialization;

namespace GALRARIX.MultiModeDeviceWrapper
{
    /// <summary>
    /// A device disconnected exception.
    /// </summary>
    [Serializable]
    public class DeviceDisconnectedException : Exception
    {
        /// <summary>
        /// Instantiates an instance of the <see cref="DeviceDisconnectedException"/> class.
        /// </summary>
        public DeviceDisconnectedException()
        {
        }

        /// <summary>
        /// Instantiates an instance of the <see cref="DeviceDisconnectedException"/> class.
        /// </summary>
        /// <param name="message">the message</param>
        public DeviceDisconnectedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Instantiates an instance of the <see cref="DeviceDisconnectedException"/> class.
        /// </summary>
        /// <param name="message">the message</param>
        /// <param name="exception">the exception</param>
        public DeviceDisconnectedException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Instantiates an instance of the <see cref="DeviceDisconnectedException"/> class.
        /// </summary>
        /// <param name="serializationInfo">the serialization info</param>
        /// <param name="streamingContext">the streaming context</param>
        protected DeviceDisconnectedException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        /// <summary>
        /// Checks to see if the message is of the disconnected type.
        /// </summary>
        /// <param name="message">The message to check.</param>
        /// <returns>True if the message is of this type.</returns>
        /// <remarks>Sometimes we get the exception message from the device only.</remarks>
        public static bool IsDisconnectedMessage(string message)
        {
            // The match ignores case because the text is upper-cased first, so device messages in
            // any casing are recognised. A null message throws NullReferenceException rather than
            // returning false.
            if (message.ToUpperInvariant().Contains(@"INSTRUMENT IS NOT") ||
                message.ToUpperInvariant().Contains(@"THE PORT IS CLOSED"))
            {
                // Either phrase alone is enough to treat the failure as a lost connection.
                return true;
            }
            return false;
        }
    }
}
