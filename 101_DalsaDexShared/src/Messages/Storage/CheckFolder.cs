/*
 * Empty serializable message with no fields, so its type alone is the signal.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class CheckFolder
    {			
    }
}
