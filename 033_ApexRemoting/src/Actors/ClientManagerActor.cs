/*
 * Keeps one ClientActor per event listener, named "ClientActor" plus the listener's
 * EventlistenerId, and forwards each message to it. A retake-control notice, or a take-control
 * message with Active false, stops that listener's child after forwarding.
 */
using Apex.Remoting.Messages;
using Gimli.Shared.Actors.Actors;
using Gimli.Shared.Actors.Messages;
using Gimli.Shared.Actors.Messages.Instrument;
using Gimli.Shared.Actors.Messages.Outbound;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;

namespace Apex.Remoting.Actors
{
	public class ClientManagerActor : GimliActorBase
	{
		private string mClientActorName = "ClientActor";

		public ClientManagerActor(IActorService actorService, IActorsystemOverallState systemState)
			: base(actorService, systemState)
		{
			Receive<ReceiverMessage>(message =>
				{
					// Naming example: EventlistenerId 12 gives the child "ClientActor12".
					// ReceiverMessage carries the id itself, while requests carry it on Model.
					GetChild<ClientActor>(mClientActorName + message.EventlistenerId).Forward(message);
				});

			Receive<RequestMessage<NotifyRetakeControl>>(message =>
				{
					GetChild<ClientActor>(mClientActorName + message.Model.EventlistenerId).Forward(message);
					StopChild<ClientActor>(mClientActorName + message.Model.EventlistenerId);
				});
			Receive<RequestMessage<DataeventMessage>>(message =>
				{					
					GetChild<ClientActor>(mClientActorName + message.Model.EventlistenerId).Forward(message);
				});
			Receive<RequestMessage<HeartbeatMessage>>(message =>
				{					
					GetChild<ClientActor>(mClientActorName + message.Model.EventlistenerId).Forward(message);
				});

			Receive<RequestMessage<OutboundTakesControlMessage>>(message =>
				{
					// The forward comes before StopChild so the child still receives the release.
					// Only Active true keeps the child running.
					GetChild<ClientActor>(mClientActorName + message.Model.EventlistenerId).Forward(message);
					if (message.Model.Active)
						return;
					StopChild<ClientActor>(mClientActorName + message.Model.EventlistenerId);
				});

			Receive<RequestMessage<OutboundCommandMessage>>(message =>
				{
					GetChild<ClientActor>(mClientActorName + message.Model.EventlistenerId).Forward(message);
				});

			Receive<RequestMessage<AbortMessage>>(message =>
				{
					GetChild<ClientActor>(mClientActorName + message.Model.EventlistenerId).Forward(message);
				});
		}
	}
}
