/*
 * Holds one process-wide ICmdConnectorFactory and creates a RemoteCmdConnectorFactory on first
 * request unless one was set.
 */
using Apex.Remoting;

namespace Apex.Device.Communication
{
	internal class CmdConnectorFactory
	{
		private static ICmdConnectorFactory _defaultCmdConnectorFactory;

		public static ICmdConnectorFactory GetDefaultFactory()
		{
			return _defaultCmdConnectorFactory ??
				   (_defaultCmdConnectorFactory = new RemoteCmdConnectorFactory ());
		}

		/// <summary>
		/// Setting null makes the next GetDefaultFactory call create the remote default again.
		/// </summary>
		internal static void SetDefaultFactory(ICmdConnectorFactory factory)
		{
			_defaultCmdConnectorFactory = factory;
		}
	}
}
