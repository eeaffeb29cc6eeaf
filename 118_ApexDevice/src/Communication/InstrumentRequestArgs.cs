using System;

namespace Apex.Device.Communication
{
	/// <summary>
	/// Defines the Instrument request event args
	/// </summary>
	public class InstrumentRequestArgs : EventArgs
	{
		/// <summary>
		/// Instantiates the Instrument request e args
		/// </summary>
		/// <param name="message">The instrument message</param>
		public InstrumentRequestArgs(string message)
		{
			// This holds the raw instrument text that matched a registered request command prefix.
			Message = message;
		}

		/// <summary>
		/// Gets the message
		/// </summary>
		public string Message;
	}
}
