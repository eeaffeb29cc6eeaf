/*
 * Client callback that delivers received data with an error flag, under dispatch ID 1.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Apex.Remoting
{
	public interface _CommClientEvents
	{
		[DispId(1)]
		void DataReceived(string data, bool error);
	}
}
