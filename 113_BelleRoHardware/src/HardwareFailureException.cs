using System;
using System.Runtime.Serialization;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Exception class thrown in cases where the bellero failed to 
    /// communicate with the remote host
    /// </summary>
    [Serializable]
    public class HardwareFailureException : Exception
    {
        /// <summary>
        /// Instantiates a new instance
        /// </summary>
        public HardwareFailureException()
        {
        }

        /// <summary>
        /// Instantiates a new instance
        /// </summary>
        /// <param name="message">message describing the error</param>
        public HardwareFailureException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Instantiates a new instance
        /// </summary>
        /// <param name="message">message describing the error</param>
        /// <param name="inner">exception that caused this exception</param>
        public HardwareFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Instantiates a new instance
        /// </summary>
        /// <param name="info">serialization information</param>
        /// <param name="context">serialization context</param>
        protected HardwareFailureException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception class thrown in cases where using the imaging hardware
    /// failed due to some error with the camera or framegrabber.
    /// </summary>
    [Serializable]
    public class CameraDeviceException : HardwareFailureException
    {
        /// <summary>
        /// Instantiates a new instance
        /// </summary>
        public CameraDeviceException()
        {
        }

        /// <summary>
        /// Instantiates a new instance
        /// </summary>
        /// <param name="message">message describing the error</param>
        public CameraDeviceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Instantiates a new instance
        /// </summary>
        /// <param name="message">message describing the error</param>
        /// <param name="inner">exception that caused this exception</param>
        public CameraDeviceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Instantiates a new instance
        /// </summary>
        /// <param name="info">serialization information</param>
        /// <param name="context">serialization context</param>
        protected CameraDeviceException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
