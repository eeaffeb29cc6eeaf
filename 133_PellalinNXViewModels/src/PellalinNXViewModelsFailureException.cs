/*
 * Exception type for failures in these view models. Its constructors pass straight through to
 * Exception, and together with the Serializable attribute the protected one lets it be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Pellalin.NX.ViewModels
{
#pragma warning disable 1591 //disable warnings for missing XML comments for public code element

    [Serializable]
    public class PellalinNXViewModelsFailureException : Exception
    {
        public PellalinNXViewModelsFailureException()
        { }

        public PellalinNXViewModelsFailureException(string message)
            : base(message)
        { }

        public PellalinNXViewModelsFailureException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Restores only the base state, since the class adds no fields.
        /// </summary>
        protected PellalinNXViewModelsFailureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

#pragma warning restore 1591 //restore warnings for missing XML comments for public code element
}
