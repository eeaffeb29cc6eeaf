/*
 * Translates an exception from the automation client into an imaging-specific exception. Every
 * path throws, so the declared ImagingCommandState is never returned. An exception that is not a
 * ComponentException, has no last error, or comes from another component is rethrown as it is.
 */
using GALRARIX.AutomationClient;
using GALRARIX.AutomationInterface;
using GALRARIX.ImagingSystemInterface;
using GALRARIX.CommonComponents.ErrorHandling;
using System;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Provides extension methods for processing automation exceptions.
    /// </summary>
    internal static class ImagingExceptionsUtility
    {
        /// <summary>
        /// Processes exception caught from the automation client.
        /// </summary>
        /// <param name="ex">Exception instance.</param>
        /// <exception cref="System.Exception">Generic communication exception.</exception>
        /// <exception cref="ImagingTimeoutException">Operation timeout caused exception.</exception>
        /// <exception cref="ImagingCommunicationException">Network communication client caused exception.</exception>
        internal static ImagingCommandState ProcessAutomationException(this Exception ex)
        {
            if (ex is not ComponentException componentException)
                throw ex;

            var lastError = componentException.GetLastError();
            if (lastError is null)
                throw ex;

            // Only errors whose ComponentID equals the name AssemblyErrorHelper gives for
            // AssemblyErrorCodes.Success are mapped, and string.Compare here is case-sensitive.
            if (string.Compare(lastError.ComponentID, AssemblyErrorHelper.GetComponentName(AssemblyErrorCodes.Success)) != 0)
                throw ex;

            AssemblyErrorCodes errorCode = AssemblyErrorCodes.Unknown;
            // An ErrorID that is not defined in AssemblyErrorCodes stays Unknown, reaches the
            // default case and becomes ImagingExceptionBase.
            if (Enum.IsDefined(typeof(AssemblyErrorCodes), lastError.ErrorID))
                errorCode = (AssemblyErrorCodes)Enum.ToObject(typeof(AssemblyErrorCodes), lastError.ErrorID);

            // Timeouts and communication errors map to distinct exception types, and each new
            // exception wraps the original ComponentException.
            switch (errorCode)
            {
                case AssemblyErrorCodes.CommunicationTimedOut:
                    throw new ImagingTimeoutException(componentException);

                case AssemblyErrorCodes.CommunicationError:
                    throw new ImagingCommunicationException(componentException);

                default:
                    throw new ImagingExceptionBase(componentException);
            }
        }
    }
}
