using System;
using DalsaDex.Common.Akka.Interfaces;

namespace DalsaDex.Shared.Messages.Storage
{
	/// <summary>
	/// Получение объекта по Id
	/// </summary>
	[Serializable]
	public class GetObject<TKey> : IdMessage<TKey>
	{
	}
}
