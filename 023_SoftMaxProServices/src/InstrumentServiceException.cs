using System;

namespace SoftMaxPro.Services
{
    /// <summary>
    /// An instrument failure caught by the instrument service.
    /// </summary>
    [Serializable]
    public class InstrumentServiceException : Exception
    {
        public InstrumentServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Wraps the failure, keeping its message.
        /// </summary>
        public InstrumentServiceException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
