/*
 * Default factory that builds a RemoteCmdConnector for an instrument over the given server proxy,
 * with "STAT" as its check command.
 */
using Apex.Remoting;

namespace Apex.Device.Communication
{
	internal class RemoteCmdConnectorFactory : ICmdConnectorFactory
	{
		public ICmdConnector CreateConnector(InstrumentBase instr, ICommServer serverProxy)
		{
			return new RemoteCmdConnector(instr, serverProxy);
		}
	}
}
