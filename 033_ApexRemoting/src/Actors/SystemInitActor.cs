/*
 * Supplies a system-init actor whose two hooks, L1_StandardImplementation and InitProxies, report
 * success (true) without doing any work.
 */
using Gimli.Shared.Actors.Actors;
using DalsaDex.Common.Akka.Interfaces;

using Apex.Remoting.Messages;

namespace Apex.Remoting.Actors
{
	public class SystemInitActor : SystemInitActorBase
	{
		public SystemInitActor(IActorService actorService, IActorsystemOverallState systemState) : base(actorService, systemState)
		{
		}
		protected override bool L1_StandardImplementation(IActorsystemOverallState systemState)
		{
			return true;
		}

		protected override bool InitProxies(IActorService actorService)
		{
			return true;
		}
	}
}
