/*
 * Routes one client's messages to five named InstrumentCommunicationActor children.
 * ReceiverMessage and SetConnectionInfoMessage are copied to all five. Each request kind goes to
 * exactly one child: retake-control, data, heartbeat and abort each have their own child, while
 * take-control and outbound commands share the main one. PreStart requests every child before the
 * first message is handled.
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
	public class ClientActor : GimliActorBase
	{
		/// <summary>
		/// Each name picks a separate child per message kind. A new kind needs a name here, a call
		/// in PreStart and a line in ForwardToAll.
		/// </summary>
		private const string AbortActorName = "InstrumentCommunicationActorAbort";
		private const string InstrumentCommunicationActorName = "InstrumentCommunicationActor";
		private const string ReceiveDataeventActorName = "InstrumentCommunicationActorData";
		private const string ReceiveHeartBeateventActorName = "InstrumentCommunicationActorHeartbeat";
		private const string ReceiveDissconnecteventActorName = "InstrumentCommunicationActorDissociated";

		public ClientActor(IActorService actorService, IActorsystemOverallState systemState)
			: base(actorService, systemState)
		{
			// These setup messages reach every child, so all five share the same receiver and
			// connection info.
			Receive<ReceiverMessage>(message =>
				{
					ForwardToAll(message);
				});
			Receive<SetConnectionInfoMessage>(message =>
				{
					ForwardToAll(message);
				});

			Receive<RequestMessage<NotifyRetakeControl>>(message =>
				{
					GetChild<InstrumentCommunicationActor>(ReceiveDissconnecteventActorName).Forward(message);
				});
			Receive<RequestMessage<DataeventMessage>>(message =>
				{
					GetChild<InstrumentCommunicationActor>(ReceiveDataeventActorName).Forward(message);
				});
			Receive<RequestMessage<HeartbeatMessage>>(message =>
				{
					GetChild<InstrumentCommunicationActor>(ReceiveHeartBeateventActorName).Forward(message);
				});
			// Take-control and outbound commands go to the same child, so they queue behind each
			// other.
			Receive<RequestMessage<OutboundTakesControlMessage>>(message =>
				{
					GetChild<InstrumentCommunicationActor>(InstrumentCommunicationActorName).Forward(message);
				});
			Receive<RequestMessage<OutboundCommandMessage>>(message =>
				{
					GetChild<InstrumentCommunicationActor>(InstrumentCommunicationActorName).Forward(message);
				});
			Receive<RequestMessage<AbortMessage>>(message =>
				{
					GetChild<InstrumentCommunicationActor>(AbortActorName).Forward(message);
				});
		}
		/// <summary>
		/// Sends to the five children in a fixed order. A child left out here would never get the
		/// setup messages.
		/// </summary>
		private void ForwardToAll<T>(T message) where T : class
		{
			GetChild<InstrumentCommunicationActor>(ReceiveDissconnecteventActorName).Forward(message);
			GetChild<InstrumentCommunicationActor>(ReceiveDataeventActorName).Forward(message);
			GetChild<InstrumentCommunicationActor>(ReceiveHeartBeateventActorName).Forward(message);
			GetChild<InstrumentCommunicationActor>(InstrumentCommunicationActorName).Forward(message);
			GetChild<InstrumentCommunicationActor>(AbortActorName).Forward(message);
		}
		/// <summary>
		/// The returned children are discarded. The calls only request all five names before
		/// base.PreStart runs.
		/// </summary>
		protected override void PreStart()
		{
			GetChild<InstrumentCommunicationActor>(ReceiveDissconnecteventActorName);
			GetChild<InstrumentCommunicationActor>(ReceiveDataeventActorName);
			GetChild<InstrumentCommunicationActor>(ReceiveHeartBeateventActorName);
			GetChild<InstrumentCommunicationActor>(InstrumentCommunicationActorName);
			GetChild<InstrumentCommunicationActor>(AbortActorName);
			base.PreStart();
		}
	}
}
