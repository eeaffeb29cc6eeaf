/*
 * Serializable message pairing an IActor reference with the path string under which it was found.
 */
#region Using

using System;
using DalsaDex.Common.Akka.Interfaces;

#endregion

namespace DalsaDex.Common.Actor.Messages
{
	[Serializable()]
	public class ActorWasFound
	{
		public IActor Actor { get; set; }

		public string ActorPath { get; set; }
	}
}
