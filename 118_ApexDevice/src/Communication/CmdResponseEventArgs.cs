/*
 * Event data for one command response. It carries the message text, the response number and an
 * optional DeviceException, all fixed at construction.
 */
using System;
using Apex.Extensibility.Device;

namespace Apex.Device.Communication
{
	public class CmdResponseEventArgs : EventArgs
	{
		private string _msg;
		private int _respNr;
		private DeviceException _err;

		public CmdResponseEventArgs(string message, int respNr, DeviceException err)
		{
			_msg = message;
			_respNr = respNr;
			_err = err;
		}

		public string Message
		{
			get { return _msg; }
		}

		public int ResponseNr
		{
			get { return _respNr; }
		}

		public DeviceException Error
		{
			get { return _err; }
		}
	}
}
