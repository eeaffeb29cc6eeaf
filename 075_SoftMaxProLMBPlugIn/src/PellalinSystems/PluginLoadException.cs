using System;
using System.Runtime.Serialization;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Custom exception for plugin loading errors.
    /// </summary>
    [Serializable]

    public class PluginLoadException : Exception
    {

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public PluginLoadException()
        {

        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="message">Message describing exception.</param>
        public PluginLoadException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="message">Message describing exception.</param>
        /// <param name="inner">Causing exception.</param>
        public PluginLoadException(string message, Exception inner)
            : base(message, inner)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginLoadException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected PluginLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
