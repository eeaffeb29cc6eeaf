using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Device Wrapper exception for failures with wrapped device drivers.
    /// </summary>
    [Serializable]
    public class DeviceWrapperFailureException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceWrapperFailureException"/> class.
        /// </summary>
        public DeviceWrapperFailureException()
            : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceWrapperFailureException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public DeviceWrapperFailureException(string message, Exception inner)
            : base(message, inner) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceWrapperFailureException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DeviceWrapperFailureException(string message)
            : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceWrapperFailureException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected DeviceWrapperFailureException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
