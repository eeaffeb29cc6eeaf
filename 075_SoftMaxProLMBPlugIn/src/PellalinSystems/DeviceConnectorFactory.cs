/*
 * Holds one shared imaging-device connector, a PluginDeviceConnector by default; the setter
 * replaces it for every later reader of the property.
 */
using GALRARIX.ImagingSystemInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	static class DeviceConnectorFactory
	{
		public static IPluginDeviceConnector<IImagingConnection> ImagingDeviceConnector
		{
			get { return s_deviceConnector; }
			set { s_deviceConnector = value; }
		}

		private static IPluginDeviceConnector<IImagingConnection> s_deviceConnector = new PluginDeviceConnector<IImagingConnection>();
	}
}
