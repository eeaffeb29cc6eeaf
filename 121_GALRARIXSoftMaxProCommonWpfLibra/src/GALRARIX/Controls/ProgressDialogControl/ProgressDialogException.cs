using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GALRARIX.Controls.ProgressDialogControl
{
    /// <summary>
    /// Represents errors that occur during Progress Dialog logic
    /// </summary>
    [Serializable]
    public class ProgressDialogException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressDialogException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressDialogException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressDialogException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressDialogException(string format, params object[] arg)
            : base(string.Format(format, arg))
        {
        }

        /// <summary>
        /// Serialization Constructor
        /// </summary>
        protected ProgressDialogException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
