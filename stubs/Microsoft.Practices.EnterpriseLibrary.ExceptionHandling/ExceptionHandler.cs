// Stands in for the handler contract and its configuration data of the Enterprise Library
// exception handling block (Microsoft.Practices.EnterpriseLibrary.ExceptionHandling). No policy
// engine is here: handlers are called by whoever holds them.
using System;
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public interface IExceptionHandler
    {
        /// <summary>
        /// Returns the exception to pass on (the same one, a wrapped one, or a replacement).
        /// </summary>
        Exception HandleException(Exception exception, Guid handlingInstanceId);
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.Configuration
{
    /// <summary>
    /// Configuration data of a handler that a program adds by type name.
    /// </summary>
    public class CustomHandlerData : ConfigurationElement
    {
    }
}
