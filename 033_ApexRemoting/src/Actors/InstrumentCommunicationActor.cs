/*
 * Links a local event receiver to remote instrument services over Akka remoting. Retake-control,
 * heartbeat and data events go to the receiver set by a ReceiverMessage. Status, device-id,
 * take-control, command and abort requests go to a remote instrument service. Two constructor
 * locals hold state that all handlers share: the receiver, and the address of the instrument now
 * under control. Commands and aborts are sent to that stored address, and outgoing requests carry
 * this host's own address as their identity.
 */
using Akka.Actor;
using Akka.Event;
using Gimli.JsonObjects;
using Gimli.Shared.Actors;
using Gimli.Shared.Actors.Actors;
using Gimli.Shared.Actors.Messages;
using Gimli.Shared.Actors.Messages.Instrument;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Errors;
using Apex.Remoting.Messages;
using Gimli.Shared.Actors.Messages.Outbound;
using DalsaDex.Common.Messages;
using GimliResponse = Gimli.Shared.Actors.GimliResponse;
using System;

namespace Apex.Remoting.Actors
{
    public class InstrumentCommunicationActor : RemoteRegistrationActor
    {
        public InstrumentCommunicationActor(IActorService actorService, IActorsystemOverallState systemState) : base(actorService, systemState)
        {
            // The handlers below capture this local for the life of the actor, and Akka handles
            // one message at a time. Until a ReceiverMessage arrives it is null, and the event
            // handlers drop their events.
            IInstrumentEventReceiver eventReceiver = null;

            // Stays empty until a SetConnectionInfoMessage arrives; commands and aborts are
            // forwarded to whatever value it holds at that moment.
            string currentReaderConnectionInfo = string.Empty;

            // accept the reference to the SMP
            Receive<ReceiverMessage>(
                message =>
                {
                    eventReceiver = message.Receiver;
                });

            // accept set message from child actor
            Receive<SetConnectionInfoMessage>(message =>
            {
                currentReaderConnectionInfo = message.CurrentReaderConnectionInfo;
            });

            // RetakeControl
            Receive<RequestMessage<NotifyRetakeControl>>(message =>
                {
                    Log.Info("Onboard wants to retake control.");
                    eventReceiver?.RetakeControlEventHandler();
                });

            // Heartbeat
            Receive<RequestMessage<HeartbeatMessage>>(message =>
                {
                    Log.Debug("Received heartbeat.");
                    eventReceiver?.HeartbeatEventHandler();
                });

            // DataEvent
            Receive<RequestMessage<DataeventMessage>>(message =>
                {
                    Log.Debug("Received data.");
                    // The payload is cast, not converted, so it must be a string or null; any
                    // other type throws InvalidCastException.
                    eventReceiver?.DataEventHandler((string)message.Model.Payload);
                });

            Receive<RequestMessage<OutboundTakesControlMessage>>(message =>
            {
                Log.Info($"SMP wants to {(message.Model.Active ? "take" : "release")} control over onboard {message.Model.Identity}.");

                // handle takecontrol
                var connectionString = message.Model.Identity;
                // The incoming identity names the instrument to control and becomes its service
                // address, while the copy sent on carries this host's address instead.
                var remoteConnectionString = GetInstrumentServiceConnectionString(connectionString);

                // change message's payload
                // note that we get this actor's own Connection String
                OutboundTakesControlMessage takesControlmessage = new OutboundTakesControlMessage()
                {
                    Identity = GetMyConncectionString(),
                    Active = message.Model.Active,
                    EventlistenerId = message.Model.EventlistenerId,
                };

                // sent request message to takecontrol specific onboard
                var reqMsg = takesControlmessage.CreateRequestMessage();
                // Blocks this handler until the remote answers; 3 and 5 take the positions that
                // CheckAndAsk fills with the resolve retries and the ask timeout.
                var resMsg = AskCertainRemote<GimliResponse>(remoteConnectionString, reqMsg, 3, 5);
                Sender.Tell(resMsg);

                // The parent gets the remote address only when control was requested and granted,
                // otherwise an empty string. Example: Active true with Success stores the address,
                // while Active false or a failure clears it.
                ParentRef.Tell(new SetConnectionInfoMessage()
                {
                    CurrentReaderConnectionInfo = message.Model.Active && resMsg.ResponseStatus == ResultStatusEnum.Success ? remoteConnectionString : string.Empty,
                });
            });

            // Status
            Receive<RequestMessage<GetStatusWithTimeoutMessage>>(message =>
            {
                Log.Debug($"Get status {message.Model.MessageTarget}.");
 
                // Builds a fresh status request carrying this host's address, with an ask timeout
                // of 5; a failure response also goes back to the sender.
                Sender.Tell(CheckAndAsk(
                    message.Model,
                    new GetInstrumentStatusMessage()
                    {
                        MessageTarget = GetMyConncectionString(),
                    },
                    5));
            });

            // InstrumentCommand
            Receive<RequestMessage<OutboundCommandMessage>>(message =>
            {
                    Log.Info($"Command sent: {message.Model.CommandType} {message.Model.CommandParameters} | to {currentReaderConnectionInfo}.");

                    // note that we get this actor's own Connection String
                    // not using the message target here as commands can only
                    // be send on a connection opened by takecontrol
                    message.Model.Identity = GetMyConncectionString();
                    // If no take-control has stored an address yet, the target here is the empty
                    // string.
                    ForwardToCertain(message, currentReaderConnectionInfo, Self);
            });

            Receive<RequestMessage<AbortMessage>>(message =>
            {
                    Log.Info($"Sending ABORT to {currentReaderConnectionInfo}.");

                    // note that we get this actor's own Connection String
                    // not using the message target here as commands can only
                    // be send on a connection opened by takecontrol
                    message.Model.Identity = GetMyConncectionString();
                    ForwardToCertain(message, currentReaderConnectionInfo, Self);
            });

            // GetDeviceId
            Receive<RequestMessage<GetDevIdWithTimeoutMessage>>(message =>
            {
                Log.Debug($"Get device id from {message.Model.MessageTarget}.");
                                        
                Sender.Tell(CheckAndAsk(
                    message.Model,
                    new GetDeviceIdMessage()
                    {
                        MessageTarget = GetMyConncectionString(),
                    },
                    1));
                
            });
        }

        /// <summary>
        /// When the target is null or empty, returns a Failure response with "Invalid message
        /// target." and sends nothing. Otherwise it sends newMessage and uses message only for its
        /// target and retry count. A ResolveRetries of 0 becomes 2, and 4 stays 4.
        /// </summary>
        private GimliResponse CheckAndAsk<T>(ITimeoutTargetMessage message, T newMessage, int askTimeout)
        {
            GimliResponse response = GetGuaranteedAnswer(m => !string.IsNullOrEmpty(m.MessageTarget) ?
                 AskCertainRemote<GimliResponse>(
                     GetInstrumentServiceConnectionString(m.MessageTarget),
                     newMessage.CreateRequestMessage(),
                     m.ResolveRetries == 0 ? 2 : m.ResolveRetries,
                     askTimeout) :
                 new GimliResponse(new ErrorInfo()
                 {
                     Message = "Invalid message target."
                 },
                 ResultStatusEnum.Failure,
                 Log),
                 message);
            return response;
        }

        /// <summary>
        /// Builds the instrument service address for the given identifier from the Instrument entry
        /// of the shared remote configuration.
        /// </summary>
        private static string GetInstrumentServiceConnectionString(string remoteActorIdentifier)
        {
            ServiceConfiguration clearanceConfig = RemoteActorConfiguration.Instance.ServiceConfigurations[ActorServiceKey.Instrument];
            var ret = GetRemoteServiceConnectionString(clearanceConfig, remoteActorIdentifier);
            return ret;
        }

        /// <summary>
        /// Builds this machine's own address from the CommServerMain entry and the local host name.
        /// </summary>
        private static string GetMyConncectionString()
        {
            ServiceConfiguration clearanceConfig = RemoteActorConfiguration.Instance.ServiceConfigurations[ActorServiceKey.CommServerMain];
            var ret = GetRemoteServiceConnectionString(clearanceConfig, HelperMethods.GetLocalHostName());
            return ret;
        }
    }
}
