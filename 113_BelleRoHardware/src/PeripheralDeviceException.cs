using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Hardware
{
    /// <summary>
    /// A exception thrown when a peripheral device fails, for example LaserLED failure
    /// </summary>
    [Serializable]
    public class PeripheralDeviceException : HardwareFailureException
    {
        #region [ Constructors ]

        /// <summary>Initializes a new instance of the PeripheralDeviceException class</summary>
        public PeripheralDeviceException(): base() {}

        /// <summary>Initializes a new instance of the PeripheralDeviceException class with a message</summary>
        /// <param name="message">Message that indicates the reason</param>
        public PeripheralDeviceException(string message): base(message) {}

        /// <summary>Initializes a new instance of the PeripheralDeviceException class with a message</summary>
        /// <param name="message">Message that indicates the reason</param>
        /// <param name="deviceName">Device name</param>
        public PeripheralDeviceException(string message, string deviceName): base((message + "(Device name:" + deviceName + " )")) {}

        /// <summary>Initializes a new instance of the PeripheralDeviceException class with a message and an inner exception</summary>
        /// <param name="message">Message that explains the reason for the exception</param>
        /// <param name="inner">Exception that triggered the current exception</param>
        public PeripheralDeviceException(string message, Exception inner): base(message, inner) {}

        /// <summary>Initializes a new instance of the PeripheralDeviceException class with a message and an inner exception</summary>
        /// <param name="message">Message that explains the reason for the exception</param>
        /// <param name="deviceName">Device name</param>
        /// <param name="inner">Exception that triggered the current exception</param>
        public PeripheralDeviceException(string message, string deviceName, Exception inner): base((message + "(Device name:" + deviceName + " )"), inner) {}

        /// <summary>Constructor needed for serialization when exception is propagated from a remoting server to the client</summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming Context</param>
        protected PeripheralDeviceException(SerializationInfo info, StreamingContext context): base(info, context) {}

        #endregion
    }
}
