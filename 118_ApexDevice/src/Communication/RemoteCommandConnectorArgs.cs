using Apex.Device.InstrumentRequests;
using System;

namespace Apex.Device.Communication
{
	/// <summary>
	/// Arguments that are passed in the constructor.
	/// </summary>
	public class RemoteCommandConnectorArgs : EventArgs
	{
		public Apex.Device.InstrumentRequests.InstrumentRequests InstrumentRequests;

		public RemoteCommandConnectorArgs(Apex.Device.InstrumentRequests.InstrumentRequests instrumentRequests)
		{
			this.InstrumentRequests = instrumentRequests;
		}
	}
}
