/*
 * Exception type for failed image arithmetic, offering the standard four exception constructors.
 */
namespace BelleRo.Utilities.Image.Arithmetic {
	using System;
	using System.Runtime.Serialization;

	[Serializable]
	public class ImageArithmeticFailureException : Exception {
		public ImageArithmeticFailureException() { }
		public ImageArithmeticFailureException(string message) : base(message) { }
		public ImageArithmeticFailureException(string message, Exception inner) : base(message, inner) { }
		/// <summary>
		/// Deserialization constructor; the base class restores the message and inner exception
		/// from the serialized data.
		/// </summary>
		protected ImageArithmeticFailureException(
			SerializationInfo info, 
			StreamingContext context) : base(info, context) { }
	}
}
