/*
 * Defines a more specific failure type for insufficient display memory; catching
 * DataVisualizationControlsFailureException also catches it.
 */
using System;
using System.Runtime.Serialization;

namespace BelleRo.NX.DataVisualizationControls
{
	[Serializable]
	public class InsufficientDisplayMemoryException : DataVisualizationControlsFailureException
	{
		public InsufficientDisplayMemoryException()
		{
		}

		public InsufficientDisplayMemoryException(string message) : base(message)
		{
		}

		public InsufficientDisplayMemoryException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Passes the serialized state to the base type so the exception survives serialization.
		/// </summary>
		protected InsufficientDisplayMemoryException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
