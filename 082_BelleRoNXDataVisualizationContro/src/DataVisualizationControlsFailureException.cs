/*
 * Defines the base exception type that these controls throw for failures, for example when a
 * virtualizing grid generates the wrong child.
 */
using System;
using System.Runtime.Serialization;

namespace BelleRo.NX.DataVisualizationControls
{
	[Serializable]
	public class DataVisualizationControlsFailureException : Exception
	{
		public DataVisualizationControlsFailureException()
		{
		}

		public DataVisualizationControlsFailureException(string message) : base(message)
		{
		}

		public DataVisualizationControlsFailureException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Lets the exception be rebuilt from serialized data, which the Serializable attribute
		/// relies on.
		/// </summary>
		protected DataVisualizationControlsFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
