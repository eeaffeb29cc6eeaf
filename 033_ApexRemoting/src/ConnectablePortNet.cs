using System.Collections.Generic;
using System.Linq;
using MD.SiLAService.Common.Interfaces;
using Soldalia.Instrument.Common;

namespace Apex.Remoting
{
	public partial class ConnectablePort
	{
		/// <summary>
		/// Addresses of the instrument services found on the network by UDP discovery.
		/// </summary>
		private static List<string> GetNetEndPoints()
		{
			return InstrumentFinder.FindDiscoverableServices<IInstrumentService>().Select(a => a.Uri.ToString()).ToList();
		}

		/// <summary>
		/// Addresses of the older readers' SiLA device services found on the network by UDP
		/// discovery.
		/// </summary>
		private static List<string> GetNetEndPointsLegacy()
		{
			return InstrumentFinder.FindDiscoverableServices<ISiLADeviceService>().Select(a => a.Uri.ToString()).ToList();
		}
	}
}
