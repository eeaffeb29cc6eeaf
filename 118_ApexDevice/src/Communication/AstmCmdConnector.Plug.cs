using Apex.Remoting;

namespace Apex.Device.Communication
{
	/// <summary>
	/// Joining and releasing the serial ASTM link of AstmCmdConnector.
	/// </summary>
	public partial class AstmCmdConnector
	{
		/// <summary>
		/// With doScan the available baud rates are tried in turn (throws when none answers);
		/// without it the link is opened at the port's own rate and not checked.
		/// </summary>
		public void Plug(bool doScan)
		{
			_pluged = false;
			_comm.OnResponse += OnResponse;
			if (doScan)
			{
				ScanPort();
			}
			else
			{
				PlugNoCheck();
			}
		}

		private void PlugNoCheck()
		{
			_comm.Init(_cp.ConventionName, (int) _cp.Baud, _cp.Parity.ToString(), _cp.DataBits, _cp.StopBits, false, "STOP", "+");
			_pluged = true;
		}

		protected void Dispose(bool disposing)
		{
			_comm.OnResponse -= OnResponse;
			_comm.UnInit();
		}

		/// <summary>
		/// An ASTM instrument has one firmware, so the type is not passed on.
		/// </summary>
		public void FWUpdate(FWTypes type, string file, int wait2Reconnect)
		{
			FWUpdate(file, wait2Reconnect);
		}

		/// <summary>
		/// The ASTM link delivers no instrument requests.
		/// </summary>
		public void SetInstrumetRequests(InstrumentRequests.InstrumentRequests instrumentRequests)
		{
		}
	}
}
