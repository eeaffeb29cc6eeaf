/*
 * Generic serializable base message holding one Id of type TKey, default until set; GetObject
 * derives from it.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class IdMessage<TKey>  
	{
		public TKey Id { get; set; }
	}
}
