/*
 * Defines two serializable exceptions: one for missing or invalid read parameters and one for a
 * cartridge that is absent or in the wrong position.
 */
using System;
using System.Runtime.Serialization;

namespace SoftMaxPro.MultiModeRead
{
	#region InvalidParameterException
	/// <summary>
	/// The attribute and the protected serialization constructor together let the exception be
	/// serialized with its message and inner exception.
	/// </summary>
	[Serializable]
	public class InvalidParameterException : Exception
	{
		public InvalidParameterException() { }
		public InvalidParameterException(string message) : base(message) { }
		public InvalidParameterException(string message, Exception inner) : base(message, inner) { }
		protected InvalidParameterException(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) { }
	}
	#endregion InvalidParameterException

	#region InvalidCartridgeException
	[Serializable]
	public class InvalidCartridgeException : Exception
	{
		public InvalidCartridgeException() { }
		public InvalidCartridgeException(string message) : base(message) { }
		public InvalidCartridgeException(string message, Exception inner) : base(message, inner) { }
		protected InvalidCartridgeException(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) { }
	}
	#endregion InvalidCartridgeException
}
