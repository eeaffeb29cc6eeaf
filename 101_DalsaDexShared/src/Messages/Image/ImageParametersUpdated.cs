/*
 * Serializable message with no fields; its type alone signals the event.
 */
using System;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable()]
	public class ImageParametersUpdated
	{
	}
}
