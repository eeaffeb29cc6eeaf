/*
 * Declares the two exception types the core throws. TransformCatalog raises
 * TransformCatalogException for duplicate ids or display names and for an AdvancedProcessing
 * startup failure, and reports and skips duplicates during Initialize. ImageAnalysisRunner raises
 * TransformFunctionException for configurations it cannot parse or resolve.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.Utilities.BaseTypes;
using System.Collections.Concurrent;

namespace BelleRo.ImageAnalysis.Core
{
    #region TransformCatalogException

    /// <summary>
    /// The set of exceptions which the TransformCatalog can throw
    /// </summary>
    [Serializable]
    public class TransformCatalogException : Exception
    {
        public TransformCatalogException()
        {
        }

        /// <summary>
        /// _ValidateTransform uses this form, with the duplicated id or display name in the
        /// message.
        /// </summary>
        public TransformCatalogException(string message)
            : base(message)
        {
        }

        public TransformCatalogException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data when a serialized instance is read back.
        /// </summary>
        protected TransformCatalogException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }

    #endregion

    #region TransformFunctionException

    /// <summary>
    /// Exceptions that could be thrown calling the TransformCatalog
    /// </summary>
    [Serializable]
    public class TransformFunctionException : Exception
    {
        public TransformFunctionException()
        {
        }

        /// <summary>
        /// GetTransformFromConfiguration uses this form when the id attribute is absent or names no
        /// catalog entry.
        /// </summary>
        public TransformFunctionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// GetTransformDefinition uses this form to wrap ArgumentNullException and
        /// FileFormatException parse failures as InnerException.
        /// </summary>
        public TransformFunctionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected TransformFunctionException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }

    #endregion
}
