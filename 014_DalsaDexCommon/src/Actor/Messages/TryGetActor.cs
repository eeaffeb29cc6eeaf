/*
 * Serializable message that carries only the actor path string to look up.
 */
#region Using

using System;

#endregion

namespace DalsaDex.Common.Actor.Messages
{
	[Serializable()]
	public class TryGetActor
	{
		public string ActorPath { get; set; }
	}
}
