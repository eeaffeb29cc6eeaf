/*
 * Event data that reports a new connection status together with an error message. Both are set
 * once in the constructor.
 */
using System;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Communication
{
	public class ConnectionStatusChangedArgs : EventArgs
	{
		public ConnectionStatusChangedArgs(ConnectionStatus status, string errorMessage)
		{
			Status = status;
			ErrorMessage = errorMessage;
		}

		public ConnectionStatus Status { get; private set; }
		public string ErrorMessage { get; private set; }
	}
}
