/*
 * Top-level router for the remote instrument service. ReceiverMessage and every per-listener
 * request go to one ClientManagerActor, which fans them out per listener. Status and device-id
 * queries with timeouts bypass that tree and go straight to two dedicated
 * InstrumentCommunicationActor children. GetSysInitActor gives the base class its SystemInitActor.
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
	public class RemoteInstrumentServiceRoutingActor : ToplevelRoutingActorBase
	{
		private const string SystemInitActorName = "SystemInitActor";
		private const string ClientManagerActorName = "ClientManagerActor";
		private const string CheckConnectionActorName = "InstrumentCommunicationActorCheckConn";
		private const string GetStatusActorName = "InstrumentCommunicationActorGetStatus";

		public RemoteInstrumentServiceRoutingActor(IActorService actorService, IActorsystemOverallState systemState) : base(actorService, systemState)
		{
			Receive<ReceiverMessage>(message =>
				{
					GetChild<ClientManagerActor>(ClientManagerActorName).Forward(message);
				});
			Receive<RequestMessage<NotifyRetakeControl>>(message =>
				{
					GetChild<ClientManagerActor>(ClientManagerActorName).Forward(message);
				});
			Receive<RequestMessage<DataeventMessage>>(message =>
				{
					GetChild<ClientManagerActor>(ClientManagerActorName).Forward(message);
				});
			Receive<RequestMessage<HeartbeatMessage>>(message =>
				{
					GetChild<ClientManagerActor>(ClientManagerActorName).Forward(message);
				});

			Receive<RequestMessage<OutboundTakesControlMessage>>(message =>
				{
					GetChild<ClientManagerActor>(ClientManagerActorName).Forward(message);
				});
			Receive<RequestMessage<OutboundCommandMessage>>(message =>
				{
					GetChild<ClientManagerActor>(ClientManagerActorName).Forward(message);
				});
			Receive<RequestMessage<AbortMessage>>(message =>
				{
					GetChild<ClientManagerActor>(ClientManagerActorName).Forward(message);
				});

			// Status queries use their own child, separate from the CheckConn child that takes
			// device-id queries, so the two query kinds queue in different actors.
			Receive<RequestMessage<GetStatusWithTimeoutMessage>>(message =>
				{
					GetChild<InstrumentCommunicationActor>(GetStatusActorName).Forward(message);
				});
			Receive<RequestMessage<GetDevIdWithTimeoutMessage>>(message =>
				{
					GetChild<InstrumentCommunicationActor>(CheckConnectionActorName).Forward(message);
				});
		}
		/// <summary>
		/// Requests the manager and both query children before base.PreStart. The system-init child
		/// is obtained only through GetSysInitActor.
		/// </summary>
		protected override void PreStart()
		{
			GetChild<ClientManagerActor>(ClientManagerActorName);
			GetChild<InstrumentCommunicationActor>(CheckConnectionActorName);
			GetChild<InstrumentCommunicationActor>(GetStatusActorName);
			base.PreStart();
		}
		/// <summary>
		/// The base class gets its init actor through this override, always under the single
		/// SystemInitActor name.
		/// </summary>
		protected override IActor GetSysInitActor()
		{
			return GetChild<SystemInitActor>(SystemInitActorName);
		}
	}
}
