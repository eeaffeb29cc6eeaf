/*
 * Declares the logic layer's exception types: LogicFailureException, which the async data monitor
 * throws when a pixel or metadata load fails, and LogicConfigurationFileException, derived from
 * it, so a handler for the base type catches both. Each has the four usual constructors, the
 * protected one rebuilding the exception from SerializationInfo when a [Serializable] instance is
 * deserialized.
 */
using System;
using System.Runtime.Serialization;

// ReSharper disable InconsistentNaming

namespace BelleRo.NX.Logic
{
    [Serializable]
    public class LogicFailureException : Exception
    {
        public LogicFailureException()
        {
        }

        public LogicFailureException( string message )
            : base( message )
        {
        }

        public LogicFailureException( string message, Exception inner )
            : base( message, inner )
        {
        }

        protected LogicFailureException(
            SerializationInfo info,
            StreamingContext context )
            : base( info, context )
        {
        }
    }
    [Serializable]
    public class LogicConfigurationFileException : LogicFailureException
    {
        public LogicConfigurationFileException()
        {
        }

        public LogicConfigurationFileException(string message)
            : base(message)
        {
        }

        public LogicConfigurationFileException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected LogicConfigurationFileException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
