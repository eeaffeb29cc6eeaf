/*
 * Defines the exception type for analysis logic failures, with the standard constructor set:
 * empty, message, message plus inner exception, and serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Pellalin.Analysis.Logic
{
    [Serializable]
    public class PellalinAnalysisAppLogicFailureException : Exception
    {
        public PellalinAnalysisAppLogicFailureException()
        {
        }

        public PellalinAnalysisAppLogicFailureException(string message)
            : base(message)
        {
        }

        public PellalinAnalysisAppLogicFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Lets the [Serializable] type be rebuilt from serialized data, for example when the
        /// exception crosses an application domain boundary.
        /// </summary>
        protected PellalinAnalysisAppLogicFailureException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
