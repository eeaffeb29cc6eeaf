/*
 * Exception type for firmware update failures. It has the standard constructors, including the
 * serialization constructor that a [Serializable] exception needs to be rebuilt after
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	[Serializable]
	public class PellalinFWUpdateException : Exception
	{
		public PellalinFWUpdateException() { }
		public PellalinFWUpdateException(string message) : base(message) { }
		public PellalinFWUpdateException(string message, Exception inner) : base(message, inner) { }
		protected PellalinFWUpdateException(
		  SerializationInfo info,
		  StreamingContext context)
			: base(info, context) { }
	}
}
