/*
 * Defines the payloads raised by the imaging interfaces and the exceptions for failed calls. Most
 * event argument classes wrap one ImagingDeviceInterface parameter object set once in the
 * constructor; their setters are protected or private, so outside code can read it but not replace
 * it. ErrorArgs and NotificationArgs carry plain strings instead. The exception classes turn a
 * ComponentException or an ImagingCommandState into a message.
 */
using System;

namespace GALRARIX.ImagingSystemInterface
{
    public class ImagingSystemStatusArgs : EventArgs
    {
        public ImagingDeviceInterface.ImagingSystemStateParams State { get; protected set; }

        public ImagingSystemStatusArgs(ImagingDeviceInterface.ImagingSystemStateParams state)
        {
            State = state;
        }
    }

    public class ImagingCommandResponseEventArgs : System.EventArgs
    {
        public ImagingDeviceInterface.ImagingCommandResponseParams ResponseParams { get; protected set; }

        public ImagingCommandResponseEventArgs(ImagingDeviceInterface.ImagingCommandResponseParams  response)
        {
            ResponseParams = response;
        }
    }
    public class DatasetProcessingResultsEventArgs : System.EventArgs
    {
        public ImagingDeviceInterface.DatasetProcessingDataParams Results { get; protected set; }

        public DatasetProcessingResultsEventArgs(ImagingDeviceInterface.DatasetProcessingDataParams results)
        {
            Results = results;
        }
    }
    public class ExperimentDoneEventArgs : System.EventArgs
    {
        /// <summary>
        /// The payload is a CreateExperimentParams object, the same type passed to
        /// CreateExperiement.
        /// </summary>
        public ImagingDeviceInterface.CreateExperimentParams Results { get; protected set; }

        public ExperimentDoneEventArgs(ImagingDeviceInterface.CreateExperimentParams  results)
        {
            Results = results;
        }
    }

    public class ErrorArgs : EventArgs
    {
        public string Error { get; set; }

        public ErrorArgs()
        {
            // Error starts empty rather than null, so handlers can read it before a message is
            // assigned.
            Error = "";
        }
    }

    public class NotificationArgs : EventArgs
    {
        public string WarningMessage { get; set; }
        public NotificationArgs(string warningMsg)
        {
            WarningMessage = warningMsg;
        }
    }

    public class AcquireImageArgs : System.EventArgs
    {
        public ImagingDeviceInterface.AcquireImageParams AcquisitionParams { get; private set; }

        public AcquireImageArgs(ImagingDeviceInterface.AcquireImageParams acquisitionParams)
        {
            AcquisitionParams = acquisitionParams;
        }
    }

    public class ImageResultsArgs : EventArgs
    {
        public ImagingDeviceInterface.ProcessImageParams ImageParams { get; private set; }

        public ImageResultsArgs(ImagingDeviceInterface.ProcessImageParams imageParams)
        {
            ImageParams = imageParams;
        }
    }

    public class ExperimentSettingsArgs : EventArgs
    {
        public ImagingDeviceInterface.ExperimentSettingsParams Settings { get; private set; }

        public ExperimentSettingsArgs(ImagingDeviceInterface.ExperimentSettingsParams settingsParams)
        {
            Settings = settingsParams;
        }

    }

    public class CommandNotificationArgs : System.EventArgs
    {
        public enum CommandStatus
        {
            Accepted,
            Done,
            Rejected,
            Failed
        }

        public CommandNotificationArgs(CommandStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Public setter, unlike the wrapped payloads above, so the status can change after
        /// construction.
        /// </summary>
        public CommandStatus Status { get; set; }
    }

    /// <summary>
    /// Builds its message from the first error of the ComponentException via
    /// ErrorManager.GetErrorDescription and keeps that exception as InnerException; a null error
    /// gives a null message, for which Exception supplies its default text.
    /// </summary>
    public class ImagingExceptionBase : Exception
    {
        public ImagingExceptionBase(CommonComponents.ErrorHandling.ComponentException error) : 
            base(error != null ? CommonComponents.ErrorHandling.ErrorManager.GetErrorDescription(error.GetFirstError(), true, null) : null, error) { }
    }
    /// <summary>
    /// Adds no members; the type alone lets catch blocks tell communication failures from timeouts.
    /// </summary>
    public class ImagingCommunicationException : ImagingExceptionBase
    {
        public ImagingCommunicationException(CommonComponents.ErrorHandling.ComponentException error) : base(error) { }
    }

    public class ImagingTimeoutException : ImagingExceptionBase
    {
        public ImagingTimeoutException(CommonComponents.ErrorHandling.ComponentException error) : base(error) { }
    }

    /// <summary>
    /// Not derived from ImagingExceptionBase, so catching that base misses it; the state name is
    /// appended, so TimeOut gives "Command failed TimeOut".
    /// </summary>
    public class ImagingCommandException : Exception
    {
        public ImagingCommandException(ImagingCommandState state) : base("Command failed " + state) { }
    }

}
