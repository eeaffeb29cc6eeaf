using GALRARIX.ImagingSystemInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// Shared, replaceable imaging connector; the setter swaps the instance for every later caller.
	/// </summary>
	static class ValtaRelorFactory
	{
		public static IPluginValtaRelor<IImagingConnection> ImagingValtaRelor
		{
			get { return s_valtaRelor; }
			set { s_valtaRelor = value; }
		}

		private static IPluginValtaRelor<IImagingConnection> s_valtaRelor = new PluginValtaRelor<IImagingConnection>();
	}
}
