/*
 * Defines the command outcomes and the instrument contract: callers get state, status, info and an
 * IImageProcessing from it, and receive status changes, command responses, errors and
 * notifications as events.
 */
using System;
using GALRARIX.ImagingDeviceInterface;

namespace GALRARIX.ImagingSystemInterface
{
    public enum ImagingCommandState
    {
        Accepted,
        Done,
        InstrumentNotReady,
        InvalidParameters,
        TimeOut,
        FailedUnknown,
    }
    
    public interface IImagingSystem
    {
        ImagingCommandState Initialize();

        /// <summary>
        /// Processing commands and events are reached through this accessor, not on the system
        /// interface itself.
        /// </summary>
        IImageProcessing GetImageProcessing();

        void Disconnect();
        ImagingState GetState();
        ImagingSystemStatus GetInstrumentStatus();
        ImagingSystemInfo GetInstrumentInfo();
        event EventHandler<ImagingSystemStatusArgs> EventInstrumentStatusChanged;
        event EventHandler<ImagingCommandResponseEventArgs> EventCommandResponse;
        event EventHandler<ErrorArgs> ImagingSystemEventError;
        event EventHandler<NotificationArgs> EventInfoNotification;
    }
}
